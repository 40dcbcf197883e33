// Stand-in for the IVR app store server: sign-in, the app list, app info, buying (always unpaid), download urls and pay info over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Servers
{
    public static class StoreServer
    {
        class Account
        {
            public string mobile, passwd, name, email, user_id, address, payinfo;
            public string[] owned;
        }

        class App
        {
            public string app_id, app_name, e_name, developer_id, developer, package, version;
            public int fee, app_type, downloads;
        }

        // The second account has no email: its sign-in answers it as null.
        static readonly Account[] accounts =
        {
            new Account { mobile = "13800000001", passwd = "secret1", name = "Sample User", email = "sample@example.com",
                user_id = "u1001", address = "1 Sample Street", payinfo = "pay-u1001", owned = new string[0] },
            new Account { mobile = "13800000002", passwd = "secret2", name = "Second User", email = null,
                user_id = "u1002", address = "2 Sample Street", payinfo = "", owned = new string[0] },
        };

        static readonly App[] apps =
        {
            new App { app_id = "1", app_name = "Sample Cinema", e_name = "cinema", developer_id = "d1", developer = "Sample Studio", package = "com.example.cinema", version = "1.0.0", fee = 0, app_type = 1, downloads = 120 },
            new App { app_id = "2", app_name = "Sample Racer", e_name = "racer", developer_id = "d2", developer = "Sample Games", package = "com.example.racer", version = "2.1.0", fee = 600, app_type = 2, downloads = 45 },
            new App { app_id = "3", app_name = "Sample Gallery", e_name = "gallery", developer_id = "d1", developer = "Sample Studio", package = "com.example.gallery", version = "1.2.0", fee = 300, app_type = 1, downloads = 80 },
        };

        static readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        static HttpListener listener;
        static string baseUrl;

        /// <summary>Listens on http://127.0.0.1:port/ (default IVR_STORE_PORT, else 8090); gives that address.</summary>
        public static string Start(int port = 0)
        {
            Stop();
            if (port == 0) port = int.Parse(Environment.GetEnvironmentVariable("IVR_STORE_PORT") ?? "8090");
            baseUrl = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            HttpListener own = listener;
            new Thread(() => Serve(own)) { IsBackground = true }.Start();
            Console.WriteLine("Store server: " + baseUrl + "/");
            return baseUrl;
        }

        public static void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
            lock (sessions) sessions.Clear();
        }

        static void Serve(HttpListener own)
        {
            while (own.IsListening)
            {
                HttpListenerContext context;
                try { context = own.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.WriteLine("Store server: " + e.Message); }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            Dictionary<string, string> form;
            using (var reader = new StreamReader(context.Request.InputStream)) form = ParseForm(reader.ReadToEnd());
            string session = Session(context.Request.Headers["Cookie"]);
            Account user;
            lock (sessions) sessions.TryGetValue(session ?? "", out user);
            string field;
            form.TryGetValue("app_id", out field);
            App app = apps.FirstOrDefault(a => a.app_id == field);

            object answer;
            switch (context.Request.Url.AbsolutePath)
            {
                case "/user/login":
                    answer = Login(form, context.Response);
                    break;
                case "/user/logout":
                    if (session != null) lock (sessions) sessions.Remove(session);
                    answer = Code(200, "logged out");
                    break;
                case "/user/check_login":
                    answer = user == null ? Code(401, "not logged in") : Code(200, "logged in");
                    break;
                case "/applist":
                    answer = new Dictionary<string, object> { { "code", 200 }, { "applist", apps.Select(a => ListItem(a, user)).ToList() } };
                    break;
                case "/appinfo":
                    answer = app == null ? Code(404, "no such app") : new Dictionary<string, object> { { "code", 200 }, { "appinfo", Info(app, user) } };
                    break;
                case "/app/buy":
                    answer = user == null ? Code(403, "not logged in") : app == null ? Code(404, "no such app") : Code(402, "unpaid");
                    break;
                case "/app/dl":
                    answer = app == null ? Code(404, "no such app")
                        : !Owns(user, app) ? Code(402, "unpaid")
                        : new Dictionary<string, object> { { "code", 200 }, { "url", baseUrl + "/apk/" + app.package + ".apk" } };
                    break;
                case "/api/payinfo":
                    answer = user == null ? Code(403, "not logged in") : new Dictionary<string, object> { { "code", 200 }, { "sign_alipay_user_id", user.payinfo } };
                    break;
                default:
                    context.Response.StatusCode = 404;
                    answer = Code(404, "no such route");
                    break;
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static object Login(Dictionary<string, string> form, HttpListenerResponse response)
        {
            string mobile, passwd;
            form.TryGetValue("mobile", out mobile);
            form.TryGetValue("passwd", out passwd);
            Account account = accounts.FirstOrDefault(a => a.mobile == mobile);
            if (account == null) return Code(404, "no such account");
            if (account.passwd != passwd) return Code(401, "wrong password");
            string session = Guid.NewGuid().ToString("N");
            lock (sessions) sessions[session] = account;
            response.AddHeader("Set-Cookie", "session=" + session);
            return new Dictionary<string, object>
            {
                { "code", 200 }, { "mobile", account.mobile }, { "email", account.email }, { "name", account.name },
                { "user_id", account.user_id }, { "photo", "" }, { "photo_big", "" }, { "user_addr", new[] { account.address } },
            };
        }

        /// <summary>Free apps belong to everyone; a paid one to the accounts that own it.</summary>
        static bool Owns(Account user, App app)
        {
            return app.fee == 0 || (user != null && user.owned.Contains(app.app_id));
        }

        static Dictionary<string, object> ListItem(App app, Account user)
        {
            return new Dictionary<string, object>
            {
                { "app_id", app.app_id }, { "app_name", app.app_name }, { "logo_url", "" }, { "e_name", app.e_name },
                { "app_type", app.app_type }, { "publish_date", 1500000000 }, { "download_count", app.downloads }, { "fee", app.fee },
                { "app_owned", Owns(user, app) ? 1 : 0 }, { "version", app.version }, { "version_no", app.version.Replace(".", "") },
                { "package", app.package }, { "weight", 0 },
            };
        }

        static Dictionary<string, object> Info(App app, Account user)
        {
            Dictionary<string, object> info = ListItem(app, user);
            info["developer_id"] = app.developer_id;
            info["developer_name"] = app.developer;
            info["subject"] = app.app_name;
            info["content"] = app.app_name + " by " + app.developer + ".";
            info["volumn"] = "50MB";
            info["applyDevs"] = "all";
            info["has_inapp_pay"] = 0;
            info["comfortable"] = 1;
            info["screenshot_urls"] = new string[0];
            return info;
        }

        static Dictionary<string, object> Code(int code, string msg)
        {
            return new Dictionary<string, object> { { "code", code }, { "msg", msg } };
        }

        /// <summary>The session id of a "session=..." cookie, or null.</summary>
        static string Session(string cookie)
        {
            if (cookie == null) return null;
            string part = cookie.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("session="));
            return part == null ? null : part.Substring("session=".Length);
        }

        static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                form[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : "";
            }
            return form;
        }

        static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
