/*
 * Keeps a local folder of support family archives in step with a download server.
 * LoadFamiliesAsync creates the folder, calls ImportantJsons.GetInformations, then walks the
 * Busbar_CableTray_SupportTypes entries. For each named type it compares the server's
 * Last-Modified header with the local zip's write time and, when needed, deletes the old zip and
 * .rfa, downloads the zip and extracts it into the same folder. That folder is the one
 * PlaceSupports loads .rfa files from, and errors are shown in message boxes instead of being
 * thrown.
 */
using Autodesk.Revit.DB;
using Busbar_2025.Commands;
using Newtonsoft.Json.Linq;
using System;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Busbar_2025.Forms
{
    public static class SupportFamilyLoader
    {
        private static readonly string MainDownloadUrl = "https://busbar-families.example/busbar/structures/families/supportFamilies";
        /// <summary>
        /// Static readonly values are read once, when the class is first used, so later changes to
        /// App.userName_ or App.revitversion do not move the folder.
        /// </summary>
        private static readonly string UserName = App.userName_;
        private static readonly string RevitVersion = App.revitversion.ToString();
        private static readonly string LocalFolder = $@"C:\Users\{UserName}\AppData\Roaming\Autodesk\Revit\Addins\{RevitVersion}\VELVEREN Busbar\Support Families";
        /// <summary>
        /// A single shared HttpClient serves every HEAD and GET request.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// An exception from folder creation, the JSON load or the loop ends in one error message;
        /// download and delete failures are handled inside their own methods.
        /// </summary>
        public static async Task LoadFamiliesAsync()
        {
            try
            {
                if (!System.IO.Directory.Exists(LocalFolder))
                {
                    System.IO.Directory.CreateDirectory(LocalFolder);
                }

                ImportantJsons.GetInformations();
                await CheckAndDownloadFamiliesAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Aileler yüklenirken bir hata oluştu:\n\n" + ex.Message, "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static async Task CheckAndDownloadFamiliesAsync()
        {
            var supportTypes = ImportantJsons.busbar_plugin_supportTypes["Busbar_CableTray_SupportTypes"];

            foreach (var item in supportTypes)
            {
                // Items with a missing or blank name are skipped.
                var name = item["name"]?.ToString();
                if (string.IsNullOrWhiteSpace(name))
                    continue;

                string zipFileName = name + ".zip";
                string zipPath = System.IO.Path.Combine(LocalFolder, zipFileName);
                // The .rfa path is the zip path with its extension swapped, matching the file name
                // PlaceSupports loads.
                string rfaPath = zipPath.Replace(".zip", ".rfa");
                string downloadUrl = MainDownloadUrl + "/" + zipFileName;

                bool shouldDownload = true;

                // Without a local zip the type is always downloaded; the zip is kept after
                // extraction so its write time can serve as the local version stamp.
                if (System.IO.File.Exists(zipPath))
                {
                    try
                    {
                        // Check last modified date of the server file
                        HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Head, Helper.ServerUrl(downloadUrl));
                        HttpResponseMessage resp = await httpClient.SendAsync(req);
                        if (resp.IsSuccessStatusCode)
                        {
                            // A missing Last-Modified header falls back to now, which is newer
                            // than any local file and forces a download; a non-success status also
                            // leaves shouldDownload true.
                            DateTime serverLastModified = resp.Content.Headers.LastModified?.UtcDateTime ?? DateTime.UtcNow;
                            DateTime localLastModified = System.IO.File.GetLastWriteTimeUtc(zipPath);

                            if (serverLastModified <= localLastModified)
                            {
                                shouldDownload = false; // already up to date
                            }
                            else
                            {
                                // Delete both zip and rfa
                                DeleteIfExists(zipPath);
                                DeleteIfExists(rfaPath);
                            }
                        }
                    }
                    catch
                    {
                        shouldDownload = false; // fallback: don't redownload if can't check
                    }
                }

                // Files are deleted again here because this path also runs when no zip existed, in
                // which case a stale .rfa may still be present.
                if (shouldDownload)
                {
                    // Delete both if exist before downloading
                    DeleteIfExists(zipPath);
                    DeleteIfExists(rfaPath);

                    await DownloadAndExtractAsync(downloadUrl, zipPath);
                }
            }
        }

        /// <summary>
        /// A deletion failure is shown as a warning and not rethrown, so the caller carries on.
        /// </summary>
        private static void DeleteIfExists(string path)
        {
            try
            {
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Dosya silinemedi: " + path + "\n" + ex.Message, "Silme Hatası", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Streams the response into the zip with FileMode.Create, then extracts it beside itself.
        /// On any failure the partial zip is deleted, so the next run finds no local zip and
        /// downloads again.
        /// </summary>
        private static async Task DownloadAndExtractAsync(string url, string zipPath)
        {
            try
            {
                using (HttpResponseMessage response = await httpClient.GetAsync(Helper.ServerUrl(url)))
                {
                    response.EnsureSuccessStatusCode();
                    using (var fs = new System.IO.FileStream(zipPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                    {
                        await response.Content.CopyToAsync(fs);
                    }
                }

                // ExtractToDirectory without an overwrite flag throws if a target file already
                // exists, which is why the .rfa is deleted before each download.
                ZipFile.ExtractToDirectory(zipPath, System.IO.Path.GetDirectoryName(zipPath));
            }
            catch (Exception ex)
            {
                DeleteIfExists(zipPath);
                MessageBox.Show("İndirme ya da çıkartma sırasında hata oluştu:\n\n" + ex.Message, "İndirme Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
