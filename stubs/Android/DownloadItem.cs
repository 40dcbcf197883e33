// Replaces the Java class com.welmeno.contentdownloadplugin.models.DownloadItem: what the content-download plugin fetches for one content id.
using android.content;
using UnityEngine;

namespace com.welmeno.contentdownloadplugin.models
{
    [JavaClass("com.welmeno.contentdownloadplugin.models.DownloadItem")]
    public class DownloadItem
    {
        internal readonly int contentId;
        internal readonly string[] urls;
        internal bool writeJson;
        internal string json;
        internal string notificationTitle;
        internal string notificationImage;
        internal Intent resultIntent;

        public DownloadItem(int contentId, string[] urls)
        {
            this.contentId = contentId;
            this.urls = urls;
        }

        /// <summary>When writeJson is set, json is written into the content's folder once every url is there.</summary>
        public void setWriteJson(bool writeJson, string json)
        {
            this.writeJson = writeJson;
            this.json = json;
        }

        public void setNotificationInfo(string title, string image)
        {
            notificationTitle = title;
            notificationImage = image;
        }

        /// <summary>The activity the download's notification opens.</summary>
        public void setResultIntent(Intent intent)
        {
            resultIntent = intent;
        }
    }
}
