/*
 * Revit command that, in a project document, logs the button click and then looks through every
 * ribbon tab for a panel with a fixed title. If it finds one, it closes the current interface and
 * opens the one with that title; if not, it asks in a task dialog whether to open a download link
 * through the shell. Users who fail the user check get an information dialog and a login form
 * instead. The active document is stored in the static App.doc before any check runs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System;
using Autodesk.Revit.Attributes;
using Busbar_2019_2020_2021.UserForms;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    #region FormsCaller
    /// <summary>
    /// Manual mode means Revit opens no transaction for this command, so any model edit reached
    /// from here has to start its own.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    internal class PanelMasterOpener : IExternalCommand
    {
        /// <summary>
        /// These three fields are overwritten on every Execute call, so they only hold the document
        /// of the latest run.
        /// </summary>
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;

        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            // Set before the project check, so App.doc is updated even when the command then does
            // nothing else.
            Busbar_2019_2020_2021.App.doc = doc;
            string tabName = "VELVEREN Elektroteknik Plug-In";
            // Documents that are not projects skip every branch and still return Succeeded.
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // Only the exact string "1" leads to the panel logic; any other value, null
                // included, goes to the login branch.
                if (Helper.Query_of_User() == "1")
                {
                    UsageCalculater pro = new UsageCalculater();
                    // Newlines in the clicked button's name are turned into spaces before logging,
                    // so "Open\r\nPanel" is logged as "Open Panel".
                    pro.ClickLog_R2(
                        Busbar_2019_2020_2021.App.user_Informations.Email,
                        InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                    Autodesk.Windows.RibbonPanel foundRibbonPanel = null;

                    // The inner break only leaves the panel loop, so foundIt is needed to stop the
                    // tab loop at the first matching panel.
                    foreach (Autodesk.Windows.RibbonTab tab in CreateInterface._ribbon_control.Tabs)
                    {
                        bool foundIt = false;
                        foreach (Autodesk.Windows.RibbonPanel panel in tab.Panels)
                        {
                            // string.Equals is ordinal and case-sensitive, so the title has to
                            // match exactly, letter case included.
                            if (panel.Source.Title.ToString().Equals(tabName))
                            {
                                foundRibbonPanel = panel;
                                foundIt = true;
                                break;
                            }
                        }
                        if (foundIt) break;
                    }

                    if (foundRibbonPanel != null)
                    {
                        // The current interface item is closed before the matched one is opened.
                        Helper.CloseInterface(CreateInterface.first_item);
                        Helper.OpenInterface(tabName);
                    }
                    else
                    {

                        // If the tab doesn't exist, prompt the user for download
                        TaskDialog downloadPrompt = new TaskDialog("Download Required");
                    downloadPrompt.MainInstruction = "To use the PanelMaster product, you need to download the " + tabName;
                    downloadPrompt.MainContent = "Would you like to download it?";
                    downloadPrompt.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                    // Yes is the default button, so pressing Enter accepts the download.
                    downloadPrompt.DefaultButton = TaskDialogResult.Yes;

                    TaskDialogResult downloadResult = downloadPrompt.Show();

                    if (downloadResult == TaskDialogResult.Yes)
                    {
                        try
                            {
                                // UseShellExecute lets the operating system open the address with
                                // its default handler rather than trying to run it as an
                                // executable.
                                var downloadProcess = new System.Diagnostics.ProcessStartInfo
                                {
                                    FileName = "https://downloads.example/building-information-modeling/revit/VELVEREN_Electrotechnical_Plug-In_Setup.exe",
                                    UseShellExecute = true
                                };
                                System.Diagnostics.Process.Start(downloadProcess);
                            }
                            catch (Exception ex)
                            {
                                // A failure to start the process is only reported in a dialog;
                                // Execute still returns Succeeded.
                                TaskDialog.Show("Info","There is a problem when opening url : "+ex.Message);
                            }
                    }
                    else
                    {
                            TaskDialog.Show("Info", "Download process canceled.");
                    }
                }

                }
                else
                {
                    // Shown to users who fail the user check, and followed by a modeless login
                    // form.
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm f = new LoginForm();
                    f.Show();
                }

            }
            // Succeeded is returned on every path, including a cancelled download and a
            // non-project document.
            return Result.Succeeded;
        }

        public List<ElementId> _addedElementIds = new List<ElementId>();

    }
    #endregion
}
