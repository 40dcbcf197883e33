using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static and forwards to a single Java object, so callers never need an instance
/// of this component.
/// </summary>
public class ContentDownloader : MonoBehaviour {

    /// <summary> Represents contents state of the download queue </summary>
    public enum DownloadState {
		/// <summary> Content is currently downloading </summary>
		DOWNLOADING = 0,
		/// <summary> Content has been added to the queue, but not downloaded yet </summary>
		QUEUED = 1,
		/// <summary> Content had been canceled. If you want to download content again, call DownloadContent(...) </summary>
		CANCELED = 2,
		/// <summary> An error occured while downloading content </summary>
		ERROR = 3,
		/// <summary> Content was not added to the download queue in the first place</summary>
		NOT_SET_TO_DOWNLOAD = 4
	}
	
	/// <summary> Represents the state of the internal ContentDownloader service </summary>
	public enum ServiceState {
		/// <summary> Service is currently downloading content </summary>
		DOWNLOADING = 0,
		/// <summary> Service is currently idle, but still waiting to more time to pass before deactivating </summary>
		WAITING = 1,
		/// <summary> Service is currently not started, or has been stopped </summary>
		INACTIVE = 2
	}
	
	// ---------------- Static ----------------
	
	/// <summary> Java instance of the content downloader object </summary>
	private static AndroidJavaObject instance;
	
	/// <summary>
	/// Downloads the content that is described in the json with any urls attached it, or placeholder.
	///
	/// If content with contentId is currently downloading, it will be canceled, and deleted.
	/// </summary>
	/// <param name="contentId"> ContentId for the json that will be downloaded </param>
	public static void DownloadContent(int contentId) {
		// This item gets no url override and no notification title or image, unlike the
		// three-argument overloads.
		AndroidDownloadItem item = new AndroidDownloadItem(contentId);
		DownloadContent(item);
	}
	
	/// <summary>
	/// Downloads the content that is described in the json with any urls attached it, or placeholder.
	///
	/// If content with contentId is currently downloading, it will be canceled, and deleted.
	/// </summary>
	/// <param name="contentId"> ContentId for the json that will be downloaded </param>
	/// <param name="urls"> Replaces original urls to instead download from it </param>
	public static void DownloadContent(int contentId, string[] urls) {
		DownloadContent(contentId, urls, null, null);
	}
	
	/// <summary>
	/// Downloads the content that is described in the json with any urls attached it, or placeholder.
	///
	/// If content with contentId is currently downloading, it will be canceled, and deleted.
	/// </summary>
	/// <param name="contentId"> ContentId for the json that will be downloaded </param>
	/// <param name="urls"> Replaces original urls to instead download from it </param>
	/// <param name="notificationTitle"> Will show up in download notification in notification bar </param>
	/// <param name="notificationImage"> Will show up in download notification in notification bar </param>
	public static void DownloadContent(int contentId, string[] urls, string notificationTitle, string notificationImage) {
		AndroidDownloadItem item = new AndroidDownloadItem(contentId, urls);
		item.SetNotification(notificationTitle, notificationImage);
		DownloadContent(item);
	}
	
	/// <summary>
	/// Downloads the content described by the android download item
	///
	/// If content with contentId is currently downloading, it will be canceled, and deleted.
	/// </summary>
	/// <param name="item"> All of the required android download information to download all files </param>
	public static void DownloadContent(AndroidDownloadItem item) {
		// Every DownloadContent overload ends here. Only DownloadAudio uses a different native
		// entry point.
		GetContentDownloader().Call("downloadContent", item.GetJavaObject());
	}

	/// <summary>
	/// Will download only the ogg file attached to a ContentItem .Json
	/// </summary>
	/// <param name="contentId"> ContentId for the json that contains an ogg file to download </param>
    public static void DownloadAudio(int contentId) {
		// Only the streaming audio urls from the cached video data are queued, through a separate
		// native method, with the notification title and image left null.
		AndroidDownloadItem item = new AndroidDownloadItem(contentId, BridavikCaching2.GetVideoData(contentId).streaming.audio);
		item.SetNotification(null, null);
		GetContentDownloader().Call("downloadStreamingAudio", item.GetJavaObject());
	}
	
