// Stand-in for the catalogue server: a static HTTP server over a folder on 127.0.0.1 (HEAD and GET, 404 for missing files).
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Servers
{
    public static class StaticFileServer
    {
        static HttpListener listener;
        static string root;

        /// <summary>The base address served, e.g. http://127.0.0.1:8088/; the sample data's urls name
        /// the default one, and JSON files are answered with it in their place.</summary>
        public static string Address { get; private set; }

        const string SampleAddress = "http://127.0.0.1:8088/";

        /// <summary>Bytes a second each answer's body is sent at; 0 sends at full speed. Default from BRIDAVIK_CATALOGUE_THROTTLE.</summary>
        public static int BytesPerSecond = EnvInt("BRIDAVIK_CATALOGUE_THROTTLE", 0);

        /// <summary>Serves folder (default BRIDAVIK_CATALOGUE_DIR, else "catalogue" beside this assembly) on
        /// http://127.0.0.1:port/ (default BRIDAVIK_CATALOGUE_PORT, else 8088).</summary>
        public static void Start(string folder = null, int port = 0)
        {
            Stop();
            folder = folder ?? Environment.GetEnvironmentVariable("BRIDAVIK_CATALOGUE_DIR")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue");
            if (port == 0) port = EnvInt("BRIDAVIK_CATALOGUE_PORT", 8088);
            root = Path.GetFullPath(folder);
            listener = new HttpListener();
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            HttpListener own = listener;
            new Thread(() => Serve(own)) { IsBackground = true }.Start();
            Console.WriteLine("Catalogue server: http://127.0.0.1:" + port + "/ serving " + root);
        }

        public static void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        static void Serve(HttpListener own)
        {
            while (own.IsListening)
            {
                HttpListenerContext context;
                try { context = own.GetContext(); }
                catch (Exception) { return; }
                new Thread(() => Answer(context)) { IsBackground = true }.Start();
            }
        }

        static void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
                bool head = context.Request.HttpMethod == "HEAD";
                if (!path.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(path))
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }
                FileInfo file = new FileInfo(path);
                Stream body = path.EndsWith(".json")
                    ? new MemoryStream(System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace(SampleAddress, Address)))
                    : (Stream)file.OpenRead();
                response.ContentLength64 = body.Length;
                response.Headers[HttpResponseHeader.LastModified] = file.LastWriteTimeUtc.ToString("R");
                using (body)
                {
                    if (!head) Send(body, response.OutputStream);
                }
                response.Close();
            }
            catch (Exception)
            {
                // The client went away (a cancelled download) or the server was stopped.
                response.Abort();
            }
        }

        static void Send(Stream input, Stream output)
        {
            int rate = BytesPerSecond;
            if (rate <= 0)
            {
                input.CopyTo(output);
                return;
            }
            // A tenth of the rate every tenth of a second.
            byte[] chunk = new byte[Math.Max(1, rate / 10)];
            int read;
            while ((read = input.Read(chunk, 0, chunk.Length)) > 0)
            {
                output.Write(chunk, 0, read);
                output.Flush();
                Thread.Sleep(100);
            }
        }

        static int EnvInt(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
        }
    }
}
