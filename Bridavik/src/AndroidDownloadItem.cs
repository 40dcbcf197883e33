using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Describes one download for the plugin's DownloadItem. Configure it fully before the first
/// GetJavaObject call.
/// </summary>
public class AndroidDownloadItem
{
    //Bundle key for the notifiation intent
    private static string EXTRA_NOTIFICATION = "notificationIntent";

    //Control over what is actually created
    public int contentId;
    public string[] urls;
    private bool useNotification;
    private bool writeJson;

    private string notify_Title;
    private string notify_Image;
    private AndroidJavaObject notify_ResultIntent;

    private string json;

    //cache the java item for later
    private AndroidJavaObject jo = null;

    /// Constructor that grabs the urls and sets the content of a download item for content id
    public AndroidDownloadItem(int contentId)
    {
        BRIDAVIK_VIDEODATA data = BridavikCaching2.GetVideoData(contentId);
        // Icon path is iconPath + id + "_0.jpg", e.g. id 12 gives "<iconPath>12_0.jpg".
        string imagepath = BridavikCaching2.iconPath + contentId + "_0.jpg";

        this.contentId = contentId;

        // URL order is the video, then each thumbnail, then the audio files. Null audio entries
        // are skipped.
        List<string> urls = new List<string>();
        urls.Add(data.video);
        foreach(BRIDAVIK_JSON_1_1.BRIDAVIK_ICON_ANDROID icon in data.thumbnails)
        {
            urls.Add(icon.url);
        }

        if(data.audio != null)
        {
            foreach(string file in data.audio)
            {
                if(file != null)
                {
                    urls.Add(file);
                }
            }
        }

        this.urls = urls.ToArray();
        SetWriteJson(data.ToJSONString(false));
        SetNotification(data.title, imagepath, "com.welmeno.vrsecardboard.activities.ContentDetailActivity");
    }

    /// Constructor that sets the content id and the urls manually
    public AndroidDownloadItem(int contentId, string[] urls)
    {
        // Leaves writeJson and the notification off until their setters are called.
        this.contentId = contentId;
        this.urls = urls;
    }

    /// Sets the write json property
    public void SetWriteJson(string json)
    {
        writeJson = true;
        this.json = json;
    }

    /// Sets the notification title and image, or clears it if left null
    public void SetNotification(string title, string image)
    {
        SetNotification(title, image, null);
    }

    /// Sets the notification title and image, or clears it if left null
    /// Also sets a result intent to the specificed class
    public void SetNotification(string title, string image, string classPackageName)
    {
        //Only true if title or image is not null
        if (title != null || image != null)
        {
            // If both title and image are null, earlier values and the flag are kept as they were.
            this.useNotification = true;
            this.notify_Title = title;
            this.notify_Image = image;
        }

        if (classPackageName != null)
        {
            this.useNotification = true;
            SetResultIntent(classPackageName);
        }
	}

    /// Set the class the notification will launch.
    public void SetResultIntent(string ClassPackageName)
    {
        this.SetResultIntent(ClassPackageName, null);
    }

    /// Same as SetResultIntent, but also passes any extra data into the intent upon startup
    public void SetResultIntent(string ClassPackageName, Dictionary<string, object> Extras)
    {
        //Context java class and activity to put it all together
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        //needed to start the activity
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaClass CustomClass;
        try
        {
            CustomClass = new AndroidJavaClass(ClassPackageName);
        }
        catch (AndroidJavaException)
        {
            // An unknown class name falls back to Unity's main player activity, so the intent
            // always has a target.
            CustomClass = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");
        }

        // The intent targets the current activity's package. Each call replaces the previous
        // intent.
        notify_ResultIntent = new AndroidJavaObject("android.content.Intent", currentActivity, CustomClass);

        //add any custom extra data
        if (Extras != null)
        {
            foreach (KeyValuePair<string, object> extra in Extras)
            {
                notify_ResultIntent.Call<AndroidJavaObject>("putExtra", extra.Key, extra.Value);
            }
        }
    }

    /// Generates the java object that represents this class in the plugin
    public AndroidJavaObject GetJavaObject()
    {
        // The Java object is built once and cached. Setters called after the first call do not
        // reach it.
        if (jo == null)
        {
            jo = new AndroidJavaObject("com.welmeno.contentdownloadplugin.models.DownloadItem", contentId, urls);
            jo.Call("setWriteJson", writeJson, json);
            if (useNotification)
            {
                jo.Call("setNotificationInfo", notify_Title, notify_Image);
                // With a title or image but no class name, this passes a null intent.
                jo.Call("setResultIntent", notify_ResultIntent);
            }
        }
        
        return jo;
    }
}
