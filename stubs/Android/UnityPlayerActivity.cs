// Replaces the Java activity com.unity3d.player.UnityPlayerActivity: the activity the app runs in; it logs the activities and permissions it is asked for.
using android.content;
using UnityEngine;

namespace com.unity3d.player
{
    [JavaClass("com.unity3d.player.UnityPlayerActivity")]
    public class UnityPlayerActivity : Context
    {
        public void startActivity(Intent intent)
        {
            Debug.Log("UnityPlayerActivity: startActivity " + intent);
        }

        /// <summary>The runtime permissions asked for: logged (nothing here guards storage).</summary>
        public void requestPermissions(string[] permissions, int requestCode)
        {
            Debug.Log("UnityPlayerActivity: requestPermissions " + string.Join(", ", permissions) + " (request " + requestCode + ")");
        }
    }
}
