// Does Unity's part for this game: builds the scenes as the Inspector would set them, registers them
// in the build settings, runs the frames and turns typed commands into a user's actions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each frame lasts 1/32 s. The wait command turns seconds into a count of frames with this
    /// value, so "wait 1" runs 32 frames plus the one that Execute always adds.
    /// </summary>
    public const float FrameTime = 1f / 32f;
    private const string Help = "Commands: click NAME | type NAME TEXT | slide NAME VALUE | wait SECONDS | open SCENE";

    public static void Main()
    {
        BuildScenes();
        // Loading builds the scene's objects, but Start only runs inside a frame. This frame
        // therefore has to run before Show prints the scene's first state.
        SceneManager.LoadScene("Intro");
        Engine.Frame(FrameTime);
        Console.WriteLine(Help);
        Show();
        string line;
        // The loop ends when Application.Quit has set quitRequested, as the Intro's Close button
        // does, or when ReadLine returns null at the end of input.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Echoing each command when input is piped keeps every command next to its output in
            // the transcript.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            // A missing word (for example "slide Slider1" with no value, which reaches words[2])
            // raises IndexOutOfRangeException. A number that does not parse raises
            // FormatException. Both of these print the help text, and any other exception is not
            // caught.
            try
            {
                Execute(line);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine(Help);
            }
            // Nothing is printed after a quit.
            if (!Engine.quitRequested) Show();
        }
    }

    /// <summary>
    /// One user action on the open scene, then one frame.
    /// </summary>
    public static void Execute(string line)
    {
        // Splitting into at most three parts keeps the spaces in typed text: "type PlayerNameField
        // Al B" gives "type", "PlayerNameField" and "Al B". An empty line gives the single word
        // "", which falls to the default case.
        string[] words = line.Trim().Split(' ', 3);
        // words[1] is only read for the three commands that name a target, so "wait" and "open"
        // never look it up as an object.
        GameObject target = words[0] == "click" || words[0] == "type" || words[0] == "slide" ? Find(words[1]) : null;
        // An object that is inactive, or whose parent is inactive, counts as absent. The command
        // then reaches the "Nothing active" message instead of acting on a hidden control.
        if (target != null && !target.activeInHierarchy) target = null;
        switch (words[0])
        {
            // The case guards are tried in order, so a Toggle wins over a Button on the same
            // object. Setting isOn raises the toggle's onValueChanged, just as a click would.
            case "click" when target?.GetComponent<Toggle>() != null:
                target.GetComponent<Toggle>().isOn = !target.GetComponent<Toggle>().isOn;
                break;
            case "click" when target?.GetComponent<Button>() != null:
                target.GetComponent<Button>().onClick.Invoke();
                break;
            case "type" when target?.GetComponent<TMP_InputField>() != null:
                // "type NAME" with no text clears the field.
                target.GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "slide" when target?.GetComponent<Slider>() != null:
                // The slider clamps the parsed value to its range, so "slide Slider2 20" ends at
                // 14.
                target.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "wait":
                // The cast truncates: "wait 9.9" gives 9.9 / (1/32) = 316.8, so 316 frames run,
                // plus one more at the end. Anything below 1/32 s runs no extra frames.
                for (int frames = (int)(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); frames > 0; frames--)
                {
                    Engine.Frame(FrameTime);
                }
                break;
            case "open":
                // A scene name that is not registered is logged as an error, and the current scene
                // stays open.
                SceneManager.LoadScene(words[1]);
                break;
            case "click":
            case "type":
            case "slide":
                Console.WriteLine($"Nothing active named '{words[1]}' takes '{words[0]}'");
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
        // Every command, even an unknown one, ends with one frame. This frame calls Start on a
        // scene that has just opened and lets Update react to the action.
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// What the screen shows: each active object with its text, state and sound.
    /// </summary>
    public static void Show()
    {
        Console.WriteLine($"--- {Engine.activeScene} ---");
        // Objects are printed in the order they were created, and any object that is inactive
        // itself or through a parent is skipped.
        foreach (GameObject obj in Engine.sceneObjects.Where(o => o.activeInHierarchy))
        {
            List<string> parts = new List<string>();
            foreach (Component component in obj.allComponents)
            {
                switch (component)
                {
                    // Newlines are replaced with spaces so that each object stays on a single
                    // output line, and the colour is printed through Color.ToString.
                    case TMP_Text text: parts.Add($"\"{text.text.Replace("\n", " ")}\" {text.color}"); break;
                    case TMP_InputField field: parts.Add($"field \"{field.text}\""); break;
                    case Toggle toggle: parts.Add(toggle.isOn ? "[x]" : "[ ]"); break;
                    case Slider slider: parts.Add($"slider {slider.value:F2}"); break;
                    case Scrollbar scrollbar: parts.Add($"scrollbar {scrollbar.value:F2}"); break;
                    case Image image: parts.Add($"image {image.color}" + (image.type == Image.Type.Filled ? $" fill {image.fillAmount:F2}" : "")); break;
                    // Only sources that are playing are printed. A playing source always has a
                    // clip, because Play sets isPlaying only when the clip is set.
                    case AudioSource source when source.isPlaying: parts.Add($"playing {source.clip.name} pitch {source.pitch:F2} time {source.time:F2}"); break;
                }
            }
            // Objects with nothing to print, such as the controllers, are left out.
            if (parts.Count > 0) Console.WriteLine($"{obj.name}: {string.Join(", ", parts)}");
        }
    }

    /// <summary>
    /// This returns the first object with that name in the open scene, or null if there is none.
    /// </summary>
    public static GameObject Find(string name) => Engine.sceneObjects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// Sets a serialized field, as the engine does when it loads a scene.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // Reflection lets private [SerializeField] fields be set from outside the class. A field
        // name that does not exist makes GetField return null, and SetValue is then called on
        // null.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Each scene is registered as a builder that runs on every load, so opening a scene again
    /// gives fresh objects.
    /// </summary>
    public static void BuildScenes()
    {
        Engine.AddScene("Intro", BuildIntro);
        Engine.AddScene("Search", BuildSearch);
        Engine.AddScene("Game", BuildGame);
    }

    private static T Make<T>(string name, GameObject parent = null) where T : Component, new()
    {
        // The new GameObject adds itself to the open scene's object list before the component is
        // added.
        return new GameObject(name, parent).AddComponent<T>();
    }

    private static TMP_Text Label(string name, string text, GameObject parent = null)
    {
        TMP_Text label = Make<TMP_Text>(name, parent);
        label.text = text;
        return label;
    }

    private static Button LabelledButton(string name, string text)
    {
        Button button = Make<Button>(name);
        // The label sits on the button's own object, so Show prints the button's text on the
        // button's line.
        button.gameObject.AddComponent<TMP_Text>().text = text;
        return button;
    }

    private static void BuildIntro()
    {
        IntroController intro = Make<IntroController>("IntroController");
        intro.nextScene = "Game";
        LabelledButton("EnterButton", "Enter").onClick.AddListener(intro.Enter);
        LabelledButton("CloseButton", "Close").onClick.AddListener(intro.CloseGame);
    }

    private static void BuildSearch()
    {
        SearchManager search = Make<SearchManager>("SearchManager");
        search.playerNameField = Make<TMP_InputField>("PlayerNameField");
        search.searchButton = LabelledButton("SearchButton", "Search");
        search.targetImage = Make<Image>("TargetImage").gameObject;
        // The target image starts hidden, and the tests expect the search to reveal it.
        search.targetImage.SetActive(false);
    }

    private static void BuildGame()
    {
        AudioManager manager = Make<AudioManager>("AudioManager");
        AudioTrack[] tracks = new AudioTrack[12];
        for (int i = 0; i < tracks.Length; i++)
        {
            tracks[i] = Make<AudioTrack>($"Track{i + 1}");
            // 30 × 44100 samples at 44100 Hz give a clip of 30 seconds.
            tracks[i].audioClip = AudioClip.Create($"Clip{i + 1}", 30 * 44100, 44100);
            Set(tracks[i], "trackName", $"Song {i + 1}");
            // The button and the label sit on the track's own object, so "click TrackN" presses
            // that track's button. The toggle is a separate object named ToggleN.
            Set(tracks[i], "trackButton", tracks[i].gameObject.AddComponent<Button>());
            Set(tracks[i], "trackText", tracks[i].gameObject.AddComponent<TMP_Text>());
            Set(tracks[i], "trackToggle", Make<Toggle>($"Toggle{i + 1}"));
            GameObject preview = Make<Image>($"Preview{i + 1}").gameObject;
            // Each preview starts hidden.
            preview.SetActive(false);
            Set(tracks[i], "previewImage", preview);
        }

        TrackPlayer player = Make<TrackPlayer>("TrackPlayer");
        Set(player, "audioManager", manager);
        Set(player, "audioTracks", tracks);
        Set(player, "playButton", LabelledButton("TrackPlayerButton", "Play the three to guess"));

        SliderMovement[] sliders = new SliderMovement[3];
        Button[] controls = new Button[3];
        TMP_Text[] speedTexts = new TMP_Text[3];
        Image[] indicators = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            Slider slider = Make<Slider>($"Slider{i + 1}");
            // The range is set before the value, so 7 is clamped to 0.5–14. Setting the value
            // first would clamp it to the default maximum of 1. No listener exists yet, so this
            // first change notifies nobody.
            slider.minValue = 0.5f;
            slider.maxValue = 14f;
            slider.value = 7f;
            sliders[i] = slider.gameObject.AddComponent<SliderMovement>();
            Set(sliders[i], "speedSlider", slider);
            // The control labels start empty, the speed texts start hidden, and the indicators are
            // Filled so that Show prints their fill amount.
            controls[i] = LabelledButton($"Control{i + 1}", "");
            speedTexts[i] = Label($"SpeedText{i + 1}", "");
            speedTexts[i].gameObject.SetActive(false);
            indicators[i] = Make<Image>($"SpeedIndicator{i + 1}");
            indicators[i].type = Image.Type.Filled;
        }

        // The stars and StarsCountText are children of this container, so hiding the container
        // hides all of them through activeInHierarchy.
        GameObject starsContainer = new GameObject("StarsContainer");
        Image[] stars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            stars[i] = Make<Image>($"Star{i + 1}", starsContainer);
            stars[i].color = Color.yellow;
        }

        Set(manager, "audioTracks", tracks);
        Set(manager, "trackPlayer", player);
        Set(manager, "sliderMovements", sliders);
        Set(manager, "audioDuration", 20f);
        Set(manager, "selectionCountText", Label("SelectionCountText", ""));
        Set(manager, "playSelectedButton", LabelledButton("PlaySelectedButton", "Play selected"));
        Set(manager, "stopAllButton", LabelledButton("StopAllButton", "Stop all"));
        Set(manager, "replayLastButton", LabelledButton("ReplayLastButton", "Replay last"));
        Set(manager, "progressScrollbar", Make<Scrollbar>("ProgressScrollbar"));
        Set(manager, "starsContainer", starsContainer);
        Set(manager, "stars", stars);
        Set(manager, "starsCountText", Label("StarsCountText", "", starsContainer));
        Set(manager, "individualPlayButtons", controls);
        Set(manager, "speedDisplayTexts", speedTexts);
        Set(manager, "speedIndicators", indicators);
    }
}
