/*
 * Downloads and installs a new plug-in version while showing progress on the form. Load waits
 * briefly, downloads the new .addin manifest into the Revit add-ins folder and removes older
 * manifests, then downloads Version.zip and extracts it into the plug-in folder. The two downloads
 * share one progress bar: the first fills 0–50 and the second fills 50–100. Either step sets
 * updateFailed when it throws, and the form then closes without the completion message; otherwise
 * it asks the user to restart Revit.
 */
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using TaskDialogIcon = Autodesk.Revit.UI.TaskDialogIcon;

namespace Busbar_2025.UserForms
{
    public partial class UpdateForm : MaterialForm
    {
        /// <summary>
        /// Set by either download step on any exception and checked once after both have run; the
        /// second step still runs even if the first one failed.
        /// </summary>
        private bool updateFailed;

        /// <summary>
        /// InitializeComponent must run first, because the next two calls use the labels and header
        /// it creates.
        /// </summary>
        public UpdateForm()
        {
            InitializeComponent();
            GeneralInitialize();
            MaterialSkinInitialize();
        }

        private void MaterialSkinInitialize()
        {
            MaterialSkinInitializer materialSkinInitializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(600, 460));
            materialSkinInitializer.Initialize();
        }

        private void GeneralInitialize()
        {
            oldVersionLabel.Text = Commands.App.Version.current_version;
            newVersionLabel.Text = Commands.App.Version.latest_version;
        }

        /// <summary>
        /// An async void event handler: the awaits keep the UI thread responsive while the steps
        /// run strictly in sequence.
        /// </summary>
        private async void UpdateForm_Load(object sender, EventArgs e)
        {
            // Lets the form appear before the downloads start.
            await Task.Delay(1500);
            await AddinUpdateAsync();
            await DownloadNewVersionFilesAsync();
            if (updateFailed)
            {
                this.Close();
                return;
            }
            UpdateProgressBar(100);
            downloadProcessLabel.Text = Language.Query("Completed");
            // Moves the label 55 pixels to the left to make room for the completion text that
            // replaces the percentage.
            downloadProcessLabel.Location = new Point(downloadProcessLabel.Location.X-55, downloadProcessLabel.Location.Y);

            await Task.Delay(2000);

            string title = PlugIn_Info.Panel_Name + " " + Language.Query("Update");
            string message = Language.Query("New version of plugin downloading, plase restart Revit.");

            CustomTaskDialog dialog = new CustomTaskDialog(
                    title,
                    message,
                    new List<TaskDialogCommonButtons>() { TaskDialogCommonButtons.Ok },
                    TaskDialogIcon.TaskDialogIconInformation);
            TaskDialogResult result = dialog.CreateTaskDialog().Show();

            // Closes the form when the dialog returns Ok or Close; any other result leaves it
            // open.
            if (result == TaskDialogResult.Ok || result == TaskDialogResult.Close)
            {
                this.Close();
            }

        }

        /// <summary>
        /// Download progress events may arrive on another thread, so when needed the update is
        /// marshalled onto the UI thread with Invoke.
        /// </summary>
        public void UpdateProgressBar(int value)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    progressBar1.Value = value;
                    downloadProcessLabel.Text = $"{value}%";
                }));
            }
            else
            {
                progressBar1.Value = value;
                downloadProcessLabel.Text = $"{value}%";
            }
        }

        public async Task AddinUpdateAsync()
        {
            string url = $"https://updates.example/busbar/structures/plugin/installation_files/{App.revitversion}/Busbar_{Commands.App.Version.latest_version}.addin";

            // Per-user add-ins folder for the running Revit version, built from the user name.
            string downloadPath = "C:\\Users\\" + App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + App.revitversion + "\\";
            string localPath = "Busbar_" + Commands.App.Version.latest_version + ".addin";

            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.DownloadProgressChanged += (s, e) =>
                    {
                        // Maps this download to the first half of the bar: 40% downloaded shows
                        // 20. Integer division rounds down, so 99% shows 49.
                        UpdateProgressBar(e.ProgressPercentage / 2);
                    };

                    await webClient.DownloadFileTaskAsync(new Uri(Helper.ServerUrl(url)), downloadPath + localPath);
                    webClient.Dispose();
                }

                // Deletes the manifest named after the current version, unless it has the same
                // name as the one just downloaded, and any unversioned Busbar.addin, so Revit
                // finds only the new manifest.
                if (localPath != "Busbar_" + Commands.App.Version.current_version + ".addin" && File.Exists(downloadPath + "Busbar_" + Commands.App.Version.current_version + ".addin"))
                {
                    File.Delete(downloadPath + "Busbar_" + Commands.App.Version.current_version + ".addin");
                }

                if (File.Exists(downloadPath + "Busbar.addin"))
                {
                    File.Delete(downloadPath + "Busbar.addin");
                }
            }
            catch (Exception ex)
            {
                updateFailed = true;
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        public async Task DownloadNewVersionFilesAsync(string fileName = "Version.zip")
        {
            string url = "https://updates.example/busbar/structures/plugin/installation_files/" + App.revitversion + "/Version.zip";

            string localPath = "C:\\Users\\" + App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + App.revitversion + "\\VELVEREN Busbar\\";

            // Deletes a Version.zip left from an earlier run before downloading.
            if (File.Exists(localPath + "Version.zip"))
            {
                File.Delete(localPath + "Version.zip");
            }

            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.DownloadProgressChanged += (s, e) =>
                    {
                        // Maps this download to the second half of the bar: 40% downloaded shows
                        // 50 + 20 = 70.
                        UpdateProgressBar(50 + (e.ProgressPercentage / 2));
                    };

                    await webClient.DownloadFileTaskAsync(new Uri(Helper.ServerUrl(url)), localPath + fileName);
                }

                using (ZipArchive archive = ZipFile.OpenRead(localPath + fileName))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Each entry path is resolved to a full path and rejected if it falls
                        // outside localPath, so names containing ".." cannot write outside the
                        // plug-in folder; the exception ends extraction and marks the update as
                        // failed.
                        string target = Path.GetFullPath(Path.Combine(localPath, entry.FullName));
                        if (!target.StartsWith(Path.GetFullPath(localPath)))
                            throw new IOException("The archive entry " + entry.FullName + " is outside the folder.");
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        // Entries with an empty Name are directory entries, so only their folder
                        // is created; files that already exist are overwritten.
                        if (entry.Name.Length > 0)
                            entry.ExtractToFile(target, true);
                    }
                }
            }
            catch (Exception e)
            {
                updateFailed = true;
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), e.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        /// <summary>
        /// Centres the form again once it is visible, after the skin initializer has set its size.
        /// </summary>
        private void UpdateForm_Shown(object sender, EventArgs e)
        {
            CenterToScreen();
        }
    }
}
