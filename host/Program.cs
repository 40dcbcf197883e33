// The start: fills the build's scene list, loads build index 0 and runs the frame loop in real time,
// reading typed lines from the console; or, with --serve, runs one of the server stand-ins.
using System;
using System.Linq;
using UnityEngine;
using Servers;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        int serve = Array.IndexOf(args, "--serve");
        if (serve >= 0) return Serve(args.ElementAtOrDefault(serve + 1));
        if (!args.Contains("--no-servers")) StaticFileServer.Start();
        Scenes.AddToBuild();
        if (args.Contains("--home3d")) Scenes.UseHome3D();
        if (args.Contains("--gaze")) Scenes.UseGaze();
        GvrController.AddConsoleCommands();
        SceneManager.LoadScene(0);
        ConsoleController.ReadStandardInput();
        EngineLoop.Run();
        // As the player does on quit: the process ends, with the app's own threads.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Runs a server stand-in until the process is stopped.</summary>
    static int Serve(string which)
    {
        switch (which)
        {
            case "catalogue":
                StaticFileServer.Start();
                break;
            case "downloader":
                BackgroundDownloader.Start();
                break;
            default:
                Console.Error.WriteLine("Usage: Host.exe [--no-servers] | --serve catalogue|downloader");
                return 2;
        }
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        return 0;
    }
}
