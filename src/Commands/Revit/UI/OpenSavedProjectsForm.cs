/*
 * Opens the saved-projects form for a logged-in user in a project document and keeps it to a
 * single open instance. If no ProjectSaverForm is open, a new one is shown and the click is
 * logged. If one is already open, the first one found is shown and brought to the front, and the
 * user is told. Users who are not logged in get the login prompt and the login form.
 */
#region Namespaces
using System.Linq;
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
    class OpenSavedProjectsForm : IExternalCommand
    {
        public Result Execute(
          ExternalCommandData commandData,
       ref string message,
          ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // The count is taken before the login check, so it runs even for users who are
                // then sent to log in.
                int IsTheFormAvailable = System.Windows.Forms.Application.OpenForms.OfType<UserForms.ProjectSaverForm>().Count();

                if (Helper.Query_of_User() == "1")
                {
                    // GetInformations is called in both branches, including when the existing form
                    // is only shown again.
                    ImportantJsons.GetInformations();
                    if (IsTheFormAvailable == 0)
                    {
                        UserForms.ProjectSaverForm savedProjects = new UserForms.ProjectSaverForm();
                        // Show is modeless, so the command returns at once while the form stays
                        // open.
                        savedProjects.Show();
                        UsageCalculater click_calculator = new UsageCalculater();
                        click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email,InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine," "), ProductStandarts.Main_Group, ActiveProject.Id,PlugIn_Info.Panel_Name);
                    }
                    else
                    {

                        var FormProjectList = System.Windows.Forms.Application.OpenForms.OfType<UserForms.ProjectSaverForm>().First();

                        FormProjectList.Show();
                        FormProjectList.BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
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
