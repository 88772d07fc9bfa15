using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.UserForms;
using System.Linq;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class CreateFilterOpener : IExternalCommand
    {
        /// <summary>
        /// Logging happens only when a new filter form is opened, not when an open one is brought
        /// forward.
        /// </summary>
        private UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Only run in a Revit project document.
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // Count the route filter forms that are already open.
                int openedFormCount = Application.OpenForms.OfType<RouteFilterForm>().Count();

                // Any value other than "1" shows the login form instead of the filter.
                if (Helper.Query_of_User() == "1")
                {
                    // Check if the observed filter window is currently open.
                    if (openedFormCount == 0)
                    {
                        click_calculator.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                        // Present the custom filter in a window.
                        RouteFilterEventHandler RouteFilterEventHandler = new RouteFilterEventHandler();
                        // The form raises this external event so model changes run in Revit's API
                        // context. The handler gets the form reference once the form exists.
                        ExternalEvent exEvent = ExternalEvent.Create(RouteFilterEventHandler);

                        RouteFilterForm form = new RouteFilterForm(exEvent, commandData.Application);
                        RouteFilterEventHandler.Form = form;
                        // The form is modeless, so Execute returns while it stays open; the
                        // OpenForms count prevents a second one.
                        form.Show();
                    }

                    // A filter form is already open.
                    else
                    {
                        // Find the form that is already open and bring it to the front.
                        Form openForm = Application.OpenForms.OfType<RouteFilterForm>().First();
                        openForm.BringToFront();

                        //Warn the user that there is a form that is currently open.
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    // If we cannot access the database thenopen a login form.
                    LoginForm loginForm = new LoginForm();
                    loginForm.Show();
                }

            }
            // Succeeded in every branch, including non-project documents.
            return Result.Succeeded;
        }
    }
}
