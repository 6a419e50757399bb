using System.Diagnostics;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start as the player would: its own process, input lines in, what it prints out.</summary>
static class Start {
    public const string Play = "click PlayButton\n";
    public const string Jump = "tap\nwait 1\n";
    public static readonly string FiveJumps = string.Concat(Enumerable.Repeat(Jump, 5));
    /// <summary>From the last prop of the first level: a double jump over the gap, then the finish.</summary>
    public const string DoubleJumpToFinish = "tap\nwait 0.36\ntap\nwait 1.2\ntap\nwait 1.5\n";
    public static readonly string WinLevel1 = Play + FiveJumps + DoubleJumpToFinish;
    /// <summary>The first level lost: a single jump falls into the gap.</summary>
    public static readonly string FallLevel1 = Play + FiveJumps + "tap\nwait 1.5\n";

    public static string NewSave() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    public static string Run(string save, string input) {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"") {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        info.Environment["PLAYERPREFS_PATH"] = save;
        using var process = Process.Start(info);
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>The screens printed by the `screen` command, in order.</summary>
    public static string[] Screens(string output) => output.Split("--- screen").Skip(1).Select(s => s.Split("\n---")[0]).ToArray();

    public static JObject Saved(string save) =>
        JObject.Parse((string)JObject.Parse(File.ReadAllText(save))["GameData_save_v001"]);

    public static void EditSave(string save, Action<JObject> edit) {
        var prefs = JObject.Parse(File.ReadAllText(save));
        var data = Saved(save);
        edit(data);
        prefs["GameData_save_v001"] = data.ToString();
        File.WriteAllText(save, prefs.ToString());
    }
}

/// <summary>The start's scene in this process, for the rules the jobs rest on: a fresh save, the
/// scene built and woken, its log kept.</summary>
static class Scene {
    public static StringWriter Log;

    public static void Load(Action<GameData> setup = null) {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Host.Clear();
        PlayerPrefs.FilePath = Start.NewSave();
        GameData.Instance.Reset();
        setup?.Invoke(GameData.Instance);
        UnityEngine.Debug.Out = Log = new StringWriter();
        SceneBuilder.Build();
        Host.LoadScene();
        Host.Step();
    }

    public static T Find<T>(string name = null) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>(true).First(c => name == null || c.name == name);

    public static void Click(string name) {
        Host.Click(Host.ActiveObjects().First(g => g.name == name));
        Host.Step();
    }

    public static void PlayUntil(Func<bool> done, float seconds = 10) {
        for (float t = 0; t < seconds && !done(); t += Host.FrameTime) Host.Step();
    }
}
