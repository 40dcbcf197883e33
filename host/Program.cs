// The start: fills the build's scene list, loads build index 0 and runs the frame loop in real time,
// reading typed lines from the console; or, with --serve, runs one of the server stand-ins.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        int serve = Array.IndexOf(args, "--serve");
        if (serve >= 0) return Serve(args.ElementAtOrDefault(serve + 1));
        Scenes.AddToBuild();
        SceneManager.LoadScene(0);
        ConsoleController.ReadStandardInput();
        EngineLoop.Run();
        return 0;
    }

    /// <summary>Runs a server stand-in until its standard input ends.</summary>
    static int Serve(string which)
    {
        switch (which)
        {
            default:
                Console.Error.WriteLine("Usage: Host.exe [--serve catalogue|store|downloader]");
                return 2;
        }
    }
}
