// Stand-in for Unity's UnityWebRequest: a HEAD request over http:// or file://, polled until done.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string url, method;
        WebFetch fetch;

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD"); }

        public AsyncOperation Send()
        {
            AsyncOperation op = new AsyncOperation();
            fetch = new WebFetch(method, url, null, null, () => EngineLoop.MainThread(() => op.isDone = true));
            return op;
        }

        public bool isDone { get { return fetch != null && fetch.done; } }

        /// <summary>Only a failure to get an answer; an HTTP error status such as 404 leaves it null.</summary>
        public string error { get { return isDone ? fetch.error : null; } }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return isDone ? fetch.headers : new Dictionary<string, string>();
        }

        public string GetResponseHeader(string name)
        {
            string value;
            return GetResponseHeaders().TryGetValue(name, out value) ? value : null;
        }

        public void Dispose()
        {
            if (fetch != null && !fetch.done) fetch.Abort();
        }
    }
}
