// The start: plays the host's part of Unity. Points the stand-in at its folders, registers the scenes, loads the first
// one and runs the player loop in real time until the game quits (stdin "quit", Ctrl+C, --frames N or --seconds N).
// Any other line typed on stdin is the Return key pressed for a frame.
// Arguments: --save <folder> (or env GAME_SAVE_DIR), --frames N, --seconds N, --verbose, --scene <name> (opened once the
// first scene has set up the persistent managers, as in a build whose first scene it is; e.g. Airshow).
using System;
using System.IO;
using System.Threading;
using UnityEngine.StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
        bool verbose = Array.IndexOf(args, "--verbose") >= 0;
        int frames = 0;
        double seconds = 0;
        string scene = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--save") save = args[i + 1];
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
            if (args[i] == "--scene") scene = args[i + 1];
            if (args[i] == "--seconds") seconds = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
        }
        if (string.IsNullOrEmpty(save))
            save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "airline-manager");

        int quit = 0, key = 0;
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit = 1; };
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) if (line.Trim() == "quit") { quit = 1; break; } else key = 1; }) { IsBackground = true }.Start();

        Console.WriteLine("Start: save and prefs in " + save);
        Scenes.LogSteps();
        // The game's own log is quiet in a release build (MainMenu sets the level); --verbose keeps all of it.
        if (verbose) Host.FrameUpdate += () => BRAROZA.Log.Priority = BRAROZA.DebugPriority.All;
        Scenes.Boot(save);
        if (scene != null)
        {
            Host.Frame(0f);
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        }
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        int frame = 0;
        Host.Run(() =>
        {
            Thread.Sleep(15); // about 60 frames a second
            if (key == 2) { InputFeed.ReleaseKey(UnityEngine.KeyCode.Return); key = 0; }
            if (key == 1) { InputFeed.PressKey(UnityEngine.KeyCode.Return); key = 2; }
            frame++;
            return quit != 0 || (frames > 0 && frame > frames) || (seconds > 0 && clock.Elapsed.TotalSeconds >= seconds);
        });
        if (!Host.HasQuit) Host.Quit();
        Console.WriteLine("Start: quit after " + frame + " frames");
        return 0;
    }
}
