// Replaces the Java class com.brinelindigital.contentdownloadplugin.ContentDownloader (the content-download plugin): downloads over HTTP, one item at a time, into <persistentDataPath>/<root>/<prefix><id>/ and reports to its listener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using android.content;
using com.welmeno.contentdownloadplugin.models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.brinelindigital.contentdownloadplugin
{
    [JavaClass("com.brinelindigital.contentdownloadplugin.ContentDownloader")]
    public class ContentDownloader
    {
        // The values of the app's ContentDownloader.DownloadState and ServiceState.
        const int DOWNLOADING = 0, QUEUED = 1, CANCELED = 2, ERROR = 3, NOT_SET_TO_DOWNLOAD = 4;
        const int SERVICE_DOWNLOADING = 0, SERVICE_INACTIVE = 2;
        const string JsonName = "content.json";
        const string WifiOnlyName = "wifi_only";

        class Task
        {
            public DownloadItem item;
            public bool onlyAudio;
            public string folder;
            public float progress, reported;
            public volatile bool canceled;
            public volatile WebRequest request;
        }

        static ContentDownloader instance;

        readonly object sync = new object();
        /// <summary>Every task not yet ended, in download order; the running one is first.</summary>
        readonly List<Task> queue = new List<Task>();
        /// <summary>CANCELED or ERROR for an id whose last content download ended so.</summary>
        readonly Dictionary<int, int> ended = new Dictionary<int, int>();
        Task running;
        bool working;
        AndroidJavaProxy listener;
        string rootName = "downloads";
        string prefix = "Content_";
        bool useExternal;

        public static ContentDownloader getInstance(Context context)
        {
            return instance ?? (instance = new ContentDownloader());
        }

        string Root { get { return Path.Combine(Application.persistentDataPath, rootName); } }

        string Folder(int id) { return Path.Combine(Root, prefix + id); }

        string JsonPath(int id) { return Path.Combine(Folder(id), JsonName); }

        /// <summary>A url's file in the content's folder: the last part of its path.</summary>
        static string LocalName(string url)
        {
            string path = url.Split('?', '#')[0];
            string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
            return name.Length > 0 ? name : "index";
        }

        string LocalFile(int id, string url)
        {
            string file = url == null ? null : Path.Combine(Folder(id), LocalName(url));
            return file != null && File.Exists(file) ? file : null;
        }

        public void setListener(AndroidJavaProxy listener) { this.listener = listener; }

        public void disconnectDownloadService() { listener = null; }

        /// <summary>Calls the listener's method on the main thread.</summary>
        void Report(string method, params object[] args)
        {
            AndroidJavaProxy to = listener;
            if (to != null)
            {
                // Unity runs an AndroidJavaProxy's methods on the Java thread that calls them, but
                // this stub hands each listener call to EngineLoop.MainThread rather than calling
                // it on the download thread.
                EngineLoop.MainThread(() => to.Invoke(method, args));
            }
        }

        public void downloadContent(DownloadItem item) { Add(item, false); }

        /// <summary>Streaming audio goes next, ahead of queued content.</summary>
        public void downloadStreamingAudio(DownloadItem item) { Add(item, true); }

        /// <summary>A download of the same id and kind already queued or running is canceled first.</summary>
        void Add(DownloadItem item, bool onlyAudio)
        {
            Cancel(t => t.item.contentId == item.contentId && t.onlyAudio == onlyAudio);
            Task task = new Task { item = item, onlyAudio = onlyAudio, folder = Folder(item.contentId) };
            lock (sync)
            {
                queue.Insert(onlyAudio ? Math.Min(1, queue.Count) : queue.Count, task);
                if (!onlyAudio)
                {
                    ended.Remove(item.contentId);
                }
                Report("onDownloadAdded", item.contentId, QUEUED);
                if (!working)
                {
                    working = true;
                    Report("onServiceStateChanged", SERVICE_DOWNLOADING);
                    new Thread(Work) { IsBackground = true, Name = "ContentDownloader" }.Start();
                }
            }
        }

        void Work()
        {
            while (true)
            {
                Task task;
                lock (sync)
                {
                    if (queue.Count == 0)
                    {
                        working = false;
                        Report("onServiceStateChanged", SERVICE_INACTIVE);
                        return;
                    }
                    running = task = queue[0];
                }
                Finish(task, Download(task));
            }
        }

        /// <summary>Fetches each url into the folder, then writes the JSON; returns the error, or null. A failed
        /// or canceled download takes away the files it wrote.</summary>
        string Download(Task task)
        {
            DownloadItem item = task.item;
            Debug.Log("ContentDownloader: downloading " + item.contentId + (task.onlyAudio ? " (streaming audio)" : "")
                + (item.notificationTitle != null ? ", notification \"" + item.notificationTitle + "\" " + item.notificationImage + " opening " + item.resultIntent : ""));
            string error = null;
            string[] urls = item.urls.Where(u => u != null).ToArray();
            List<string> written = new List<string>();
            string url = null;
            try
            {
                Directory.CreateDirectory(task.folder);
                if (!task.onlyAudio)
                {
                    File.Delete(JsonPath(item.contentId));
                }
                for (int i = 0; i < urls.Length && !task.canceled; i++)
                {
                    url = urls[i];
                    string file = Path.Combine(task.folder, LocalName(url));
                    Fetch(task, url, file, (float)i / urls.Length, 1f / urls.Length);
                    written.Add(file);
                }
                url = null;
                if (!task.canceled)
                {
                    if (item.writeJson)
                    {
                        File.WriteAllText(JsonPath(item.contentId), LocalJson(item));
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                error = task.canceled ? null : (url != null ? url + ": " : "") + e.Message;
            }
            try
            {
                written.ForEach(File.Delete);
                if (!Directory.EnumerateFileSystemEntries(task.folder).Any())
                {
                    Directory.Delete(task.folder);
                }
            }
            catch (IOException)
            {
                // The folder went meanwhile (deleteContent).
            }
            return error;
        }

        /// <summary>Streams url into file (as file.part until whole), raising the task's progress from start by up to share.</summary>
        void Fetch(Task task, string url, string file, float start, float share)
        {
            try
            {
                if (Servers.FileDownload.Fetch(url, file, () => task.canceled, done => Progress(task, start + share * done), r => task.request = r))
                {
                    Progress(task, start + share);
                }
            }
            finally
            {
                task.request = null;
            }
        }

        void Progress(Task task, float progress)
        {
            task.progress = progress;
            if (progress - task.reported >= 0.01f || (progress >= 1f && task.reported < 1f))
            {
                task.reported = progress;
                Report("onProgressChanged", task.item.contentId, progress);
            }
        }

        /// <summary>The item's JSON with each downloaded url replaced by its file's name, and "path" (the
        /// files' folder, relative to the JSON) empty, since the files lie beside it.</summary>
        static string LocalJson(DownloadItem item)
        {
            JObject root = JObject.Parse(item.json);
            foreach (JValue value in root.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String && item.urls.Contains((string)v)).ToList())
            {
                value.Value = LocalName((string)value);
            }
            root["path"] = "";
            return root.ToString(Formatting.None);
        }

        /// <summary>Ends a task: out of the queue, its state kept, the listener told.</summary>
        void Finish(Task task, string error)
        {
            int id = task.item.contentId;
            lock (sync)
            {
                queue.Remove(task);
                if (running == task)
                {
                    running = null;
                }
                if (!task.onlyAudio && (task.canceled || error != null))
                {
                    ended[id] = task.canceled ? CANCELED : ERROR;
                }
                else if (!task.onlyAudio)
                {
                    ended.Remove(id);
                }
                if (task.canceled)
                {
                    Debug.Log("ContentDownloader: " + id + " canceled");
                    Report("onDownloadCanceled", id);
                }
                else if (error != null)
                {
                    Debug.Log("ContentDownloader: " + id + " failed: " + error);
                    Report("onDownloadFailed", id, error);
                }
                else
                {
                    Debug.Log("ContentDownloader: " + id + " completed in " + task.folder);
                    Report("onDownloadCompleted", id, task.onlyAudio);
                }
            }
        }

        /// <summary>Queued tasks end at once; the running one stops at its next read.</summary>
        void Cancel(Func<Task, bool> which)
        {
            lock (sync)
            {
                foreach (Task task in queue.Where(t => which(t) && !t.canceled).ToList())
                {
                    task.canceled = true;
                    if (task == running)
                    {
                        task.request?.Abort();
                    }
                    else
                    {
                        Finish(task, null);
                    }
                }
            }
        }

        public void cancelDownload(int contentId) { Cancel(t => t.item.contentId == contentId); }

        public void deleteContent(int contentId)
        {
            Cancel(t => t.item.contentId == contentId);
            lock (sync)
            {
                ended.Remove(contentId);
            }
            if (Directory.Exists(Folder(contentId)))
            {
                Directory.Delete(Folder(contentId), true);
            }
            Debug.Log("ContentDownloader: " + contentId + " deleted");
            Report("onContentDeleted", contentId);
        }

        Task ContentTask(int contentId)
        {
            return queue.FirstOrDefault(t => t.item.contentId == contentId && !t.onlyAudio && !t.canceled);
        }

        public int getContentState(int contentId)
        {
            lock (sync)
            {
                Task task = ContentTask(contentId);
                int state;
                return task != null ? (task == running ? DOWNLOADING : QUEUED) : ended.TryGetValue(contentId, out state) ? state : NOT_SET_TO_DOWNLOAD;
            }
        }

        public int getServiceState()
        {
            lock (sync)
            {
                return working ? SERVICE_DOWNLOADING : SERVICE_INACTIVE;
            }
        }

        public float getProgress(int contentId)
        {
            lock (sync)
            {
                Task task = ContentTask(contentId);
                return task != null ? task.progress : isDownloaded(contentId) ? 1f : 0f;
            }
        }

        public int getActiveDownload()
        {
            lock (sync)
            {
                return running != null ? running.item.contentId : -1;
            }
        }

        /// <summary>Content downloads queued or running.</summary>
        public int getDownloadCount()
        {
            lock (sync)
            {
                return queue.Count(t => !t.onlyAudio && !t.canceled);
            }
        }

        /// <summary>0 for the running download, -1 when not queued.</summary>
        public int getPositionInQueue(int contentId)
        {
            lock (sync)
            {
                return queue.Where(t => !t.onlyAudio && !t.canceled).ToList().FindIndex(t => t.item.contentId == contentId);
            }
        }

        /// <summary>Kept as a file in the root folder, like the plugin's own preferences. This machine's
        /// network counts as Wi-Fi, so downloads go on either way.</summary>
        public void setDownloadOverWifiOnly(bool value)
        {
            string file = Path.Combine(Root, WifiOnlyName);
            if (value)
            {
                Directory.CreateDirectory(Root);
                File.WriteAllText(file, "");
            }
            else
            {
                File.Delete(file);
            }
        }

        public bool getDownloadOverWifiOnly() { return File.Exists(Path.Combine(Root, WifiOnlyName)); }

        /// <summary>There is no SD card here, so content stays under persistentDataPath.</summary>
        public void useExternalStorage(bool value) { useExternal = value; }

        public bool getUseExternalStorage() { return useExternal; }

        public bool hasExternalStorage() { return false; }

        public void setDirectoryName(string dir) { rootName = dir; }

        public void setDirPrefix(string dirPrefix) { prefix = dirPrefix; }

        /// <summary>Downloaded: the item's JSON is in its folder (it is written last).</summary>
        public bool isDownloaded(int contentId) { return File.Exists(JsonPath(contentId)); }

        public bool isAudioDownloadComplete(int contentId, string[] audio)
        {
            return audio == null || audio.All(url => url == null || LocalFile(contentId, url) != null);
        }

        public string getLocalVideoUri(int contentId, string video)
        {
            string file = LocalFile(contentId, video);
            return file != null ? new Uri(file).AbsoluteUri : null;
        }

        public string[] getLocalAudioPaths(int contentId, string[] audio)
        {
            return audio.Select(url => LocalFile(contentId, url)).ToArray();
        }

        public string[] getJsonsForLocalContent(int[] contentIds)
        {
            return contentIds.Where(isDownloaded).Select(JsonPath).ToArray();
        }

        public string getJsonForId(int contentId) { return isDownloaded(contentId) ? JsonPath(contentId) : null; }

        /// <summary>The JSON of every downloaded content in the root folder.</summary>
        public string[] getJsonValuesForLocalContent()
        {
            if (!Directory.Exists(Root))
            {
                return new string[0];
            }
            return Directory.GetDirectories(Root, prefix + "*").OrderBy(d => d).Select(d => Path.Combine(d, JsonName)).Where(File.Exists).Select(File.ReadAllText).ToArray();
        }

        public string getJsonValuesForId(int contentId) { return isDownloaded(contentId) ? File.ReadAllText(JsonPath(contentId)) : null; }
    }
}
