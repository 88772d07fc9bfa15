// Part of the stand-in of the vendor's back end: lenient parser for the add-in's form bodies.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace VelverenServer
{
    /// <summary>
    /// Parses "a=1&amp;b=2" bodies whose values are often not URL-encoded: a new field starts only at an
    /// "&amp;" followed by a name and "=", so raw "&amp;" inside values survive. Get decodes %XX and "+";
    /// Raw returns the text as sent.
    /// </summary>
    public class Form
    {
        readonly Dictionary<string, string> raw = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Form(string body)
        {
            foreach (var part in Regex.Split(body ?? "", @"&(?=[A-Za-z_][\w\-\[\]]*=)"))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0) continue;
                string name = part.Substring(0, eq).Trim();
                if (!raw.ContainsKey(name)) raw[name] = part.Substring(eq + 1);
            }
        }

        public string Raw(string name) => raw.TryGetValue(name, out var v) ? v : null;

        public string Get(string name, string fallback = "")
        {
            var v = Raw(name);
            if (v == null) return fallback;
            try { return Uri.UnescapeDataString(v.Replace('+', ' ')); } catch { return v; }
        }

        /// <summary>Both readings of a value (raw and decoded), for comparisons that must accept either.</summary>
        public IEnumerable<string> Readings(string name)
        {
            var r = Raw(name);
            if (r == null) yield break;
            yield return r;
            string plusKept;
            try { plusKept = Uri.UnescapeDataString(r); } catch { plusKept = r; }
            yield return plusKept;
            yield return Get(name);
        }
    }
}
