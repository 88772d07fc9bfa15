// Part of the stand-in of the vendor's back end: the .php handlers that are more than a data table.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace VelverenServer
{
    class Handlers
    {
        readonly Server server;
        readonly Store store;
        public Handlers(Server server, Store store) { this.server = server; this.store = store; }

        static bool Same(string a, string b) => string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);

        JObject FindAccount(Form f) =>
            server.Table("accounts")["Accounts"]?.OfType<JObject>()
                .FirstOrDefault(a => f.Readings("email").Any(e => Same(e, (string)a["email"])));

        // account.php: "Login" (raw values) and "userQuery" (escaped values).
        public Reply Account(Request r)
        {
            var f = r.Form;
            string q = f.Get("question");
            store.Log("account.log", q + "\t" + f.Get("email"));
            if (!q.Equals("Login", StringComparison.OrdinalIgnoreCase) && !q.Equals("userQuery", StringComparison.OrdinalIgnoreCase))
                return Reply.Text("Error: Unknown question");
            var acc = FindAccount(f);
            if (acc == null) return Reply.Text("Error: No account was found for this e-mail. Please Sign Up first.");
            if (!f.Readings("password").Any(p => p == (string)acc["password"])) return Reply.Text("Error: Wrong Password");
            return Reply.Text("Success: Login Succesful");
        }

        // userlog: "1" signed in and active, "2" waiting for activation, "0" unknown.
        public Reply UserLog(Request r)
        {
            store.Log("userlog.log", r.Body);
            var acc = FindAccount(r.Form);
            return Reply.Text(acc == null ? "0" : (string)acc["activated"] == "1" ? "1" : "2");
        }

        // plugin_post_log (and the upload_* tools): appended to state/logs.
        public Reply PostLog(Request r)
        {
            store.Log(r.FileName.Replace(".php", ".log"), r.Body);
            return Reply.Json(new JObject { ["success"] = 1 });
        }

        // user messages: the messages a user sent from the contact form; a "message" field sends a new one.
        public Reply UserMessages(Request r)
        {
            string email = r.Form.Get("email");
            var rows = store.Change("messages", all =>
            {
                var list = (JArray)(all[email] ?? (all[email] = new JArray()));
                if (r.Form.Get("message").Length > 0)
                    list.Add(new JObject { ["subject"] = r.Form.Get("subject"), ["message"] = r.Form.Get("message"), ["created_at"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
                return list.DeepClone();
            });
            return Reply.Json(new JObject { ["Busbar_PlugIn_User_Messages"] = rows });
        }

        // get_user_infos: one row, always; every licence/authority flag "0".
        public Reply UserInfos(Request r)
        {
            var row = (JObject)server.Table("get_user_infos")["UserInfos"][0].DeepClone();
            row["email"] = r.Form.Get("email");
            var acc = FindAccount(r.Form);
            if (acc != null)
                foreach (var k in new[] { "id", "email", "name", "company", "city", "country", "registreted_at" }) row[k] = acc[k];
            return Reply.Json(new JObject { ["UserInfos"] = new JArray(row) });
        }

        // insert_element: rows of data/insertions.json for the button (and group).
        public Reply Insertion(Request r)
        {
            string button = r.Form.Get("button_name").Replace("\r", " ").Replace("\n", " ").Trim();
            string group = r.Form.Get("main_group").Trim();
            var rows = server.Table("insertions")["Insertion"]?.OfType<JObject>().Where(x => Same((string)x["button_name"], button)).ToList();
            var forGroup = rows?.Where(x => Same((string)x["main_group"], group)).ToList();
            var pick = forGroup != null && forGroup.Count > 0 ? forGroup : rows ?? new System.Collections.Generic.List<JObject>();
            return Reply.Json(new JObject { ["Insertion"] = new JArray(pick.Select(x => new JObject { ["product_name"] = x["product_name"], ["product_symbol_name"] = x["product_symbol_name"] })) });
        }

        // ---- projects, stored per user in state/projects.json ----
        static string Email(Form f) => f.Get("email").Trim().ToLowerInvariant();

        static JArray Arr(JObject o, string k) => (JArray)(o[k] ?? (o[k] = new JArray()));

        static int NextId(JObject o, string k) { int n = (o[k]?.Value<int>() ?? 0) + 1; o[k] = n; return n; }

        static JObject Public(JObject p) { var c = (JObject)p.DeepClone(); c.Remove("owner"); return c; }

        public Reply GetProjects(Request r)
        {
            string me = Email(r.Form);
            return store.Read("projects", s => Reply.Json(new JObject
            {
                ["Projects"] = new JArray(Arr(s, "Projects").OfType<JObject>().Where(p => (string)p["owner"] == me).Select(Public))
            }));
        }

        static readonly string[] ProjectFields = { "project_name", "project_number", "project_coordinator", "project_sector_id", "project_city_id", "project_country_id", "project_description" };

        public Reply AddProject(Request r)
        {
            var f = r.Form;
            if (f.Get("project_name").Trim().Length == 0) return Reply.Json(new JObject { ["success"] = false, ["message"] = "Project name is required." });
            return store.Change("projects", s =>
            {
                int id = NextId(s, "last_project_id");
                var p = new JObject { ["id"] = id.ToString(), ["plugin_id"] = f.Get("plugin_id", "1") == "" ? "1" : f.Get("plugin_id", "1"), ["owner"] = Email(f) };
                foreach (var k in ProjectFields) p[k] = f.Get(k);
                p["created_at"] = p["updated_at"] = Store.Now();
                Arr(s, "Projects").Add(p);
                return Reply.Json(new JObject { ["success"] = true, ["project_id"] = id.ToString(), ["message"] = "Project created." });
            });
        }

        public Reply UpdateProject(Request r)
        {
            var f = r.Form;
            return store.Change("projects", s =>
            {
                var p = Arr(s, "Projects").OfType<JObject>().FirstOrDefault(x => (string)x["id"] == f.Get("project_id").Trim() && (string)x["owner"] == Email(f));
                if (p == null) return Reply.Json(new JObject { ["success"] = false, ["message"] = "Project not found." });
                foreach (var k in ProjectFields) if (f.Raw(k) != null) p[k] = f.Get(k);
                p["updated_at"] = Store.Now();
                return Reply.Json(new JObject { ["success"] = true, ["project_id"] = p["id"], ["message"] = "Project updated." });
            });
        }

        public Reply DeleteProject(Request r)
        {
            var f = r.Form;
            return store.Change("projects", s =>
            {
                var p = Arr(s, "Projects").OfType<JObject>().FirstOrDefault(x => (string)x["id"] == f.Get("project_id").Trim() && (string)x["owner"] == Email(f));
                if (p == null) return Reply.Json(new JObject { ["success"] = false, ["message"] = "Project not found." });
                p.Remove();
                foreach (var l in Arr(s, "Lines").OfType<JObject>().Where(l => (string)l["project_id"] == (string)p["id"]).ToList()) l.Remove();
                return Reply.Json(new JObject { ["success"] = true, ["message"] = "Project deleted." });
            });
        }

        static JObject ProjectByName(JObject s, Form f, string nameField) =>
            Arr(s, "Projects").OfType<JObject>().FirstOrDefault(x => (string)x["owner"] == Email(f) && Same((string)x["project_name"], f.Get(nameField)));

        public Reply GetLines(Request r)
        {
            var f = r.Form;
            return store.Read("projects", s =>
            {
                var p = ProjectByName(s, f, "project_name");
                var lines = p == null ? Enumerable.Empty<JObject>() : Arr(s, "Lines").OfType<JObject>().Where(l => (string)l["project_id"] == (string)p["id"]);
                return Reply.Json(new JObject { ["Project_Contents"] = new JArray(lines.Select(l => l.DeepClone())) });
            });
        }

        public Reply CreateLine(Request r)
        {
            var f = r.Form;
            return store.Change("projects", s =>
            {
                var p = ProjectByName(s, f, "projectName");
                if (p == null) return Reply.Json(new JObject { ["success"] = false, ["message"] = "Project not found." });
                string lineName = f.Get("line_name");
                var lines = Arr(s, "Lines");
                var line = lines.OfType<JObject>().FirstOrDefault(l => (string)l["project_id"] == (string)p["id"] && (string)l["line_name"] == lineName);
                if (line == null)
                {
                    line = new JObject { ["id"] = NextId(s, "last_line_id").ToString(), ["project_id"] = p["id"], ["line_name"] = lineName, ["created_at"] = Store.Now() };
                    lines.Add(line);
                }
                line["line_content"] = f.Get("lineContent");
                line["updated_at"] = Store.Now();
                return Reply.Json(new JObject { ["success"] = true, ["line_id"] = line["id"], ["message"] = "Line saved." });
            });
        }

        public Reply DeleteLine(Request r)
        {
            var f = r.Form;
            return store.Change("projects", s =>
            {
                var p = ProjectByName(s, f, "project_name");
                var gone = p == null ? new System.Collections.Generic.List<JObject>() :
                    Arr(s, "Lines").OfType<JObject>().Where(l => (string)l["project_id"] == (string)p["id"] && (string)l["line_name"] == f.Get("line_name")).ToList();
                gone.ForEach(l => l.Remove());
                return Reply.Json(new JObject { ["success"] = gone.Count > 0, ["message"] = gone.Count > 0 ? "Line deleted." : "Line not found." });
            });
        }
    }
}
