// The start: the host's part of the engine stand-in. It sets the data folder (src/Resources) and
// a save folder, loads the first scene and runs frames, reading typed commands from standard
// input as the stand-in of a touch screen and a display (see Commands).
using System;
using System.IO;
using UnityEngine.StandIn;

public static class Program
{
    public const string c_firstScene = "MainBuilding";

    public static int Main(string[] args)
    {
        string root = FindRoot();
        Player.DataPath = Path.Combine(root, "src", "Resources");
        string save = Path.Combine(root, "save");
        for (int i = 0; i + 1 < args.Length; ++i)
            if (args[i] == "--save")
                save = args[i + 1];
        Player.SavePath = save;

        Commands commands = new Commands(Console.Out);
        Player.LoadScene(c_firstScene);
        Player.Frame();
        string line;
        while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!commands.Run(line))
                break;
        }
        return 0;
    }

    static string FindRoot()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
                    return d.FullName;
        return Directory.GetCurrentDirectory();
    }
}