	/// <summary>
	/// Cancels any current download with contentId
	/// </summary>
	/// <param name="contentId"> ContentId for the json that is downloading </param>
	public static void CancelDownload(int contentId) {
		GetContentDownloader().Call("cancelDownload", contentId);
	}
	
	/// <summary>
	/// Returns the download state of the content.
	/// Use returned value to compare to ContentDownloader.DownloadState.XXX
	/// </summary>
	/// <returns> Index value for ContentDownloader.DownloadState enum </returns>
	public static DownloadState GetContentState(int contentId) {
		// The native int is cast straight to the enum, so the Java constants must stay equal to
		// the values 0-4 above. An unknown value becomes an unnamed enum value, not an exception.
		return (DownloadState)GetContentDownloader().Call<int>("getContentState", contentId);
	}
	
	/// <summary>
	/// Returns the download state of the service.
	/// Use returned value to compare to ContentDownloader.ServiceState.XXX
	/// </summary>
	/// <returns> Index value for ContentDownloader.ServiceState enum </returns>
	public static ServiceState GetServiceState() {
		// Same rule as GetContentState: the Java service states must keep the values 0-2.
		return (ServiceState)GetContentDownloader().Call<int>("getServiceState");
	}
	
	/// <summary>
	/// Gets the progress of the specified download (0 to 1.0)
	/// </summary>
	/// <param name="contentId"> ContentId for the json that is downloading </param>
	/// <returns> Progress (0-1.0) </returns>
	public static float GetProgress(int contentId) {
		return GetContentDownloader().Call<float>("getProgress", contentId);
	}
	
	/// <summary>
	/// Sets the network type, that the downloader will download with.
	/// </summary>
	/// <param name="value"> True : Wifi only, False : Wifi and Cellular </param>
	public static void SetDownloadOverWifiOnly(bool value) {
		GetContentDownloader().Call("setDownloadOverWifiOnly", value);
	}
	
	/// <summary>
	/// Gets the network type that the downloader is downloading with.
	/// </summary>
	/// <returns> True : Wifi only, False : Wifi and Cellular </returns>
	public static bool GetDownloadOverWifiOnly() {
		return GetContentDownloader().Call<bool>("getDownloadOverWifiOnly");
	}
	
	/// <summary>
	/// Sets whether to use sd card or internal for storing files
	/// </summary>
	/// <param name="value"> True : Use SDCard, False : Use Internal </param>
	public static void UseExternalStorage(bool value) {
		GetContentDownloader().Call("useExternalStorage", value);
	}
	
	/// <summary>
	/// Gets whether to use sd card or internal for storing files
	/// </summary>
	/// <returns> True : Use SDCard, False : Use Internal </returns>
	public static bool GetUseExternalStorage() {
		return GetContentDownloader().Call<bool>("getUseExternalStorage");
	}
	
	/// <summary>
	/// Returns if the device has an SDCard
	/// </summary>
	/// <returns> True : External sd card detected, False : No external sd card detected </returns>
	public static bool HasExternalStorage() {
		return GetContentDownloader().Call<bool>("hasExternalStorage");
	}
	
	/// <summary>
	/// Sets the name of the root directory, only matters if the service has not started yet.
	/// </summary>
	/// <param name="dir"> New name of the root directory </param>
	public static void SetRootDirName(String dir) {
		GetContentDownloader().Call("setDirectoryName", dir);
	}
	
	/// <summary>
	/// Sets the prefix of the directory names that will hold downloaded content.
	///
	/// Downloaded content will be stored in RootDirName/DirPrefix + ContentId/
	///
	/// Example: Downloading a content id of 1 with a DirPrefix of "Content_"
	///          The contents will be stored in RootDirName/Content_1/
	/// </summary>
	/// <param name="prefix"> New prefix for child directories </param>
	public static void SetChildDirPrefix(String prefix) {
		GetContentDownloader().Call("setDirPrefix", prefix);
	}
	
	/// <summary>
	/// Disconnects the service, so you can remove the service listener manually
	///
	/// IMPORTANT: Call this if you plan to use other downloader services, else follow the
	/// 				instructions below.
	///
	/// If you do not call this, you will have to convert the java object back to
	/// c#, and correctly remove the service listener from the arraylist that contains it.
	///
	/// This is due to android only deleting the service if all listeners disconnect.
	/// This class has one by default.
	/// </summary>
	public static void DisconnectDownloadService() {
		GetContentDownloader().Call("disconnectDownloadService");
	}
	
