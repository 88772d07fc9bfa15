/*
 * Opens the contact form after a usage click is logged, or brings forward the copy that is already
 * open, so at most one copy is shown. Users whose Helper.Query_of_User result is not "1" get
 * LoginForm instead. Success is returned in every case.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;
using System;
using System.Linq;
using Transaction = Autodesk.Revit.DB.Transaction;


namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class contact_Form_Opener : IExternalCommand
    {
        UsageCalculater click_calculator = new UsageCalculater();
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // The open-form count decides between opening a new form and reusing the existing
                // one.
                int Forms = System.Windows.Forms.Application.OpenForms.OfType<ContactForm>().Count();

                if(Helper.Query_of_User() == "1")
                {
                    if (Forms == 0)
                    {
                        click_calculator.ClickLog_R2(
                        Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "),
                        ProductStandarts.Main_Group, 
                        ActiveProject.Id,
                        PlugIn_Info.Panel_Name);

                        ContactForm frm = new ContactForm();
                        frm.Show();
                    }
                    else
                    {
                        // Only the first open ContactForm is brought forward, and an information
                        // dialog says it is already open.
                        System.Windows.Forms.Application.OpenForms.OfType<ContactForm>().First().BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LoginForm frm = new LoginForm();
                    frm.Show();
                }
                
            }

            return Result.Succeeded;
        }
    }
}
