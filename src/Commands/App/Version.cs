/*
 * Compares the running add-in's product version with a latest version assigned elsewhere, and
 * deletes files from other versions in the per-user Revit add-in folder. VersionCheck has to run
 * before HaveAOldVersionDllFilesControl, because the cleanup keeps files by matching against
 * current_version, which only VersionCheck fills in. latest_version must also be set before
 * VersionCheck, or the comparison is made against null.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Busbar_2019_2020_2021.Commands.App
{
    internal class Version
    {
        public static string current_version { get; set; }      //mevcut sürüm
        public static string latest_version { get; set; }       //son sürüm
        public static bool isupdatenessesary { get; set; }      //sürüm güncellemesi gerekliyse true döner
        public static bool isBuildPress = false;

        /// <summary>
        /// The version string is the ProductVersion in the file version info of the executing
        /// assembly's file on disk.
        /// </summary>
        private static string GetAssemblyVersion()
        {
            Assembly ass = Assembly.GetExecutingAssembly();

            System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics
                .FileVersionInfo.GetVersionInfo(ass.Location);

            string text = myFileVersionInfo.ProductVersion;
            return text;
        }
        public static void VersionCheck()
        {
            current_version = GetAssemblyVersion();

            // This is plain string inequality. Any difference counts as needing an update,
            // including a null latest_version or a different format such as an extra version
            // component.
            if (current_version != latest_version)
            {
                isupdatenessesary = true;
            }
            else
            {
                isupdatenessesary = false;
            }
        }

        public static void HaveAOldVersionDllFilesControl()
        {
            // Only files with these four extensions are considered for deletion.
            string[] filePatterns = { "*.dll", "*.pdb", "*.xml", "*.config" };
            try
            {
                string addInFolderPath = @"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion+ @"\EAE Busbar\";

                var listOfFiles = new List<string>();
                foreach (var filePattern in filePatterns)
                {
                    listOfFiles.AddRange(System.IO.Directory.GetFiles(addInFolderPath, filePattern));       //addin path klasöründe uzantısı olan tüm dosyaları listeler
                }

                if (listOfFiles.Count() > 0)
                {
                    foreach (var file in listOfFiles)
                    {
                        // The test runs on the full path. With current version 1.2.3, a file named
                        // Busbar 1.2.3.dll stays, Busbar 1.2.2.dll is deleted, and any path
                        // containing MaterialSkin is kept whatever its version.
                        if (!file.Contains(current_version) && !file.Contains("MaterialSkin"))
                            File.Delete(file);
                    }
                }

                // A leftover Version.zip is removed as well.
                if (File.Exists(addInFolderPath + "Version.zip"))
                {
                    File.Delete(addInFolderPath + "Version.zip");
                }
            }
            catch (Exception ex)
            {
                // Failures such as a missing add-in folder do not propagate. The full exception
                // text is shown in a dialog instead, and any files not yet deleted remain.
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
    }
}
