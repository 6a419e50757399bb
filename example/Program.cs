// The start: does Unity's part and no more. It builds the scene (SceneBuilder), wakes it, runs the
// frames and hands the player's input, one command a line, to the game:
//   tap | click NAME | swipe PAGE | key escape | wait SECONDS | send OBJECT METHOD [ARG] | screen | quit
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program {
    public static void Main() => Run(Console.In, Console.Out);

    /// <summary>
    /// Reads one command per line until the input ends, the quit command runs, or
    /// Host.QuitRequested turns true. The flag is tested before each read, so a command that
    /// requests quitting ends the loop before another line is consumed.
    /// </summary>
    public static void Run(TextReader input, TextWriter output) {
        // Debug output goes to the same writer as the echoed commands and the screen dumps.
        Debug.Out = output;
        // Resources (Assets/Resources/) are read from the build output, as from a player build.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        // The scene is built, then loaded, then stepped once. Build must run first because
        // LoadScene works on what it created. The first command therefore meets a scene that has
        // already had one step.
        SceneBuilder.Build();
        Host.LoadScene();
        Host.Step();
        string line;
        while (!Host.QuitRequested && (line = input.ReadLine()) != null) {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            output.WriteLine("> " + line);
            // Only the first space splits the line. For "send Bottle Flip 3", parts[0] is "send"
            // and arg is "Bottle Flip 3". Command names are matched case-sensitively.
            var parts = line.Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0]) {
                case "tap":
                    Host.Tap();
                    break;
                case "click":
                    // The name must match exactly, and the object must also pass Clickable. If
                    // several objects match, the first one in ActiveObjects order is clicked.
                    var target = Host.ActiveObjects().FirstOrDefault(g => g.name == arg && Clickable(g));
                    if (target == null) output.WriteLine("no active object to click named " + arg);
                    else Host.Click(target);
                    // The step runs even when nothing was clicked, so a failed click still
                    // advances the scene like a successful one.
                    Host.Step();
                    break;
                case "swipe":
                    // Only one scroller is looked up. The page number is parsed with the invariant
                    // culture, and a non-numeric page makes int.Parse throw out of Run.
                    var scroller = UnityEngine.Object.FindObjectOfType<EnhancedScroller>();
                    if (scroller == null) output.WriteLine("no scroller shown");
                    else scroller.Swipe(int.Parse(arg, CultureInfo.InvariantCulture));
                    Host.Step();
                    break;
                case "key":
                    // Only "escape" maps to a key. Any other key name presses nothing, but the
                    // scene is still stepped.
                    if (arg == "escape") Host.PressKey(KeyCode.Escape);
                    Host.Step();
                    break;
                case "wait":
                    // wait is the only command that calls Host.Run instead of Host.Step. With the
                    // invariant culture, "0.5" always means half a second.
                    Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "send":
                    // The split allows at most three words, so the third keeps its spaces. "Bottle
                    // SetGems 100 200" gives "Bottle", "SetGems" and "100 200". A missing argument
                    // is passed as null.
                    var words = arg.Split(' ', 3);
                    if (words.Length < 2) output.WriteLine("send OBJECT METHOD [ARG]");
                    else Host.UnitySendMessage(words[0], words[1], words.Length > 2 ? words[2] : null);
                    Host.Step();
                    break;
                case "screen":
                    // Printing the screen does not step, so repeated screen commands show the same
                    // moment.
                    PrintScreen(output);
                    break;
                case "quit":
                    return;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }
    }

    /// <summary>
    /// An object counts as clickable if it has its own Button, or if it or any ancestor carries an
    /// IPointerClickHandler.
    /// </summary>
    static bool Clickable(GameObject go) {
        if (go.GetComponent<Button>() != null) return true;
        for (var t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<IPointerClickHandler>() != null) return true;
        return false;
    }

    /// <summary>
    /// An object counts as hidden when it or any ancestor has an x or y local scale of exactly
    /// zero. A scale of 0.001 still counts as visible.
    /// </summary>
    static bool Visible(GameObject go) {
        for (var t = go.transform; t != null; t = t.parent)
            if (t.localScale.x == 0 || t.localScale.y == 0) return false;
        return true;
    }

    /// <summary>The active texts, icons and buttons, the bottle's place and state, and the gems.</summary>
    static void PrintScreen(TextWriter output) {
        output.WriteLine("--- screen at " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + "s");
        foreach (var go in Host.ActiveObjects().Where(Visible)) {
            var text = go.GetComponent<Text>();
            // Empty texts are skipped, and newlines become " | " so each entry stays on one output
            // line.
            if (text != null && text.text.Length > 0) output.WriteLine("text " + go.name + ": " + text.text.Replace("\n", " | "));
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) output.WriteLine("image " + go.name + ": " + image.sprite.name);
            // Only a partial fill is reported. An image at 0.25 prints "filled 0.25", while a full
            // image prints nothing extra.
            if (image != null && image.fillAmount < 1f) output.WriteLine("image " + go.name + " filled " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
            var button = go.GetComponent<Button>();
            // One object can print up to four lines: text, sprite, fill and button.
            if (button != null) output.WriteLine("button " + go.name + (button.interactable ? "" : " (disabled)"));
        }
        var bottle = BottleControl.Instance;
        if (bottle != null) {
            var p = bottle.transform.position;
            // Adding 0.0 turns a negative zero into positive zero. For example, x = -0.001 rounds
            // to -0 and would otherwise print as "-0.00"; here it prints "0.00".
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "bottle at ({0:F2}, {1:F2}) {2}, turned {3:F0} degrees",
                Math.Round(p.x, 2) + 0.0, Math.Round(p.y, 2) + 0.0, bottle.IsInAir ? "in the air" : "standing", bottle.FlipAngle));
        }
        output.WriteLine("gems: " + GameData.Instance.Gems);
        output.WriteLine("---");
    }
}
