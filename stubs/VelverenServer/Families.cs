// Part of the stand-in of the vendor's back end: family zips and updater files built at request time.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace VelverenServer
{
    static class Families
    {
        /// <summary>/busbar/structures/families/&lt;folder&gt;/&lt;name&gt;.zip (all_families, sheets, supportFamilies, ...) holding &lt;name&gt;.rfa at its root.</summary>
        public static Reply Serve(string dataDir, string path)
        {
            var parts = path.Trim('/').Split('/');
            if (parts.Length < 5) return Reply.NotFound();
            string folder = parts[3], file = parts[parts.Length - 1];
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            string rfa = Path.Combine(dataDir, "families", folder, name + ".rfa");
            if (!File.Exists(rfa)) rfa = Path.Combine(dataDir, "families", name + ".rfa");
            if (!File.Exists(rfa)) return Reply.NotFound();
            if (ext == ".rfa") return Reply.File(File.ReadAllBytes(rfa), "application/octet-stream");
            if (ext != ".zip") return Reply.NotFound();
            return Reply.File(Zip((name + ".rfa", File.ReadAllBytes(rfa))), "application/zip");
        }

        /// <summary>installation_files/&lt;revit&gt;/Busbar_&lt;version&gt;.addin and Version.zip.</summary>
        public static Reply Installation(Server server, string path)
        {
            var parts = path.Trim('/').Split('/');
            string file = parts[parts.Length - 1];
            string revit = parts.Length >= 6 ? parts[parts.Length - 2] : "2025";
            string version = (string)server.Table("plugin_assembly_info")["PlugIn_Assembly_Info"]?[0]?["assembly_version"] ?? "1.0.4.5";
            string addin = Addin(version);
            if (file.StartsWith("Busbar_") && file.EndsWith(".addin")) return Reply.Text(addin, "application/xml; charset=utf-8");
            if (file == "Version.zip")
                return Reply.File(Zip(("Busbar_" + version + "/ReleaseNotes.txt",
                    Encoding.UTF8.GetBytes("VELVEREN Busbar " + version + " for Revit " + revit + "\r\n- Stand-in update package.\r\n"))), "application/zip");
            return Reply.NotFound();
        }

        static string Addin(string version) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<RevitAddIns>\n  <AddIn Type=\"Application\">\n    <Name>Busbar</Name>\n" +
            "    <Assembly>Busbar_" + version + "\\Busbar.dll</Assembly>\n    <FullClassName>Busbar_2025.App</FullClassName>\n" +
            "    <ClientId>5b1f2c4e-8a7d-4c1e-9f3b-2d6a7e8c9b01</ClientId>\n    <VendorId>VELVEREN</VendorId>\n" +
            "    <VendorDescription>VELVEREN Busbar " + version + "</VendorDescription>\n  </AddIn>\n</RevitAddIns>\n";

        static byte[] Zip(params (string name, byte[] bytes)[] entries)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (var (name, bytes) in entries)
                    {
                        var e = zip.CreateEntry(name);
                        e.LastWriteTime = Server.LastModified;
                        using (var s = e.Open()) s.Write(bytes, 0, bytes.Length);
                    }
                return ms.ToArray();
            }
        }
    }
}
