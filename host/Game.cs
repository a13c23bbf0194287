// The host's command loop: turns typed lines into frames and input, and reports what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game
{
    /// <summary>
    /// The last value reported for each Text or Slider, so Report prints only changes. Entries are
    /// overwritten and never removed.
    /// </summary>
    readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
    /// <summary>
    /// The clip last announced for each AudioSource. A source is announced again only when it plays
    /// a different clip; replaying the same clip prints nothing.
    /// </summary>
    readonly Dictionary<AudioSource, AudioClip> heard = new Dictionary<AudioSource, AudioClip>();
    /// <summary>
    /// Starts null, so the first Report always prints the scene name.
    /// </summary>
    string sceneName;
    StringWriter output;

    // A fresh engine with the scenes registered, started in the named scene (or build index 0).
    public Game(string scene = null)
    {
        // Resets the engine first, so the scenes below are registered into fresh engine state.
        Engine.Reset();
        // A built game ships its StreamingAssets folder; the saves go inside it.
        Directory.CreateDirectory(Application.streamingAssetsPath);
        // Assets are read from the assets folder beside the program and shared by every scene
        // built from this Scenes object.
        new Scenes(new Assets(Path.Combine(AppContext.BaseDirectory, "assets"))).Register();
        // The initial load is captured like a command: the scene, one frame, then the first
        // report.
        Started = Capture(() =>
        {
            Engine.LoadScene(scene ?? "MainMenu");
            Frame();
            Report();
        });
    }

    // What the start printed.
    public string Started { get; }

    // Runs one command line and returns what it printed.
    public string Run(string line)
    {
        // Splits into at most two parts, the command and the rest. For example, "hold W+D 1.5"
        // gives "hold" and "W+D 1.5". Blank lines and lines starting with # print nothing.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return "";
        }
        string arg = words.Length > 1 ? words[1].Trim() : "";
        return Capture(() => Command(words[0], arg));
    }

    void Command(string command, string arg)
    {
        // hold and hover read these space-separated parts. The other commands use the whole
        // argument.
        string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "key":
                // One frame with the keys held, then one with none, so both the press and the
                // release are seen.
                Frame(Keys(arg));
                Frame();
                break;
            case "hold":
                KeyCode[] held = Keys(parts[0]);
                // Holds the keys for the rounded frame count, then adds a release frame. For
                // example, "hold W 0.5" holds W for 0.5 / Engine.FrameTime frames, rounded.
                for (int i = Frames(parts[1]); i > 0; i--)
                {
                    Frame(held);
                }
                Frame();
                break;
            case "click":
                // The mouse is down for one frame; the click itself runs in the next frame, after
                // input, matching Click's fire-on-release rule.
                Frame(new[] { KeyCode.Mouse0 });
                Frame(null, () => Click(arg));
                break;
            case "type":
                Frame(null, () => Type(arg));
                break;
            case "hover":
                Frame(null, () => Hover(parts[0], parts.Length > 1 && parts[1] == "on"));
                break;
            case "wait":
                // Stops early if the game asked to quit, so the remaining frames are not stepped.
                for (int i = Frames(arg); i > 0 && !Engine.QuitRequested; i--)
                {
                    Frame();
                }
                break;
            case "show":
                Show();
                // Returns before Report, because Show has already printed every display and
                // updated shown.
                return;
            default:
                Print("unknown command: " + command);
                // Unknown commands skip Report, so they print only the error line.
                return;
        }
        Report();
    }

    // Keys held together are joined with +, e.g. W+D; a digit names the key above the letters (Alpha1).
    static KeyCode[] Keys(string names) => names.Split('+').Select(n => Enum.Parse<KeyCode>(n.Length == 1 && char.IsDigit(n[0]) ? "Alpha" + n : n, true)).ToArray();

    /// <summary>
    /// Seconds are parsed with the invariant culture, so "1.5" reads the same in any locale. They
    /// are then divided by the frame time and rounded to whole frames.
    /// </summary>
    static int Frames(string seconds) => (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / Engine.FrameTime);

    void Frame(KeyCode[] keys = null, Action afterInput = null)
    {
        Engine.Step(keys, afterInput);
        // After each step, every active playing source whose clip has not yet been announced for
        // it prints one audio line.
        foreach (AudioSource source in Live<AudioSource>())
        {
            if (source.isPlaying && (!heard.TryGetValue(source, out AudioClip last) || last != source.clip))
            {
                heard[source] = source.clip;
                Print("audio " + source.name + ": " + source.clip.name);
            }
        }
    }

    // Fires on release, as Unity's EventSystem does: the first active, interactable Button on an object
    // named NAME, or NAME#2 for the second.
    void Click(string target)
    {
        string[] nameAndIndex = target.Split('#');
        // "Attack#2" gives index 1, which skips the first match. A bare name gives index 0.
        int index = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) - 1 : 0;
        // Live already limits the search to objects active in the hierarchy; the button must also
        // be enabled and interactable.
        Button button = Live<Button>().Where(b => b.name == nameAndIndex[0] && b.enabled && b.interactable).Skip(index).FirstOrDefault();
        if (button == null)
        {
            Print("no active button " + target);
            return;
        }
        button.onClick.Invoke();
    }

    void Type(string text)
    {
        // Only the first active InputField is used.
        InputField field = Live<InputField>().FirstOrDefault();
        if (field == null)
        {
            Print("no active input field");
            return;
        }
        field.text = text;
        // Sets the text, then raises onEndEdit with the same string, as finishing an edit would.
        field.onEndEdit.Invoke(text);
    }

    void Hover(string target, bool on)
    {
        EventTriggerType type = on ? EventTriggerType.PointerEnter : EventTriggerType.PointerExit;
        foreach (EventTrigger trigger in Live<EventTrigger>().Where(t => t.name == target))
        {
            // Every entry of the requested type runs, on every active trigger with that name. If
            // nothing matches, nothing is printed.
            trigger.triggers.Where(e => e.eventID == type).ToList().ForEach(e => e.callback.Invoke(new BaseEventData()));
        }
    }

    static IEnumerable<T> Live<T>() where T : Component
    {
        // Only components on objects active in the hierarchy. The result is copied into an array,
        // so later changes to Engine.Objects do not alter a caller's loop.
        return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
    }

    /// <summary>
    /// A slider shows as value/max, for example "35/100". Any other component is cast to Text.
    /// </summary>
    static string Shown(Component c) => c is Slider s ? s.value.ToString(CultureInfo.InvariantCulture) + "/" + s.maxValue.ToString(CultureInfo.InvariantCulture) : ((Text)c).text;

    /// <summary>
    /// Texts come first, then sliders, which fixes the order of the printed lines.
    /// </summary>
    static IEnumerable<Component> Displays() => Live<Text>().Cast<Component>().Concat(Live<Slider>());

    // The scene when it changed, then each active Text or Slider whose shown value changed.
    void Report()
    {
        string scene = SceneManager.GetActiveScene().name;
        if (scene != sceneName)
        {
            sceneName = scene;
            Print("scene: " + scene);
        }
        foreach (Component c in Displays())
        {
            string value = Shown(c);
            // An unseen Text counts as having been "", and an unseen Slider as null. So a new
            // empty label prints nothing, while a new slider always prints.
            if ((shown.TryGetValue(c, out string last) ? last : c is Text ? "" : null) != value)
            {
                Print(c.name + ": " + value);
            }
            // Recorded even when unchanged, so the next Report compares against the current value.
            shown[c] = value;
        }
    }

    void Show()
    {
        // The player is found by the Player tag, and the camera by the exact name "Main Camera".
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject camera = Engine.Objects.FirstOrDefault(go => go.name == "Main Camera");
        Print("scene: " + SceneManager.GetActiveScene().name);
        Print("player: " + (player != null ? player.transform.position.ToString() : "none"));
        Print("camera: " + (camera != null ? camera.transform.position.ToString() : "none"));
        foreach (Component c in Displays())
        {
            // Refreshes shown, so the next Report does not print these values again.
            shown[c] = Shown(c);
            Print(c.name + ": " + shown[c]);
        }
    }

    void Print(string line) => output.WriteLine(line);

    // What the action printed; a line repeated at once is printed once with its count.
    string Capture(Action action)
    {
        output = new StringWriter();
        // Engine output goes to the same writer, so engine messages and the host's lines keep
        // their order.
        Engine.Output = output;
        Engine.Guard(action);
        var printed = new StringWriter();
        string[] lines = output.ToString().Split(Environment.NewLine);
        // Length - 1 drops the empty piece after the final newline. For example, lines "a", "a",
        // "b" print as "a (x2)" and "b".
        for (int i = 0, count; i < lines.Length - 1; i += count)
        {
            for (count = 1; i + count < lines.Length - 1 && lines[i + count] == lines[i]; count++) { }
            printed.WriteLine(count > 1 ? lines[i] + " (x" + count + ")" : lines[i]);
        }
        return printed.ToString();
    }
}