	/// <summary>
	/// Gets the id of the current download
	/// </summary>
	/// <returns> ContentId of the current downloading item ~ -1 for no downloading content </returns>
	public static int GetActiveDownload() {
		return GetContentDownloader().Call<int>("getActiveDownload");
	}
	
	/// <summary>
	/// Returns if content has finished downloading
	/// </summary>
	/// <param name="contentId"> ContentId for the .json file </param>
	/// <returns> True : JSON and all attached files has downloaded, false otherwise </returns>
	public static bool IsDownloaded(int contentId) {
		return GetContentDownloader().Call<bool>("isDownloaded", contentId);
	}

    public static bool IsAudioDownloaded(int contentId)
    {
        string[] audio = BridavikCaching2.GetVideoData(contentId).streaming.audio;
        // This passes the same audio list that DownloadAudio queues, so both work from one set of
        // files.
        return GetContentDownloader().Call<bool>("isAudioDownloadComplete", contentId, audio);
	}

	/// <summary>
	/// Removes all files for contentId, and closes all file references to the content.
	/// </summary>
	/// <param name="contentId"> ContentId of content to delete </param>
	public static void DeleteContent(int contentId) {
		GetContentDownloader().Call("deleteContent", contentId);
	}
	
	/// <summary>
	/// Gets the local url for the mp4 attached to the content json
	/// </summary>
	/// <param name="contentId"> ContentId of content to get mp4 reference for </param>
	/// <returns> Local string url for the mp4, or NULL for no mp4 attached to content </returns>
	public static string GetLocalVideoPath(int contentId) {
		string video = BridavikCaching2.GetVideoData(contentId).video;
		return GetContentDownloader().Call<string>("getLocalVideoUri", contentId, video);
	}
	
	/// <summary>
	/// Gets all of the local url strings for audio files
	/// </summary>
	/// <param name="contentId"> ContentId of content to get ogg references for </param>
	/// <returns> String[] of all local ogg uris, or NULL for no attached audio </returns>
	public static string[] GetLocalAudioPaths(int contentId) {
		string[] audio = BridavikCaching2.GetVideoData(contentId).streaming.audio;
		
		// With no audio listed, the native side is never called and null is returned, as
		// documented.
		if(audio == null) {
			return audio;
		}
		return GetContentDownloader().Call<string[]>("getLocalAudioPaths", contentId, audio);
	}
	
	/// <summary>
	/// Get the number of downloads in the queue
	/// </summary>
	/// <returns> Integer count of number of downloads in queue </returns>
	public static int GetDownloadCount() {
		return GetContentDownloader().Call<int>("getDownloadCount");
	}
	
	/// <summary>
	/// Gets the position of the download in the queue
	/// </summary>
	/// <param name="contentId"> ContentId of content to get position of </param>
	/// <returns></returns>
	public static int GetPositionInQueue(int contentId) {
		return GetContentDownloader().Call<int>("getPositionInQueue", contentId);
	}
	
	/// <summary>
	/// Gets all of the json paths that are available on the device for all content items that are downloaded
	/// </summary>
	/// <returns> String array of all paths on the device </returns>
	public static string[] GetJsonPathsForLocalContent() {
		// The ids are copied to an int[] because AndroidJavaObject calls take arrays, not List.
		// Only ids in availableIds are looked up.
		int[] contents = BridavikCaching2.availableIds.ToArray();
		return GetContentDownloader().Call<string[]>("getJsonsForLocalContent", contents);
	}
	
	/// <summary>
	/// Gets the content json path for a specified contentId (if it is downloaded)
	/// </summary>
	/// <param name="contentId"> ContentId of content to get json path for </param>
	/// <returns> String for location of contents json on the device </returns>
	public static string GetJsonPathForId(int contentId) {
		return GetContentDownloader().Call<string>("getJsonForId", contentId);
	}
	
	/// <summary>
	/// Gets all of the local content jsons available, parsed to a string
	/// </summary>
	/// <returns> String[] of all content jsons, parsed to a String </returns>
	public static string[] GetJsonValuesForLocalContent() {
		string[] local = GetContentDownloader().Call<string[]>("getJsonValuesForLocalContent");
		foreach(string json in local) {
			Debug.Log("json=" + json);
		}
		return local;
	}
	
