// Replaces the Java activity com.welmeno.vrsecardboard.activities.PlayLocalContentActivity (the native player for downloaded videos): logs what it was asked to play.
using android.content;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.welmeno.vrsecardboard.activities
{
    [JavaClass("com.welmeno.vrsecardboard.activities.PlayLocalContentActivity")]
    public class PlayLocalContentActivity
    {
        /// <summary>The video is found from the id through the content's downloaded JSON. The app always
        /// passes true as flag; controllerOrientation is the controller's rotation as x, y, z, w.</summary>
        public static void startLocalUnityPlayback(Context context, int contentId, bool flag, float[] controllerOrientation)
        {
            var downloader = com.brinelindigital.contentdownloadplugin.ContentDownloader.getInstance(context);
            string json = downloader.getJsonValuesForId(contentId);
            string video = json != null ? (string)JObject.Parse(json).SelectToken("videoData[0].video") : null;
            Debug.Log("PlayLocalContentActivity: playing content " + contentId + " from " + (downloader.getLocalVideoUri(contentId, video) ?? "nowhere (not downloaded)")
                + ", flag " + flag + ", controller orientation (" + string.Join(", ", controllerOrientation) + ")");
        }
    }
}
