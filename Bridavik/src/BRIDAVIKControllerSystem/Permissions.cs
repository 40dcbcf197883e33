using UnityEngine;

namespace BRIDAVIKControllerSystem
{
    /// <summary>
    /// Asks Android, through the Unity activity, for the runtime permissions the app needs to read
    /// and write its downloaded videos. Create makes the one instance; RequestPermissions asks.
    /// </summary>
    public class Permissions
    {
        private const int RequestCode = 1;

        private static readonly string[] Needed =
        {
            "android.permission.READ_EXTERNAL_STORAGE",
            "android.permission.WRITE_EXTERNAL_STORAGE"
        };

        public static Permissions Instance { get; private set; }

        public static void Create()
        {
            if (Instance == null)
            {
                Instance = new Permissions();
            }
        }

        public void RequestPermissions()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("requestPermissions", Needed, RequestCode);
        }
    }
}
