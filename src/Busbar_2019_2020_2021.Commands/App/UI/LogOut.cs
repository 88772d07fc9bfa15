/*
 * Logs the user out after confirmation by deleting the stored login, user and password files and
 * switching the ribbon buttons to their logged-out state. Execute first records the click through
 * UsageCalculater and then shows a TaskDialog. Only on an Ok or Yes result does it delete each
 * file at Login_path, User_path and Pass_path, then call Buttons to close the buttons and refresh
 * the text boxes. It also publishes the active document to the static App.doc.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static Busbar_2019_2020_2021.App;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using static Busbar_2019_2020_2021.UserForms.Files;

#endregion

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    internal class LogOut : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        private UsageCalculater click_calculator = new UsageCalculater();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            // Copies the document into the static App.doc, so code reading that field sees this
            // document.
            Busbar_2019_2020_2021.App.doc = doc;
            bool Available;
            Available = false;
            List<string> paths = new List<string>();
            paths.Add(Login_path);
            paths.Add(User_path);
            paths.Add(Pass_path);

            if (Helper.DocumentIsRevitProject(commandData))
            {
                // The click is logged before the dialog, so it is recorded even when the user does
                // not confirm.
                click_calculator.ClickLog_R2(user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group,
                    ActiveProject.Id, PlugIn_Info.Panel_Name);

                TaskDialog dialog = new TaskDialog("LogOut");
                dialog.MainContent = "Are you sure you want to LogOut?";
                // Ok is the only button offered, so Ok is the confirming result.
                dialog.CommonButtons = TaskDialogCommonButtons.Ok;
                dialog.MainIcon = TaskDialogIcon.TaskDialogIconInformation;

                var dialogResult = dialog.Show();

                if (dialogResult == TaskDialogResult.Yes || dialogResult == TaskDialogResult.Ok)
                {
                    Available = true;
                    for (int i = 0; i < paths.Count(); i++)
                    {
                        // Each file has its own try. A failed delete shows the exception text, and
                        // the loop still tries the remaining paths; missing files are skipped.
                        try
                        {
                            if (File.Exists(paths[i]))
                            {
                                File.Delete(paths[i]);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                    }

                }
                // Available is set as soon as the user confirms, so the buttons switch to the
                // logged-out state even if some deletes failed.
                if (Available)
                {
                    Buttons.Close_or_Open_Buttons_RegardingToDatabase(false);
                    Buttons.RefreshTextBoxes(true);
                }
            }

            return Result.Succeeded;
        }
    }
}
