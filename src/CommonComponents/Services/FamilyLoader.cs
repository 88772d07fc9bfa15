/*
 * Gets a family symbol into the document, using one that is already loaded if it exists. Otherwise
 * it downloads the family as a zip into a per-user folder, extracts it and loads the symbol from
 * the extracted .rfa. The resulting symbol is stored in the shared static ElbowElements.family as
 * well as returned. The downloaded zip is kept beside the .rfa, and its presence lets later calls
 * skip the download unless Helper.ModifiedTimeControl returns 2 and both files are deleted first.
 * Failures are logged and show up as null or false.
 */
using Autodesk.Revit.DB;
using Busbar_2025.EasyBusbarEntegration.Exceptions;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;

namespace Busbar_2025.EasyBusbarEntegration.Services
{
    public class FamilyLoader
    {
        private readonly Document doc;
        private readonly string userName;
        private readonly string revitVersion;

        /// <summary>
        /// User name and Revit version are read from App once here, so every path this instance
        /// builds uses these values even if App's fields change later.
        /// </summary>
        public FamilyLoader(Document doc)
        {
            this.doc = doc;
            this.userName = App.userName_;
            this.revitVersion = App.revitversion;
        }

        public FamilySymbol InsertElement(string combName, string familyName, string symbolName, string productGroupName)
        {
            FamilySymbol familyType = Helper.GetSymbol(doc, familyName, symbolName);
            // An already loaded symbol is returned at once: nothing is downloaded and
            // ElbowElements is not cleared.
            if (familyType != null)
            {
                ElbowElements.family = familyType;
                return ElbowElements.family;
            }

            try
            {
                if (!DownladFile(familyName, productGroupName))
                {
                    ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed, "Could not download family file", null, null, null, $"Family: {familyName}, CombName: {combName}");
                    return null;
                }

                ElbowElements.ClearAll();
                
                // The .rfa is looked for first in the product group's Families subfolder, where
                // DownladFile extracts, then directly in the product group folder.
                string familyPath = GetFamilyPath(productGroupName, familyName);
                
                bool isFamilyPathControl = false;
                if (!File.Exists(familyPath))
                {
                    isFamilyPathControl = true;
                }
                if (isFamilyPathControl)
                {
                    familyPath = GetMainFamilyFolderPath(productGroupName, familyName);
                    if (!File.Exists(familyPath))
                    {
                        ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed, "Family file not found after download attempt", null, null, null, $"Family: {familyName}, Path: {familyPath}");
                        return null;
                    }
                }
                
                if (!doc.LoadFamilySymbol(familyPath, symbolName, out ElbowElements.family) || ElbowElements.family == null)
                {
                    ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed, "Failed to load family symbol", null, null, null, $"Family: {familyName}, Symbol: {symbolName}, Path: {familyPath}");
                    return null;
                }

                return ElbowElements.family;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed, "Exception when loading family", null, null, ex, $"CombName: {combName}, Family: {familyName}, Symbol: {symbolName}");
                return null;
            }
        }

        /// <summary>
        /// Returns false when the name resolves outside the families folder or the download fails.
        /// Returns true otherwise, including when nothing was downloaded because the zip is already
        /// present or the family is already in the document.
        /// </summary>
        public bool DownladFile(string filename, string productGroupName)
        {
            string url = "https://families.example/busbar/structures/families/all_families/" + filename + ".zip";
            
            string folderPath = GetFamilyFolderPath(productGroupName) + Path.DirectorySeparatorChar;
            try
            {
                // Both the zip and the .rfa targets are checked, so names such as ..\other that
                // resolve outside the folder are rejected before any file is touched.
                if (!IsInsideFolder(folderPath, folderPath + filename + ".zip") || !IsInsideFolder(folderPath, folderPath + filename + ".rfa"))
                {
                    ErrorLogger.LogElementError(ErrorCode.DownloadFailed, "Family file name resolves outside the families folder", null, null, null, $"Filename: {filename}, ProductGroup: {productGroupName}");
                    return false;
                }

                if (File.Exists(folderPath + filename + ".zip") || File.Exists(folderPath + filename + ".rfa"))
                {
                    // When ModifiedTimeControl returns 2, both local files are removed and delete
                    // errors are ignored, so the check below downloads again.
                    if (Helper.ModifiedTimeControl(url, folderPath + filename + ".zip").Equals(2))
                    {
                        try
                        {
                            File.Delete(folderPath + filename + ".zip");
                        }
                        catch (Exception)
                        {
                        }

                        try
                        {
                            File.Delete(folderPath + filename + ".rfa");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                if (!File.Exists(folderPath + filename + ".zip") && !Helper.IsFamilyExist(doc, filename))
                {
                    try
                    {
                        WebClient client = new WebClient();
                        client.DownloadFile(Helper.ServerUrl(url), folderPath + filename + ".zip");
                        client.Dispose();
                        // The old .rfa is removed first because two-argument ExtractToDirectory
                        // throws rather than overwrite an existing file. File.Delete does nothing
                        // when the file is absent.
                        File.Delete(folderPath + filename + ".rfa");
                        ZipFile.ExtractToDirectory(folderPath + filename + ".zip", folderPath);
                    }
                    catch (WebException ex)
                    {
                        // Removing the partial zip makes the next call retry instead of treating
                        // the zip as present.
                        try { File.Delete(folderPath + filename + ".zip"); } catch (Exception) { }
                        ErrorLogger.LogElementError(ErrorCode.DownloadFailed, "Web exception when downloading family", null, null, ex, $"URL: {url}, Status: {ex.Status}, Filename: {filename}, ProductGroup: {productGroupName}");
                        return false;
                    }
                    catch (Exception)
                    {
                        try { File.Delete(folderPath + filename + ".zip"); } catch (Exception) { }
                        // The zip is removed, then the exception goes to the outer handler, which
                        // logs it and returns false.
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.DownloadFailed, "Exception when downloading family", null, null, ex, $"URL: {url}, Filename: {filename}, ProductGroup: {productGroupName}");
                return false;
            }

            return true;
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // The trailing separator stops a sibling folder with the same prefix, such as
            // Families2 next to Families, from passing; the comparison ignores case.
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds a path under the per-user Revit add-ins folder for revitVersion, then the product
        /// group, ending in Families. GetMainFamilyFolderPath uses the same root without Families.
        /// </summary>
        private string GetFamilyFolderPath(string productGroupName)
        {
            return Path.Combine(
                @"C:\Users", 
                userName, 
                "AppData", 
                "Roaming", 
                "Autodesk", 
                "Revit", 
                "Addins", 
                revitVersion, 
                "VELVEREN Busbar", 
                productGroupName,
                "Families");
        }
        
        private string GetMainFamilyFolderPath(string productGroupName, string familyName)
        {
            return Path.Combine(
                Path.Combine(
                    @"C:\Users", 
                    userName, 
                    "AppData", 
                    "Roaming", 
                    "Autodesk", 
                    "Revit", 
                    "Addins", 
                    revitVersion, 
                    "VELVEREN Busbar", 
                    productGroupName), 
                familyName + ".rfa");
        }

        private string GetFamilyPath(string productGroupName, string familyName)
        {
            return Path.Combine(GetFamilyFolderPath(productGroupName), familyName + ".rfa");
        }
    }
}
