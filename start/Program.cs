// The start example: stands in for the host that loads scene 0 (see Host.cs), with the download server
// stand-in, and reads typed input from stdin, one command a line (Host.Help).
//   dotnet run --project start [-- options] [ToolSceneName]
//   --data DIR            the persistent-data folder (default: <temp>/card-game-start/persistent)
//   --clean               empty the persistent-data folder first (a first start: everything is downloaded)
//   --download-port N     the download server's port (default: a free one)
//   --download-running    a download server already listens on --download-port; start none
//   --step N              frames played after each input command (default 10)
//   --game-port N         the game-server stand-in's port (default 15800, where the client connects; 0: start none)
//   --redirect IP         the game server answers each account's first login with the gateway redirect to IP
//   --serve               only run the download server (on --download-port) until the end of input
//   --root DIR            the project's root, whose src/ is served and read (default: found from the working folder up)
//   ToolSceneName         start that tool scene instead of Main (Host.Tools: BattleTestScene, TestUI, ...)
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        var opt = new HostOptions { GamePort = StandIn.Servers.GameServerStandIn.DefaultPort };
        bool clean = false, serve = false;
        string tool = null;
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(a + " needs a value");
            switch (a)
            {
                case "--data": opt.DataDir = Next(); break;
                case "--clean": clean = true; break;
                case "--download-port": opt.DownloadPort = int.Parse(Next()); break;
                case "--download-running": opt.DownloadRunning = true; break;
                case "--step": opt.StepFrames = int.Parse(Next()); break;
                case "--game-port": opt.GamePort = int.Parse(Next()); break;
                case "--redirect": opt.Redirect = Next(); break;
                case "--serve": serve = true; break;
                case "--root": opt.Root = Next(); break;
                case "-h": case "--help": Console.WriteLine("usage: dotnet run --project start [-- --data DIR] [--clean] [--download-port N] [--download-running] [--step N] [--game-port N] [--redirect IP] [--serve] [--root DIR] [ToolSceneName]\n" + Host.Help); return 0;
                default:
                    if (a.StartsWith("-")) { Console.Error.WriteLine("unknown option " + a); return 2; }
                    tool = a; break;
            }
        }
        if (opt.DownloadRunning && opt.DownloadPort == 0) { Console.Error.WriteLine("--download-running needs --download-port"); return 2; }
        if (tool != null && Array.IndexOf(Host.Tools, tool) < 0) { Console.Error.WriteLine("no tool scene " + tool + " (" + string.Join(", ", Host.Tools) + ")"); return 2; }
        if (serve)
        {
            using (var server = new StandIn.Servers.DownloadServer(Path.Combine(opt.Root ?? Host.FindRoot(), "src", "Download"), opt.DownloadPort))
            {
                Console.WriteLine("[host] download server " + server.Url + " serving src/Download until the end of input");
                while (Console.ReadLine() != null) { }
            }
            return 0;
        }
        if (clean && Directory.Exists(opt.DataDir)) Directory.Delete(opt.DataDir, true);

        using (var host = new Host(opt))
        {
            host.Start(tool);
            if (tool != null) host.RunUntil(() => false, 2); // two seconds of frames: the tool's own loads (Start)
            else if (!host.RunStart(120) && !UnityEngine.Application.IsQuitRequested) Console.WriteLine("[host] the start did not reach the login screen; input is read anyway");
            if (UnityEngine.Application.IsQuitRequested) { host.Quit(); return 0; }
            Console.WriteLine("[host] ready. " + Host.Help);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!host.Command(line)) return 0;
            host.Quit();
        }
        return 0;
    }
}
