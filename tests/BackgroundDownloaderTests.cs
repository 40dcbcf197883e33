/*
 * Tests the client side of the link to a background downloader, which fetches files from a static
 * file server. The constructor resets state, serves two files of 200000 and 1000 bytes under a
 * throttle, and points the downloader's base url at that server; Dispose stops the downloader,
 * client and server. Each test drives the client through the Heartbeats helper, which asks for
 * heartbeats until a condition holds, so queue, progress and completion are all read from
 * heartbeat replies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Servers;
using UnityEngine;
using Xunit;

public class BackgroundDownloaderTests : IDisposable
{
    /// <summary>
    /// A fresh GUID per test instance gives each test its own folder, so runs never see each
    /// other's files.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "ipc-test-" + Guid.NewGuid().ToString("N"));

    public BackgroundDownloaderTests()
    {
        Play.Fresh();
        string served = Path.Combine(root, "served", "v");
        Directory.CreateDirectory(served);
        File.WriteAllBytes(Path.Combine(served, "a.mp4"), new byte[200000]);
        File.WriteAllBytes(Path.Combine(served, "b.mp4"), new byte[1000]);
        // The throttle slows the 200000-byte file enough that its progress can be sampled part-way
        // through.
        StaticFileServer.BytesPerSecond = 100000;
        Play.Catalogue(Path.Combine(root, "served"));
        Environment.SetEnvironmentVariable("BACKGROUND_DOWNLOADER_BASE_URL", StaticFileServer.Address);
    }

    public void Dispose()
    {
        BackgroundDownloader.Stop();
        IPCClient.Instance.Stop();
        StaticFileServer.Stop();
        // The rate is static, so it is reset to 0 here to keep the throttle from reaching tests
        // that do not set it.
        StaticFileServer.BytesPerSecond = 0;
    }

    /// <summary>A set as IPCClient.RequestVideoSet describes it, its files relative to the base url.</summary>
    static string Set(int id, params string[] urls)
    {
        // For example, Set(12, "v/b.mp4") gives
        // {"id":12,"setType":"single","video":{"type":"streaming","url":null,"downloads":[{"url":"v/b.mp4","size":0}]}};
        // with no urls the downloads array is empty.
        return "{\"id\":" + id + ",\"setType\":\"single\",\"video\":{\"type\":\"streaming\",\"url\":null,\"downloads\":["
            + string.Join(",", urls.Select(u => "{\"url\":\"" + u + "\",\"size\":0}")) + "]}}";
    }

    /// <summary>Asks for heartbeats, a quarter second apart, until the condition holds.</summary>
    static bool Heartbeats(Func<bool> condition, Action each = null)
    {
        // At most 80 tries of 250 ms, so the wait gives up after about 20 seconds; the optional
        // action runs after each sleep and before the condition is checked.
        for (int i = 0; i < 80; i++)
        {
            IPCClient.Instance.RequestHeartbeat();
            Thread.Sleep(250);
            each?.Invoke();
            if (condition()) return true;
        }
        return false;
    }

    [Fact]
    public void RequestedSetIsDownloadedWithRisingProgressAndCancelsTakeSetsOut()
    {
        var logs = new List<string>();
        Action<string> log = line => { lock (logs) logs.Add(line); };
        // Logs are gathered only around this first connect, while the downloader is stopped, so
        // the "failed" line can only come from that attempt.
        Debug.Logged += log;
        BackgroundDownloader.Stop();
        IPCClient client = IPCClient.Instance;
        client.Connect(true);
        Debug.Logged -= log;
        Assert.False(client.isConnected);
        Assert.Contains(logs, l => l.Contains("failed"));

        BackgroundDownloader.Start();
        client.Connect(true);
        Assert.True(client.isConnected);
        var completed = new List<int>();
        IPCClient.DownloadCompletedEvent handler = id => { lock (completed) completed.Add(id); };
        int beats = 0;
        IPCClient.HeartbeatResponseEvent beat = (current, queued, done) => beats++;
        client.SubscribeToDownloadCompletedEvent(handler);
        client.SubscribeToHeartbeatResponseEvent(beat);
        string target = Path.Combine(root, "target");
        // Waiting for a first heartbeat reply proves the link answers before any set is requested.
        Assert.True(Heartbeats(() => beats > 0));

        client.RequestVideoSet(Set(11, "v/a.mp4", "v/b.mp4"), Path.Combine(target, "11"));
        // The pause makes set 11 arrive first, so 11 becomes the current download and 12 waits
        // behind it, the order asserted two lines below.
        Thread.Sleep(100);
        client.RequestVideoSet(Set(12, "v/b.mp4"), Path.Combine(target, "12"));
        Assert.True(Heartbeats(() => client.IsQueued(12)));
        Assert.Equal(new List<int> { 11, 12 }, client.GetCurrentJobs());
        // Set 12 is cancelled while still queued, so its folder must never appear.
        client.RequestCancel(12);
        Assert.True(Heartbeats(() => !client.IsQueued(12)));

        var progress = new List<float>();
        // Progress is recorded only while 11 is the current download, so no value from before or
        // after it enters the list.
        Assert.True(Heartbeats(() => client.IsCompleted(11), () => { if (client.GetCurrentDownload() == 11) progress.Add(client.GetProgress(11)); }));
        Assert.Contains(progress, p => p > 0 && p < 1);
        // The list equals its own sorted copy only if progress never went down.
        Assert.Equal(progress.OrderBy(p => p), progress);
        Assert.Equal(1f, client.GetProgress(11));
        // With nothing downloading, the current download reads as -1.
        Assert.Equal(-1f, client.GetCurrentDownload());
        Assert.Empty(client.GetCurrentJobs());
        int seen = beats;
        // Three more heartbeats after completion give any repeated completion event time to arrive
        // before the list of completed ids is checked.
        Assert.True(Heartbeats(() => beats >= seen + 3));
        client.UnsubscribeToDownloadCompletedEvent(handler);
        client.UnsubscribeToHeartbeatResponseEvent(beat);
        Assert.Equal(new List<int> { 11 }, completed);
        Assert.Equal(200000, new FileInfo(Path.Combine(target, "11", "a.mp4")).Length);
        Assert.True(File.Exists(Path.Combine(target, "11", "b.mp4")));
        Assert.Contains("\"id\":11", File.ReadAllText(Path.Combine(target, "11", "data.json")));
        // The cancelled set leaves no folder behind and is never reported completed.
        Assert.False(Directory.Exists(Path.Combine(target, "12")));
        Assert.False(client.IsCompleted(12));
    }

    [Fact]
    public void RepliesReadTogetherAreEachHeardAndRequestsKeepTheirLetters()
    {
        BackgroundDownloader.Start();
        IPCClient client = IPCClient.Instance;
        client.Connect(true);
        int beats = 0;
        // The handler may run on another thread than the test, so the count is incremented
        // atomically.
        IPCClient.HeartbeatResponseEvent beat = (current, queued, done) => Interlocked.Increment(ref beats);
        client.SubscribeToHeartbeatResponseEvent(beat);
        // A folder name with non-ASCII letters and a space checks that the path reaches the
        // downloader unchanged.
        string target = Path.Combine(root, "target", "Grüße 31");
        client.RequestVideoSet(Set(31, "v/b.mp4"), target);
        // Five requests sent back to back can have their replies read in one go; each reply must
        // still raise its own event, so exactly five are counted.
        for (int i = 0; i < 5; i++)
        {
            client.RequestHeartbeat();
        }
        // Waits up to 50 × 100 ms = 5 seconds for the five replies.
        for (int i = 0; i < 50 && beats < 5; i++)
        {
            Thread.Sleep(100);
        }
        Assert.Equal(5, beats);
        Assert.True(Heartbeats(() => client.IsCompleted(31)));
        client.UnsubscribeToHeartbeatResponseEvent(beat);
        Assert.True(File.Exists(Path.Combine(target, "b.mp4")));
    }

    [Fact]
    public void ForcedReconnectRightAfterABurstOfRequestsConnects()
    {
        BackgroundDownloader.Start();
        IPCClient client = IPCClient.Instance;
        // Fifty rounds each force a reconnect straight after 20 heartbeat requests whose replies
        // may still be in flight.
        for (int round = 0; round < 50; round++)
        {
            client.Connect(true);
            Assert.True(client.isConnected);
            for (int i = 0; i < 20; i++)
            {
                client.RequestHeartbeat();
            }
        }
    }

    [Fact]
    public void JoinedDownloaderTakesTheDownloadersJobsIntoItsQueue()
    {
        Play.Fresh();
        var logs = new List<string>();
        Action<string> log = line => { lock (logs) logs.Add(line); };
        Debug.Logged += log;
        BackgroundDownloader.Start();
        IPCClient client = IPCClient.Instance;
        client.Connect(true);
        Downloader.Exist();
        EngineLoop.Step(0);
        // The request goes to the background downloader directly, so Downloader's own queue does
        // not know set 21 at first.
        client.RequestVideoSet(Set(21, "v/a.mp4"), Path.Combine(root, "target", "21"));
        // Each heartbeat that disagrees with Downloader's empty queue counts; past MAX_DISCREPANCY
        // QueueMonitor takes the downloader's jobs in.
        Assert.True(Heartbeats(() => Downloader.instance.downloaded.ContainsKey(21), () => EngineLoop.Step(0.25f)));
        Debug.Logged -= log;
        // Set 21 is recorded in Downloader's dictionary, but GetDownloaded(21) still returns false
        // for it.
        Assert.False(Downloader.GetDownloaded(21));
        Assert.Contains("Updating local queue based on downloader queue.", logs);
    }
}
