/*
 * Checks the plugin version in a project document. When Version.isupdatenessesary is false, it
 * reports that the version is current. Otherwise it shows a dialog with the current and latest
 * versions and Ok and No buttons, and opens the UpdateForm only on Ok. Any exception while
 * building or showing that dialog is caught and shown in an information dialog, so the command
 * still returns Succeeded.
 */
#region Namespaces
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;
#endregion

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class PVers : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                if (!Version.isupdatenessesary)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("You have the latest version. No need to update!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
                else
                {
                    try
                    {
                        // Ok is the accepting button checked below. No, closing the dialog or any
                        // other result leaves the update form unopened.
                        List<TaskDialogCommonButtons> button = new List<TaskDialogCommonButtons>() { TaskDialogCommonButtons.Ok, TaskDialogCommonButtons.No };

                        CustomTaskDialog DocWarning = new CustomTaskDialog(PlugIn_Info.Panel_Name + " " + Language.Query("Update"),
                             Language.Query("New version of the plugin is available") + "\n" + Language.Query("Current version") + " :" + Version.current_version + "\n" +
                             Language.Query("Latest version") + " :" + Version.latest_version + "\n\n" + Language.Query("If you want to update now, press ok."), button, TaskDialogIcon.TaskDialogIconInformation);
                        TaskDialogResult result = DocWarning.CreateTaskDialog().Show();

                        if (result == TaskDialogResult.Ok)
                        {
                            UpdateForm updateForm = new UpdateForm();
                            // The update form is shown modeless, so it stays open after the
                            // command returns.
                            updateForm.Show();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("!Error\n" + ex.ToString()), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
           
            return Result.Succeeded;
        }
    }
}
