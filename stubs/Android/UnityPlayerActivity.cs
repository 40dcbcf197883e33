// Replaces the Java activity com.unity3d.player.UnityPlayerActivity: the activity the app runs in; it logs the activities it is asked to start.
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
    }
}
