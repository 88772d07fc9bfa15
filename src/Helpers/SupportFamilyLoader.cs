/*
 * Keeps a per-user local folder of support family files in step with a remote download location.
 * LoadFamiliesAsync creates the folder, loads the JSON data, then walks the listed family names.
 * For each name, an existing local zip is compared with the server's Last-Modified time from a
 * HEAD request. A missing or older zip is deleted along with its .rfa, downloaded again and
 * extracted beside itself. Failures end in a message box or are swallowed rather than reaching the
 * caller.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace Busbar_2019_2020_2021.Forms
{
    public static class SupportFamilyLoader
    {
        private static readonly string MainDownloadUrl = "https://files.example/busbar/structures/families/supportFamilies";
        /// <summary>
        /// These static values are captured once, when the class is initialised, so later changes
        /// to the App values are not seen here.
        /// </summary>
        private static readonly string UserName = App.userName_;
        private static readonly string RevitVersion = App.revitversion.ToString();
        /// <summary>
        /// This is the same folder where placement looks for "&lt;support type&gt;.rfa", so the
        /// extracted file names must match the support type names.
        /// </summary>
        private static readonly string LocalFolder = $@"C:\Users\{UserName}\AppData\Roaming\Autodesk\Revit\Addins\{RevitVersion}\EAE Busbar\Support Families\";

        /// <summary>
        /// One client instance is shared by every HEAD and GET request.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        public static async Task LoadFamiliesAsync()
        {
            try
            {
                if (!Directory.Exists(LocalFolder)) Directory.CreateDirectory(LocalFolder);

                // Runs before the check because the check reads
                // ImportantJsons.busbar_plugin_supportTypes.
                Commands.ImportantJsons.GetInformations();
                await CheckAndDownloadFamiliesAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Aileler yüklenirken bir hata oluştu:\n\n" + ex.Message, "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static async Task CheckAndDownloadFamiliesAsync()
        {
            JToken familyList = Commands.ImportantJsons.busbar_plugin_supportTypes["Busbar_CableTray_SupportTypes"];

            // Each entry is cast to JObject and read for its "name"; blank names are skipped.
            foreach (JObject item in familyList)
            {
                string familyName = item["name"]?.ToString();
                if (string.IsNullOrWhiteSpace(familyName)) continue;

                string zipFileName = familyName + ".zip";
                string zipPath = Path.Combine(LocalFolder, zipFileName);
                string rfaPath = zipPath.Replace(".zip", ".rfa");
                // A name such as "..\x" resolves outside the folder, so that entry is skipped.
                if (!IsInsideLocalFolder(zipPath) || !IsInsideLocalFolder(rfaPath)) continue;
                string downloadUrl = MainDownloadUrl + "/" + zipFileName;

                bool shouldDownload = true;

                if (File.Exists(zipPath))
                {
                    try
                    {
                        var request = new HttpRequestMessage(HttpMethod.Head, downloadUrl);
                        HttpResponseMessage response = await httpClient.SendAsync(request);

                        // A non-success status leaves shouldDownload true, so the file is fetched
                        // again.
                        if (response.IsSuccessStatusCode)
                        {
                            // With no Last-Modified header the server time becomes now, which is
                            // later than the local write time, so the file is downloaded again.
                            DateTime serverTime = response.Content.Headers.LastModified?.UtcDateTime ?? DateTime.UtcNow;
                            DateTime localTime = File.GetLastWriteTimeUtc(zipPath);

                            if (serverTime <= localTime)
                            {
                                shouldDownload = false;
                            }
                            else
                            {
                                DeleteIfExists(zipPath);
                                DeleteIfExists(rfaPath);
                            }
                        }
                    }
                    catch
                    {
                        // If the HEAD request throws, for example when offline, the existing local
                        // copy is kept.
                        shouldDownload = false;
                    }
                }

                if (shouldDownload)
                {
                    // Removing a stale .rfa first keeps ExtractToDirectory from failing on a file
                    // that already exists.
                    DeleteIfExists(zipPath);
                    DeleteIfExists(rfaPath);
                    await DownloadAndExtractAsync(downloadUrl, zipPath);
                }
            }
        }

        private static bool IsInsideLocalFolder(string path)
        {
            try
            {
                string baseFull = Path.GetFullPath(LocalFolder);
                // The trailing separator stops a sibling such as "Support Families2" from passing
                // the prefix test.
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseFull += Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        private static void DeleteIfExists(string path)
        {
            try
            {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Dosya silinemedi: " + path + "\n" + ex.Message, "Silme Hatası", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private static async Task DownloadAndExtractAsync(string url, string zipPath)
        {
            try
            {
                using (var response = await httpClient.GetAsync(url))
                {
                    response.EnsureSuccessStatusCode();
                    // FileMode.Create truncates any existing file before the copy.
                    using (var fs = new FileStream(zipPath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        await response.Content.CopyToAsync(fs);
                    }
                }

                // The zip is kept after extraction; its write time is the local time compared on
                // the next run.
                ZipFile.ExtractToDirectory(zipPath, Path.GetDirectoryName(zipPath));
            }
            catch (Exception ex)
            {
                // Removing a partial zip means the next run finds no zip and downloads it again.
                DeleteIfExists(zipPath);
                MessageBox.Show("İndirme ya da çıkartma sırasında hata oluştu:\n\n" + ex.Message, "İndirme Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
