/*
 * Plays a dialogue scene read from a text file, advancing one line at a time by auto timer, key
 * press or held Left Shift. Start records the scene number, loads the lines and starts Lighter.
 * Update rereads playback settings from PlayerPrefs, calls playD while playkey is true, and
 * handles Escape. events runs index-based actions (a Darker, a Lighter with a cutscene image, a
 * scene load), applies a sprite tag, writes the speaker and text, and advances the shared index i.
 * A pause only stops advancing; the text and characters stay visible.
 */
using UnityEngine;
using TMPro;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Dialogue3 : MonoBehaviour
{
    [SerializeField] private TMP_Text textInBubble;
    [SerializeField] private TMP_Text nameCharacter;
    private float symbpersec;
    private float speedLeftShift;
    /// <summary>
    /// Index of the next line to show. Because it starts at 1, dialogue[0] is never displayed and
    /// only its length sets the first auto delay.
    /// </summary>
    private int i = 1;

    /// <summary>
    /// When false, Update skips playD, so lines stop advancing, but the dialogue view is not
    /// hidden.
    /// </summary>
    private bool playkey = true;
    /// <summary>
    /// Allows one advance per key press. It is cleared on an advance and set again only on a frame
    /// with no key held; auto advance also waits on it.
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

    /// <summary>
    /// Lines split on '\n'. CRLF files leave '\r' on each line, and the sprite tag labels include
    /// that character.
    /// </summary>
    private string[] dialogue;
    private string[] message;
    private string path;

    /// <summary>
    /// Timer in seconds shared by auto and Shift advancing, reset to 0 at the end of each events
    /// call.
    /// </summary>
    private float time;
    private float esctime;
    private bool autokey;
    /// <summary>
    /// Set while the settings panel is open and for about 0.5 s after it closes, so Escape cannot
    /// reopen it during that time.
    /// </summary>
    private bool esckey;

    private SpriteRenderer spriteRenderer;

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
    private string react;

    // Start is called before the first frame update
    void Start()
    {
        // Records the current scene under scenenum in PlayerPrefs.
        PlayerPrefs.SetInt("scenenum",3);
        path = UnityEngine.Application.dataPath + "/Texts/dialogue3.txt";
        // File.ReadAllText throws if the file is missing under Application.dataPath.
        dialogue = File.ReadAllText(path).Split('\n');
        lighter();
    }

    // Update is called once per frame
    void Update()
    {
        // Reread every frame, so changed settings apply at once.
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
            // Before the first advance i is 1 and nothing is shown. The left character appears
            // from i 2 and the right one from i 3.
            if (i>1)
            {
                Text.SetActive(true);
                LeftCharacter.gameObject.SetActive(true);
            }

            if (i>2)
            {
                RightCharacter.gameObject.SetActive(true);
            }

            playD();
        }


        if (PlayerPrefs.GetInt("autodefault")==1)
        {
            autokey=true;
        }
        else
        {
            autokey=false;
        }

        // Escape reads true on every frame it is held, and the esckey latch makes it open the
        // panel once.
        if (Input.GetKey(KeyCode.Escape) && !esckey)
        {
            playkey=false;
            esckey=true;
            Settings.GetComponent<Settings>().open();
        }

        // Closing is detected by the Settings object being inactive. playkey is set true on each
        // frame of the 0.5 s lockout, so playback resumes whether or not it was paused when Escape
        // was pressed.
        if (!Settings.activeSelf && esckey)
        {
            playkey=true;
            esctime=esctime+Time.deltaTime;
            if (esctime>0.5)
            {
                esctime=0;
                esckey=false;
            }
        }


    }
    /// <summary>
    /// Three triggers call events: the auto timer, a fresh press of any key other than Shift or
    /// Escape, and a held Left Shift. Each trigger checks i&lt;dialogue.Length, so the last array
    /// entry is the final line shown.
    /// </summary>
    void playD()
    {
        if (autokey && unpresskey)
        {
            time=time+Time.deltaTime;
            // Example: a 30-character previous line with autospeed 15 advances after 30/15 = 2
            // seconds.
            if (time>dialogue[i-1].Length/symbpersec && i<dialogue.Length)
            {
               events();
            }
        }

        // A single press advances once, and unpresskey blocks further advances until all keys are
        // released.
        if (Input.anyKey && !Input.GetKey(KeyCode.LeftShift) 
        && !Input.GetKey(KeyCode.Escape) && i<dialogue.Length && unpresskey)
        {
            unpresskey=false;
            events();
        }

        if (Input.GetKey(KeyCode.LeftShift) && i<dialogue.Length)
        {
            time=time+Time.deltaTime;
            // Example: shiftspeed 5 advances one line every 0.2 s while Shift is held. unpresskey
            // is not checked here, so holding Shift keeps advancing.
            if (time>1/speedLeftShift) 
            {
                unpresskey=false;
                events();
            }
        }

        // The press latch re-arms only when every key is released.
        if (!Input.anyKey)
        {
            unpresskey=true;
        }


        
    }

    //function for game events in the scene
    void events()
    {
        // Actions run for the index about to be shown, before its text is written, and a case that
        // raises i makes events show a later line.
        switch (i)
        {
            // On the first advance the dialogue view and both characters are turned on.
            case 1:
            Text.SetActive(true);
            LeftCharacter.gameObject.SetActive(true);
            RightCharacter.gameObject.SetActive(true);
            autokey=false;
            break;
            case 10:
            i=i+1;
            darker();
            break;
            case 13:
            lighter();
            CutScene.gameObject.SetActive(true);
            i=i+1;
            break;
            case 15:
            SceneManager.LoadScene(4);
            break;
        }

            //spriteReactions
            if (dialogue[i].Contains("$"))
            {
                // Keeps the text before the first '$' as the line and the part after it as the
                // tag. Overwriting the entry stops the tag from being applied again.
                react=dialogue[i].Split('$')[1];
                dialogue[i]=dialogue[i].Split('$')[0];
                switch (react)
                {
                    // Labels in this first group set the RightCharacter sprite and those further
                    // down set LeftCharacter. Each label includes the trailing '\r', so a tag must
                    // end its line in a CRLF file. An unknown tag is removed but changes nothing.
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
            // Splits at the first ': ' only. Example: 'X: a: b' gives the name 'X' and the text
            // 'a: b'.
            message=dialogue[i].Split(": ", 2);
            // One named speaker gets its own colour on the text, name, bubble and auto button;
            // every other name shares a second colour.
            if (message[0]=="Лана")
            {
                textInBubble.color=new Color32(1,255,130,255);
                nameCharacter.color=new Color32(1,255,130,255);
                TextBubble.color=new Color32(1,255,130,255);
                Autobutton.GetComponent<Image>().color=new Color32(1,255,130,255);
            }
            else
            {
                textInBubble.color=new Color32(54,254,231,255);
                nameCharacter.color=new Color32(54,254,231,255);
                TextBubble.color=new Color32(54,254,231,255);
                Autobutton.GetComponent<Image>().color=new Color32(54,254,231,255);
            }
            nameCharacter.text=message[0];
            textInBubble.text=message[1];
        }
        else
        {
            // Without ': ' the whole line becomes the text, with '...' as the name and the shared
            // second colour.
            nameCharacter.text="...";
            textInBubble.text=dialogue[i];
            textInBubble.color=new Color32(54,254,231,255);
            nameCharacter.color=new Color32(54,254,231,255);
            TextBubble.color=new Color32(54,254,231,255);
            Autobutton.GetComponent<Image>().color=new Color32(54,254,231,255);
        }

        // Resetting time makes the next auto or Shift delay count from this advance.
        time=0; 
        i++; 
    }



    void lighter()
    {
        // Starts the coroutine from the Lighter component on black without waiting for it.
        StartCoroutine(black.GetComponent<Lighter>().make());
    }
    void darker()
    {
        StartCoroutine(black.GetComponent<Darker>().Make());
    }

    public void auto()
    {
        // Flips autodefault in PlayerPrefs; Update turns it into autokey on the next frame.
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
        // Toggles playkey. While it is false, Update still rereads settings and handles Escape but
        // advances no lines.
        playkey=!playkey;
    }
}
