// Starts the app as the start does, in a fresh data folder, and steps its frames.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>As a new start of the app: forgets every object and scene, sets the app's and the start's static
    /// fields as a new process has them, and points persistentDataPath at the data folder given (a restart over
    /// it), else at a new empty folder.</summary>
    public static string Fresh(string data = null)
    {
        SceneManager.Clear();
        foreach (Type type in typeof(BridavikCaching2).Assembly.GetTypes().Concat(typeof(Scenes).Assembly.GetTypes()))
        {
            if (type.ContainsGenericParameters) continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
            }
            type.TypeInitializer?.Invoke(null, null);
        }
        data = data ?? Path.Combine(Path.GetTempPath(), "bridavik-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("BRIDAVIK_DATA", data);
        return data;
    }

    static int port;

    /// <summary>Starts the catalogue stand-in over the sample catalogue (or the folder given) on a port free at
    /// the first call, the same for the whole run (the app keeps the catalogue's address once read), and points the app at it.</summary>
    public static void Catalogue(string folder = null)
    {
        if (port == 0)
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Servers.StaticFileServer.Start(folder, port);
        Environment.SetEnvironmentVariable("BRIDAVIK_CATALOGUE_URL", Servers.StaticFileServer.Address + "catalogue.json");
    }

    /// <summary>A copy of the sample catalogue in the folder "served" under the data folder, for a case to change.</summary>
    public static string SampleCopy(string data)
    {
        string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue");
        string folder = Path.Combine(data, "served");
        foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(folder, file.Substring(sample.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return folder;
    }

    /// <summary>The start: the scene list and build index 0.</summary>
    public static void Start()
    {
        Scenes.AddToBuild();
        SceneManager.LoadScene(0);
        EngineLoop.Step(0);
    }

    /// <summary>Steps frames until the condition holds; false after the time of the game given. The game runs
    /// at most four times as fast as real time, so requests and downloads keep their pace with its timeouts.</summary>
    public static bool Until(Func<bool> condition, float seconds = 10)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        double last = 0;
        for (float t = 0; t < seconds; )
        {
            if (condition()) return true;
            System.Threading.Thread.Sleep(2);
            double now = clock.Elapsed.TotalSeconds;
            float dt = (float)Math.Min(1.0 / 30, 4 * (now - last));
            last = now;
            EngineLoop.Step(dt);
            t += dt;
        }
        return condition();
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>Opens the pause panel's test scene and waits until its panel shows the first video and takes input.</summary>
    public static VideoPause PauseScene()
    {
        SceneManager.LoadScene(Scenes.PauseTestScene);
        Assert.True(Until(() => VideoPause.instance != null && VideoPause.instance.title.text == "Harbour at Dawn" && !BridavikInput.InputIsBlocked, 30));
        return VideoPause.instance;
    }
}
