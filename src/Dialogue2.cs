/*
 * Plays a scripted dialogue scene from a text file, one line per advance, and switches between the
 * dialogue view and free player control. Start records the scene number, loads the lines and
 * starts the Lighter coroutine. Update rereads playback settings from PlayerPrefs every frame,
 * shows or hides the dialogue view by playkey, and calls playD, which decides when to advance.
 * Each advance goes through events, which runs index-based scene actions, applies a sprite tag,
 * writes the speaker and text, and then increments the shared index i. Escape pauses playback and
 * opens the settings panel, and the public auto and play methods toggle autoplay and playback.
 */
using UnityEngine;
using TMPro;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Dialogue2 : MonoBehaviour
{
    [SerializeField] private TMP_Text textInBubble;
    [SerializeField] private TMP_Text nameCharacter;
    /// <summary>
    /// Auto mode speed, read from PlayerPrefs each frame; the auto delay before a line is the
    /// previous line's character count divided by this value.
    /// </summary>
    private float symbpersec;
    /// <summary>
    /// Line rate while Left Shift is held; a line advances once the timer exceeds 1/speedLeftShift.
    /// </summary>
    private float speedLeftShift;
    /// <summary>
    /// Index of the next line events will display. It starts at 1, so dialogue[0] is never shown
    /// and only its length sets the first auto delay.
    /// </summary>
    private int i = 1;

    /// <summary>
    /// When false, Update skips playD, hides the text and both characters, and enables the player
    /// object.
    /// </summary>
    private bool playkey = true;
    /// <summary>
    /// Latch that allows one advance per key press. It is cleared when a key advances a line and
    /// set again only on a frame with no key held; it also gates auto advance, so auto waits while
    /// any key is down.
    /// </summary>
    private bool unpresskey = true;

    [SerializeField] private GameObject Text;
    [SerializeField] private GameObject Settings;
    [SerializeField] private GameObject LeftCharacter;
    [SerializeField] private GameObject RightCharacter;

    [SerializeField] private Image black;
    [SerializeField] private Image TextBubble;
    [SerializeField] private Image CutScene;
    [SerializeField] private Button Autobutton;

    [SerializeField] private GameObject player;
    [SerializeField] private GameObject backgroundend;

    /// <summary>
    /// Lines of the text file split on '\n'. With CRLF endings each line keeps its trailing '\r',
    /// and the sprite tag case labels rely on that.
    /// </summary>
    private string[] dialogue;
    private string[] message;
    private string path;

    /// <summary>
    /// Seconds since the last advance. The auto and Shift checks share this timer, and events
    /// resets it to 0.
    /// </summary>
    private float time;
    /// <summary>
    /// Time since the settings panel was seen closed, used to keep Escape locked for about half a
    /// second.
    /// </summary>
    private float esctime;
    private bool autokey;
    private bool esckey;
    /// <summary>
    /// Holds playkey as it was when Escape was pressed, so closing settings resumes only a dialogue
    /// that was playing.
    /// </summary>
    private bool oldplaykey;

    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Background sprites swapped onto backgroundend at fixed line indices in events.
    /// </summary>
    [SerializeField] private Sprite backgroundendspr;
    [SerializeField] private Sprite backgroundendoldspr;

    [SerializeField] private Sprite i1;
    [SerializeField] private Sprite i2;
    [SerializeField] private Sprite i3;
    [SerializeField] private Sprite i4;
    [SerializeField] private Sprite i5;
    [SerializeField] private Sprite i51;
    [SerializeField] private Sprite i6;
    [SerializeField] private Sprite i7;
    [SerializeField] private Sprite i8;
    [SerializeField] private Sprite i9;
    [SerializeField] private Sprite i10;
    [SerializeField] private Sprite oi1;
    [SerializeField] private Sprite oi3;
    [SerializeField] private Sprite oi4;
    [SerializeField] private Sprite a1;
    [SerializeField] private Sprite a2;
    [SerializeField] private Sprite a3;
    [SerializeField] private Sprite a4;
    [SerializeField] private Sprite a5;
    [SerializeField] private Sprite a6;
    [SerializeField] private Sprite a7;
    [SerializeField] private Sprite a8;
    [SerializeField] private Sprite oa1;
    [SerializeField] private Sprite oa6;
    [SerializeField] private Sprite oa7;
    /// <summary>
    /// Sprite tag taken from the current line, including its trailing '\r'.
    /// </summary>
    private string react;

    // Start is called before the first frame update
    void Start()
    {
        // Stores the running scene under the scenenum key in PlayerPrefs.
        PlayerPrefs.SetInt("scenenum",2);
        // File.ReadAllText throws if the file is missing under Application.dataPath at runtime.
        path = Application.dataPath + "/Texts/dialogue2.txt";
        dialogue = File.ReadAllText(path).Split('\n');
        lighter();
    }

    // Update is called once per frame
    void Update()
    {
        // These values are reread every frame, so changes made in the settings panel apply at
        // once.
        symbpersec=PlayerPrefs.GetFloat("autospeed");
        speedLeftShift=PlayerPrefs.GetFloat("shiftspeed");
        if (PlayerPrefs.GetInt("autodefault")==1)
        {
            autokey=true;
        }
        else
        {
            autokey=false;
        }

        if (playkey)
        {
            // Before the first advance i is 1, so nothing is shown. The left character appears
            // once i reaches 2 and the right one from i 3 on.
            if (i>1)
            {
                Text.SetActive(true);
                LeftCharacter.gameObject.SetActive(true);
            }

            if (i>2)
            {
                RightCharacter.gameObject.SetActive(true);
            }

            // The player object stays disabled for as long as dialogue is playing.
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

        if (PlayerPrefs.GetInt("autodefault")==1)
        {
            autokey=true;
        }
        else
        {
            autokey=false;
        }

        // GetKey is true on every frame the key is held. The esckey latch makes the panel open
        // once, after which Update only watches for it to close.
        if (Input.GetKey(KeyCode.Escape) && !esckey)
        {
            oldplaykey=playkey;
            playkey=false;
            esckey=true;
            Settings.GetComponent<Settings>().open();
        }

        // After settings close, dialogue resumes at once if it was playing when they opened; an
        // exploration pause stays paused. Escape stays locked for about 0.5 s more, so a held key
        // does not reopen the panel.
        if (!Settings.activeSelf && esckey)
        {
            if (esctime==0 && oldplaykey) playkey=true;
            esctime=esctime+Time.deltaTime;
            if (esctime>0.5)
            {
                esctime=0;
                esckey=false;
            }
        }


    }
    /// <summary>
    /// Three triggers can call events in one frame: the auto timer, a fresh press of any key other
    /// than Shift or Escape, and a held Left Shift. Each trigger checks i&lt;dialogue.Length, so
    /// the last line in the array is the final one shown.
    /// </summary>
    void playD()
    {
        if (autokey && unpresskey)
        {
            time=time+Time.deltaTime;
            // Example: if the previous line has 40 characters and autospeed is 20, the next line
            // comes after 40/20 = 2 seconds. The division is float, so with autospeed 0 the
            // threshold is infinite (NaN for an empty line) and auto never advances.
            if (time>dialogue[i-1].Length/symbpersec && i<dialogue.Length)
            {
                events();
            }
        }

        // Any key except Shift and Escape advances one line. unpresskey blocks repeats until every
        // key is released.
        if (Input.anyKey && !Input.GetKey(KeyCode.LeftShift) 
        && !Input.GetKey(KeyCode.Escape) && i<dialogue.Length && unpresskey)
        {
            unpresskey=false;
            events();
        }

        if (Input.GetKey(KeyCode.LeftShift) && i<dialogue.Length)
        {
            time=time+Time.deltaTime;
            // Example: shiftspeed 10 gives one line every 0.1 s while Shift is held. This branch
            // does not check unpresskey, so Shift keeps advancing without being released.
            if (time>1/speedLeftShift) 
            {
                unpresskey=false;
                events();
            }
        }

        // The press latch re-arms only when no key at all is held, so releasing one key while
        // another is still down does not count.
        if (!Input.anyKey)
        {
            unpresskey=true;
        }


        
    }

    //function for game events in the scene
    void events()
    {
        // The actions are keyed by the index of the line about to be shown and run before its text
        // is written. Cases that change i make events show a later line instead.
        switch (i)
        {
            case 2:
            Text.SetActive(true);
            LeftCharacter.gameObject.SetActive(true);
            break;
            case 9:
            playkey=false;
            i=i+2;
            break;
            case 14:
            playkey=false;
            i=i+1;
            break;
            case 16:
            playkey=false;
            i=i+1;
            break;
            case 20:
            playkey=false;
            i=i+1;
            break;
            case 27:
            playkey=false;
            i=i+1;
            break;
            case 34:
            playkey=false;
            i=i+1;
            break;
            case 44:
            playkey=false;
            i=i+1;
            break;
            case 51:
            darker();
            i=i+2;
            break;
            // Swaps backgroundend to backgroundendspr, starts Lighter and pauses. Case 65 swaps
            // back to backgroundendoldspr the same way.
            case 54:
            spriteRenderer = backgroundend.gameObject.GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = backgroundendspr;
            lighter();
            playkey=false;
            i=i+1;
            break;   
            case 63:
            darker();
            i=i+1;
            break;
            case 65:
            spriteRenderer = backgroundend.gameObject.GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = backgroundendoldspr;
            lighter();
            playkey=false;
            i=i+1;
            break;
            case 71:
            playkey=false;
            i=i+1;
            break;
            case 73:
            darker();
            i=i+1;
            break;
            case 75:
            lighter();
            i=i+1;
            break;
            case 79:
            playkey=false;
            SceneManager.LoadScene(3);
            darker();
            break;    
        }

            //spriteReactions
            if (dialogue[i].Contains("$"))
            {
                // The tag is the text after the first '$', and the line keeps only the text before
                // it. The array entry is overwritten, so the tag cannot be applied twice.
                react=dialogue[i].Split('$')[1];
                dialogue[i]=dialogue[i].Split('$')[0];
                switch (react)
                {
                    // The labels in this first group set the RightCharacter sprite, and the labels
                    // further down set LeftCharacter. Each label includes '\r', so a tag must end
                    // its line. An unmatched tag is stripped but changes no sprite.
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

        //symboltext
        if (dialogue[i].Contains(": "))
        {
            // The line splits only at the first ': '. Example: 'X: Hi: there' gives the name 'X'
            // and the text 'Hi: there'.
            message=dialogue[i].Split(": ", 2);
            // Two named speakers each get their own colour, applied to the text, name, bubble and
            // auto button; any other name gets a third colour.
            if (message[0]=="Лана")
            {
                textInBubble.color=new Color32(1,255,130,255);
                nameCharacter.color=new Color32(1,255,130,255);
                TextBubble.color=new Color32(1,255,130,255);
                Autobutton.GetComponent<Image>().color=new Color32(1,255,130,255);
            }
            else if (message[0]=="Лина")
            {
                textInBubble.color=new Color32(54,254,231,255);
                nameCharacter.color=new Color32(54,254,231,255);
                TextBubble.color=new Color32(54,254,231,255);
                Autobutton.GetComponent<Image>().color=new Color32(54,254,231,255);
            }
            else
            {
                textInBubble.color=new Color32(0,106,255,255);
                nameCharacter.color=new Color32(0,106,255,255);
                TextBubble.color=new Color32(0,106,255,255);
                Autobutton.GetComponent<Image>().color=new Color32(0,106,255,255);
            }
            nameCharacter.text=message[0];
            textInBubble.text=message[1];
        }
        else
        {
            // A line without ': ' shows '...' as the name and uses the second named speaker's
            // colour.
            nameCharacter.text="...";
            textInBubble.text=dialogue[i];
            textInBubble.color=new Color32(54,254,231,255);
            nameCharacter.color=new Color32(54,254,231,255);
            TextBubble.color=new Color32(54,254,231,255);
            Autobutton.GetComponent<Image>().color=new Color32(54,254,231,255);
        }

        // Resetting the timer makes the next auto or Shift delay count from this advance.
        time=0; 
        i++; 
    }



    void lighter()
    {
        // Starts the coroutine returned by the Lighter component on the black image; this class
        // does not wait for it to finish.
        StartCoroutine(black.GetComponent<Lighter>().make());
    }
    void darker()
    {
        StartCoroutine(black.GetComponent<Darker>().Make());
    }

    public void auto()
    {
        // Flips autodefault in PlayerPrefs, so the choice is stored there and Update turns it into
        // autokey on the next frame.
        if (PlayerPrefs.GetInt("autodefault")==1)
        {
            PlayerPrefs.SetInt("autodefault",0);
        }
        else
        {
            PlayerPrefs.SetInt("autodefault",1);
        }
    }

    public void play()
    {
        // Toggles playback. Within this class, it is the only call that can turn playback back on
        // after an events pause, because closing settings restores only a state that was already
        // playing.
        playkey=!playkey;
    }
}
