// Stand-in for the engine's web transport behind WWW and UnityWebRequest: one request over http:// or file:// on a background thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.Networking
{
    internal class WebFetch
    {
        /// <summary>Set last, once everything below is filled.</summary>
        public volatile bool done;
        /// <summary>HTTP status code and reason; 0 when no answer came.</summary>
        public int status;
        public string reason;
        /// <summary>A failure to get any answer (network or file), null when one came.</summary>
        public string error;
        public byte[] body = new byte[0];
        public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        readonly string method, url;
        readonly byte[] data;
        readonly Dictionary<string, string> requestHeaders;
        readonly Action finished;
        HttpWebRequest request;
        volatile bool aborted;

        public WebFetch(string method, string url, byte[] data, Dictionary<string, string> requestHeaders, Action finished = null)
        {
            this.method = method;
            this.url = url;
            this.data = data;
            this.requestHeaders = requestHeaders;
            this.finished = finished;
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void Abort()
        {
            aborted = true;
            HttpWebRequest r = request;
            if (r != null) r.Abort();
        }

        void Run()
        {
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) ReadFile();
                else Request();
            }
            catch (Exception e)
            {
                error = aborted ? "Request aborted" : e.Message;
            }
            done = true;
            if (finished != null) finished();
        }

        void ReadFile()
        {
            // "file:///x", "file:////x" and "File://x" all name the absolute path /x.
            string path = "/" + url.Substring(5).TrimStart('/');
            if (!File.Exists(path))
            {
                error = "Couldn't open file " + path;
                return;
            }
            if (method != "HEAD") body = File.ReadAllBytes(path);
            headers["Content-Length"] = new FileInfo(path).Length.ToString();
            status = 200;
            reason = "OK";
        }

        void Request()
        {
            // The HttpWebRequest keeps its own default 100-second timeout, after which the request
            // fails with "Request timeout"; Unity's UnityWebRequest has no timeout unless one is
            // set.
            request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            if (requestHeaders != null)
            {
                foreach (KeyValuePair<string, string> h in requestHeaders)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = h.Value;
                    else request.Headers[h.Key] = h.Value;
                }
            }
            HttpWebResponse response;
            try
            {
                if (data != null)
                {
                    request.ContentLength = data.Length;
                    using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
                }
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                // 4xx and 5xx still are answers: their status, headers and body are kept.
                response = (HttpWebResponse)e.Response;
            }
            catch (WebException e)
            {
                error = NetworkError(e.Status);
                return;
            }
            using (response)
            {
                foreach (string key in response.Headers.AllKeys) headers[key] = response.Headers[key];
                using (Stream s = response.GetResponseStream())
                using (MemoryStream m = new MemoryStream())
                {
                    s.CopyTo(m);
                    body = m.ToArray();
                }
                status = (int)response.StatusCode;
                reason = response.StatusDescription;
            }
        }

        string NetworkError(WebExceptionStatus status)
        {
            if (aborted) return "Request aborted";
            switch (status)
            {
                case WebExceptionStatus.NameResolutionFailure: return "Cannot resolve destination host";
                case WebExceptionStatus.Timeout: return "Request timeout";
                case WebExceptionStatus.ConnectFailure: return "Cannot connect to destination host";
                default: return "Failed to receive data";
            }
        }
    }
}
