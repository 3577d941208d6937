// Stand-in for the game's own HTTP server, run on its own: dotnet run --project stubs/GameServer [port].
using System;
using System.Threading;

public static class GameServerProgram
{
    public const int DefaultPort = 8480;

    // The port: the first argument, else GAME_SERVER_PORT, else DefaultPort.
    public static void Main(string[] args)
    {
        string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        int port = string.IsNullOrEmpty(portText) ? DefaultPort : int.Parse(portText);
        var server = new GameServer();
        server.Logged += line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
        server.Start(port);
        Console.WriteLine("Game server stand-in listening on " + server.Url + " (run the game with GAME_SERVER_URL=" + server.Url + ")");
        Console.WriteLine("Chat server handed out: " + server.XmppAddress + ":" + server.XmppPort + " (domain " + server.XmppDomain + ")");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.Wait();
        server.Stop();
    }
}
