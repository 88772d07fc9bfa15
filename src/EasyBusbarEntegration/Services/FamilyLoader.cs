/*
 * Resolves a family symbol for placement. If the symbol is already in the Revit document, it is
 * reused; otherwise a zipped family is fetched from a web server into a per-user add-in folder,
 * extracted, and the symbol is loaded from a local .rfa file. InsertElement drives this flow and
 * calls DownladFile. It then tries the Families subfolder of the product group folder, and falls
 * back to the product group folder itself. The chosen symbol is also kept in the shared static
 * App.UI.ElbowElements.family. Failures are logged through ErrorLogger and come back as null or
 * false rather than as exceptions.
 */
using System;
using System.Net;
using System.IO;
using Autodesk.Revit.DB;
using System.IO.Compression;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.Entities;
using Busbar_2019_2020_2021.EasyBusbarEntegration.Exceptions;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration.Services
{
    public class FamilyLoader
    {
        private readonly Document doc;
        /// <summary>
        /// Copied once from App's static fields at construction, so later changes to App.userName_
        /// or App.revitversion do not reach the path helpers. DownladFile, by contrast, reads those
        /// statics on every call.
        /// </summary>
        private readonly string userName;
        private readonly string revitVersion;

        public FamilyLoader(Document doc)
        {
            this.doc = doc;
            this.userName = App.userName_;
            this.revitVersion = App.revitversion;
        }

        /// <summary>
        /// The document lookup comes first, so a symbol that is already loaded skips the network
        /// and the file system entirely.
        /// </summary>
        public FamilySymbol InsertElement(string combName, string familyName, string symbolName, string productGroupName)
        {
            FamilySymbol jointType = Helper.GetSymbol(doc, familyName, symbolName);

            if (jointType != null)
            {
                Commands.App.UI.ElbowElements.family = jointType;
                return jointType;
            }

            try
            {
                bool downloaded = DownladFile(familyName, productGroupName);
                if (!downloaded)
                {
                    ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed, "Could not download family file", null, null, null, $"Family: {familyName}, CombName: {combName}");
                    return null;
                }

                // Runs only when the symbol was not in the document, and before LoadFamilySymbol
                // assigns the family field below.
                Commands.App.UI.ElbowElements.ClearAll();

                string filePath = GetFamilyPath(productGroupName, familyName);
                bool convertSapCodeToName = false;

                // Two locations are tried in order: <group>\Families\<family>.rfa, then
                // <group>\<family>.rfa. Null is returned only when neither exists.
                if (!File.Exists(filePath))
                {
                    convertSapCodeToName = true;
                }

                if (convertSapCodeToName)
                {
                    filePath = GetMainFamilyFolderPath(productGroupName, familyName);
                    if (!File.Exists(filePath))
                    {
                        ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed, "Family file not found after download attempt", null, null, null, $"Family: {familyName}, Path: {filePath}");
                        return null;
                    }
                }

                // The out argument is the shared field itself, so the field is reassigned whether
                // or not the load succeeds. The null check covers a true return that yields no
                // symbol.
                if (!doc.LoadFamilySymbol(filePath, symbolName, out Commands.App.UI.ElbowElements.family) || Commands.App.UI.ElbowElements.family == null)
                {
                    ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed, "Failed to load family symbol", null, null, null, $"Family: {familyName}, Symbol: {symbolName}, Path: {filePath}");
                    return null;
                }

                return Commands.App.UI.ElbowElements.family;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed, "Exception when loading family", null, null, ex, $"CombName: {combName}, Family: {familyName}, Symbol: {symbolName}");
                return null;
            }
        }

        /// <summary>
        /// Returns true when no download was needed or the download succeeded, and false when any
        /// step failed. The folder matches GetFamilyFolderPath but is rebuilt from App's statics on
        /// each call.
        /// </summary>
        public bool DownladFile(string filename, string productGroupName)
        {
            string url = "https://families.example/busbar/structures/families/all_families/" + filename + ".zip";
            string webUserName = "C:\\Users\\" + App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + App.revitversion + "\\VELVEREN Busbar" + "\\" + productGroupName + "\\Families\\";

            try
            {
                // When a local copy exists, Helper.ModifiedTimeControl is consulted. Only a result
                // of 2 deletes both the .zip and the .rfa, ignoring delete failures, so the next
                // step downloads again.
                if (File.Exists(webUserName + filename + ".zip") || File.Exists(webUserName + filename + ".rfa"))
                {
                    if (Helper.ModifiedTimeControl(url, webUserName + filename + ".zip").Equals(2))
                    {
                        try
                        {
                            File.Delete(webUserName + filename + ".zip");
                        }
                        catch (Exception) { }

                        try
                        {
                            File.Delete(webUserName + filename + ".rfa");
                        }
                        catch (Exception) { }
                    }
                }

                // The .zip is the marker. A download happens only if the .zip is missing and
                // Helper.IsFamilyExist reports the family absent from the document, so an .rfa
                // alone does not prevent a new download.
                if (!File.Exists(webUserName + filename + ".zip"))
                {
                    if (Helper.IsFamilyExist(doc, filename) == false)
                    {
                        try
                        {
                            WebClient client = new WebClient();
                            client.DownloadFile(url, webUserName + filename + ".zip");
                            client.Dispose();

                            ZipFile.ExtractToDirectory(webUserName + filename + ".zip", webUserName);
                        }
                        catch (WebException webEx)
                        {
                            // A partial .zip is removed so that the existence check above does not
                            // treat it as a cached copy on the next call.
                            try { File.Delete(webUserName + filename + ".zip"); } catch (Exception) { }
                            ErrorLogger.LogElementError(ErrorCode.DownloadFailed, "Web exception when downloading family", null, null, webEx, 
                                $"URL: {url}, Status: {webEx.Status}, Filename: {filename}, ProductGroup: {productGroupName}");
                            return false;
                        }
                        catch (Exception)
                        {
                            try { File.Delete(webUserName + filename + ".zip"); } catch (Exception) { }
                            // Other errors also drop the .zip and are rethrown to the outer catch,
                            // which logs them as DownloadFailed and returns false.
                            throw;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.DownloadFailed, "Exception when downloading family", null, null, ex, 
                    $"URL: {url}, Filename: {filename}, ProductGroup: {productGroupName}");
                return false;
            }
        }

        private string GetFamilyFolderPath(string productGroupName)
        {
            return Path.Combine(
                "C:\\Users", 
                userName,
                "AppData\\Roaming\\Autodesk\\Revit\\Addins",
                revitVersion,
                "VELVEREN Busbar",
                productGroupName,
                "Families"
            );
        }

        /// <summary>
        /// Returns a file path, &lt;product group folder&gt;\&lt;family&gt;.rfa, one level above
        /// the Families subfolder used by GetFamilyPath.
        /// </summary>
        private string GetMainFamilyFolderPath(string productGroupName, string familyName)
        {
            string productGroupPath = Path.Combine(
                "C:\\Users", 
                userName,
                "AppData\\Roaming\\Autodesk\\Revit\\Addins",
                revitVersion,
                "VELVEREN Busbar",
                productGroupName
            );
            
            return Path.Combine(productGroupPath, familyName + ".rfa");
        }

        private string GetFamilyPath(string productGroupName, string familyName)
        {
            return Path.Combine(GetFamilyFolderPath(productGroupName), familyName + ".rfa");
        }
    }
}
