// Builds the game's scenes in code, in place of the engine's scene files, at the build indices
// that the scripts load, and hands a user's click or change to the UI as the engine does.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Engine.Load empties the object list before calling this, so each case builds onto an empty
    /// scene. An index with no case leaves the scene empty. Wiring waits until the whole scene
    /// exists because a script's fields can name objects made after the script, such as the Text
    /// object that Chapter creates after the canvas.
    /// </summary>
    public static void Build(int n)
    {
        switch (n)
        {
            case 0: MainMenu(); break;
            case 1: ChapterOne(); break;
            case 2: ChapterTwo(); break;
            // Chapter three gets only the shared dialogue and settings UI, with no player, items
            // or background.
            case 3: Chapter(new GameObject("canvas").AddComponent<Dialogue3>()); break;
            case 4: Credits(); break;
            case 5: Dropdowns(); break;
        }
        // Every MonoBehaviour in the scene is wired. That includes scripts added to an object
        // after it was made, such as Lighter and Darker on black.
        foreach (MonoBehaviour script in Engine.objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
        {
            Wire(script);
        }
    }

    /// <summary>
    /// A user's click on the button or toggle NAME; a hidden or not interactable one takes none.
    /// </summary>
    public static void Click(string name)
    {
        // Find gives null for a missing, hidden or non-interactable object, so neither type test
        // below matches and the click does nothing.
        Selectable target = Find(name);
        if (target is Button button) button.onClick.Invoke();
        if (target is Toggle toggle)
        {
            // The toggle flips before its event fires, so a listener that reads isOn sees the new
            // state. Clicking an on toggle makes it false.
            toggle.isOn = !toggle.isOn;
            toggle.onValueChanged.Invoke();
        }
    }

    /// <summary>
    /// A user moves the slider or dropdown NAME to value.
    /// </summary>
    public static void Set(string name, float value)
    {
        Selectable target = Find(name);
        if (target is Slider slider)
        {
            // The value is stored before the event fires, so the listener reads the moved value.
            // For example, Set("autospeed", 30) lets the test read 30 back from PlayerPrefs.
            slider.value = value;
            slider.onValueChanged.Invoke();
        }
        // A dropdown has no event here, so nothing reacts until something reads value. The cast
        // drops the fraction, so 2.7 becomes 2.
        if (target is TMP_Dropdown dropdown) dropdown.value = (int)value;
    }

    private static Selectable Find(string name)
    {
        // This takes the first object with exactly that name that is active in the hierarchy, so a
        // hidden object of the same name is passed over. An object without a Selectable gives
        // null.
        Selectable target = Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy)?.GetComponent<Selectable>();
        return target != null && target.interactable ? target : null;
    }

    private static void MainMenu()
    {
        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        Add<Button>("NewGame").onClick.AddListener(menu.newgame);
        Button buttonContinue = Add<Button>("buttonContinue");
        // Continue starts disabled. The tests expect it to be enabled after the first frame when
        // the saved chapter is 2, and to stay disabled when it is 4.
        buttonContinue.interactable = false;
        buttonContinue.onClick.AddListener(menu.continuegame);
        Add<Button>("Credits").onClick.AddListener(menu.credits);
        Add<Button>("Exit").onClick.AddListener(menu.exit);
    }

    private static void Credits()
    {
        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        // Credits still has a buttonContinue so the Menu script finds one, but it is hidden, so
        // Click can never reach it.
        Add<Button>("buttonContinue").gameObject.SetActive(false);
        Add<Button>("Back").onClick.AddListener(menu.toMenu);
    }

    private static void Dropdowns()
    {
        DropdownSample sample = new GameObject("DropdownSample").AddComponent<DropdownSample>();
        Add<TextMeshProUGUI>("text");
        Add<TMP_Dropdown>("dropdownWithoutPlaceholder");
        // The placeholder dropdown starts at -1 and the other at 0. In the dropdown test, this is
        // what makes a click before any selection report an error.
        Add<TMP_Dropdown>("dropdownWithPlaceholder").value = -1;
        Add<Button>("button").onClick.AddListener(sample.OnButtonClick);
    }

    private static void ChapterOne()
    {
        Chapter(new GameObject("canvas").AddComponent<Dialogue1>());
        Add<SpriteRenderer>("background");
        Player().AddComponent<Interact1>();
        Item("item1", 3);
    }

    private static void ChapterTwo()
    {
        Chapter(new GameObject("canvas").AddComponent<Dialogue2>());
        Add<SpriteRenderer>("backgroundend");
        Player().AddComponent<Interact2>();
        // The chapter's own camera sits at the origin with an enabled listener. Each Trigger adds
        // a second camera that starts disabled.
        Add<Camera>("camera").gameObject.AddComponent<AudioListener>();
        // Items lie along the x axis and the player starts at x 0. The player reaches leftc only
        // by walking left, and the others by walking right.
        Item("leftc", -5);
        Item("granddad", 3);
        // Items given false start hidden. The quest test expects each one to be available only
        // when its step comes.
        Item("wallet", 6, false);
        Item("lilbro", 9, false);
        Trigger("trigger1", 10);
        Item("thirdwag", 12, false);
        Item("tagger", 15, false);
        Item("fourthwagWall", 17);
        Item("fourthwag", 18, false);
        Trigger("trigger2", 20);
        Item("oknoli", 21, false);
        Item("la", 24, false);
        Item("okno", 27, false);
    }

    /// <summary>
    /// The dialogue's UI and the settings panel, which every chapter has.
    /// </summary>
    private static void Chapter(MonoBehaviour dialogue)
    {
        // Text is the parent of the bubble, the name and Autobutton. While Text is hidden, none of
        // its children is active in the hierarchy.
        GameObject text = new GameObject("Text");
        text.SetActive(false);
        Add<TextMeshProUGUI>("textInBubble", text);
        Add<TextMeshProUGUI>("nameCharacter", text);
        Add<Image>("TextBubble", text);
        Button auto = Add<Button>("Autobutton", text);
        auto.gameObject.AddComponent<Image>();
        // The dialogue's parameterless method named auto is bound by name, because Dialogue1,
        // Dialogue2 and Dialogue3 are passed as a plain MonoBehaviour. CreateDelegate throws if
        // the script has no such method.
        auto.onClick.AddListener(Delegate.CreateDelegate(typeof(Action), dialogue, "auto") as Action);
        Add<SpriteRenderer>("LeftCharacter").gameObject.SetActive(false);
        Add<SpriteRenderer>("RightCharacter").gameObject.SetActive(false);
        Image black = Add<Image>("black");
        // Black starts fully opaque. The test FadesEndHiddenOrOpaque expects it to be hidden 70
        // frames after chapter one starts.
        black.color = new Color(0, 0, 0, 1);
        black.gameObject.AddComponent<Lighter>();
        black.gameObject.AddComponent<Darker>();
        Add<Image>("CutScene").gameObject.SetActive(false);

        Settings settings = Add<Settings>("Settings");
        GameObject panel = settings.gameObject;
        // The Settings script sits on the panel it shows. The panel starts hidden, and every
        // control added below is its child.
        panel.SetActive(false);
        Add<Toggle>("autodefault", panel).onValueChanged.AddListener(settings.autodef);
        Add<Slider>("autospeed", panel).onValueChanged.AddListener(settings.setautospeed);
        Add<Slider>("shiftspeed", panel).onValueChanged.AddListener(settings.setshiftspeed);
        Add<TextMeshProUGUI>("autospeedt", panel);
        Add<TextMeshProUGUI>("shiftspeedt", panel);
        Add<Button>("ToMenu", panel).onClick.AddListener(settings.toMenu);
    }

    private static GameObject Player()
    {
        GameObject player = new GameObject("player");
        player.AddComponent<Movement>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<BoxCollider2D>();
        return player;
    }

    /// <summary>
    /// A collider keeps its default 1 by 1 size, so the player touches an item once their x values
    /// are at most 1 apart. For example, the player stops touching item1 at x 3 once it is left of
    /// 2.
    /// </summary>
    private static GameObject Item(string name, float x, bool shown = true)
    {
        GameObject item = Add<BoxCollider2D>(name).gameObject;
        item.transform.position = new Vector2(x, 0);
        item.SetActive(shown);
        return item;
    }

    /// <summary>
    /// A CameraChange trigger with its own camera, switched off until the player touches it.
    /// </summary>
    private static void Trigger(string name, float x)
    {
        GameObject trigger = Item(name, x);
        trigger.AddComponent<CameraChange>();
        // The camera is a child of its trigger and stands at the trigger's x. Both triggers have a
        // child called camera1, and Wire gives each trigger's script its own one.
        Camera camera = Add<Camera>("camera1", trigger);
        camera.enabled = false;
        camera.transform.position = new Vector2(x, 0);
        // The listener starts disabled along with the camera, so only the chapter camera's
        // listener is on until a trigger switches them.
        camera.gameObject.AddComponent<AudioListener>().enabled = false;
    }

    private static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        GameObject o = new GameObject(name);
        // With no parent the object is a root. The host program's Look reports shown or hidden
        // only for root objects.
        o.transform.parent = parent?.transform;
        return o.AddComponent<T>();
    }

    /// <summary>
    /// Fills the script's serialized fields as the editor would: each with the object named after
    /// it, its own child first, or that object's component of the field's type. Sprites are blank
    /// placeholders named after their fields; the fades' speeds are 1 alpha a second.
    /// </summary>
    private static void Wire(MonoBehaviour script)
    {
        // Only non-public instance fields that carry SerializeField are filled. Public fields keep
        // their values, and so do private fields declared on a base class, which GetFields does
        // not return for the derived type.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (!field.IsDefined(typeof(SerializeField))) continue;
            // Among objects with the field's name, a child of the script's own object comes first.
            // Otherwise the earliest created wins, since OrderBy keeps the original order for
            // ties. A name with no object gives null.
            GameObject o = Engine.objects.Where(g => g.name == field.Name)
                .OrderBy(g => g.transform.parent == script.transform ? 0 : 1).FirstOrDefault();
            // Each Sprite field gets a new sprite named after the field. This is why the tests
            // compare sprite names such as "i1" or "newSprite".
            if (field.FieldType == typeof(Sprite)) field.SetValue(script, new Sprite { name = field.Name });
            else if (field.FieldType == typeof(float)) field.SetValue(script, 1f);
            else if (field.FieldType == typeof(GameObject)) field.SetValue(script, o);
            else field.SetValue(script, o?.GetComponent(field.FieldType));
        }
    }
}
