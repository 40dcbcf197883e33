// Stand-in for the Background Downloader, the program IPCClient talks to: TCP on 127.0.0.1, one JSON message a line; it downloads each requested set's files over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>
    /// Start creates one instance, whose constructor starts two background threads, Accept and
    /// Work. Accept gives each connection its own Serve thread, which answers heartbeats and passes
    /// queue and cancel messages to Request and Cancel. Work waits on stateLock until a job is
    /// queued or Close is called, then takes the oldest job as current. Download fetches that job's
    /// files through FileDownload.Fetch, which polls the canceled flag and reports progress as it
    /// goes. The queue, current job, progress, finished ids and client list are read and changed
    /// only under stateLock, which Request and Close pulse to wake Work.
    /// </summary>
    public class BackgroundDownloader
    {
        class Job
        {
            public int Id;
            public JObject Set;
            public string Json;
            public string Target;
        }

        static BackgroundDownloader server;

        readonly object stateLock = new object();
        readonly TcpListener listener;
        readonly Uri baseUri;
        readonly List<TcpClient> clients = new List<TcpClient>();
        readonly List<Job> queue = new List<Job>();
        readonly List<int> downloaded = new List<int>();
        Job current;
        float progress;
        volatile bool canceled;
        bool closed;

        /// <summary>
        /// Listens on 127.0.0.1 at the port in BACKGROUND_DOWNLOADER_PORT (default 39000). A set's
        /// relative file urls are taken relative to BACKGROUND_DOWNLOADER_BASE_URL (default
        /// http://127.0.0.1:8088/). Does nothing when already started.
        /// </summary>
        public static void Start()
        {
            if (server == null)
            {
                server = new BackgroundDownloader(int.Parse(Setting("BACKGROUND_DOWNLOADER_PORT", "39000")),
                    new Uri(Setting("BACKGROUND_DOWNLOADER_BASE_URL", "http://127.0.0.1:8088/")));
            }
        }

        /// <summary>
        /// Closes the connections, stops the current download and forgets the queue and the
        /// finished sets.
        /// </summary>
        public static void Stop()
        {
            if (server != null)
            {
                server.Close();
                server = null;
            }
        }

        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        static void Log(string format, params object[] args)
        {
            Console.WriteLine("[Background Downloader] " + string.Format(format, args));
        }

        BackgroundDownloader(int port, Uri baseUri)
        {
            this.baseUri = baseUri;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            new Thread(Work) { IsBackground = true }.Start();
            Log("listening on 127.0.0.1:{0}", port);
        }

        void Close()
        {
            lock (stateLock)
            {
                closed = true;
                canceled = true;
                Monitor.PulseAll(stateLock);
                foreach (TcpClient client in clients)
                {
                    client.Close();
                }
            }
            listener.Stop();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (stateLock)
                    {
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        /// <summary>
        /// Reads one message a UTF-8 line: "RHB" is answered with a heartbeat line, "RV" queues a set,
        /// "CV" cancels one.
        /// </summary>
        void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject message = JObject.Parse(line);
                    switch ((string)message["Command"])
                    {
                        case "RHB":
                            byte[] reply = Encoding.ASCII.GetBytes(Heartbeat() + "\n");
                            stream.Write(reply, 0, reply.Length);
                            break;
                        case "RV":
                            Request((string)message["JsonData"], (string)message["TargetPath"]);
                            break;
                        case "CV":
                            Cancel((int)message["setID"]);
                            break;
                        default:
                            Log("unknown message: {0}", line);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                if (!closed)
                {
                    Log("connection ended: {0}", e.Message);
                }
            }
            lock (stateLock)
            {
                clients.Remove(client);
            }
            client.Close();
        }

        string Heartbeat()
        {
            lock (stateLock)
            {
                return JsonConvert.SerializeObject(new
                {
                    Command = "HB",
                    Current = current == null ? null : new { setID = current.Id, progress },
                    QueuedToDownload = queue.Select(j => j.Id).ToList(),
                    Downloaded = downloaded
                });
            }
        }

        /// <summary>
        /// A set already queued or current is not queued twice; a finished one is downloaded again.
        /// </summary>
        void Request(string json, string target)
        {
            JObject set = JObject.Parse(json);
            int id = (int)set["id"];
            lock (stateLock)
            {
                if ((current != null && current.Id == id) || queue.Any(j => j.Id == id))
                {
                    return;
                }
                downloaded.Remove(id);
                queue.Add(new Job { Id = id, Set = set, Json = json, Target = target });
                Monitor.PulseAll(stateLock);
            }
            Log("set {0} queued for {1}", id, target);
        }

        void Cancel(int id)
        {
            lock (stateLock)
            {
                queue.RemoveAll(j => j.Id == id);
                if (current != null && current.Id == id)
                {
                    canceled = true;
                }
            }
            Log("set {0} canceled", id);
        }

        void Work()
        {
            while (true)
            {
                Job job;
                lock (stateLock)
                {
                    while (!closed && queue.Count == 0)
                    {
                        Monitor.Wait(stateLock);
                    }
                    if (closed)
                    {
                        return;
                    }
                    job = queue[0];
                    queue.RemoveAt(0);
                    current = job;
                    progress = 0;
                    canceled = false;
                }
                bool done = Download(job);
                lock (stateLock)
                {
                    current = null;
                    if (done)
                    {
                        downloaded.Add(job.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the set's video.url (when given) and each video.downloads[].url into the target
        /// folder, then writes the set's JSON there as data.json. On a cancel or a failure the
        /// files it wrote are removed and false is returned.
        /// </summary>
        bool Download(Job job)
        {
            List<string> written = new List<string>();
            try
            {
                JToken video = job.Set["video"];
                List<string> urls = video["downloads"].Select(d => (string)d["url"]).ToList();
                if (video["url"] != null && video["url"].Type == JTokenType.String)
                {
                    urls.Insert(0, (string)video["url"]);
                }
                Directory.CreateDirectory(job.Target);
                for (int i = 0; i < urls.Count; i++)
                {
                    Uri uri = new Uri(baseUri, urls[i]);
                    string file = Path.Combine(job.Target, Path.GetFileName(uri.LocalPath));
                    written.Add(file);
                    if (!FileDownload.Fetch(uri.AbsoluteUri, file, () => canceled, done => { lock (stateLock) progress = (i + done) / urls.Count; }))
                    {
                        throw new OperationCanceledException();
                    }
                }
                File.WriteAllText(Path.Combine(job.Target, "data.json"), job.Json);
                Log("set {0} downloaded into {1}", job.Id, job.Target);
                return true;
            }
            catch (Exception e)
            {
                if (!canceled)
                {
                    Log("set {0} failed: {1}", job.Id, e.Message);
                }
                foreach (string file in written)
                {
                    File.Delete(file);
                }
                return false;
            }
        }
    }
}
