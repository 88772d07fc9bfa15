// Part of the stand-in of the vendor's back end: HttpListener server routing on the URL path only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace VelverenServer
{
    /// <summary>What a handler answers: a status, a content type and a body.</summary>
    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body = new byte[0];
        public static Reply Text(string s, string type = "text/plain; charset=utf-8", int status = 200) =>
            new Reply { Status = status, ContentType = type, Body = Encoding.UTF8.GetBytes(s) };
        public static Reply Json(JToken j, int status = 200) => Text(j.ToString(Newtonsoft.Json.Formatting.None), "application/json; charset=utf-8", status);
        public static Reply File(byte[] b, string type) => new Reply { ContentType = type, Body = b };
        public static Reply NotFound() => Text("Not Found", status: 404);
    }

    /// <summary>One request as the handlers see it.</summary>
    public class Request
    {
        public string Method, Path, FileName, Body;
        public Form Form;
    }

    public class Server
    {
        /// <summary>The fixed, old modification time sent with every download (ModifiedTimeControl keeps local copies).</summary>
        public static readonly DateTime LastModified = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        readonly string dataDir;
        readonly Store store;
        readonly Dictionary<string, string> tables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Func<Request, Reply>> php;
        HttpListener listener;
        Thread loop;
        public string BaseUrl { get; private set; }
        public string StateDir => store.Dir;

        /// <summary>State (projects, logs, quotations) goes to VELVEREN_SERVER_STATE, else "state" beside the executable.</summary>
        public Server(string dataDir) : this(dataDir, null) { }

        public Server(string dataDir, string stateDir)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            stateDir = stateDir ?? Environment.GetEnvironmentVariable("VELVEREN_SERVER_STATE");
            if (string.IsNullOrEmpty(stateDir)) stateDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "state");
            store = new Store(stateDir);
            string tdir = Path.Combine(this.dataDir, "tables");
            if (Directory.Exists(tdir))
                foreach (var f in Directory.GetFiles(tdir, "*.json")) tables[Path.GetFileNameWithoutExtension(f)] = f;
            var h = new Handlers(this, store);
            php = new Dictionary<string, Func<Request, Reply>>(StringComparer.OrdinalIgnoreCase)
            {
                ["account"] = h.Account,
                ["busbar_plugin_userlog"] = h.UserLog,
                ["plugin_post_log"] = h.PostLog,
                ["upload_data_types"] = h.PostLog,
                ["upload_builtin_parameter_groups"] = h.PostLog,
                ["upload_parameters"] = h.PostLog,
                ["upload_element_parameters"] = h.PostLog,
                ["get_user_infos"] = h.UserInfos,
                ["busbar_plugin_user_messages"] = h.UserMessages,
                ["busbar_plugin_insert_element"] = h.Insertion,
                ["busbar_plugin_singular_element_insert"] = h.Insertion,
                ["get_user_projects"] = h.GetProjects,
                ["add_new_project"] = h.AddProject,
                ["update_project"] = h.UpdateProject,
                ["delete_project"] = h.DeleteProject,
                ["get_user_project_contents"] = h.GetLines,
                ["create_project_line"] = h.CreateLine,
                ["delete_project_line"] = h.DeleteLine,
            };
        }

        public string DataDir => dataDir;

        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            loop = new Thread(Loop) { IsBackground = true, Name = "VelverenServer" };
            loop.Start();
            return BaseUrl;
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            try { l?.Abort(); } catch { }
        }

        void Loop()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); } catch { break; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            Reply reply;
            bool head = ctx.Request.HttpMethod == "HEAD";
            try
            {
                string body;
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
                var req = new Request
                {
                    Method = ctx.Request.HttpMethod, Path = path, Body = body,
                    FileName = path.Substring(path.LastIndexOf('/') + 1), Form = new Form(ctx.Request.Url.Query.Length > 1 ? body + "&" + ctx.Request.Url.Query.Substring(1) : body),
                };
                reply = Route(req);
            }
            catch (Exception e)
            {
                reply = Reply.Text("Server error: " + e.Message, status: 500);
            }
            try
            {
                var res = ctx.Response;
                res.StatusCode = reply.Status;
                res.ContentType = reply.ContentType;
                res.AddHeader("Last-Modified", LastModified.ToString("r"));
                res.ContentLength64 = reply.Body.Length;
                if (!head) res.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                res.OutputStream.Close();
                res.Close();
            }
            catch { }
        }

        /// <summary>The routing table: the path alone decides, hosts never matter.</summary>
        public Reply Route(Request req)
        {
            string p = req.Path, lower = p.ToLowerInvariant(), name = req.FileName;
            if (lower.EndsWith(".php"))
            {
                string key = name.Substring(0, name.Length - 4);
                if (php.TryGetValue(key, out var handler)) return handler(req);
                if (tables.TryGetValue(key, out var file)) return Reply.Json(JObject.Parse(Expand(System.IO.File.ReadAllText(file))));
                return Reply.Json(new JObject());
            }
            if (lower.StartsWith("/api/")) return Sap.Handle(this, store, req);
            if (lower.EndsWith("/cer.pfx")) return FileReply(Path.Combine(dataDir, "cer.pfx"), "application/x-pkcs12");
            if (lower.StartsWith("/busbar/structures/families/")) return Families.Serve(dataDir, p);
            if (lower.StartsWith("/busbar/structures/plugin/installation_files/")) return Families.Installation(this, p);
            if (lower.StartsWith("/busbar/structures/plugin/json_files/")) return FileReply(Path.Combine(dataDir, "json_files", name), "application/json", true);
            if (IsImage(lower))
            {
                string own = Path.Combine(dataDir, "images", name);
                if (System.IO.File.Exists(own)) return FileReply(own, ImageType(lower));
                if (lower.StartsWith("/busbar/structures/plugin/images/")) return FileReply(Path.Combine(dataDir, "images", "button.png"), "image/png");
                return Reply.NotFound();
            }
            if (lower.StartsWith("/links/") || lower.StartsWith("/help/") || lower.StartsWith("/building-information-modeling/"))
                return Reply.Text("<html><body><h1>VELVEREN</h1><p>" + WebUtility.HtmlEncode(p) + "</p></body></html>", "text/html; charset=utf-8");
            if (p == "/") return Reply.Text("VELVEREN back end stand-in");
            return Reply.NotFound();
        }

        static bool IsImage(string p) => new[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".ico" }.Any(p.EndsWith);
        static string ImageType(string p) => p.EndsWith(".png") ? "image/png" : p.EndsWith(".gif") ? "image/gif" : p.EndsWith(".bmp") ? "image/bmp" : p.EndsWith(".ico") ? "image/x-icon" : "image/jpeg";

        Reply FileReply(string file, string type, bool expand = false)
        {
            if (!System.IO.File.Exists(file)) return Reply.NotFound();
            return expand ? Reply.Text(Expand(System.IO.File.ReadAllText(file)), type) : Reply.File(System.IO.File.ReadAllBytes(file), type);
        }

        /// <summary>Data files write "{BASE}" where the answer must point at this server.</summary>
        public string Expand(string text) => text.Replace("{BASE}", BaseUrl ?? "http://127.0.0.1:8765");

        /// <summary>A data table (data/tables/&lt;name&gt;.json, or data/&lt;name&gt;.json) as an object.</summary>
        public JObject Table(string name)
        {
            if (!tables.TryGetValue(name, out var file)) file = Path.Combine(dataDir, name + ".json");
            return System.IO.File.Exists(file) ? JObject.Parse(Expand(System.IO.File.ReadAllText(file))) : new JObject();
        }
    }
}
