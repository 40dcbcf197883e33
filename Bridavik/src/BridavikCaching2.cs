/*
 * Caches the video-grid catalogue and two images per video across scene loads, as one persistent
 * component reached through static properties. Start runs StartCaching, which rebuilds the locally
 * downloaded entries first and then, unless JSONMode is DOWNLOADED, sends a HEAD request to the
 * catalogue URL, fetches and parses the JSON, saves a copy to disk, and merges remote and
 * downloaded entries. DownloadJSONIcons then starts one LoadImage coroutine per image. LoadImage
 * throttles concurrent downloads through currentQueue and counts finished loads in
 * VideoIconsCached, and Update leaves the loading scene once that count reaches VideoIconsExpected
 * and startup is complete. Failures go through ReportError, which falls back to downloaded content
 * when there is any, and RefreshCache repeats the whole sequence before raising RefreshCacheEvent.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// This class is used to cache the data on the video grid. JSON is cached here, and icons are cached here.
/// 
/// It provides public methods to grab cached data, but being its a singleton, you can always reference the JSON and videoIcons
/// dictionaries as statics.
/// </summary>
public class BridavikCaching2 : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. The static accessors below read through it, so most of them throw a
    /// NullReferenceException if used before any Awake has run.
    /// </summary>
    public static BridavikCaching2 instance;

    /// <summary>
    /// Catalogue documents. After a normal load, element 0 is the parsed remote JSON and
    /// downloadList follows as a further element when local downloads exist. After a network error
    /// with local content, downloadList is element 0.
    /// </summary>
    public List<BRIDAVIK_JSONDATA> _jsonData;
    /// <summary>
    /// Keyed by video id; each value holds the entry data plus icon0 (thumbnail) and icon1 (detail
    /// image). DownloadJSONIcons replaces the whole dictionary on every caching run.
    /// </summary>
    public Dictionary<int, BRIDAVIK_VideoIcon> _videoIcons;
	
	/// <summary>
	/// Ids in merge order: remote entries first, then entries that exist only as local downloads.
	/// </summary>
	public List<int> _availableIds;

    /// <summary>
    /// Chooses which URL jsonRoute resolves to; DOWNLOADED skips the network and builds the grid
    /// from local content alone.
    /// </summary>
    public BridavikJsonURLModes JSONMode;

    public BridavikJsonUrls PC_JSON_URLS;
    public BridavikJsonUrls PS4_JSON_URLS;
    public BridavikJsonUrls ANDROID_JSON_URLS;
	
	/// <summary>
	/// True if the network is active.
	/// </summary>
	static bool NetworkActive = false;

    /// <summary>
    /// Set true at the end of DownloadJSONIcons and cleared by ReportError; Update will not leave
    /// the loading scene while it is false.
    /// </summary>
    bool startupComplete = false;
    /// <summary>
    /// Set at the end of LoadHomeScene, so the transition triggered from Update happens at most
    /// once for this component.
    /// </summary>
    bool loadedHomeScene = false;

    /// <summary>
    /// Each loaded image starts as a fresh Instantiate copy of this texture, which LoadImage then
    /// fills with the decoded bytes.
    /// </summary>
    public Texture2D texTemplate;

    public delegate void RefreshCacheEventHandler();

    /// <summary>
    /// Raised by _RefreshCache only after a rebuild has finished and every expected icon load has
    /// been counted.
    /// </summary>
    public static event RefreshCacheEventHandler RefreshCacheEvent;

	/// <summary>
	/// NoNetwork when the HEAD request fails, NoJson after a Server404 report, and reset to None
	/// when a merge finds remote entries.
	/// </summary>
	public static NetworkErrorState LastNetworkErrorState = NetworkErrorState.None;

    public static List<BRIDAVIK_JSONDATA> jsonData
    {
        get { return instance._jsonData; }
        set { instance._jsonData = value; }
    }

    public static Dictionary<int, BRIDAVIK_VideoIcon> videoIcons
    {
        get { return instance._videoIcons; }
        set { instance._videoIcons = value; }
    }

	public static List<int> availableIds
    {
        // Unlike the other accessors, this getter returns null instead of throwing when no
        // instance exists.
        get { return instance == null ? null : instance._availableIds; }
        set { instance._availableIds = value; }
    }

    public static bool StartUpCompleted
    {
        get { return instance.startupComplete; }
    }

    /// <summary>
    /// Two images per entry, so a document with 10 entries expects 20. The merge loop assigns it
    /// per document, so the value left is the last document's count.
    /// </summary>
    private int VideoIconsExpected = 0;
    /// <summary>
    /// Incremented once at the end of every LoadImage run, whether it succeeded or gave up, and
    /// reset to 0 by the merge.
    /// </summary>
    private int VideoIconsCached = 0;

    public static string downloadPath;
    public static string iconPath;
    /// <summary>
    /// A synthetic document holding only the valid local downloads, rebuilt by each
    /// SetupDownloadedJson run. ReportError checks its entry count to decide whether an offline
    /// fallback is possible.
    /// </summary>
    private BRIDAVIK_JSONDATA downloadList;
    /// <summary>
    /// Maps id to the local BRIDAVIK_VIDEODATA. Hashtable.Add throws an ArgumentException if two
    /// local JSON files carry the same id.
    /// </summary>
    private Hashtable downloadedIds;

    /// <summary>
    /// Number of LoadImage coroutines holding a download slot; LoadImage waits while it is at
    /// maxIconDownload, so at most 20 images download at once.
    /// </summary>
    private float currentQueue = 0f;
    private float JSONVersion = 1.1f;
    private float maxIconDownload = 20f;

    /// <summary>
    /// Ids whose thumbnail (0) or detail image (1) file exists in iconPath. FindCachedIcons fills
    /// them at Awake, LoadImage adds an id after writing a file, and DownloadJSONIcons removes an
    /// id when the remote image has changed.
    /// </summary>
    List<int> cachedIcons0;
    List<int> cachedIcons1;

    /// <summary>
    /// When true, ReportError still resets the caches but shows nothing to the user.
    /// </summary>
    public static bool suppressErrors = false;

	/// <summary>
	/// Stops RefreshCache from starting a second run; only the end of _RefreshCache clears it.
	/// </summary>
	public static bool refreshing = false;

    /// <summary>
    /// Resolved on first read and kept in _jsonRoute, so later changes to JSONMode do not change
    /// it. For a mode the switch does not list, the value stays empty and is resolved again on the
    /// next read.
    /// </summary>
    public static string jsonRoute
    {
        get
        {
            if (_jsonRoute == String.Empty)
            {
                BridavikJsonUrls urls = instance.ANDROID_JSON_URLS;

                switch (instance.JSONMode)
                {
                    case BridavikJsonURLModes.RELEASE:
                        _jsonRoute = urls.JSON_RELEASE;
                        break;
                    case BridavikJsonURLModes.STAGING_PUBLIC:
                        _jsonRoute = urls.JSON_STAGING_PUBLIC;
                        break;
                    case BridavikJsonURLModes.STAGING_INTERNAL:
                        _jsonRoute = urls.JSON_STAGING_INTERNAL;
                        break;
                }
            }

            return _jsonRoute;
        }
    }

    static string _jsonRoute = String.Empty;

    /// <summary>
    /// Filled from the X-Detected-Country header of the HEAD request; keeps its previous value when
    /// that header is absent.
    /// </summary>
    public static string Region = string.Empty;

    /// <summary>
    /// The first instance survives scene loads and a later duplicate destroys its GameObject. The
    /// icon lists must exist before FindCachedIcons scans the folder, because DownloadJSONIcons
    /// relies on them to tell which ids have both files on disk.
    /// </summary>
    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }

        downloadPath = Application.persistentDataPath + "/WITHIN/downloads/videos/";
        iconPath = Application.persistentDataPath + "/WITHIN/downloads/icons/";

        cachedIcons0 = new List<int>();
        cachedIcons1 = new List<int>();

        FindCachedIcons();
    }

    void Start()
    {
        StartCoroutine(StartCaching());
    }

    /// <summary>
    /// A call made while a refresh is running only updates suppressErrors.
    /// </summary>
    public void RefreshCache(bool _suppressErrors = false)
    {
        suppressErrors = _suppressErrors;

        if (!refreshing)
        {
            refreshing = true;
            StartCoroutine(_RefreshCache());
        }
    }

    /// <summary>
    /// Old textures are destroyed before StartCaching replaces videoIcons. The coroutine then waits
    /// until every started LoadImage has counted in, raises the event and goes back to the home
    /// scene.
    /// </summary>
    IEnumerator _RefreshCache()
    {
        //Reset and re-download the caching, ye'
        FadeController.instance.FadeOut(0.5f);

        // Unity textures are not freed by dropping references, so each icon is destroyed
        // explicitly before its dictionary entry goes away.
        if (videoIcons != null)
        {
            foreach (BRIDAVIK_VideoIcon vi in videoIcons.Values)
            {
                Destroy(vi.icon0);
                Destroy(vi.icon1);
            }
        }

        yield return StartCoroutine(StartCaching());

        while (VideoIconsExpected > VideoIconsCached)
        {
            yield return new WaitForEndOfFrame();
        }

        if (RefreshCacheEvent != null)
        {
            RefreshCacheEvent();
        }

        refreshing = false;

        TransitionController.NextLevel = Levels.Home;
        TransitionController.TransitionSceneLoader();
    }

    /// <summary>
    /// Waits one second, records the network state, shows the error unless it is suppressed, then
    /// clears the caches. With local downloads present, NoNetwork and Server404 become their
    /// WithDownloadedContent variants, and the grid is rebuilt from downloadList with downloadOnly
    /// true, so NetworkActive stays false.
    /// </summary>
    IEnumerator ReportError(ErrorType error)
    {
        Debug.Log("Error : " + error + StackTraceUtility.ExtractStackTrace());
        yield return new WaitForSeconds(1f);

        if (error == ErrorType.NoNetwork || error == ErrorType.Server404)
        {
			NetworkActive = false;

			if (error == ErrorType.NoNetwork)
			{
				LastNetworkErrorState = NetworkErrorState.NoNetwork;
			}
			else if (error == ErrorType.Server404)
			{
				LastNetworkErrorState = NetworkErrorState.NoJson;
			}

			if (downloadList.videoData.Count > 0)
            {
                if (error == ErrorType.NoNetwork)
				{
					error = ErrorType.NoNetworkWithDownloadedContent;
				}
				if (error == ErrorType.Server404)
				{
					error = ErrorType.Server404WithDownloadedContent;
				}
			}
		}

        if (!suppressErrors)
        {
            suppressErrors = false;
            ErrorSystem.ReportError(error);
        }

        // Keeps Update from leaving the loading scene on data that is being cleared.
        startupComplete = false;

        if (videoIcons != null)
        {
            videoIcons.Clear();
        }

        if (availableIds != null)
        {
            availableIds.Clear();
        }

        // A fresh list, so no earlier remote document survives the fallback.
        jsonData = new List<BRIDAVIK_JSONDATA>();

        if (downloadList.videoData.Count > 0)
        {
            jsonData.Add(downloadList);

            //If we're here and downloadList actually has data, this means the download is the result of a
            //network error, not of an empty/404 JSON. So we'll merge downloaded data as we normally would.
            yield return StartCoroutine(MergeDownloadAndLiveJSONData(true));
        }
        else
        {
            // With jsonData empty the announcement check is skipped, and only the scene transition
            // from build index 1 happens.
            LoadHomeScene();
        }
    }

    IEnumerator StartCaching()
    {
        yield return new WaitForEndOfFrame();
		
		// Local downloads are gathered first so the merge can link them to remote entries and
		// ReportError can fall back on them.
		yield return StartCoroutine(SetupDownloadedJson());

        if (JSONMode != BridavikJsonURLModes.DOWNLOADED)
        {
            //Load the JSON.
            //Parse the JSON.
            //Dumb it into the Cached dict.s
            //Use the downloads list to UPDATE the dictionaries where appropriate.

            UnityWebRequest header = UnityWebRequest.Head(jsonRoute);
            // The HEAD request serves as a reachability check and as the source of the region
            // header; any error here counts as NoNetwork.
            header.Send();

            while (!header.isDone) { yield return new WaitForEndOfFrame(); }

            if (header.error != null)
            {
                header.Dispose();
                yield return StartCoroutine(ReportError(ErrorType.NoNetwork));
            }
            else
            {
                if (header.GetResponseHeaders().ContainsKey("X-Detected-Country"))
                {
                    Region = header.GetResponseHeader("X-Detected-Country");
                    Debug.Log(Region);
                }
                header.Dispose();

                Debug.Log(jsonRoute);

                // The full body is fetched separately; a download error is reported as Server404.
                WWW jsonReq = new WWW(jsonRoute);

                yield return jsonReq;

                if (jsonReq.error == null)
                {
                    jsonData = new List<BRIDAVIK_JSONDATA>();
                    Coroutine jsonError = null;

                    try
                    {
                        string raw_json = System.Text.Encoding.UTF8.GetString(jsonReq.bytes).TrimStart(new char[]{});
                        BRIDAVIK_JSONDATA data = new BRIDAVIK_JSONDATA();

                        // Deserialize returning false is treated as a missing catalogue, not as an
                        // internal error.
                        if (data.Deserialize(raw_json, true))
                        {
                            jsonData.Add(data);
                        }
                        else
                        {
                            jsonError = StartCoroutine(ReportError(ErrorType.Server404));
                            Debug.Log("ERROR PARSING JSON");
                        }

                        // A document that parses but has no entries is also reported as Server404;
                        // the null check keeps a parse failure from being reported twice.
                        if (jsonError == null && (jsonData.Count == 0 || jsonData[0].videoData.Count == 0))
                        {
                            jsonError = StartCoroutine(ReportError(ErrorType.Server404));
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception thrown while decoding or parsing is reported as
                        // InternalError.
                        Debug.Log("SYSTEM EXCEPTION : " + e.Message);
                        jsonError = StartCoroutine(ReportError(ErrorType.InternalError));
                    }

                    // The raw body is saved as data.json one level above downloadPath before the
                    // parse outcome is acted on, so even an unparseable body is written.
                    try
                    {
                        if (!System.IO.Directory.Exists(downloadPath))
                        {
                            System.IO.Directory.CreateDirectory(downloadPath);
                        }

                        System.IO.File.WriteAllBytes(downloadPath + "/../data.json", jsonReq.bytes);
                    }
                    catch
                    {
                        // A failed write is only logged; caching continues.
                        Debug.LogError("FileIO Failed for downloaded json");
                    }

                    // A reported error rebuilds the lists itself, so the merge runs only without one.
                    if (jsonError != null)
                    {
                        yield return jsonError;
                    }
                    else
                    {
                        yield return StartCoroutine(MergeDownloadAndLiveJSONData());
                    }
                }
                else
                {
                    Debug.Log("ERROR IN DOWNLOADING JSON : " + jsonReq.error);
                    yield return StartCoroutine(ReportError(ErrorType.Server404));
                }
            }
        }
        else
        {
            // With jsonData empty, the merge only records the local entries and adds downloadList
            // as the sole document.
            yield return StartCoroutine(MergeDownloadAndLiveJSONData());
        }
    }

    /// <summary>
    /// Resets availableIds, so every merge starts from an empty id list. Local JSON strings that
    /// InitJSON rejects are dropped; the rest are marked downloaded, registered with Downloader and
    /// added to downloadList.
    /// </summary>
    private IEnumerator SetupDownloadedJson()
    {
        //Get a list of downloaded data
        downloadedIds = new Hashtable();
        availableIds = new List<int>();

        downloadList = new BRIDAVIK_JSONDATA();
        downloadList.videoData = new List<BRIDAVIK_VIDEODATA>();

        string[] downloadedJsons = ContentDownloader.GetJsonValuesForLocalContent();

        Debug.Log("++++++++++++++JSON DOWNLOAD COUNT : " + downloadedJsons.Length);

        foreach (string jsonValue in downloadedJsons)
        {
            BRIDAVIK_VIDEODATA data = new BRIDAVIK_VIDEODATA();

            Debug.Log("+++++++++++++++JSON VALUE IS : " + jsonValue);

            if (data.InitJSON(jsonValue, false))
            {
                Debug.Log("++++++++++++++ INIT JSON WAS VALID ++++++++++++");
                downloadedIds.Add(data.id, data);
            }
        }

        if (downloadedIds.Count > 0)
        {
            int gridPos = 0;
            foreach (DictionaryEntry pair in downloadedIds)
            {
                BRIDAVIK_VIDEODATA downloadedData = pair.Value as BRIDAVIK_VIDEODATA;
                downloadedData.contentDownloaded = true;

                Downloader.Exist();
                Downloader.SetDownloaded((int)pair.Key);

                // Positions 0, 1, 2 and so on follow Hashtable enumeration order, which is
                // unspecified and not the order the files were read in.
                downloadedData.grid_position = gridPos++;

                downloadList.videoData.Add(downloadedData);
            }
        }
		
		yield return new WaitForEndOfFrame();
        Debug.Log("END OF DOWNLOAD");
    }

    /// <summary>
    /// For each document it records ids and, where a local copy with the same id exists, merges
    /// that copy into the remote entry with downloadPath. Local-only entries are then appended to
    /// the first document, and downloadList is added as a document of its own before the icons
    /// load.
    /// </summary>
    private IEnumerator MergeDownloadAndLiveJSONData(bool downloadOnly = false)
    {
        Debug.Log("START OF JSON");

        yield return new WaitForEndOfFrame();

        //Blend the Downloaded list with the Remote List.
        foreach (BRIDAVIK_JSONDATA data in jsonData)
        {
            VideoIconsExpected = data.videoData.Count * 2;
            VideoIconsCached = 0;

            if (VideoIconsExpected > 0)
            {
                if (!downloadOnly)
                {
                    // Only a merge that includes remote data marks the network as working again.
                    NetworkActive = true;
					LastNetworkErrorState = NetworkErrorState.None;
				}
            }
            else
            {
                //Report an ERROR because we don't have any data.
                StartCoroutine(ReportError(ErrorType.Server404));
                // The merge stops here; the reported error rebuilds the lists itself.
                yield break;
            }

            for (int i = 0; i < data.videoData.Count; ++i)
            {
                //Store the id.
                availableIds.Add(data.videoData[i].id);

                if (downloadedIds.Count > 0 && downloadedIds.ContainsKey(data.videoData[i].id))
                {
                    BRIDAVIK_VIDEODATA newData = downloadedIds[data.videoData[i].id] as BRIDAVIK_VIDEODATA;
                    data.videoData[i].MergeDownloadData(newData, downloadPath);
                }
            }
        }

        foreach (BRIDAVIK_VIDEODATA data in downloadList.videoData)
        {
            if (availableIds.Contains(data.id))
            {
                //this entry already exists, and doesn't need to be added. MergeDownloadData should have been
                //called in the previous block.
            }
            else
            {
                availableIds.Add(data.id);

                //This one doesn't exist yet. Copy it to the master list from the JSON, linking it to the download location.
                if (jsonData.Count > 0)
                {
                    // When jsonData is empty, a local-only entry gets just its id recorded here
                    // and reaches the grid through downloadList added below.
                    jsonData[0].videoData.Add(data);
                }
            }
        }

        if (downloadedIds.Count > 0)
        {
            // These entries may now appear twice in jsonData; DownloadJSONIcons keeps the first
            // occurrence of each id.
            jsonData.Add(downloadList);
        }

        Debug.Log("SETTING UP JSON");

        //Then we download all the thumbs and detailed pix.
        yield return StartCoroutine(DownloadJSONIcons());
    }

    /// <summary>
    /// Builds videoIcons with one icon per unique id and starts two image loads per entry, from the
    /// download folder, from the icon cache after a size check, or from the remote URLs. The cache
    /// check waits for two HEAD requests in turn, while the image loads themselves run
    /// concurrently. startupComplete is set once all loads are started, not finished, so Update
    /// also compares the counters.
    /// </summary>
    IEnumerator DownloadJSONIcons()
    {
        videoIcons = new Dictionary<int, BRIDAVIK_VideoIcon>();

        foreach (BRIDAVIK_JSONDATA data in jsonData)
        {
            foreach (BRIDAVIK_VIDEODATA entry in data.videoData)
            {
                if (videoIcons.ContainsKey(entry.id))
                {
                    continue;
                }

                BRIDAVIK_VideoIcon icon = new BRIDAVIK_VideoIcon();
                icon.data = entry;
                videoIcons.Add(entry.id, icon);

                //Make sure we're not loading local content, but instead always grab the content at the root.
                //Downloaded content MUST be loaded through the downloader to get the file:/// correct path and encoding.
                if (entry.contentDownloaded && !entry.isRemoteData)
                {
                    // The asset folder is the folder of the entry's JSON file joined with
                    // entry.path; thumbnail and detailImage are file names inside it.
                    string jsonPath = ContentDownloader.GetJsonPathForId(entry.id);
                    string assetPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(jsonPath), entry.path);

                    //Full path and name to image
                    string url = "file:///" + System.IO.Path.Combine(assetPath, entry.thumbnail);

                    StartCoroutine(LoadImage(url, entry.id, 0));

                    //Full path and name to image
                    url = "file:///" + System.IO.Path.Combine(assetPath, entry.detailImage);
                
                    StartCoroutine(LoadImage(url, entry.id, 1));
                }
                else if (cachedIcons0.Contains(entry.id) && cachedIcons1.Contains(entry.id))
                {
                    //Load from cache.
                    bool dirtyCache = false;

                    // AsyncCoroutine keeps the last value the iterator yields, which is the bool
                    // ImageChanged ends with.
                    AsyncCoroutine thumbnailChangeCheck = new AsyncCoroutine(this, ImageChanged(entry.id, entry.thumbnail, 0));
                    yield return thumbnailChangeCheck.coroutine;

                    AsyncCoroutine detailImageChangeCheck = new AsyncCoroutine(this, ImageChanged(entry.id, entry.detailImage, 1));
                    yield return detailImageChangeCheck.coroutine;

                    dirtyCache = (bool)thumbnailChangeCheck.result || (bool)detailImageChangeCheck.result;

                    if (dirtyCache)
                    {
                        // Both files and cache marks are dropped, so LoadImage downloads fresh
                        // copies from the remote URLs and writes them back into the cache.
                        System.IO.File.Delete(iconPath + "/" + entry.id + "_0.jpg");
                        System.IO.File.Delete(iconPath + "/" + entry.id + "_1.jpg");
                        cachedIcons0.Remove(entry.id);
                        cachedIcons1.Remove(entry.id);

                        StartCoroutine(LoadImage(entry.thumbnail, entry.id, 0));
                        StartCoroutine(LoadImage(entry.detailImage, entry.id, 1));
                    }
                    else
                    {
                        //Full path and name to image
                        string url = "file:///" + iconPath + "/" + entry.id + "_0.jpg";

                        StartCoroutine(LoadImage(url, entry.id, 0));

                        //Full path and name to image
                        url = "file:///" + iconPath + "/" + entry.id + "_1.jpg";
                    
                        StartCoroutine(LoadImage(url, entry.id, 1));
                    }
                }
                else
                {
                    // No local download and no complete cache pair: both images come from their
                    // remote URLs, and LoadImage saves .jpg results into the cache.
                    StartCoroutine(LoadImage(entry.thumbnail, entry.id, 0));
                    StartCoroutine(LoadImage(entry.detailImage, entry.id, 1));
                }
                yield return new WaitForEndOfFrame();
            }
        }
        Debug.Log("ALL ICONS LOADING");

        yield return new WaitForEndOfFrame();
        startupComplete = true;
    }

    /// <summary>
    /// Compares the cached file's byte length with the Content-Length of a HEAD request on the
    /// remote URL. For example, 48213 bytes cached against a header of 51002 yields true. A missing
    /// or unparseable header leaves length at 0, so any non-empty cached file counts as changed.
    /// FileInfo.Length throws FileNotFoundException when the file is missing, which is why callers
    /// check both cached lists first.
    /// </summary>
    public IEnumerator ImageChanged(int id, string url, int iconNum) {
        long cachedIconSize = 0;
        long downloadIconSize = 0;

        // Get size of cachedIcon
        System.IO.FileInfo cachedIconFile = new System.IO.FileInfo(iconPath + "/" + id + "_" + iconNum + ".jpg");
        cachedIconSize = cachedIconFile.Length;

        // Fetch actual image to compare sizes
        var header = UnityWebRequest.Head(url);
        header.Send();

        while (!header.isDone) {
            yield return new WaitForEndOfFrame();
        }

        var value = string.Empty;
        var length = 0;

        header.GetResponseHeaders().TryGetValue("Content-Length", out value);
        int.TryParse(value, out length);
        header.Dispose();

        if (cachedIconSize != length) {
            Debug.LogWarning("Icon " + id + " has new icon.");
            // The bool must be the last yielded value, so it is followed by yield break to end the
            // iterator there.
            yield return true;
            yield break;
        }
        yield return false;
    }

    /// <summary>
    /// The getters below index the dictionary directly and throw KeyNotFoundException for unknown
    /// ids; their icons stay null until LoadImage has finished.
    /// </summary>
    public static bool GetVideoDataExists(int id)
    {
        return videoIcons.ContainsKey(id);
    }

    public static BRIDAVIK_VIDEODATA GetVideoData(int id)
    {
        return videoIcons[id].data;
    }

    public static Texture GetVideoThumbIcon(int id)
    {
        return videoIcons[id].icon0;
    }

    public static Texture GetVideoDetailIcon(int id)
    {
        return videoIcons[id].icon1;
    }

    /// <summary>
    /// Removes the id from the lookup and the id list only; the entry stays in jsonData.
    /// </summary>
    public static void RemoveVideo(int id)
    {
        videoIcons.Remove(id);
        availableIds.Remove(id);
    }

    /// <summary>
    /// An entry backed by remote data reverts to it. A local-only entry is removed from
    /// downloadList, the lookup, the id list and the grid, and removing the last one reports
    /// Server404.
    /// </summary>
    public static void RevertVideoData(int id)
    {
        if (!availableIds.Contains(id))
        {
            //Should not get here.
            return;
        }

        if (videoIcons[id].data.isRemoteData)
        {
            videoIcons[id].data.RevertToRemoteData();
        }
        else
        {
            instance.downloadList.videoData.Remove(videoIcons[id].data);

            videoIcons.Remove(id);
            availableIds.Remove(id);
            
            CanvasBasedGrid.Instance.RemoveGridItem(id);

            if (videoIcons.Count == 0)
            {
                instance.StartCoroutine(instance.ReportError(ErrorType.Server404));
            }
        }
    }

    /// <summary>
    /// Unknown ids are ignored; the download data is merged with an empty path.
    /// </summary>
    public static void SetDownloadData(int id, BRIDAVIK_VIDEODATA data)
    {
        if (!availableIds.Contains(id))
        {
            return;
        }

        videoIcons[id].data.MergeDownloadData(data, string.Empty);
    }

    /// <summary>
    /// Waits for a download slot, polling every 0.1 s, then makes up to 6 attempts of about 5 s
    /// each. On success it decodes the bytes into a template copy, stores it on the icon if the id
    /// is still present, and caches .jpg results. Failure reports Server404.
    /// </summary>
    IEnumerator LoadImage(string url, int id, int iconNum)
    {
        //Wait until there's room in the queue.
        while (maxIconDownload <= currentQueue)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // The slot is released at the end of this coroutine.
        ++currentQueue;

        int attempts = 0;
        int maxAttempts = 6;
        float timeout = 5f;
        bool succeeded = false;
        WWW dFile = null;

        do
        {
            dFile = new WWW(url);
            dFile.threadPriority = ThreadPriority.Low;

            float time = 0;

            // Each attempt gets about 5 seconds of frame time, and there are up to 6 attempts. So
            // a dead URL is reported as Server404 only after roughly 30 seconds. An attempt that
            // ends in an error or an empty body fails as well.
            while (time < timeout && !dFile.isDone)
            {
                yield return new WaitForEndOfFrame();

                time += Time.deltaTime;
            }

            // Success needs a finished request, no error and a non-empty body.
            if (dFile.isDone && dFile.error == null && dFile.size > 0)
            {
                succeeded = true;
                break;
            }
            else
            {
                // The failed request is disposed before the next attempt creates a new one.
                dFile.Dispose();
                ++attempts;
            }
        }
        while (!succeeded && attempts < maxAttempts);

        if (!succeeded)
        {
            StartCoroutine(ReportError(ErrorType.Server404));
        }
        else
        {
            Texture2D _tex = Instantiate<Texture2D>(texTemplate);

            // The texture is named after the last path segment, so ".../icons/42_0.jpg" gives
            // "42_0.jpg"; the .jpg test below depends on this name.
            string[] urlParse = url.Split(new char[]{'/'});
            _tex.name = urlParse[urlParse.Length-1];

            yield return new WaitForEndOfFrame();

            int headerSize = 52;
            byte[] buffer = new byte[dFile.size - headerSize];

            System.Buffer.BlockCopy(dFile.bytes, headerSize, buffer, 0, (dFile.size - headerSize));
            // Passing true marks the texture non-readable, so its pixel copy in CPU memory is
            // released after upload.
            _tex.LoadImage(dFile.bytes, true);
		
            if (_tex == null || dFile == null || dFile.error != null)
            {
                Debug.Log("if tex == null , this is the null one: " + url+" "+ dFile.error);
            }

            // The id may have been removed by RemoveVideo or a refresh while the download was
            // running.
            if (videoIcons.ContainsKey(id))
            {
                switch (iconNum)
                {
                    case 0:
                        videoIcons[id].icon0 = _tex;
                        break;
                    case 1:
                        videoIcons[id].icon1 = _tex;
                        break;
                }
            }

            // Only names containing ".jpg" are cached, so an image with another extension is
            // downloaded again on every run.
            if (_tex.name.Contains(".jpg") == true)
            {
                // Images that were already cached are not written again; new ones are saved as
                // id_iconNum.jpg, for example 42_1.jpg.
                if ((iconNum == 0 && cachedIcons0.Contains(id) == false) || (iconNum == 1 && cachedIcons1.Contains(id) == false))
                {
                    if (!System.IO.Directory.Exists(iconPath))
                    {
                        System.IO.Directory.CreateDirectory(iconPath);
                    }

                    string iconFileName = "/" + id + "_" + iconNum + ".jpg";
                    System.IO.File.WriteAllBytes(iconPath + iconFileName, dFile.bytes);

                    switch (iconNum)
                    {
                        case 0:
                            cachedIcons0.Add(id);
                            break;
                        case 1:
                            cachedIcons1.Add(id);
                            break;
                    }
                }
            }
            else
            {
                Debug.LogWarning("Thumbnail for " + id + " is not a jpg!");
            }

            Destroy(dFile.texture);
            dFile.Dispose();
            dFile = null;
        }

        // A load that gives up after its retries is counted as well, so the waits on these
        // counters end.
        ++VideoIconsCached;
        // Frees the download slot taken before the first attempt.
        --currentQueue;
    }

    /// <summary>
    /// Cached ids come from files named like "42_0.jpg", which gives 42. A detail image is recorded
    /// only when its thumbnail exists, and int.Parse throws a FormatException for a name such as
    /// "abc_0.jpg".
    /// </summary>
    private void FindCachedIcons()
    {
        if (!System.IO.Directory.Exists(iconPath))
        {
            //Nothing cached. Cool.
            return;
        }

        System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(iconPath);
        
        System.IO.FileInfo[] fileInfos = dirInfo.GetFiles("*_0.jpg");

        foreach (System.IO.FileInfo fileInfo in fileInfos)
        {
            int id = int.Parse(fileInfo.Name.Replace("_0.jpg", ""));
            cachedIcons0.Add(id);

            if (System.IO.File.Exists(iconPath + "/" + id + "_1.jpg"))
            {
                cachedIcons1.Add(id);    
            }
            else
            {
                Debug.LogWarning("Missing detail image for " + id);
            }
        }
    }

    /// <summary>
    /// Build index 1 is the scene this leaves; all expected icons must have counted in and startup
    /// must be complete.
    /// </summary>
    void Update()
    {
        //Load the default scene after all the icons load. :)
        if (VideoIconsExpected <= VideoIconsCached && UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1 && startupComplete && !loadedHomeScene)
        {
            LoadHomeScene();
        }
    }

    /// <summary>
    /// The announcement is shown when flagged and when its id differs from the stored one.
    /// PlayerPrefs.GetInt returns 0 for a missing key, so an announcement with id 0 counts as
    /// already seen. Without showOnce the id is not stored, and it shows on every load.
    /// </summary>
    void LoadHomeScene()
    {
        if (jsonData.Count > 0 && PlayerPrefs.GetInt("LastAnnouncementID") != jsonData[0].announcement_id && jsonData[0].announcement_show)
        {
            ErrorSystem.AddCustomErrorMessage(
                jsonData[0].announcement_title,
                jsonData[0].announcement_description,
                jsonData[0].announcement_buttonA,
                jsonData[0].announcement_buttonB,
                jsonData[0].announcement_buttonC);
            ErrorSystem.ReportError(ErrorType.Custom);

            if (jsonData[0].announcement_showOnce)
            { 
                PlayerPrefs.SetInt("LastAnnouncementID", jsonData[0].announcement_id);
            }
        }

        // From any other scene this only marks the home scene as loaded.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
        {
            TransitionController.NextLevel = Levels.Home;
            TransitionController.TransitionSceneLoader();
        }

        loadedHomeScene = true;
    }

    /// <summary>
    /// Steps a wrapped iterator inside its own coroutine and keeps its latest yielded value in
    /// result. Yielding coroutine waits for it to finish, and yield instructions from the wrapped
    /// iterator, such as WaitForEndOfFrame, are passed through to Unity.
    /// </summary>
    private class AsyncCoroutine
    {
        public object result;

        private IEnumerator target;
 
        public Coroutine coroutine
        {
            get; private set;
        }
 
        public AsyncCoroutine(MonoBehaviour owner, IEnumerator target)
        {
            this.target = target;
            this.coroutine = owner.StartCoroutine(Run());
        }
 
        private IEnumerator Run()
        {
            while (target.MoveNext())
            {
                result = target.Current;
                yield return result;
            }
        }
    }
}
