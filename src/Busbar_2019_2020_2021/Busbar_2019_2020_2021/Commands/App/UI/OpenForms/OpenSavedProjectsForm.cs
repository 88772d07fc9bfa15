/*
 * Revit command that keeps a single ProjectSaverForm open. For a project document and a user who
 * passes the user check, it loads shared data and then either shows a new form and logs the click,
 * or brings the existing form forward and says it is already open. The click is logged only when a
 * new form is created. Users who fail the check get an information dialog and a login form.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021;
using Busbar_2019_2020_2021.UserForms;
using System.Linq;
using Application = System.Windows.Forms.Application;
using Environment = System.Environment;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [TransactionAttribute(TransactionMode.Manual)]
    class OpenSavedProjectsForm : IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
               
                // Application.OpenForms only lists WinForms forms open in this process, so the
                // count is zero or more forms of this exact type.
                int numberOfOpenForms = Application.OpenForms.OfType<ProjectSaverForm>().Count();

                if (Helper.Query_of_User() == "1")
                {
                    // Runs before the open-form check, so the data is reloaded whether a new form
                    // is created or an existing one is reused.
                    ImportantJsons.GetInformations();
                    if (numberOfOpenForms == 0)
                    {
                        ProjectSaverForm form = new ProjectSaverForm();
                        form.Show();

                        UsageCalculater pro = new UsageCalculater();
                        pro.ClickLog_R2(
                            Busbar_2019_2020_2021.App.user_Informations.Email,
                            InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                    }
                    else
                    {
                        // The count above was nonzero, so First has a form to return; Show makes a
                        // hidden form visible again and BringToFront raises it above other
                        // windows.
                        System.Windows.Forms.Form formToBringForward = Application.OpenForms.OfType<ProjectSaverForm>().First();
                        formToBringForward.Show();
                        formToBringForward.BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    // Shown to users who fail the user check; the login form that follows is
                    // modeless.
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm f = new LoginForm();
                    f.Show();
                }

            }
            // Returns Succeeded on every path, including for documents that are not projects.
            return Result.Succeeded;
        }
    }
}
