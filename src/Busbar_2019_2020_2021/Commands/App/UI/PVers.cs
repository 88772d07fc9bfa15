/*
 * Runs the plugin's update command: when the active document is a Revit project, it reads the
 * shared Version values and either shows a localized "latest version" notice or an update prompt
 * built with CustomTaskDialog. The prompt lists Version.current_version and Version.latest_version
 * and offers Ok and No, and only Ok opens UpdateForm. Every visible string passes through
 * Language.Query before it is displayed.
 */
using System;
using System.Collections.Generic;
using Busbar_2019_2020_2021.UserForms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
namespace Busbar_2019_2020_2021.Commands.App.UI;

[Transaction(TransactionMode.Manual)]
[Regeneration(RegenerationOption.Manual)]
internal class PVers : IExternalCommand
{
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        if (Helper.DocumentIsRevitProject(commandData) == true)
        {
            // The command does not work out whether an update is needed; it only reads the flag
            // and version strings already held in Version.
            if (Version.isupdatenessesary == false)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                            Language.Query("Information"),
                            Language.Query("You have the latest version. No need to update!"),
                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            else
            {
                // The try covers building and showing the prompt and opening UpdateForm, so an
                // exception in any of these is shown in an information dialog with its full
                // ToString text instead of reaching Revit.
                try
                {
                    CustomTaskDialog mainDialog = new CustomTaskDialog(
                                            PlugIn_Info.Panel_Name + " " + Language.Query("Update"),
                                            Language.Query("New version of the plugin is available") + "\n"
                                            + Language.Query("Current version") + " :" + Version.current_version + "\n"
                                            + Language.Query("Latest version") + " :" + Version.latest_version + "\n\n"
                                            + Language.Query("If you want to update now, press ok."),
                                           new List<TaskDialogCommonButtons>() { TaskDialogCommonButtons.Ok, TaskDialogCommonButtons.No },
                                           TaskDialogIcon.TaskDialogIconInformation);

                    TaskDialog taskDialog = mainDialog.CreateTaskDialog();
                    TaskDialogResult result = taskDialog.Show();

                    // Pressing No or closing the prompt gives a result other than Ok, so nothing
                    // more happens.
                    if (result == TaskDialogResult.Ok)
                    {
                        UpdateForm initForm = new(); initForm.Show();
                    }
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                            Language.Query("Information"),
                            Language.Query("!Error" + '\n' + ex.ToString()),
                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
        }

        // Succeeded is returned on every path, including non-project documents and caught errors,
        // so message is never set.
        return Result.Succeeded;
    }
}
