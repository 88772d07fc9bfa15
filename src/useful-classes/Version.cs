/*
 * Tracks the installed and latest add-in version and removes files left by other versions from the
 * add-in folder. VersionCheck reads the running assembly's file version and compares it with
 * latest_version, which other code sets. HaveAOldVersionDllFilesControl filters files by
 * current_version, so VersionCheck should run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Application = System.Windows.Forms.Application;
using TaskDialogIcon = Autodesk.Revit.UI.TaskDialogIcon;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Reflection;
using System.Diagnostics;

namespace Busbar_2025.Commands.App
{
    internal class Version
    {        
        public static bool isBuildPress = false;
        public static string current_version { get; set; }
        public static string latest_version { get; set; }
        public static bool isupdatenessesary { get; set; }
        private static string GetAssemblyVersion()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var version = FileVersionInfo.GetVersionInfo(assembly.Location);
            return version.FileVersion;
        }
        public static void VersionCheck()
        {
            current_version = GetAssemblyVersion();

            // Plain string comparison: any difference, including a null latest_version, marks an
            // update as needed.
            if (current_version != latest_version)
                isupdatenessesary = true;
            else
                isupdatenessesary = false;
        }
        public static void HaveAOldVersionDllFilesControl()
        {
            string[] fileExtentions = { "*.dll", "*.pdb", "*.xml", "*.config", "*.json" };
            try
            {
                // Folder under the user's roaming application data, built from the stored user
                // name and Revit version; if it does not exist, GetFiles throws and the catch
                // shows the error.
                var path = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\";
                List<string> list = new List<string>();

                foreach (string i in fileExtentions)
                {
                    list.AddRange(Directory.GetFiles(path, i));
                }

                if (list.ToList().Count() > 0)
                {
                    foreach (var file in list)
                    {
                        // A file is kept only if its path contains the current version text or
                        // "MaterialSkin"; every other file with those five extensions is deleted.
                        // A null current_version makes Contains throw, which the catch reports.
                        if (!file.Contains(current_version) && !file.Contains("MaterialSkin"))
                            File.Delete(file);
                    }
                }
                // Version.zip in the same folder is removed whether or not any other file was
                // deleted.
                if (File.Exists(path + "Version.zip"))
                {
                    File.Delete(path + "Version.zip");
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
    }
}