	/// <summary>
	/// Gets the local content json for the specified contentId, its only available if the content was downloaded correctly.
	/// </summary>
	/// <param name="contentId"> ContentId of content to get json value for </param>
	/// <returns> String of the contents json, or NULL if content does not exist </returns>
	public static string GetJsonValuesForId(int contentId) {
		return GetContentDownloader().Call<string>("getJsonValuesForId", contentId);
	}
	
	/// <summary>
	/// Gets a reference to the current unity android instance
	/// </summary>
	/// <returns> Java activity as a transparent object to unity </returns>
	private static AndroidJavaObject GetContentDownloader() {
		// The object is created lazily and every public method goes through here. The first call
		// from any of them does the JNI lookup and registers the main listener, which happens only
		// once.
		if(instance == null) {
            AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplicationContext");
			AndroidJavaClass clazz = new AndroidJavaClass("com.brinelindigital.contentdownloadplugin.ContentDownloader");
			// The native getInstance receives the application context, not the activity.
			instance = clazz.CallStatic<AndroidJavaObject>("getInstance", appContext);
			
			// Always set the main listener, do not remove this line.
			instance.Call("setListener", InitMainListener());
		}
		
		return instance;
	}
	
	// ---------------- Listener -------------
	
	public class Listener : AndroidJavaProxy {
		///<param name="state"> current service state, use .Equals() to compare to ContentDownloader.ServiceState.XXX</param>
		public delegate void OnServiceStateChanged(int state);
		
		///<param name="contentId"> ContentId for the content added</param>
		///<param name="contentState"> Use .Equals() to compare to ContentDownloader.DownloadState.XXX </param>
		public delegate void OnDownloadAdded(int contentId, int contentState);
		
		///<param name="contentId"> ContentId for the content progress is changed for</param>
		///<param name="progress"> Progress is from 0 - 1.0</param>
		public delegate void OnProgressChanged(int contentId, float progress);
		
		///<param name="contentId"> ContentId for the content that completed download</param>
		///<param name="onlyAudio"> True : contentId was for a streaming audio download task</param>
		public delegate void OnDownloadCompleted(int contentId, bool onlyAudio);
		
		///<param name="contentId"> ContentId for the content that was canceled</param>
		public delegate void OnDownloadCanceled(int contentId);
		
		///<param name="contentId"> ContentId for the content that failed to download</param>
		///<param name="error"> Error message describing the error</param>
		public delegate void OnDownloadFailed(int contentId, string error);
		
		///<param name="contentId"> ContentId for the content that is deleted</param>
		public delegate void OnContentDeleted(int contentId);
		
		public OnServiceStateChanged Del_OnServiceStateChanged;
		public OnDownloadAdded Del_OnDownloadAdded;
		public OnProgressChanged Del_OnProgressChanged;
		public OnDownloadCompleted Del_OnDownloadCompleted;
		public OnDownloadCanceled Del_OnDownloadCanceled;
		public OnDownloadFailed Del_OnDownloadFailed;
		public OnContentDeleted Del_OnContentDeleted;
		
		/// <summary>
		/// This string must match the Java interface's binary name, with $ for the nested type. The
		/// lower-case method names below must match its methods, because the proxy dispatches by
		/// name.
		/// </summary>
		public Listener() : base("com.brinelindigital.contentdownloadplugin.DownloadService$Listener") {
			
		}
		
		public void onServiceStateChanged(int state) {
			// A Del_ field left unset is skipped, so a listener sets only the events it needs.
			if(Del_OnServiceStateChanged != null) {
				Del_OnServiceStateChanged(state);
			}
		}

		public void onDownloadAdded(int contentId, int contentState) {
			if(Del_OnDownloadAdded != null) {
				Del_OnDownloadAdded(contentId, contentState);
			}
		}

		public void onProgressChanged(int contentId, float progress) {
			if(Del_OnProgressChanged != null) {
				Del_OnProgressChanged(contentId, progress);
			}
		}

