// Stand-in for Unity's legacy WWW: a GET or form POST over http:// or file://, waited on by yielding it.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebFetch fetch;
        Dictionary<string, string> upperHeaders;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            fetch = new WebFetch(postData == null ? "GET" : "POST", url, postData, headers);
        }

        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; }
        public bool isDone { get { return fetch.done; } }
        public override bool keepWaiting { get { return !fetch.done; } }

        /// <summary>Null on success; the failure, or "404 Not Found" for an HTTP error status.</summary>
        public string error
        {
            get
            {
                if (!fetch.done) return null;
                if (fetch.error != null) return fetch.error;
                return fetch.status >= 400 ? fetch.status + " " + fetch.reason : null;
            }
        }

        public byte[] bytes { get { return fetch.done ? fetch.body : new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>A new texture from the downloaded image on each read.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        /// <summary>The answer's headers, keys in upper case as the legacy WWW gave them.</summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (!fetch.done) return new Dictionary<string, string>();
                if (upperHeaders == null)
                {
                    upperHeaders = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, string> h in fetch.headers) upperHeaders[h.Key.ToUpperInvariant()] = h.Value;
                }
                return upperHeaders;
            }
        }

        public void Dispose()
        {
            if (!fetch.done) fetch.Abort();
        }
    }
}
