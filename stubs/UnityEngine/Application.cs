// Stand-in for Unity's Application: the data folders (from settings), the platform, level loading and quitting.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitting;

        /// <summary>BRIDAVIK_DATA, or a folder "bridavik-data" in the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("BRIDAVIK_DATA") ?? Path.GetFullPath("bridavik-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The StreamingAssets folder beside the program, or BRIDAVIK_STREAMING_ASSETS.</summary>
        public static string streamingAssetsPath
        {
            get { return Environment.GetEnvironmentVariable("BRIDAVIK_STREAMING_ASSETS") ?? Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isPlaying { get { return true; } }

        public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }

        public static void Quit()
        {
            if (!quitting) Debug.Log("Application.Quit");
            quitting = true;
        }
    }

    public enum RuntimePlatform { Android, PS4, WindowsPlayer, OSXPlayer, LinuxPlayer }
}
