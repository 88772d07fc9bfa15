// Part of the stand-in of the vendor's back end: the server's writable state (projects, lines, logs, quotations).
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace VelverenServer
{
    public class Store
    {
        public readonly string Dir;
        readonly object gate = new object();

        public Store(string dir)
        {
            Dir = Path.GetFullPath(dir);
            Directory.CreateDirectory(Dir);
            Directory.CreateDirectory(Path.Combine(Dir, "logs"));
        }

        /// <summary>Reads state/&lt;name&gt;.json, lets the action change it, and writes it back (one at a time).</summary>
        public T Change<T>(string name, Func<JObject, T> action)
        {
            lock (gate)
            {
                string file = Path.Combine(Dir, name + ".json");
                var obj = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
                var result = action(obj);
                File.WriteAllText(file + ".tmp", obj.ToString());
                if (File.Exists(file)) File.Delete(file);
                File.Move(file + ".tmp", file);
                return result;
            }
        }

        public T Read<T>(string name, Func<JObject, T> action)
        {
            lock (gate)
            {
                string file = Path.Combine(Dir, name + ".json");
                return action(File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject());
            }
        }

        public void Log(string file, string line)
        {
            lock (gate) File.AppendAllText(Path.Combine(Dir, "logs", file), DateTime.UtcNow.ToString("o") + "\t" + line.Replace("\r", "\\r").Replace("\n", "\\n") + "\n", new UTF8Encoding(false));
        }

        public static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
