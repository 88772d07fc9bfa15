/*
 * Opens the active-projects window from a Revit command once the current document passes
 * Helper.DocumentIsRevitProject and Helper.Query_of_User returns "1". Only one such window is
 * allowed at a time, and it is shown modeless so Revit stays usable while it is open. When the
 * query returns anything else, an information dialog appears and a login form opens instead.
 * Execute reports success on every path, including when the document check fails.
 */
using Autodesk.Revit.Attributes;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System;

namespace Busbar_2025.Commands.App.UI
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class OpenActiveProjects : Autodesk.Revit.UI.IExternalCommand
    {

        /// <summary>
        /// Each command object gets its own usage counter, which logs the opening once the form is
        /// shown.
        /// </summary>
        UsageCalculater click_calculator = new UsageCalculater();
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                if (Helper.Query_of_User() == "1")
                {

                    // Counting open forms of this type stops a second window from opening; the
                    // user gets an information dialog instead.
                    if(System.Windows.Forms.Application.OpenForms.OfType<Busbar_2025.UserForms.UserProjectsForm>().Count() == 0)
                    {
                        Autodesk.Revit.UI.UIApplication rvt_Application = commandData.Application;
                        Autodesk.Revit.UI.ExternalEvent executable_Event = Autodesk.Revit.UI.ExternalEvent.Create(new Busbar_2025.UserForms.ExHandlerActiveProject());

                        // The form is told it was opened from the active-project entry point.
                        System.Windows.Forms.Form userProjects_Form = new Busbar_2025.UserForms.UserProjectsForm(Busbar_2025.UserForms.ActiveProjectFormProps.ProjectForm_OpenedFrom.Active_Project);
                        userProjects_Form.Show();

                        click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email, "Active Project", ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);

                    }
                    else
                    {
                        LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    }
                }
                else
                {
                    LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create LoginForm or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    Busbar_2025.UserForms.LoginForm loginForm = new Busbar_2025.UserForms.LoginForm();
                    loginForm.Show();
                }
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
