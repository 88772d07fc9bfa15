/*
 * Ribbon command that, for a logged-in user, opens the contact form or brings an already open form
 * forward. Otherwise it shows a login prompt and the login form. An open form is found by matching
 * its Name against InterfaceItems.ClickedButtonsName.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;
using System;
using System.Linq;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class FormOpener : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // A return value of "1" from Helper.Query_of_User counts as logged in; any other value
            // leads to the login form.
            if (Helper.Query_of_User() == "1") // kullanıcı varsa
            {
                try
                {
                    if (IsFormOpen() == null)
                    {
                        // A new ContactForm is always created here, shown modeless so Revit stays
                        // usable while it is open.
                        ContactForm form = new ContactForm();
                        form.Show();
                    }
                    else
                    {
                        IsFormOpen().BringToFront();
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                var userLoginForm = new LoginForm();
                userLoginForm.Show();
            }
            // Returns Succeeded on every path, including when showing the form threw.
            return Result.Succeeded;
        }

        /// <summary>
        /// Returns the name of the first assembly type whose direct base class is named Form and
        /// whose name equals the clicked button name, or null.
        /// </summary>
        public string GetFormName()
        {
            Type[] types= typeof(FormOpener).Assembly.GetTypes(); // list of classes found in assembly

            foreach (Type type in types)
            {
                if(type.BaseType.Name.Equals("Form") && InterfaceItems.ClickedButtonsName==type.Name) // check if the class is inheriting from Form or not and check if the clicked button is opening this form 
                {
                    return type.Name; // if found return its name
                }
            }
            return null; // if nothing found return null
        }
        /// <summary>
        /// Returns the first open WinForms form whose Name equals the clicked button name, or null
        /// when none matches.
        /// </summary>
        public Form IsFormOpen()
        {
            foreach (Form frm in Application.OpenForms)
            {
                if (frm.Name.Equals(InterfaceItems.ClickedButtonsName))
                {
                    return frm;
                }
            }
            return null;
        }
    }
}