		public void onDownloadCompleted(int contentId, bool onlyAudio) {
			if(Del_OnDownloadCompleted != null) {
				Del_OnDownloadCompleted(contentId, onlyAudio);
			}
		}

		public void onDownloadCanceled(int contentId) {
			if(Del_OnDownloadCanceled != null) {
				Del_OnDownloadCanceled(contentId);
			}
		}

		public void onDownloadFailed(int contentId, string error) {
			if(Del_OnDownloadFailed != null) {
				Del_OnDownloadFailed(contentId, error);
			}
		}
		
		public void onContentDeleted(int contentId) {
			if(Del_OnContentDeleted != null) {
				Del_OnContentDeleted(contentId);
			}
		}
	}
	
	// ---------------- Allow for multiple listeners -----------------
	
	/// <summary> Holds all of the individual listeners </summary>
	private static List<Listener> listeners;
	
	/// <summary>
	/// Adds another listener of ContentDownloader
	/// </summary>
	/// <param name="listener"> ContentDownloader.Listener </param>
	public static void AddListener(Listener listener) {
		if(listeners == null) {
			listeners = new List<Listener>();
		}
		// There is no duplicate check. A listener added twice receives each event twice and must
		// be removed twice.
		listeners.Add(listener);
	}
	
	/// <summary>
	/// Removes a listener from the list
	/// </summary>
	/// <param name="listener"> ContentDownloader.Listener </param>
	public static void RemoveListener(Listener listener) {
		if(listeners != null) {
			// Remove takes out only the first matching entry and does nothing for a listener that
			// was never added.
			listeners.Remove(listener);
		}
	}

    private static bool HasListeners()
    {
        // listeners stays null until the first AddListener, so this check guards the foreach in
        // every callback.
        if (listeners != null && listeners.Count > 0)
        {
            return true;
        }
        return false;
    }
	
	/// <summary>
	/// Inits teh main listener, and assigns delegates
	/// </summary>
	/// <returns> ContentDownloader.Listener </returns>
	private static Listener InitMainListener() {
		// This is the listener registered with Java, and it is kept out of the listeners list.
		// Adding it there would make each callback call itself without end.
		Listener listener = new Listener {
			Del_OnServiceStateChanged = Callback_OnServiceStateChanged,
			Del_OnDownloadAdded = Callback_OnDownloadAdded,
			Del_OnProgressChanged = Callback_OnProgressChanged,
			Del_OnDownloadCompleted = Callback_OnDownloadCompleted,
			Del_OnDownloadCanceled = Callback_OnDownloadCanceled,
			Del_OnDownloadFailed = Callback_OnDownloadFailed,
			Del_OnContentDeleted = Callback_OnContentDeleted
		};
		return listener;
	}
	
	private static void Callback_OnServiceStateChanged(int state) {
		if(HasListeners()) {
			// Handlers must not add or remove listeners during a callback, because changing the
			// list inside foreach throws InvalidOperationException.
			foreach(Listener l in listeners) {
				l.onServiceStateChanged(state);
			}
		}
	}

	private static void Callback_OnDownloadAdded(int contentId, int contentState) {
        if (HasListeners())
        {
            foreach (Listener l in listeners)
            {
                l.onDownloadAdded(contentId, contentState);
            }
        }
    }

	private static void Callback_OnProgressChanged(int contentId, float progress) {
		if(HasListeners()) {
			foreach(Listener l in listeners) {
				l.onProgressChanged(contentId, progress);
			}
        }
    }

	private static void Callback_OnDownloadCompleted(int contentId, bool onlyAudio) {
        if (HasListeners())
        {
            foreach (Listener l in listeners)
            {
                l.onDownloadCompleted(contentId, onlyAudio);
            }
        }
    }

	private static void Callback_OnDownloadCanceled(int contentId) {
		if(HasListeners()) {
			foreach(Listener l in listeners) {
				l.onDownloadCanceled(contentId);
			}
        }
    }

	private static void Callback_OnDownloadFailed(int contentId, string error) {
		if(HasListeners()) {
			foreach(Listener l in listeners) {
				l.onDownloadFailed(contentId, error);
			}
        }
    }
	
	private static void Callback_OnContentDeleted(int contentId) {
		if(HasListeners()) {
			foreach(Listener l in listeners) {
				l.onContentDeleted(contentId);
			}
        }
    }
}
