/*
 * Drives the scenes that Scenes.Build makes, one Engine.Frame at a time, with held keys and
 * Scenes.Click and Set, then checks objects by name, saved PlayerPrefs and Engine.scene. xUnit
 * makes a new instance per test, and the constructor deletes the prefs file and resets build and
 * quit. Each test then begins with Start, which loads a scene and runs one frame so every active
 * script has had Start and one Update. The helpers build on each other: Press is one held frame
 * plus one released frame, Advance presses Space once per line, and WalkTo holds an arrow until
 * the colliders touch. Find and Get see hidden objects too.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds the scenes as the host program does and steps frames with held keys and clicks, through
/// the scripts of src/. The engine's state is shared, so the tests of this one class run in turn.
/// </summary>
public class GameTests
{
    /// <summary>
    /// These are compared exactly with the nameCharacter text's colour, and the Other colour also
    /// with the bubble's and Autobutton's images.
    /// </summary>
    private static readonly Color Lina = new Color32(54, 254, 231, 255);
    private static readonly Color Lana = new Color32(1, 255, 130, 255);
    private static readonly Color Other = new Color32(0, 106, 255, 255);

    /// <summary>
    /// Chapter two's quest: the object walked to, whether E is pressed there, the lines read after
    /// the dialogue resumes until its next pause, and the background shown on arrival.
    /// </summary>
    private static readonly (string target, bool e, int lines, string background)[] Quest =
    {
        ("granddad", true, 3, null), ("wallet", true, 1, null), ("granddad", true, 3, null),
        ("lilbro", true, 6, null), ("thirdwag", false, 6, null), ("tagger", true, 9, null),
        ("fourthwag", false, 7, null), ("oknoli", true, 9, "backgroundendspr"),
        ("la", true, 5, "backgroundendoldspr"), ("okno", true, 5, "backgroundendoldspr"),
    };

    public GameTests()
    {
        // With the file gone, every PlayerPrefs get returns 0 until the test sets a key.
        // File.Delete does nothing when the file is missing.
        File.Delete(Path.Combine(Application.dataPath, "PlayerPrefs.txt"));
        Engine.build = Scenes.Build;
        Engine.quit = false;
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(4, false)]
    public void MenuEnablesContinueOnlyForASavedChapter(int saved, bool enabled)
    {
        PlayerPrefs.SetInt("scenenum", saved);
        Start(0);
        Assert.Equal(enabled, Get<Button>("buttonContinue").interactable);
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesOrQuit()
    {
        PlayerPrefs.SetInt("scenenum", 2);
        Assert.Equal(1, ClickFrom(0, "NewGame"));
        Assert.Equal(2, ClickFrom(0, "buttonContinue"));
        Assert.Equal(4, ClickFrom(0, "Credits"));
        Assert.Equal(0, ClickFrom(4, "Back"));
        // ToMenu lives in the hidden settings panel, so Escape opens it first. ClickFrom then
        // keeps scene 3 because that scene is already loaded.
        Start(3);
        Press(KeyCode.Escape);
        Assert.Equal(0, ClickFrom(3, "ToMenu"));
        ClickFrom(0, "Exit");
        // The Exit click ends in Application.Quit, which sets this flag.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SettingsShowAndStoreTheValuesAndCloseAfterHalfASecond()
    {
        PlayerPrefs.SetFloat("autospeed", 12.345f);
        PlayerPrefs.SetFloat("shiftspeed", 2.5f);
        PlayerPrefs.SetInt("autodefault", 1);
        Start(3);
        Press(KeyCode.Escape);
        Assert.True(Get<Toggle>("autodefault").isOn);
        Assert.Equal(12.345f, Get<Slider>("autospeed").value);
        // The stored 12.345 shows with two decimals, rounded to 12.35.
        Assert.Equal("12.35симв/сек", Get<TMP_Text>("autospeedt").text);
        Assert.Equal("2.5X", Get<TMP_Text>("shiftspeedt").text);

        Scenes.Set("autospeed", 30);
        Scenes.Set("shiftspeed", 3);
        // The toggle was loaded as on from autodefault 1, so the click turns it off and stores 0.
        Scenes.Click("autodefault");
        Assert.Equal(30, PlayerPrefs.GetFloat("autospeed"));
        Assert.Equal("30симв/сек", Get<TMP_Text>("autospeedt").text);
        Assert.Equal(3, PlayerPrefs.GetFloat("shiftspeed"));
        Assert.Equal(0, PlayerPrefs.GetInt("autodefault"));

        // Escape here is pressed within a few frames of opening, so the panel stays open. After 30
        // more frames, or half a second at 1/60 s each, Escape closes it.
        Press(KeyCode.Escape);
        Assert.True(Find("Settings").activeSelf);
        Frames(30);
        Press(KeyCode.Escape);
        Assert.False(Find("Settings").activeSelf);
    }

    [Fact]
    public void ChapterOnePlaysThroughTheWalkToItsItemAndLoadsChapterTwo()
    {
        Start(1);
        Advance(1);
        Assert.True(Find("Text").activeSelf);
        Assert.Equal(("Лина", "Какое тихое утро.", Lina), Bubble());
        Assert.Equal("i1", Get<SpriteRenderer>("LeftCharacter").sprite.name);
        Advance(1);
        Assert.Equal(("Лана", "Лина, ты уже встала?", Lana), Bubble());
        Assert.Equal("a1", Get<SpriteRenderer>("RightCharacter").sprite.name);
        // This makes 10 lines read. The background sprite changes within the first ten.
        Advance(8);
        Assert.Equal("newSprite", Get<SpriteRenderer>("background").sprite.name);

        Advance(8);
        Assert.False(Find("Text").activeSelf);
        Assert.True(Find("player").activeSelf);
        // After 18 lines the text stays hidden: a further Space and opening the settings must not
        // bring it back.
        Advance(1);
        Assert.False(Find("Text").activeSelf);
        OpenAndCloseSettings();
        Assert.False(Find("Text").activeSelf);
        WalkTo("item1");
        Press(KeyCode.E);
        Assert.True(Find("Text").activeSelf);
        Assert.False(Find("item1").activeSelf);
        Assert.Equal("Вот он, нашла!", Get<TMP_Text>("textInBubble").text);

        Advance(1);
        Assert.True(Find("CutScene").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("scenenum"));
        Advance(5);
        // LoadScene takes effect at the end of the frame that asked for it, so the scene number is
        // already 2 after the last press.
        Assert.Equal(2, Engine.scene);
    }

    [Fact]
    public void ChapterTwoResumesAtEachQuestStepInTurnAndLoadsChapterThree()
    {
        Start(2);
        Advance(9);
        OpenAndCloseSettings();
        foreach ((string target, bool e, int lines, string background) in Quest)
        {
            Assert.False(Find("Text").activeSelf);
            Assert.Equal(background, Get<SpriteRenderer>("backgroundend").sprite?.name);
            WalkTo(target);
            if (e) Press(KeyCode.E);
            Assert.True(Find("Text").activeSelf);
            Advance(lines);
        }
        Assert.Equal(3, Engine.scene);
    }

    [Fact]
    public void QuestStepsNeedTheirTurnAndEWhereTheyAskForIt()
    {
        // Granddad needs E, so walking to him and waiting 10 frames leaves the text hidden. After
        // seven steps, "la" is refused because "oknoli" comes first.
        Start(2);
        Advance(9);
        WalkTo("granddad");
        Frames(10);
        Assert.False(Find("Text").activeSelf);
        foreach ((string target, bool e, int lines, string background) in Quest.Take(7))
        {
            WalkTo(target);
            if (e) Press(KeyCode.E);
            Advance(lines);
        }
        WalkTo("la");
        Press(KeyCode.E);
        Assert.False(Find("Text").activeSelf);
        WalkTo("oknoli");
        Press(KeyCode.E);
        Assert.True(Find("Text").activeSelf);
    }

    [Fact]
    public void ChapterTwoShowsEachSpeakerInItsColourAndNarrationAsDots()
    {
        Start(2);
        Advance(1);
        // Narration shows "..." as the name but keeps Lina's colour. Lines that keep a trailing
        // "\r" are compared with it.
        Assert.Equal(("...", "Поезд идёт на север.\r", Lina), Bubble());
        Advance(2);
        Assert.Equal(("Лана", "Я схожу за чаем.", Lana), Bubble());
        Advance(1);
        Assert.Equal(("Лина", "А я осмотрюсь.\r", Lina), Bubble());
        Advance(5);
        WalkTo("granddad");
        Press(KeyCode.E);
        Assert.Equal(("Дед", "Внучка, я обронил кошелёк.\r", Other), Bubble());
        Assert.Equal(Other, Get<Image>("TextBubble").color);
        Assert.Equal(Other, Get<Image>("Autobutton").color);
    }

    [Fact]
    public void ChapterThreeGoesThroughTheFadeAndTheCutSceneToTheCredits()
    {
        Start(3);
        // The 70 frames take over a second, longer than a fade from alpha 1 takes at the 1 alpha a
        // second that Wire gives.
        Frames(70);
        Advance(10);
        Assert.True(Find("black").activeSelf);
        Assert.Equal("Прошла ночь.\r", Get<TMP_Text>("textInBubble").text);
        Advance(2);
        Assert.True(Find("CutScene").activeSelf);
        Advance(1);
        Assert.Equal(4, Engine.scene);
    }

    [Fact]
    public void DialogueAdvancesByKeyAutoPlayAndFastForward()
    {
        PlayerPrefs.SetFloat("autospeed", 20);
        PlayerPrefs.SetInt("autodefault", 1);
        Start(3);
        // Line 0, "Глава третья" and its "\r", is 13 characters: 0.65 s at 20 a second.
        Frames(36);
        Assert.Equal("", Get<TMP_Text>("textInBubble").text);
        Frames(5);
        Assert.Equal("Мы дома.", Get<TMP_Text>("textInBubble").text);
        Scenes.Click("Autobutton");
        Assert.Equal(0, PlayerPrefs.GetInt("autodefault"));

        Frames(30, KeyCode.Space);
        // The release frame lets the held Space end before the text is read.
        Frames(1);
        Assert.Equal("Наконец-то.", Get<TMP_Text>("textInBubble").text);
        // shiftspeed changes in the saved prefs while the scene runs, and holding LeftShift then
        // fast-forwards.
        PlayerPrefs.SetFloat("shiftspeed", 4);
        Frames(50, KeyCode.LeftShift);
        Assert.Equal("Вечер тихий.\r", Get<TMP_Text>("textInBubble").text);

        Press(KeyCode.Escape);
        Assert.True(Find("Settings").activeSelf);
        // While the settings are open, Space does not advance the dialogue.
        Advance(1);
        Assert.Equal("Вечер тихий.\r", Get<TMP_Text>("textInBubble").text);
        // Frames(30) waits out the Escape lock. The panel then closes, and a frame passes before
        // Space advances.
        Frames(30);
        Press(KeyCode.Escape);
        Frames(1);
        Advance(1);
        Assert.Equal("Хорошая была поездка.", Get<TMP_Text>("textInBubble").text);
    }

    [Fact]
    public void EscapeStaysLockedForHalfASecondAfterTheSettingsClose()
    {
        Start(3);
        Press(KeyCode.Escape);
        // Press and Frames(31) make 33 frames since opening, which is past the lock. The close
        // then starts a new lock, and the 5 frames plus one Press, 7 frames in all, are still
        // inside it.
        Frames(31);
        Press(KeyCode.Escape);
        Assert.False(Find("Settings").activeSelf);
        Frames(5);
        Press(KeyCode.Escape);
        Assert.False(Find("Settings").activeSelf);
        Frames(30);
        Press(KeyCode.Escape);
        Assert.True(Find("Settings").activeSelf);
    }

    [Fact]
    public void PlayerWalksBothWaysWithItsAnimationsAndIdlesOtherwise()
    {
        Start(1);
        // 18 lines end chapter one's opening dialogue and show the player.
        Advance(18);
        Transform player = Find("player").transform;
        Assert.Equal("LinaIdle", Get<Animator>("player").state);
        // The axis eases by 3 a second, so it reaches 1 after 20 of the 30 frames. The player is
        // past x 1 by then.
        Frames(30, KeyCode.RightArrow);
        Assert.Equal("LinaWalkingRight", Get<Animator>("player").state);
        Assert.True(player.position.x > 1);
        // Released, the axis falls back to 0 within 20 frames, and the animation returns to idle.
        Frames(30);
        Assert.Equal("LinaIdle", Get<Animator>("player").state);
        float stop = player.position.x;
        Frames(30, KeyCode.LeftArrow);
        Assert.Equal("LinaWalkingLeft", Get<Animator>("player").state);
        Assert.True(player.position.x < stop - 1);
    }

    [Fact]
    public void TouchingATriggerSwitchesCameraAndListenerAndMovesLeftc()
    {
        Start(2);
        Advance(9);
        WalkTo("trigger1");
        Camera camera1 = Engine.objects.First(o => o.name == "camera1").GetComponent<Camera>();
        // Camera.main returns the first enabled camera, and the chapter camera comes first, so
        // camera1 wins only while the chapter camera is disabled.
        Assert.Same(camera1, Camera.main);
        Assert.True(camera1.GetComponent<AudioListener>().enabled);
        Assert.False(Get<Camera>("camera").enabled);
        Assert.False(Get<AudioListener>("camera").enabled);
        // Touching trigger1 moves leftc to the trigger's x of 10.
        Assert.Equal(10, Find("leftc").transform.position.x);
    }

    [Fact]
    public void FadesEndHiddenOrOpaque()
    {
        Start(1);
        Frames(70);
        Assert.False(Find("black").activeSelf);
        Advance(6);
        Assert.True(Find("black").activeSelf);
        Frames(70);
        // The test expects the second fade to keep raising alpha past 1 rather than stop at 1.
        Assert.True(Get<Image>("black").color.a > 1);
    }

    [Fact]
    public void DropdownSampleShowsBothValuesOrAsksForASelection()
    {
        Start(5);
        Scenes.Click("button");
        Assert.Equal("Error: Please make a selection", Get<TMP_Text>("text").text);
        // Setting a dropdown fires nothing. The sample reads both values only when the button is
        // clicked.
        Scenes.Set("dropdownWithoutPlaceholder", 1);
        Scenes.Set("dropdownWithPlaceholder", 2);
        Scenes.Click("button");
        Assert.Equal("Selected values:\n1 - 2", Get<TMP_Text>("text").text);
    }

    private static void Start(int scene)
    {
        Engine.Load(scene);
        // One frame runs every active script's Start and first Update before the test acts.
        Engine.Frame();
    }

    private static int ClickFrom(int scene, string button)
    {
        if (Engine.scene != scene) Start(scene);
        Scenes.Click(button);
        // A listener's LoadScene is applied at the end of this frame, so the returned scene is the
        // one the button led to.
        Engine.Frame();
        return Engine.scene;
    }

    private static void Frames(int count, params KeyCode[] keys)
    {
        for (int frame = 0; frame < count; frame++) Engine.Frame(keys);
    }

    private static void Press(KeyCode key)
    {
        // The release frame keeps two presses in a row apart with a frame where no key is held.
        Engine.Frame(key);
        Engine.Frame();
    }

    /// <summary>
    /// Opens the settings, closes them once Escape is let through again and runs a frame after.
    /// </summary>
    private static void OpenAndCloseSettings()
    {
        // The second Escape comes 33 frames after opening, past the half-second lock. The last
        // frame lets the close take effect.
        Press(KeyCode.Escape);
        Frames(31);
        Press(KeyCode.Escape);
        Frames(1);
    }

    private static void Advance(int lines)
    {
        for (int line = 0; line < lines; line++) Press(KeyCode.Space);
    }

    /// <summary>
    /// Holds the arrow toward the object until the player touches it, then lets go.
    /// </summary>
    private static void WalkTo(string name)
    {
        GameObject player = Find("player");
        GameObject target = Find(name);
        // The direction is chosen once from the starting x. The loop stops when the colliders
        // touch, when the player is hidden, or after 600 frames, which is 10 s.
        KeyCode arrow = target.transform.position.x > player.transform.position.x ? KeyCode.RightArrow : KeyCode.LeftArrow;
        for (int frame = 0; frame < 600 && player.activeSelf && !player.GetComponent<BoxCollider2D>().IsTouching(target.GetComponent<BoxCollider2D>()); frame++)
        {
            Engine.Frame(arrow);
        }
        // Twenty frames ease the axis from 1 down to 0, at 0.05 a frame, so the player stands
        // still before the next step.
        Frames(20);
    }

    private static (string, string, Color) Bubble()
    {
        return (Get<TMP_Text>("nameCharacter").text, Get<TMP_Text>("textInBubble").text, Get<TMP_Text>("nameCharacter").color);
    }

    private static GameObject Find(string name)
    {
        // First throws when no object has the name. Unlike Scenes.Find it returns hidden objects,
        // and for a repeated name such as camera1 it returns the earliest one created.
        return Engine.objects.First(o => o.name == name);
    }

    private static T Get<T>(string name)
    {
        // The result is null when the object lacks that component.
        return Find(name).GetComponent<T>();
    }
}
