/*
 * For a logged-in user in a project document, logs the click and switches the ribbon to the panel
 * whose title matches Title. If no such panel exists, it offers to download an installer. The
 * search walks every tab of CreateInterface._ribbon_control and every panel in it, and stops at
 * the first panel whose source title equals Title. When a panel is found, the interface for
 * CreateInterface.first_item is closed and the one named Title is opened. Otherwise a Yes/No
 * dialog asks about downloading: Yes opens the installer address through the shell, and No reports
 * the cancellation. Users who are not logged in get the login prompt.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
#endregion

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class PanelMasterOpener : IExternalCommand

    {
        public List<ElementId> _addedElementIds = new List<ElementId>();
        UIApplication uiapp;
        UIDocument uidoc;

        Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            // The active document is stored in the static App.doc before any check, so it is set
            // even when the command does nothing else.
            Busbar_2025.App.doc = doc;
            // Both the ribbon search and the download message use this title. The panel title must
            // match it exactly, because string Equals is ordinal and case-sensitive.
            string Title = "VELVEREN Elektroteknik Plug-In";


            if (Helper.DocumentIsRevitProject(commandData))
            {
                if (Helper.Query_of_User() == "1")
                {
                    UsageCalculater usage_calculator = new UsageCalculater();
                    usage_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email,InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine," "), ProductStandarts.Main_Group, ActiveProject.Id,PlugIn_Info.Panel_Name);



                    Autodesk.Windows.RibbonPanel ribbonPanel = null;



                    foreach (Autodesk.Windows.RibbonTab tab in CreateInterface._ribbon_control.Tabs)
                    {
                        // This flag lets the outer loop stop once the inner loop finds the panel,
                        // since break only leaves the inner loop.
                        bool found = false;

                        foreach (Autodesk.Windows.RibbonPanel panel in tab.Panels)
                        {
                            if (panel.Source.Title.ToString()
                              .Equals(Title))
                            {
                                ribbonPanel = panel;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }


                    // Null means no tab holds a panel with this title.
                    if (ribbonPanel != null)
                    {
                        Helper.CloseInterface(CreateInterface.first_item);
                        Helper.OpenInterface(Title);
                    }
                    //when elektrotechnical ribbon not available

                    else
                    {
                        TaskDialog td = new TaskDialog("Download Required")
                        {
                            MainInstruction = "To use the PanelMaster product, you need to download the " + Title,
                            MainContent = "Would you like to download it?",
                            CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
                            DefaultButton = TaskDialogResult.Yes
                        };

                        if (td.Show() == TaskDialogResult.Yes)
                        {
                            try
                            {
                                // UseShellExecute lets the operating system open the address with
                                // its registered handler. A failure to start is caught and its
                                // message shown.
                                var startInfo = new System.Diagnostics.ProcessStartInfo
                                {
                                    FileName = "https://eaeelectric.example/building-information-modeling/revit/VELVEREN_Electrotechnical_Plug-In_Setup.exe",
                                    UseShellExecute = true
                                };
                                System.Diagnostics.Process.Start(startInfo);
                            }
                            catch (Exception ex)
                            {
                                TaskDialog.Show("Info", "There is a problem when opening url : " + ex.Message);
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
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    Busbar_2025.UserForms.LoginForm _LoginForm = new Busbar_2025.UserForms.LoginForm();
                    _LoginForm.Show();
                }
            }
            return Result.Succeeded;
        }
    }
}
