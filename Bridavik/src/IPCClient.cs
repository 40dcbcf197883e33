/*
 * Keeps one TCP connection to a service on the loopback address at port 39000, sending requests as
 * newline-ended JSON and reading replies on a background thread. Each Send starts a short-lived
 * writer thread that serializes one message under sendLock. If the socket is down, Send starts a
 * forced asynchronous reconnect instead, and the message is not sent. ReadStream polls the stream,
 * cuts the text into complete lines and passes each to ProcessIPCMessage, which stores the latest
 * heartbeat reply under lastResponseLock and raises the completion and heartbeat callbacks. The
 * query methods read only that stored reply, so their answers change only when a new heartbeat
 * reply arrives.
 */
using IPCMessaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class IPCClient
{
    public List<IIPC_Message> messageQueue = new List<IIPC_Message>();
    private TcpClient client;
    private Thread tRead;
    /// <summary>
    /// Writer threads that were started and have not yet finished; each WriteStream removes its own
    /// thread on exit, and every access locks the list itself.
    /// </summary>
    private List<Thread> tWrite;
    /// <summary>
    /// Held for a whole write so the bytes of two messages never interleave on the stream.
    /// </summary>
    private object sendLock = new object();
    /// <summary>
    /// Guards lastResponse, which the reader thread replaces while caller threads query it.
    /// </summary>
    private object lastResponseLock = new object();
    private const String ip = "127.0.0.1";
    private const int port = 39000;

    #region constructor
    private static IPCClient _instance = null;
    private static object instanceLock = new object();
    /// <summary>
    /// Connect is tried once here; if it fails, the instance still exists without a live
    /// connection, and a later Send starts a reconnect.
    /// </summary>
    private IPCClient()
    {
        tWrite = new List<Thread>();
        sendLock = new object();
        lastResponseLock = new object();
        messageQueue = new List<IIPC_Message>();
        try
        {
            Connect();
        } catch (Exception e)
        {
            client = null;
            Debug.Log(String.Format("Could not connect to Background Downloader. Reason: {0}", e.Message));
        }
    }
    /// <summary>
    /// Created lazily under instanceLock, which Connect also takes; because Monitor locks are
    /// reentrant, the constructor's nested Connect call on the same thread does not deadlock.
    /// </summary>
    public static IPCClient Instance
    {
        get
        {
            lock( instanceLock )
            {
                if(_instance == null)
                {
                    _instance = new IPCClient();
                }
                return _instance;
            }
        }
    }
    #endregion

    #region properties
    /// <summary>
    /// TcpClient.Connected reports the state as of the last socket operation, so a dropped peer can
    /// still read as true until a read or write fails.
    /// </summary>
    public bool isConnected
    {  
        get
        {
            if (this.client != null)
            {
                return this.client.Connected;
            } else
            {
                return false;
            }
        }
    }
    #endregion

    #region destructor
    /// <summary>
    /// Aborts the reader and writer threads and closes the socket if a client exists.
    /// </summary>
    ~IPCClient()
    {
        if(client != null)
        {
            if(tRead != null && tRead.IsAlive)
            {
                tRead.Abort();
            }
            if(tWrite != null)
            {
                foreach(Thread t in tWrite)
                {
                    if (t.IsAlive)
                    {
                        t.Abort();
                    }
                }
            }
            client.Close();
            client = null;
        }
    }
    #endregion

    #region connection
    /// <summary>
    /// Without force, a client that is still connected is kept; otherwise the old socket and
    /// threads are torn down and a new TcpClient plus reader thread replace them. A SocketException
    /// leaves client null, so isConnected is false and the next Send tries again.
    /// </summary>
    public void Connect(bool force = false)
    {
        lock (instanceLock)
        {
            try
            {
                if (force)
                {
                    Debug.Log("Forcing connection.");
                    if (client != null)
                    {
                        Stop();

                        client = new TcpClient(ip, port);
                        tRead = new Thread(ReadStream);
                        tRead.Start();
                    } else
                    {
                        client = new TcpClient(ip, port);
                        tRead = new Thread(ReadStream);
                        tRead.Start();
                    }
                }
                else
                {
                    if (client != null && client.Connected)
                        return;
                    // Reached when client is null or disconnected; Stop checks each field itself,
                    // so a null client is fine here.
                    Stop();

                    client = new TcpClient(ip, port);
                    tRead = new Thread(ReadStream);
                    tRead.Start();
                }
            } catch (SocketException se)
            {
                Debug.Log(String.Format("Connection to background downloader failed at socket level. Reason {0}", se.Message));
                client = null;
                return;
            } catch (Exception e)
            {
                Debug.Log(String.Format("Connection to background downloader failed. Reason {0}", e.Message));
                return;
            }
        }
    }
    private Thread connectionThread;
    /// <summary>
    /// At most one connect thread runs at a time; a call made while one is alive is ignored, even
    /// if it asks for force.
    /// </summary>
    public void ConnectAsync(bool force = false)
    {
        if (this.connectionThread != null && connectionThread.IsAlive)
            return;
        Debug.Log(String.Format("{0}: Starting new thread to connect", DateTime.Now.ToString()));
        this.connectionThread = new Thread(() => { this.Connect(force); });
        this.connectionThread.Start();
    }
    /// <summary>
    /// Closing the socket first makes the reader loop's Connected check fail. Stop leaves client
    /// pointing at the closed TcpClient until Connect replaces it.
    /// </summary>
    public void Stop()
    {
        if (this.client != null)
            this.client.Close();
        if (this.tRead != null && tRead.IsAlive)
            this.tRead.Abort();
        if (this.tWrite != null)
        {
            // Writer threads take themselves out of tWrite as they end, so a copy is walked.
            Thread[] writers;
            lock (tWrite)
            {
                writers = this.tWrite.ToArray();
            }
            foreach(Thread t in writers)
            {
                if (t.IsAlive)
                {
                    t.Abort();
                }
            }
        }
    }
    #endregion

    #region high level interface
    //request
    /// <summary>
    /// Ask Background Downloader about it's state (if it is downloading anything)
    /// </summary>
    public void RequestHeartbeat()
    {
        Send(new IPC_RequestHeartbeat());
    }
    /// <summary>
    /// Ask Background Downloader to download a video set
    /// </summary>
    /// <param name="jsonData">
    /// jsonData structure:
    ///{
    ///     id:           1
    ///     setType;      "single", "quiz", "multichoice"
    ///     video:
    ///     {
    ///         role : { name : "pid_5bbda66a-f894-4bf3-9181-5df8536b395a", size : 0, resolution : "" },
    ///         type: "streaming",
    ///         url: null,
    ///         downloads:
    ///         [ 
    ///             {
    ///                 url: "pt/i/tcb3/tcb3_FM.mp4",            //relative to revisions URI
    ///                 resolution: "640xauto",
    ///                 size: 7496559,
    ///                 hash: "88895CB16BBAC9FD4A311927902878C4"
    ///             },
    ///             {
    ///                 url: "pt/i/tcb3/tcb3_MD.mp4",
    ///                 resolution: "1280xauto",
    ///                 size: 22390578,
    ///                 hash: "DE005B2FE78B9DD98F4342639D9FF0F0"
    ///             }
    ///         ]
    ///     }
    /// }
    /// </param>
    /// <param name="targetPath">
    /// the target Path
    /// </param>
    public void RequestVideoSet(string jsonData, string targetPath)
    {
        Send(new IPC_RequestVideo(jsonData, targetPath));
    }
    /// <summary>
    /// Clears the local Current entry at once if it matches, so GetProgress and GetCurrentDownload
    /// stop reporting this set before the next heartbeat; the queued list is left as it is.
    /// </summary>
    public void RequestCancel(int id)
    {
        lock(lastResponseLock)
        {
            if (lastResponse != null)
            {
                if (lastResponse.Current != null && lastResponse.Current.setID == id)
                {
                    lastResponse.Current = null;
                }
            }
        }

        Send(new IPC_CancelVideoRequest(id));
    }
    #endregion

    #region low level interface
    #region read block
    /// <summary>
    /// Runs on tRead until client is null or disconnected. It polls with DataAvailable rather than
    /// blocking in Read, sleeping 100 ms between passes.
    /// </summary>
    public void ReadStream()
    {
        // Text read but not yet ended by a newline waits here for the rest of its message.
        StringBuilder sb = new StringBuilder();
        while (this.client != null && client.Connected)
        {
            NetworkStream ns = this.client.GetStream();
            try
            {
                byte[] receivebytes = new byte[10*1024];
                int bytes = 0;
                // Drains everything available right now in chunks of up to 10 KiB before any line
                // is parsed.
                while (ns.CanRead && ns.DataAvailable)
                {
                    bytes = ns.Read(receivebytes, 0, receivebytes.Length);
                    if(bytes > 0)
                    {
                        sb.Append(Encoding.ASCII.GetString(receivebytes, 0, bytes));
                    }
                }
                // Each message is one JSON object ended by a newline, so every ended line read so
                // far is handed over on its own.
                string text = sb.ToString();
                // Example: with "A\nB\nC" buffered, end is the second newline; "A\nB" splits into
                // A and B, and "C" stays in sb for the next pass.
                int end = text.LastIndexOf('\n');
                if(end >= 0)
                {
                    foreach(string message in text.Substring(0, end).Split('\n'))
                    {
                        ProcessIPCMessage(message);
                    }
                    sb.Remove(0, end + 1);
                }
            } catch(Exception e)
            {
                Debug.Log(String.Format("Could not read from network stream. Reason {0}", e.Message));
            }
            Thread.Sleep(100);
        }
    }
    #endregion

    #region data access
    /// <summary>
    /// The running set is checked first and returns its progress; a queued set returns 0, a
    /// downloaded set returns 1, and an unknown id or a missing heartbeat returns -1.
    /// </summary>
    public float GetProgress(int id)
    {
        lock (lastResponseLock)
        {
            if (lastResponse != null)
            {
                if (lastResponse.Current != null && lastResponse.Current.setID == id)
                {
                    //currently downloading.
                    return lastResponse.Current.progress;
                }

                List<int> queued = lastResponse.QueuedToDownload;
                List<int> done = lastResponse.Downloaded;
                if (queued != null && queued.Contains(id))
                {
                    return 0;
                }
                else if (done != null && done.Contains(id))
                {
                    return 1f;
                }
            }
        } 
        return -1;
       
    }

    /// <summary>
    /// Returns the running set's id as a float, or -1 when nothing is running or no heartbeat has
    /// arrived yet.
    /// </summary>
    public float GetCurrentDownload()
    {
        lock(lastResponseLock)
        {
            if(lastResponse != null && lastResponse.Current != null)
            {
                return lastResponse.Current.setID;
            }
        }
        return -1;
    }
    public bool IsQueued(int id)
    {
        lock(lastResponseLock)
        {
            if(lastResponse != null)
            {
                return lastResponse.QueuedToDownload.Contains(id);
            }
        }
        return false;
    }
    /// <summary>
    /// The list is built under the lock and returned as a new copy, so the caller can use it
    /// without locking; the running set comes first, followed by the queued sets in the order
    /// received.
    /// </summary>
    public List<int> GetCurrentJobs()
    {
        List<int> jobs = new List<int>();
        lock (lastResponseLock)
        {
            if (lastResponse != null)
            {
                if(lastResponse.Current != null)
                {
                    jobs.Add(lastResponse.Current.setID);
                }
                jobs.AddRange(lastResponse.QueuedToDownload);
            }
        }
        return jobs;
    }
    public int GetNumberOfCurrentJobs()
    {
        return GetCurrentJobs().Count;
    }
    public bool IsCompleted(int id)
    {
        lock (lastResponseLock)
        {
            return lastResponse != null && lastResponse.Downloaded.Contains(id);
        }
    }


    #endregion


    #region event delegates
    public delegate void HeartbeatResponseEvent(int currentId, IEnumerable<int> queuded, IEnumerable<int> downloaded);
    public delegate void DownloadCompletedEvent(int id);
    #endregion

    #region event handling
    HeartbeatResponseEvent heartbeatResponseEvent;
    DownloadCompletedEvent downloadCompletedEvent;
    IPC_HeartbeatResponse lastResponse;
    /// <summary>
    /// Removing first keeps a handler from being registered twice; removing a delegate that is not
    /// present does nothing.
    /// </summary>
    public void SubscribeToHeartbeatResponseEvent(HeartbeatResponseEvent handler)
    {
        this.heartbeatResponseEvent -= handler;
        this.heartbeatResponseEvent += handler;
    }
    public void UnsubscribeToHeartbeatResponseEvent(HeartbeatResponseEvent handler)
    {
        this.heartbeatResponseEvent -= handler;
    }
    public void SubscribeToDownloadCompletedEvent(DownloadCompletedEvent handler)
    {
        this.downloadCompletedEvent -= handler;
        this.downloadCompletedEvent += handler;
    }
    public void UnsubscribeToDownloadCompletedEvent(DownloadCompletedEvent handler)
    {
        this.downloadCompletedEvent -= handler;
    }
    #endregion
    #endregion

    #region write block
    /// <summary>
    /// When the connection is down, the message is neither queued nor retried; only a reconnect is
    /// started.
    /// </summary>
    private void Send(IIPC_Message message)
    {
        
        if (this.client != null && this.client.Connected)
        {
            // Each message gets its own thread, and these threads race for sendLock, so two quick
            // Sends may reach the stream in either order.
            Thread t = new Thread(() => { WriteStream(message); });
            lock (tWrite)
            {
                tWrite.Add(t);
            }
            t.Start();       
        } else
        {
            if(client != null)
            {
                Stop();
                ConnectAsync(true);
            } else
            {
                ConnectAsync(true);
                return;
            }           
        }
    }
    /// <summary>
    /// The current thread is taken out of tWrite on every exit path, including failed writes and
    /// the case where the client is already disconnected.
    /// </summary>
    private void WriteStream(IIPC_Message message)
    {
        if (this.client != null && this.client.Connected)
        {
            lock (sendLock)
            {
                NetworkStream ns = client.GetStream();
                try
                {
                    if (ns.CanWrite)
                    {
                        // The trailing newline matches the framing that ReadStream expects for
                        // incoming messages.
                        Byte[] sendBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message) + "\n");
                        ns.Write(sendBytes, 0, sendBytes.Length);
                    }
                } catch (Exception e)
                {
                    Debug.Log(String.Format("Could not send request to the Background Downloader. Reason: {0}", e.Message));
                    lock (tWrite)
                    {
                        tWrite.Remove(Thread.CurrentThread);
                    }
                    return;
                }
            }
        }
        lock (tWrite)
        {
            tWrite.Remove(Thread.CurrentThread);
        }
    }
    #endregion

    #region process IPC message

    private void ProcessIPCMessage(string message)
    {
        if(message != null || message != String.Empty)
        {
            try
            {
                // The message is first read as the base type to get its command, then read again
                // as the full type for that command.
                IPC_BaseMessage baseMessage = JsonConvert.DeserializeObject<IPC_BaseMessage>(message);
                if(baseMessage != null)
                {
                    switch(baseMessage.GetCommand())
                    {
                        case "HB":
                            IPC_HeartbeatResponse response = JsonConvert.DeserializeObject<IPC_HeartbeatResponse>(message);
                            lock (lastResponseLock)
                            {
                                //gather all sets that were just completed
                                foreach (int id in response.Downloaded)
                                {
                                    // Raises a completion for each id in the new Downloaded list
                                    // that was absent from the previous reply; the first heartbeat
                                    // raises none because there is no earlier reply to compare
                                    // with.
                                    if ((lastResponse != null && !lastResponse.Downloaded.Contains(id)) && downloadCompletedEvent != null)
                                        downloadCompletedEvent(id);
                                }
                                this.lastResponse = response;
                                // Handlers run on the reader thread while lastResponseLock is
                                // held, so other threads calling the query methods wait until the
                                // handlers return; a null Current is passed as -1.
                                if (this.heartbeatResponseEvent != null)
                                {
                                    this.heartbeatResponseEvent(lastResponse.Current != null ? lastResponse.Current.setID : -1, lastResponse.QueuedToDownload, lastResponse.Downloaded);
                                }
                            }                           
                            break;
                        // Commands other than "HB" are only logged.
                        default:
                            Debug.Log("Received: " + message);
                            break;
                    }
                }
            } catch (Exception e)
            {
                // A malformed line is logged and skipped, and reading continues with the next
                // line.
                Debug.Log(String.Format("Invalid message format. Received: {0}. Reason: {1}", message, e.Message));
            }
            
        }
    }
    
    #endregion
}
