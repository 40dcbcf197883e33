// Shared by the download stand-ins (not a stand-in itself): one url streamed into a file over HTTP.
using System;
using System.IO;
using System.Net;

namespace Servers
{
    internal static class FileDownload
    {
        /// <summary>Streams url into file (as file.part until whole), telling the share done where the length is
        /// known and the request once made (so that it can be aborted); false when canceled.</summary>
        public static bool Fetch(string url, string file, Func<bool> canceled, Action<float> done, Action<WebRequest> started = null)
        {
            string part = file + ".part";
            try
            {
                WebRequest request = WebRequest.Create(url);
                started?.Invoke(request);
                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (Stream output = File.Create(part))
                {
                    byte[] buffer = new byte[65536];
                    long read = 0;
                    int n;
                    while (!canceled() && (n = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, n);
                        read += n;
                        if (response.ContentLength > 0) done((float)read / response.ContentLength);
                    }
                }
                if (canceled()) return false;
                File.Delete(file);
                File.Move(part, file);
                return true;
            }
            finally
            {
                File.Delete(part);
            }
        }
    }
}
