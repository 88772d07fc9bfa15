/*
 * In a project document, and after the user confirms, logs the user out. It deletes the files at
 * Files.Login_path, User_path and Pass_path, then resets the ribbon buttons and text boxes. The
 * click is logged before the dialog appears, so a cancelled logout is still recorded. Each file is
 * deleted in its own try block, so a failure is shown in a message box and the remaining files are
 * still attempted.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
#endregion

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    class LogOut : IExternalCommand
    {
        UsageCalculater click_calculator = new UsageCalculater();
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;

            // The active document is stored in the static App.doc before any check, so it is set
            // even when the document is not a project.
            Busbar_2025.App.doc = doc;
            bool IsDeleted = false;
            List<string> pathList = new List<string> { Busbar_2025.UserForms.Files.Login_path, Busbar_2025.UserForms.Files.User_path, Busbar_2025.UserForms.Files.Pass_path };
            if (Helper.DocumentIsRevitProject(commandData))
            {
                click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email,InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine," "), ProductStandarts.Main_Group, ActiveProject.Id,PlugIn_Info.Panel_Name);
                var result = new TaskDialog("LogOut")
                {
                    MainContent = "Are you sure you want to LogOut?",
                    CommonButtons = TaskDialogCommonButtons.Ok,
                    MainIcon = TaskDialogIcon.TaskDialogIconInformation
                }.Show();

                // Yes and Ok both confirm. Any other result leaves the files in place and skips
                // the button reset.
                if (result == TaskDialogResult.Yes || result == TaskDialogResult.Ok)
                {
                    // This flag is set once on confirmation, not per file, so the buttons are
                    // reset even if a delete failed.
                    IsDeleted = true;
                    for (int i = 0; i < pathList.Count(); i++)
                    {
                        try
                        {
                            if (System.IO.File.Exists(pathList[i]))
                            {
                                System.IO.File.Delete(pathList[i]);
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.ToString());
                        }


                    }

                }
                if (IsDeleted)
                {
                    Buttons.Close_or_Open_Buttons_RegardingToDatabase(false);
                    Buttons.RefreshTextBoxes(true);
                }
            }
            return Result.Succeeded;
        }
    }
}
