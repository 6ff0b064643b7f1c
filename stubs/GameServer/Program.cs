// Stand-in for the game's server: the program that runs it. The port is the one of the game's
// setting, src/Resources/GameServer.txt (found by walking up from the working folder), unless
// "--port N" is given. It serves until stopped (Ctrl+C).
using System;
using System.IO;
using System.Threading;

static class Program
{
    public static int Main(string[] args)
    {
        int port = -1;
        for (int i = 0; i + 1 < args.Length; ++i)
            if (args[i] == "--port")
                port = int.Parse(args[i + 1]);
        if (port < 0)
            port = new Uri(File.ReadAllText(FindSetting()).Trim()).Port;

        GameServer server = new GameServer();
        server.Start(port);
        Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/");

        ManualResetEventSlim stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
        stop.Wait();
        server.Stop();
        return 0;
    }

    static string FindSetting()
    {
        for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
        {
            string p = Path.Combine(d.FullName, "src", "Resources", "GameServer.txt");
            if (File.Exists(p))
                return p;
        }
        throw new FileNotFoundException("src/Resources/GameServer.txt not found above " + Directory.GetCurrentDirectory());
    }
}
