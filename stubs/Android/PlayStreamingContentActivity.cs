// Replaces the Java activity com.welmeno.vrsecardboard.activities.PlayStreamingContentActivity (the native player for streamed videos): logs what it was asked to play.
using android.content;
using UnityEngine;

namespace com.welmeno.vrsecardboard.activities
{
    [JavaClass("com.welmeno.vrsecardboard.activities.PlayStreamingContentActivity")]
    public class PlayStreamingContentActivity
    {
        /// <summary>controllerOrientation is the controller's rotation as x, y, z, w.</summary>
        public static void startStreamingUnityPlayback(Context context, int contentId, string videoJson, float[] controllerOrientation)
        {
            Debug.Log("PlayStreamingContentActivity: streaming content " + contentId + ", controller orientation ("
                + string.Join(", ", controllerOrientation) + "), video JSON " + videoJson);
        }
    }
}
