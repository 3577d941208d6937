// Host stand-in: the launch. Puts StartingScene (or the classes named on the command line) on the first GameObject,
// as the first scene holds it, and runs the engine stand-in's frames, printing the log and each scene load; then quits as the engine does.
// Usage: dotnet run --project stubs/Player [-- [--frames N] [ClassName ...]]
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = 1500;
        var names = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else names.Add(args[i]);
        }
        if (names.Count == 0) names.Add("StartingScene");
        var types = names.Select(n => Type.GetType(n + ", Game") ?? throw new ArgumentException("No class " + n + " in the game")).ToArray();

        Resources.PrefabWiring = SceneHost.Wire;
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Console.WriteLine(stack); };
        SceneHost.Open(types[0].Name, types);
        EngineLoop.Run(frames);
        // The engine's quit: OnApplicationQuit to the scripts, then the preferences go to disk for the next run.
        EngineLoop.SendToAll("OnApplicationQuit");
        PlayerPrefs.Save();
        Console.WriteLine("Stopped after " + Time.frameCount + " frames" + (EngineLoop.QuitRequested ? " (the game quit)" : "")
            + "; scenes loaded: " + string.Join(", ", UnityEngine.SceneManagement.SceneManager.LoadedScenes)
            + "; exceptions: " + EngineLoop.Errors.Count);
        return EngineLoop.Errors.Count == 0 ? 0 : 1;
    }
}
