/*
 * Plays a scripted dialogue scene read line by line from a text file. Start loads the lines and
 * starts a fade-in. Each frame, Update reloads the speed and auto settings from PlayerPrefs and,
 * while playkey is set, hides the player and calls playD, which advances on a key press, an auto
 * timer or held LeftShift. Each advance runs events, which applies the step tied to index i
 * (fades, background swap, cut-scene, scene load), swaps a character sprite when the line carries
 * a $ tag, shows speaker and text, then increments i. Escape pauses playback and opens the
 * settings panel, and the public auto and play methods toggle auto mode and playback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.IO;

public class Dialogue1 : MonoBehaviour
{
    [SerializeField] private TMP_Text textInBubble, nameCharacter;
    /// <summary>
    /// Index of the next line to show; after each events call dialogue[i - 1] is the line just
    /// shown, and its length sets the auto delay.
    /// </summary>
    private int i = 1;
    /// <summary>
    /// Characters per second for auto mode and lines per second while LeftShift is held, both
    /// refreshed every frame.
    /// </summary>
    private float symbpersec, speedLeftShift;
    [SerializeField] private GameObject Text, Settings, LeftCharacter, RightCharacter;
    [SerializeField] private Image black, TextBubble, CutScene;
    [SerializeField] private Button Autobutton;
    [SerializeField] private GameObject player, background;
    private string[] dialogue, message;
    private string path;
    /// <summary>
    /// time counts seconds since the last advance for both auto and shift and is reset in events;
    /// esctime counts the short lock after the settings panel closes.
    /// </summary>
    private float time, esctime;
    /// <summary>
    /// esckey stays true while settings are open and for 0.5 s after, so a held Escape does not
    /// reopen the panel at once.
    /// </summary>
    private bool autokey, esckey;
    private SpriteRenderer spriteRenderer;
    [SerializeField] private Sprite newSprite, i1, i2, i3, i4, i5, i51, i6, i7, i8, i9, i10, oi1, oi3, oi4, a1, a2, a3, a4, a5, a6, a7, a8, oa1, oa6, oa7;
    private string react;
    /// <summary>
    /// playkey chooses dialogue mode over free player control; unpresskey turns true only when no
    /// key is held, so one press advances one line; oldplaykey keeps playkey as it was when Escape
    /// was pressed.
    /// </summary>
    private bool playkey = true, unpresskey = true, oldplaykey;
    private void Start()
    {
        PlayerPrefs.SetInt("scenenum", 1);
        path = Application.dataPath + "/Texts/dialogue1.txt";
        // Splitting on "\n" leaves a trailing "\r" on each line of a file with CRLF line endings,
        // which is why the sprite tags in events are matched with "\r".
        dialogue = File.ReadAllText(path).Split("\n");
        lighter();
        
    }
   
    private void Update()
    {
        // Reading these every frame lets a change made in the settings panel apply immediately.
        symbpersec = PlayerPrefs.GetFloat("autospeed");
        speedLeftShift = PlayerPrefs.GetFloat("shiftspeed");
        if (PlayerPrefs.GetInt("autodefault") == 1) autokey = true;
        else autokey = false;
        if (playkey)
        {
            if (i > 1)
            {
                Text.SetActive(true);
                LeftCharacter.gameObject.SetActive(true);
            }
            if (i > 2)
            {
                RightCharacter.gameObject.SetActive(true);
            }
            // The player is hidden while dialogue plays and shown again while it is paused.
            player.SetActive(false);
            playD();
        }
        else
        {
            Text.SetActive(false);
            LeftCharacter.gameObject.SetActive(false);
            RightCharacter.gameObject.SetActive(false);
            player.SetActive(true);
        }
        if (PlayerPrefs.GetInt("autodefault") == 1) autokey = true;
        else autokey = false;
        // Saves the current mode before pausing so the close branch below can restore it.
        if (Input.GetKey(KeyCode.Escape) && !esckey)
        {
            oldplaykey = playkey;
            playkey = false;
            esckey = true;
            Settings.GetComponent<Settings>().open();
        }
        if (!Settings.activeSelf && esckey)
        {
            // On the first frame after the close, playback resumes only if it was on when the
            // panel opened, so an exploration pause stays paused.
            if (esctime == 0 && oldplaykey) playkey = true;
            // After half a second the lock clears and Escape can open the settings again.
            esctime += Time.deltaTime;
            if (esctime > 0.5f)
            {
                esctime = 0;
                esckey = false;
            }
        }
    }
    private void playD()
    {
        if (autokey && unpresskey)
        {
            time += Time.deltaTime;
            // For a 40-character line and 20 characters per second, the next line comes after 2 s;
            // at a speed of 0 the delay is infinite and auto never advances. The i <
            // dialogue.Length check keeps dialogue[i] in events in range.
            if (time > dialogue[i - 1].Length/symbpersec && i < dialogue.Length) events();
        }
        // Any key other than LeftShift or Escape advances one line, then unpresskey blocks repeats
        // until every key is released.
        if (Input.anyKey && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.Escape) && i < dialogue.Length && unpresskey)
        {
            unpresskey = false;
            events();
        }
        // Holding LeftShift advances every 1 / speedLeftShift seconds, e.g. 0.25 s at 4, whether
        // or not keys were released.
        if (Input.GetKey(KeyCode.LeftShift) && i < dialogue.Length)
        {
            time += Time.deltaTime;
            if (time > 1/ speedLeftShift)
            {
                unpresskey = false;
                events();
            }
        }
        if (!Input.anyKey)
        {
            unpresskey = true;
        }
        
    }
    /// <summary>
    /// Cases that also increment i skip the line at that index: for i = 6 the screen fades,
    /// dialogue[7] is shown and i ends at 8. LoadScene completes on a later frame, so the rest of
    /// the method still runs after case 29.
    /// </summary>
    private void events()
    {
        switch (i)
        {
            case 1:
                Text.SetActive(true);
                LeftCharacter.gameObject.SetActive(true);
                autokey = false;
                break;
                
            case 2:
                RightCharacter.gameObject.SetActive(true);
                break;
            case 6:
                darker();
                i++;
                break;
            case 11:
                lighter();
                i++;
                spriteRenderer = background.gameObject.GetComponent<SpriteRenderer>();
                spriteRenderer.sprite = newSprite;
                break;
            case 20:
                // Ends dialogue mode; the next Update hides the dialogue objects and gives control
                // back to the player.
                playkey = false;
                Text.SetActive(false);
                break;
            case 21:
                CutScene.gameObject.SetActive(true);
                i++;
                break;
            case 24:
                darker();
                i++;
                break;
            case 26:
                CutScene.gameObject.SetActive(false);
                lighter();
                i++;
                break;
            case 29:
                Text.SetActive(false);
                darker();
                SceneManager.LoadScene(2);
                break;
        }
        // A "$" splits a line into text and a sprite tag; the line is overwritten with its text
        // part so the tag is never displayed and no longer counts toward the auto delay. Unknown
        // tags leave both sprites unchanged.
        if (dialogue[i].Contains("$"))
        {
            react = dialogue[i].Split("$")[1];
            dialogue[i] = dialogue[i].Split("$")[0];

            switch (react)
            {
                // Tags in this group set the right character's sprite.
                case "(а1)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = a1;
                    break;
                case "(а2)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = a2;
                    break;
                case "(а3)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = a3;
                    break;
                case "(а4)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = a4;
                    break;
                case "(а5)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = a5;
                    break;
                case "(а6)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = a6;
                    break;
                case "(а7)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = a7;
                    break;
                case "(а8)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = a8;
                    break;
                case "(оа1)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = oa1;
                    break;
                case "(оа6)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = oa6;
                    break;
                case "(оа7)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = oa7;
                    break;
                case "(ои1)\r":
                    spriteRenderer = RightCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = oi1;
                    break;
                // Tags from here on set the left character's sprite.
                case "(и1)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i1;
                    break;
                case "(и2)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i2;
                    break;
                case "(и3)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i3;
                    break;
                case "(и4)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i4;
                    break;
                case "(и5)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i5;
                    break;
                case "(и6)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i6;
                    break;
                case "(и7)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i7;
                    break;
                case "(и8)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i8;
                    break;
                case "(и9)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i9;
                    break;
                case "(и10)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i10;
                    break;
                case "(и51)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = i51;
                    break;
                case "(ои3)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = oi3;
                    break;
                case "(ои4)\r":
                    spriteRenderer = LeftCharacter.gameObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.sprite = oi4;
                    break;
            }
        }
        if (dialogue[i].Contains(": "))
        {
            // Takes the part before the first ": " as the speaker name and the rest as the text.
            message = dialogue[i].Split(": ", 2);
            // One speaker name gets a colour of its own for the text, name, bubble and auto
            // button; every other speaker gets the default colour.
            if (message[0] == "Лана")
            {
                textInBubble.color = new Color32(1, 255, 130, 255);
                nameCharacter.color = new Color32(1, 255, 130, 255);
                TextBubble.color = new Color32(1, 255, 130, 255);
                Autobutton.GetComponent<Image>().color = new Color32(1, 255, 130, 255);
            }
            else
            {
                textInBubble.color = new Color32(54, 254, 231, 255);
                nameCharacter.color = new Color32(54, 254, 231, 255);
                TextBubble.color = new Color32(54, 254, 231, 255);
                Autobutton.GetComponent<Image>().color = new Color32(54, 254, 231, 255);
            }
            nameCharacter.text = message[0];
            textInBubble.text = message[1];
        }
        else
        {
            // Lines without ": " are narration, shown with "..." as the name and the default
            // colour.
            nameCharacter.text = "...";
            textInBubble.text = dialogue[i];
            textInBubble.color = new Color32(54, 254, 231, 255);
            nameCharacter.color = new Color32(54, 254, 231, 255);
            TextBubble.color = new Color32(54, 254, 231, 255);
            Autobutton.GetComponent<Image>().color = new Color32(54, 254, 231, 255);
        }
        // Resets the timer so the next auto or shift delay counts from this line.
        time = 0;
        i++;
    }
    
    private void lighter()
    {
        // Starts the fade on the black overlay; it runs over later frames while the dialogue
        // continues.
        StartCoroutine(black.GetComponent<Lighter>().make());
    }
    private void darker()
    {
        StartCoroutine(black.GetComponent<Darker>().Make());
    }
    public void auto()
    {
        // The setting is saved in PlayerPrefs, and Update reads it again on the next frame.
        if (PlayerPrefs.GetInt("autodefault") == 1) PlayerPrefs.SetInt("autodefault", 0);
        else PlayerPrefs.SetInt("autodefault", 1);
    }
    public void play()
    {
        // Flips between dialogue playback and free player control; Update applies the change on
        // the next frame.
        playkey = !playkey;
    }
}
