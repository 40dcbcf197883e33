/*
 * Tracks video downloads for the app, handing each request to ContentDownloader and mirroring its
 * state in a local id queue and a per-id "downloaded" flag. AddItem starts a download, and
 * completion reaches SetDownloaded, which copies the downloaded JSON into BridavikCaching2, flips
 * the flag, drops the id from the queue and raises DownloadCompleteEvent. IPCClient heartbeat and
 * completion callbacks are not acted on directly: they append actions to a locked list that Update
 * runs on the main thread. Each heartbeat compares the remote current and queued ids with the
 * local queue and counts mismatches. The QueueMonitor coroutine reconciles the two queues once
 * that count passes MAX_DISCREPANCY.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BRIDAVIKControllerSystem;


/// <summary>
/// Serializable record of one video's two images and its video file, with progress fields; total
/// and progress start at -1 to mean "not yet known".
/// </summary>
[Serializable]
public class DownloadSet
{
	[JsonProperty("id")]
	public int id;
	[JsonProperty("icon0")]
	public DownloadItem icon0;
	[JsonProperty("icon1")]
	public DownloadItem icon1;
	[JsonProperty("video")]
	public DownloadItem video;
	[JsonProperty("total")]
	public float total = -1;
	[JsonProperty("current")]
	public float current;
	[JsonProperty("progress")]
	public float progress = -1;
	[JsonProperty("downloadState")]
	public DownloadState state = DownloadState.NotDownloaded;
	[JsonProperty("BRIDAVIK_VIDEODATA")]
	public BRIDAVIK_VIDEODATA data;

	public DownloadSet()
	{
	}

	public DownloadSet(int videoId, string icon0url, string icon1url, string videoUrl)
	{
		id = videoId;
		icon0 = new DownloadItem();
		icon1 = new DownloadItem();
		video = new DownloadItem();

		string videoExt = Path.GetExtension(videoUrl);
		string icon0Ext = Path.GetExtension(icon0url);
		string icon1Ext = Path.GetExtension(icon1url);
		icon0.url = icon0url;
		icon1.url = icon1url;
		video.url = videoUrl;
		if (!icon0.url.ToLower ().StartsWith ("http"))
			icon0.url = "http://" + icon0.url;
		if (!icon1.url.ToLower ().StartsWith ("http"))
			icon1.url = "http://" + icon1.url;
		if (!video.url.ToLower ().StartsWith ("http"))
			video.url = "http://" + video.url;

		string local_icon0 = Downloader.f_icon0 + icon0Ext;
		string local_icon1 = Downloader.f_icon1 + icon1Ext;
		string local_video = Downloader.f_video + videoExt;

		icon0.file = Path.Combine (Downloader.staging_path, local_icon0);
		icon1.file = Path.Combine (Downloader.staging_path, local_icon1);
		video.file = Path.Combine (Downloader.staging_path, local_video);

		state = DownloadState.Downloading;

		// The cached video data receives the bare local names, without staging_path, while the
		// DownloadItem.file paths include it.
		data = BridavikCaching2.GetVideoData (id);
		data.local_video = local_video;
		data.local_video_format = data.download_video_format;
		data.local_thumbnail = local_icon0;
		data.local_detailImage = local_icon1;
	}
}

/// <summary>
/// One file to fetch; size stays -1 until it is known.
/// </summary>
[Serializable]
public class DownloadItem
{
	[JsonProperty("url")]
	public string url;
	[JsonProperty("size")]
	public int size = -1;
	[JsonProperty("chunk")]
	public float chunk;
	[JsonProperty("file")]
	public string file;
	[JsonProperty("complete")]
	public bool complete;
}

public class Downloader : MonoBehaviour
{

	/// <summary>
	/// Handlers receive the video id; each event is raised only when it has subscribers.
	/// </summary>
	public delegate void DownloadEventHandler(int id);
	public static event DownloadEventHandler DownloadDeletedEvent;
	public static event DownloadEventHandler DownloadCanceledEvent;
	public static event DownloadEventHandler DownloadStartedEvent;
	public static event DownloadEventHandler DownloadCompleteEvent;

    private const int KILOBYTE = 1000;
    private const int MEGABYTE = 1000000;
    private const int HALFGIGBYTE = 500000000;

    /// <summary>
    /// QueueMonitor reconciles only when the mismatch count exceeds this, i.e. on the third
    /// mismatching heartbeat in a row, since any matching heartbeat resets the count to 0.
    /// </summary>
    private const int MAX_DISCREPANCY = 2;

    /// <summary>
    /// Ids this side believes are queued or downloading: AddItem and QueueMonitor add them without
    /// duplicates, and CancelDownload and SetDownloaded remove them.
    /// </summary>
    private List<int> downloadQueue;
    private static bool downloading = false;
    public float completion;

    /// <summary>
    /// true means finished, false means requested but not finished; an absent id was never
    /// requested or was deleted.
    /// </summary>
    public Dictionary<int, bool> downloaded;

    /// <summary>
    /// Starts empty, so Path.Combine leaves DownloadSet file paths as bare names unless this is
    /// assigned.
    /// </summary>
    public static string staging_path = "";
    public static string downloadDirectory_path = "";
    public static string f_icon0 = "icon0";
    public static string f_icon1 = "icon1";
    public static string f_video = "video";
    public static string f_data = "data.json";

    private static Downloader _instance = null;
    /// <summary>
    /// Guards eventQueue, which the IPC and ContentDownloader callbacks fill and Update drains.
    /// </summary>
    private object eventQueueLock;
    private List<Action> eventQueue;

    private ContentDownloader.Listener callback = new ContentDownloader.Listener();

    private int queueDiscrepancyCount;

    private static IPCClient _ipcInstance;
    /// <summary>
    /// Caches IPCClient.Instance on first use.
    /// </summary>
    private static IPCClient ipcInstance
    {
        get
        {
            if (_ipcInstance == null)
            {
                _ipcInstance = IPCClient.Instance;
            }
            return _ipcInstance;
        }
    }

    /// <summary>
    /// Creates a Downloader on demand, so static calls never see a null instance.
    /// </summary>
    public static Downloader instance
    {
        get
        {
            Exist();
            return _instance;
        }
    }

    /// <summary>
    /// The event queue and lock are set up before the singleton check, so a duplicate also has
    /// them. A duplicate destroys only its own component; the first instance creates the
    /// dictionaries and survives scene loads.
    /// </summary>
    void Awake()
    {
        eventQueueLock = new object();
        queueDiscrepancyCount = 0;
        lock (eventQueueLock)
        {
            eventQueue = new List<Action>();
        }

        downloadDirectory_path = Path.Combine("downloads", "videos");

        if (_instance != null && _instance != this)
        {
            Destroy(this);
        }
        else
        {
            _instance = this;
            _instance.downloaded = new Dictionary<int, bool>();
            _instance.downloadQueue = new List<int>();
            DontDestroyOnLoad(_instance);
        }
    }

    /// <summary>
    /// Callbacks are wired here rather than in Awake. ContentDownloader events route to this
    /// object's handlers, the IPC events feed the event queue, and QueueMonitor starts polling.
    /// </summary>
    void Start()
    {
        callback.Del_OnDownloadAdded = new ContentDownloader.Listener.OnDownloadAdded(OnDownloadAdded);
        callback.Del_OnDownloadCanceled = new ContentDownloader.Listener.OnDownloadCanceled(OnDownloadCanceled);
        callback.Del_OnDownloadCompleted = new ContentDownloader.Listener.OnDownloadCompleted(OnDownloadCompleted);
        callback.Del_OnServiceStateChanged = new ContentDownloader.Listener.OnServiceStateChanged(OnServiceStateChanged);
        callback.Del_OnProgressChanged = new ContentDownloader.Listener.OnProgressChanged(OnProgressChanged);
        callback.Del_OnDownloadFailed = new ContentDownloader.Listener.OnDownloadFailed (OnDownloadFailed);
        callback.Del_OnContentDeleted = new ContentDownloader.Listener.OnContentDeleted(OnDownloadDeleted);

        ContentDownloader.AddListener(callback);
        ipcInstance.SubscribeToHeartbeatResponseEvent(HeartbeatResponseHandler);
        ipcInstance.SubscribeToDownloadCompletedEvent(DownloadCompletedHandler);
        StartCoroutine(QueueMonitor());
    }

    public void Update()
    {
        ExecuteEventQueue();
    }

    /// <summary>
    /// AddComponent runs the new component's Awake at once, which assigns _instance before the
    /// instance getter returns.
    /// </summary>
    public static void Exist()
    {

        if (_instance == null)
        {
            var go = Instantiate(new GameObject("_Downloader"));
            go.AddComponent<Downloader>();
        }
    }

    public static int GetNumberOfCurrentlyDownloadingItems()
    {
        return ContentDownloader.GetDownloadCount();
    }

    public static int GetPositionOfDownloaderIndex(int idx)
    {
        return ContentDownloader.GetPositionInQueue(idx);
    }

    /// <summary>
    /// Uses the cached image and video URLs for the id.
    /// </summary>
    public static void AddItem(int id)
    {
        BRIDAVIK_VIDEODATA data = BridavikCaching2.GetVideoData(id);
        AddItem(data.id, data.thumbnail, data.detailImage, data.download_video);
    }

    public static void AddItem(DownloadSet set)
    {
        AddItem(set.id, set.icon0.url, set.icon1.url, set.video.url);
    }

    /// <summary>
    /// Returns early for an id already marked finished. A request is sent only when cached data
    /// exists, yet the id is marked not-finished either way. A repeat call re-sends the request,
    /// while AddToDownloadQueue keeps a single queue entry.
    /// </summary>
    public static void AddItem(int id, string icon0, string icon1, string video)
    {
        if (instance.downloaded.ContainsKey(id)
            && instance.downloaded[id] == true)
        {
            return;
        }

        BRIDAVIK_VIDEODATA storageBRIDAVIKData = BridavikCaching2.GetVideoData(id);
        if (storageBRIDAVIKData != null)
        {
            string serializedJSON = storageBRIDAVIKData.ToJSONString();

            Debug.Log("++++++++++++ Calling download Content after adding item ++++++++++++");
            ContentDownloader.DownloadContent(id);

            AddToDownloadQueue(id);
        }

        if (instance.downloaded.ContainsKey(id))
        {
            instance.downloaded[id] = false;
        }
        else
        {
            instance.downloaded.Add(id, false);
        }


    }   

    private static void AddToDownloadQueue(int id)
    {
        if (!instance.downloadQueue.Contains(id))
        {
            instance.downloadQueue.Add(id);
        }
        else
        {
            Debug.Log(string.Format("ID {0} is already in the queue", id));
        }
    }

    /// <summary>
    /// Subscribers hear of the cancel before ContentDownloader does. The id leaves the local queue,
    /// but its downloaded entry stays false.
    /// </summary>
    public static void CancelDownload(int id)
    {
        if (DownloadCanceledEvent != null)
        {
            DownloadCanceledEvent(id);
        }
        ContentDownloader.CancelDownload(id);


        instance.downloadQueue.Remove(id);
    }

    /// <summary>
    /// Only an id in the downloaded map, finished or not, has its content deleted and its cache
    /// entry reverted, but the deleted event fires for any id.
    /// </summary>
    public static void DeleteDownload(int id)
    {
        if (instance.downloaded.ContainsKey(id))
        {
            ContentDownloader.DeleteContent(id);
            instance.downloaded.Remove(id);
            BridavikCaching2.RevertVideoData(id);
        }
        if (DownloadDeletedEvent != null)
        {
            DownloadDeletedEvent(id);
        }
    }

    public static float GetDownloadStatus(int id)
    {
        return ContentDownloader.GetProgress(id);
    }

    public static bool GetDownloaded(int id)
    {
        if (instance.downloaded.ContainsKey(id))
        {
            return instance.downloaded[id];
        }
        return false;
    }

    /// <summary>
    /// A finished flag wins; otherwise ContentDownloader's state is mapped: DOWNLOADING to
    /// Downloading, QUEUED to SetToDownload, and canceled, error, unset or unknown states to
    /// NotDownloaded.
    /// </summary>
    public static DownloadState GetDownloadState(int id)
    {
        if (instance.downloaded.ContainsKey(id) && instance.downloaded[id])
        {
            return DownloadState.Downloaded;
        }

        DownloadState state = DownloadState.NotDownloaded;
        switch (ContentDownloader.GetContentState(id))
        {
            case ContentDownloader.DownloadState.DOWNLOADING:
                state = DownloadState.Downloading;
                break;
            case ContentDownloader.DownloadState.QUEUED:
                state = DownloadState.SetToDownload;
                break;
            case ContentDownloader.DownloadState.CANCELED:
            case ContentDownloader.DownloadState.ERROR:
            case ContentDownloader.DownloadState.NOT_SET_TO_DOWNLOAD:
            default:
                
                break;
        }

        return state;
    }

    /// <summary>
    /// Marks the id finished, removes it from the local queue, then notifies subscribers.
    /// </summary>
    public static void SetDownloaded(int id)
    {
        if (instance.downloaded.ContainsKey(id))
        {
            instance.downloaded[id] = true;
        }
        else
        {
            instance.downloaded.Add(id, true);
        }
        instance.downloadQueue.Remove(id);

        if (DownloadCompleteEvent != null) 
        {
            DownloadCompleteEvent(id);
        }
    }

    public void OnDestroy()
    {
        ipcInstance.UnsubscribeToDownloadCompletedEvent(DownloadCompletedHandler);
        ipcInstance.UnsubscribeToHeartbeatResponseEvent(HeartbeatResponseHandler);
    }

    public static void SetWiFiOnly(bool wifiOnly)
    {
        Debug.Log ("++++++++++++ Wifi only set to : " + wifiOnly.ToString ().ToUpper () + " +++++++++++++++++++");
        ContentDownloader.SetDownloadOverWifiOnly(wifiOnly);
    }

    public static bool GetWiFiOnly()
    {
        return ContentDownloader.GetDownloadOverWifiOnly();
    }
    /// <summary>
    /// The remote list is the current id followed by the queued ids. The comparison runs later on
    /// the main thread.
    /// </summary>
    private void HeartbeatResponseHandler(int current, IEnumerable<int> queued, IEnumerable<int> downloaded)
    {
        List<int> downloaderItems = new List<int>();
        downloaderItems.Add(current);
        downloaderItems.AddRange(queued);

        lock (eventQueueLock)
        {
            eventQueue.Add(()=>CompareLocalAndDownloaderQueues(downloaderItems));
        }
    }

    /// <summary>
    /// Defers the cache update to Update through the event queue.
    /// </summary>
    private void DownloadCompletedHandler(int id)
    {
        lock (eventQueueLock)
        {
            eventQueue.Add(() => SetDownloadDataInBridavikCaching2(id));
        }
    }

    /// <summary>
    /// Imports the downloaded JSON only when ContentDownloader reports the id as downloaded and the
    /// cache already holds an entry for it; otherwise it does nothing. Errors are logged and
    /// rethrown, so when queued they escape ExecuteEventQueue.
    /// </summary>
    private void SetDownloadDataInBridavikCaching2(int id)
    {
        string localVideoDatajsonPath = Path.Combine(downloadDirectory_path, id.ToString());
        localVideoDatajsonPath = Path.Combine(localVideoDatajsonPath, f_data);
        try
        {
            if (ContentDownloader.IsDownloaded(id) && BridavikCaching2.GetVideoDataExists(id))
            {
                Debug.Log("+++++++++++++++++++++GOT INSIDE FILE.EXIST++++++++++++++++++++");
                string serializedJSON = ContentDownloader.GetJsonValuesForId(id);
                UpdateCachingSystemAndSetDownload(id, serializedJSON);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            throw;
        }
    }

    /// <summary>
    /// The downloaded JSON replaces the cached entry's download data before the id is flagged
    /// finished.
    /// </summary>
    private static void UpdateCachingSystemAndSetDownload(int id, String serializedJSON)
    {
        BRIDAVIK_VIDEODATA downloadedData = new BRIDAVIK_VIDEODATA();
        downloadedData.InitJSON(serializedJSON);

        BRIDAVIK_VIDEODATA cachedData = BridavikCaching2.GetVideoData(id);

        BridavikCaching2.SetDownloadData(id, downloadedData);

        // set video as downloaded
        SetDownloaded(id);      
    }

    /// <summary>
    /// Looks for downloads/videos/&lt;id&gt;/data.json, relative to the working directory.
    /// </summary>
    private bool CheckIfVideoExistLocally(int id)
    {
        string localVideoDatajsonPath = Path.Combine(downloadDirectory_path, id.ToString());
        localVideoDatajsonPath = Path.Combine(localVideoDatajsonPath, f_data);
        return File.Exists(localVideoDatajsonPath);
    }

    /// <summary>
    /// Order is ignored: local [5,7] against remote [7,5] resets the count, while local [5,7]
    /// against [5,9], or any difference in length, increments it.
    /// </summary>
    private void CompareLocalAndDownloaderQueues (List<int> downloaderItems)
    {
            if (downloadQueue.Count == downloaderItems.Count) { // check if queue's count are equal
                for (int i = 0; i < downloadQueue.Count; i++) {
                    if(!downloaderItems.Contains(downloadQueue[i])){
                        queueDiscrepancyCount++;
                        return;
                    }
                }
                queueDiscrepancyCount = 0;
            } else {
                queueDiscrepancyCount++;
            }
    }

    private void UpdateDownloadedVideoData(BRIDAVIK_VIDEODATA downloadedData, BRIDAVIK_VIDEODATA cachedData)
    {
        string videoExt = Path.GetExtension(cachedData.download_video);
        string icon0Ext = Path.GetExtension(cachedData.thumbnail);
        string icon1Ext = Path.GetExtension(cachedData.detailImage);

        string local_icon0 = f_icon0 + icon0Ext;
        string local_icon1 = f_icon1 + icon1Ext;
        string local_video = f_video + videoExt;

        downloadedData.isRemoteData = false;
        downloadedData.local_video = local_video;
        downloadedData.local_video_format = downloadedData.download_video_format;
        downloadedData.local_thumbnail = local_icon0;
        downloadedData.local_detailImage = local_icon1;
    }

    /// <summary>
    /// Actions run while the lock is held. Each leaves the queue before it runs, so one that throws
    /// runs only once and the actions after it run on the next frame.
    /// </summary>
    private void ExecuteEventQueue()
    {
        lock (eventQueueLock)
        {
            while (eventQueue.Count > 0)
            {
                Action action = eventQueue[0];
                eventQueue.RemoveAt(0);
                action.Invoke();
            }
        }
    }

    /// <summary>
    /// Polls every frame. Once mismatches pass MAX_DISCREPANCY it reconciles whichever side has
    /// more jobs, resets the count and pauses three seconds. Equal counts with different ids take
    /// neither branch and only reset.
    /// </summary>
    private IEnumerator QueueMonitor()
    {
        while (true)
        {
            if (queueDiscrepancyCount > MAX_DISCREPANCY) {
                // Local ids the downloader neither queues, runs nor has completed are re-requested
                // if their data.json is absent. If it is present, they are imported into the cache
                // instead.
                if (downloadQueue.Count > ipcInstance.GetNumberOfCurrentJobs())
                { // if local queue has more items than downloader queue
                 
                    Debug.Log("downloader queue missing requests.");
                    for (int i = 0; i < downloadQueue.Count; i++)
                    {
                        int id = downloadQueue[i];                 
                        if (!ipcInstance.IsQueued(id) && ipcInstance.GetCurrentDownload() != id && !ipcInstance.IsCompleted(id))
                        {
                            Debug.Log(String.Format("Could not find ID {0} in the heartbeat message. Check if it's already downloaded", id));
                               
                            // Could not find corresponding id in downloader queue, request download again
                            if (!CheckIfVideoExistLocally(id))
                            {
                                Debug.Log(String.Format("Video {0} could not be found locally. Sending request again", id));
                                // The id is still in downloadQueue, so AddItem only re-sends the
                                // request and logs the duplicate.
                                AddItem(id);
                            } else
                            {
                                // if video already exists locally, update local caching data
                                SetDownloadDataInBridavikCaching2(id);
                            }
                        }
                    }
                } else if (ipcInstance.GetNumberOfCurrentJobs() > downloadQueue.Count)
                {
                    Debug.Log("Updating local queue based on downloader queue.");
                    // Remote jobs missing locally are adopted into the local queue, and every
                    // remote job is marked not-finished.
                    List<int> currentRemoteJobs = ipcInstance.GetCurrentJobs();
                    for (int i = 0; i < currentRemoteJobs.Count; i++)
                    {
                        int id = currentRemoteJobs[i];
                        // if local queue has less items than downloader queue

                        if (!downloadQueue.Contains(id))
                        {
                            downloadQueue.Add(id);
                        }

                        if (instance.downloaded.ContainsKey(id))
                        {
                            instance.downloaded[id] = false;
                        }
                        else
                        {
                            instance.downloaded.Add(id, false);
                        }
                    }
                }

                queueDiscrepancyCount = 0; // reset counter
                yield return new WaitForSeconds(3f); // Temporary fix. Wait for 3 seconds for jobs changes to propagate.
            }
            yield return null;
        }
    }
    
    private bool KillCurrentJob = false;
    private List<int> DownloadedInSeperateThread;

    /// <summary>
    /// Audio-only completions are ignored; full ones take the same queued path as the IPC
    /// completion event.
    /// </summary>
    public void OnDownloadCompleted(int contentId, bool onlyAudio)
    {
        if (onlyAudio == false)
        {
            DownloadCompletedHandler(contentId);
        }
    }
    public void OnDownloadCanceled(int contentId) { }
    public void OnServiceStateChanged(int state){ }
    public void OnDownloadAdded(int contentId, int contentState) { }

    /// <summary>
    /// Shows the failure text in an error dialog with a single OK button.
    /// </summary>
    public void OnDownloadFailed(int contentId, string error) {
		ErrorSystem.AddCustomErrorMessage ("Download Failed", error,
			ErrorButtonAction.OK, ErrorButtonAction.None, ErrorButtonAction.None);
		ErrorSystem.ReportError (ErrorType.Custom);
    }
    public void OnProgressChanged(int contentId, float progress) { }
    public void OnDownloadDeleted(int contentId) { }
}
