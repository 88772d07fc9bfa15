/*
 * For a logged-in user, opens the contact form while allowing at most one instance at a time. If
 * none is open, it logs the click and shows a new one; otherwise it brings the existing form to
 * the front and says so. Users who are not logged in get the login form instead.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Commands.App.UI
{

    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    internal class contact_Form_Opener : IExternalCommand
    {
        private UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // Application here is WinForms, and the count of open ContactForm instances is
                // taken before the login check.
                int fcount = Application.OpenForms.OfType<UserForms.ContactForm>().Count();
                if (Helper.Query_of_User() == "1")
                {
                    if (fcount == 0)
                    {
                        // The click is logged only when a new form is actually opened.
                        click_calculator.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine," "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);

                        UserForms.ContactForm cf2 = new UserForms.ContactForm();
                        cf2.Show();
                    }
                    else
                    {
                        // A nonzero count was just seen, so First finds the open form.
                        System.Windows.Forms.Form fc = Application.OpenForms.OfType<UserForms.ContactForm>().First();
                        fc.BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    UserForms.LoginForm lf = new UserForms.LoginForm();
                    lf.Show();
                }
            }
            return Result.Succeeded;
        }
    }
}
