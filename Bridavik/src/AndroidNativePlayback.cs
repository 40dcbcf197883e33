/*
 * Starts Android Java activities that play a content item, either from local storage or by
 * streaming. Both methods get the application context through UnityPlayer's current activity. They
 * then call a static Java method on the activity class with the content id and the Gvr
 * controller's current orientation. The streaming method also serializes the cached video data for
 * that id to JSON and passes it along.
 */
using UnityEngine;

public class AndroidNativePlayback : MonoBehaviour {

    public static void StartLocalActvity(int contentId)
    {
        Debug.Log("AndroidNativePlayback : StartLocalActivity");
        
        AndroidJavaClass playerActivity;
        AndroidJavaObject applicationContext = GetContext();

        playerActivity = new AndroidJavaClass("com.welmeno.vrsecardboard.activities.PlayLocalContentActivity");
        playerActivity.CallStatic("startLocalUnityPlayback", applicationContext, contentId, true, GetControllerOffset());
    }

    public static void StartStreamingActivity(int contentId)
    {
        Debug.Log("AndroidNativePlayback : StartStreamingActivity");

        AndroidJavaClass playerActivity;
        AndroidJavaObject applicationContext = GetContext();

        string json = BridavikCaching2.GetVideoData(contentId).ToJSONString(false);

        playerActivity = new AndroidJavaClass("com.welmeno.vrsecardboard.activities.PlayStreamingContentActivity");
        playerActivity.CallStatic("startStreamingUnityPlayback", applicationContext, contentId, json, GetControllerOffset());
    }

    private static AndroidJavaObject GetContext()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        //needed to start the activity
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        return currentActivity.Call<AndroidJavaObject>("getApplicationContext");
    }

    private static float[] GetControllerOffset()
    {
        Quaternion controllerOrientation = GvrController.Orientation;
        // The quaternion is flattened in x, y, z, w order, so the Java side must read the four
        // floats in that same order.
        float[] offset = { controllerOrientation.x, controllerOrientation.y, controllerOrientation.z, controllerOrientation.w };
        return offset;
    }

}
