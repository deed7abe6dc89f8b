// Plays the engine's part for the game's scripts: creates each scene's objects as shared/JOBS.md
// says, reads a line at a time (`wait N` runs N seconds of frames, any other line presses the
// button of that name, with an int argument where one is given) and prints what a player sees.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Each entry point acts, then runs one frame, so pending loads finish and Awake, Start, Update and
/// due timers run before anything is read.
/// </summary>
public static class Program
{
    /// <summary>
    /// Frames add this times Time.timeScale; one second is eight frames.
    /// </summary>
    public const float FrameLength = 0.125f;
    // The current scene's script, whose public methods are its buttons.
    public static MonoBehaviour script;

    /// <summary>
    /// Engine.Frame matches these keys ignoring case and runs the builder after destroying the
    /// previous scene's objects.
    /// </summary>
    static Program()
    {
        Engine.scenes["video"] = Intro;
        Engine.scenes["MainMenu"] = Menu;
        Engine.scenes["LevelSelection"] = Selection;
        Engine.scenes["GamePlay"] = GamePlay;
    }

    public static void Main(string[] args)
    {
        Load(args.Length > 0 ? args[0] : "video");
        Console.WriteLine(Seen());
        string line;
        // Stops at end of input or once a button calls Application.Quit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // Parsed with the invariant culture, so "wait 0.5" reads the same everywhere.
            if (words[0] == "wait") Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            else Press(words[0], words.Skip(1).Select(w => (object)int.Parse(w)).ToArray());
            Console.WriteLine(Seen());
        }
    }

    public static void Load(string scene)
    {
        // LoadScene only marks the scene pending; this frame runs the old scene's Update and
        // timers first, then switches.
        SceneManager.LoadScene(scene);
        Engine.Frame(FrameLength);
    }

    public static void Wait(float seconds)
    {
        // Partial frames round up: 2.5 s is 20 frames, while 0.3 s gives 2.4, so i runs 0, 1, 2
        // and three frames pass.
        for (int i = 0; i < seconds / FrameLength; i++) Engine.Frame(FrameLength);
    }

    public static void Press(string button, params object[] args)
    {
        // Looks up a public method by exact name on script, which each scene builder replaces, so
        // presses after a load reach the new scene.
        script.GetType().GetMethod(button).Invoke(script, args);
        Engine.Frame(FrameLength);
    }

    // The scene's name, its shown objects (with the position of one not at zero) and its sound.
    public static string Seen() =>
        Engine.scene + ": " + string.Join(", ", Engine.objects.Where(o => o.activeInHierarchy).Select(o =>
            o.transform.position.Equals(new Vector3()) ? o.name
                : $"{o.name} at ({o.transform.position.x}, {o.transform.position.y}, {o.transform.position.z})"))
        + "; sound " + string.Join(", ", Engine.objects.Select(o => o.GetComponent<AudioSource>()).Where(a => a != null)
            .Select(a => (a.enabled ? "on" : "off") + (a.isPlaying ? " playing" : "")));

    static GameObject Make(string name, bool shown = true, GameObject parent = null)
    {
        var made = new GameObject(name);
        made.SetActive(shown);
        if (parent != null) made.transform.parent = parent.transform;
        return made;
    }

    static GameObject Sound(string name)
    {
        var made = Make(name);
        made.AddComponent<AudioSource>();
        return made;
    }

    static void Intro()
    {
        // Fields are filled before the frame's second StartAdded gives this behaviour Awake and
        // Start.
        var intro = Make("video").AddComponent<video>();
        intro.rawimage = Make("rawimage").AddComponent<RawImage>();
        intro.videoplayer = Make("videoplayer").AddComponent<VideoPlayer>();
        intro.audioSource = Make("audioSource").AddComponent<AudioSource>();
        script = intro;
    }

    static void Menu()
    {
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        // Dialogues start hidden and every mark shown; the tests expect the menu's start to leave
        // one quality mark and one sound mark shown.
        menu.SettingDialouge = Make("SettingDialouge", false);
        menu.PrivacyDialogue = Make("PrivacyDialogue", false);
        menu.highquality = Make("highquality");
        menu.Mediumquality = Make("Mediumquality");
        menu.lowquality = Make("lowquality");
        menu.on = Make("on");
        menu.off = Make("off");
        menu.audiosource = Sound("audiosource");
        script = menu;
    }

    static void Selection()
    {
        var selection = Make("LevelSelection").AddComponent<LevelSelection>();
        // Each lock is its level's child, so hiding either hides the lock for Seen and the tests'
        // Shown.
        selection.Level = Enumerable.Range(1, 4).Select(i =>
        {
            var level = Make("Level" + i);
            Make("Lock" + i, true, level);
            return level;
        }).ToArray();
        selection.Loading = Make("Loading", false);
        selection.audiosource = Sound("audiosource");
        script = selection;
    }

    static void GamePlay()
    {
        var manager = Make("GameManager").AddComponent<GameManager>();
        manager.Objective = Make("Objective", false);
        // Each objective shows only while the hidden Objective parent is also active.
        for (int i = 1; i <= 4; i++) Make("Objective" + i, false, manager.Objective);
        manager.Levels = Enumerable.Range(1, 4).Select(i =>
        {
            var level = Make("Level" + i, false);
            // Each cutscene is its level's first child, reached in the tests with GetChild(0).
            Make("Cutscene" + i, false, level);
            return level;
        }).ToArray();
        manager.CutSceneCam = new[] { Make("CutSceneCam", false) };
        manager.Level_start_point = Enumerable.Range(1, 4).Select(i =>
        {
            var point = Make("Level_start_point" + i);
            // position is a field of struct type, so x is set in place, giving points at x = 10,
            // 20, 30 and 40.
            point.transform.position.x = 10 * i;
            return point;
        }).ToArray();
        manager.Player = Make("Player", false);
        manager.Plusmark = Make("Plusmark", false);
        manager.controlls = Make("controlls", false);
        manager.Pause_Dialouge_Box = Make("Pause_Dialouge_Box", false);
        manager.Level_Complete_Dialogbox = Make("Level_Complete_Dialogbox", false);
        manager.Level_Fail = Make("Level_Fail", false);
        manager.audiosource = new[] { Sound("audiosource1"), Sound("audiosource2") };
        script = manager;
    }
}
