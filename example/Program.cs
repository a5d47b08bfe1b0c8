// The start: the host that does Unity's part. It builds the scene, runs the frames and turns the
// commands typed on standard input, one a line, into touches, keys and waits (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

/// <summary>
/// Stands in for the Unity player around the game. Main resets the engine, opens the prefs file and
/// registers the scene, then applies device flags from the arguments. It loads the scene and feeds
/// each line of standard input to Command. Command splits a line into words, looks up the second
/// word as an object name and turns the verb into presses, drags, slider or toggle values, mouse,
/// tilt and key input, pause broadcasts or timed runs. Most verbs then step one frame so their
/// effect shows. Show prints the visible texts and pressable buttons.
/// </summary>
public static class Program
{
    public const string PrefsFile = "prefs.json";

    public static int Main(string[] args)
    {
        // Start runs first; the device flags below are set after it and before the scene is
        // loaded.
        Start(args.Contains("debug"), PrefsFile);
        if (args.Contains("offline")) Device.Network = NetworkReachability.NotReachable;
        if (args.Contains("japanese")) Device.Language = SystemLanguage.Japanese;
        if (args.Contains("lowgpu")) Device.GraphicsMemorySize = 256;
        Engine.LoadScene(Scene.Name);
        // One frame runs before any input is read, so the first command meets a scene that has
        // already run a frame.
        Engine.Frame();
        string line;
        // The loop ends when the engine requests quit, when input runs out (ReadLine returns null)
        // or when Command returns false.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            if (!Command(line)) break;
        return 0;
    }

    /// <summary>A new phone: the engine reset, PlayerPrefs in that file (null: in memory), the scene registered.</summary>
    public static void Start(bool debug, string prefsFile)
    {
        // Reset comes first so a second Start begins with no objects or scenes from an earlier
        // run. The scene is only registered here with a builder that closes over the debug flag;
        // LoadScene in Main builds it.
        Engine.Reset();
        PlayerPrefs.Open(prefsFile);
        Engine.AddScene(Scene.Name, () => Scene.Build(debug));
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any system locale. Bad text throws
    /// FormatException, which Command catches.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one typed command; false for quit.</summary>
    public static bool Command(string line)
    {
        // A null separator splits on whitespace, and RemoveEmptyEntries drops runs of blanks, so
        // "press   Btn" gives two words. Blank lines and lines starting with # are skipped and
        // keep the loop going.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        // Only parse, index and argument errors are caught, for example "touch 5" with no second
        // number or "key Nope". Any other exception leaves Command.
        try
        {
            // The lookup runs for every command with a second word, including touch and wait where
            // that word is a number. Those cases never read target.
            GameObject target = w.Length > 1 ? Engine.Find(w[1]) : null;
            switch (w[0])
            {
                // Each verb is matched once with its word count and a found target. When that
                // check fails, the plain case below prints the reason. "press" alone gives usage.
                // "press Foo" with no Foo on screen gives "no Foo on the screen". "press Btn
                // extra" with Btn found also gives usage, since target is set but the count is
                // wrong.
                case "press" when w.Length == 2 && target != null: Engine.Press(target); break;
                case "drag" when w.Length == 4 && target != null: Engine.Drag(target, new Vector2(Number(w[2]), Number(w[3]))); break;
                case "set" when w.Length == 3 && target != null:
                    // A slider is tried before a toggle. A toggle is on only for "on", "true" or
                    // "1"; any other word turns it off. An object with neither prints a message
                    // and leaves through the inner break, skipping the frame.
                    if (target.GetComponent<Slider>() is Slider slider) slider.value = Number(w[2]);
                    else if (target.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = w[2] == "on" || w[2] == "true" || w[2] == "1";
                    else { Engine.Print(w[1] + " is no slider or toggle"); break; }
                    Engine.Frame();
                    break;
                case "press": case "drag": case "set":
                    Engine.Print(target == null && w.Length > 1 ? "no " + w[1] + " on the screen" : "usage: press NAME | drag NAME DX DY | set NAME VALUE");
                    break;
                case "touch": Input.SetMouse(true, new Vector2(Number(w[1]), Number(w[2]))); Engine.Frame(); break;
                // move keeps the current held state, so it drags while held and only hovers
                // otherwise. release keeps the last position.
                case "move": Input.SetMouse(Input.MouseHeld, new Vector2(Number(w[1]), Number(w[2]))); Engine.Frame(); break;
                case "release": Input.SetMouse(false, Input.mousePosition); Engine.Frame(); break;
                case "tilt": Input.SetAcceleration(new Vector3(Number(w[1]), Number(w[2]), Number(w[3]))); Engine.Frame(); break;
                case "key":
                    // Key names match case-insensitively. An unknown name throws
                    // ArgumentException, which is caught above. The key is held for exactly one
                    // frame and released in the next.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                    Input.SetKey(key, true); Engine.Frame();
                    Input.SetKey(key, false); Engine.Frame();
                    break;
                // Going to the background steps no frame. Coming back sends the resume and then
                // steps one.
                case "background": Engine.Broadcast("OnApplicationPause", true); break;
                case "foreground": Engine.Broadcast("OnApplicationPause", false); Engine.Frame(); break;
                case "wait": Engine.Run(Number(w[1])); break;
                case "show": Show(); break;
                case "quit": return false;
                default: Engine.Print("unknown command: " + line.Trim()); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Engine.Print("can't read: " + line.Trim());
        }
        // A command such as a quit button can request quit during its frames. Returning false then
        // stops Main's loop as well.
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Each transform from the object up to the root is checked. One enabled CanvasGroup with alpha
    /// at or below 0.01 hides the object; otherwise it counts as visible when it is active in the
    /// hierarchy.
    /// </summary>
    static bool Visible(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.enabled && g.alpha <= 0.01f) return false;
        return go.activeInHierarchy;
    }

    /// <summary>The name and text of every visible UI text, then the buttons that can be pressed.</summary>
    public static void Show()
    {
        // Iterates over a new list built from Engine.objects. Prints name and text for each Text
        // that is enabled, not empty, more than 0.01 opaque and visible.
        foreach (GameObject go in Engine.objects.ToList())
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text != "" && text.color.a > 0.01f && Visible(go))
                Engine.Print(go.name + ": " + text.text);
        }
        // Button names go on one line in Engine.objects order. A button must be enabled and
        // visible; interactable is not checked.
        Engine.Print("buttons: " + string.Join(" ", Engine.objects.Where(go => go.GetComponent<Button>() is Button b && b.enabled && Visible(go)).Select(go => go.name)));
    }
}
