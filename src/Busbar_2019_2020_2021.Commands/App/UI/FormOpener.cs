/*
 * Opens the contact form for a logged-in user, or the login form otherwise. When
 * Helper.Query_of_User returns "1", Execute asks IsFormOpen for an open WinForms window whose Name
 * equals InterfaceItems.ClickedButtonsName. It then either creates and shows a new modeless
 * ContactForm or brings the found window to the front. GetFormName searches the assembly's types
 * for a Form subclass named after the same clicked button.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static Busbar_2019_2020_2021.App;
using Busbar_2019_2020_2021.UserForms;
using System;
using System.Windows;
using System.Windows.Forms;
#endregion

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    internal class FormOpener : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            if (Helper.Query_of_User() == "1")
            {
                try
                {

                    // A null result means no open form has that name. IsFormOpen is called again
                    // in the else branch, so the open forms are walked a second time to get the
                    // window.
                    if (IsFormOpen() == null)
                    {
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
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                Language.Query("Please create account or Login"),
                                Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")
                                );

                // The login form is shown modeless after the dialog closes, and the command still
                // returns Succeeded.
                UserForms.LoginForm loginForm = new UserForms.LoginForm();
                loginForm.Show();
            }








            return Result.Succeeded;
        }

        public string GetFormName()
        {
            foreach (Type type in GetType().Assembly.GetTypes())
            {
                // Only direct subclasses match: BaseType names just the immediate parent, so a
                // type deriving from another Form subclass is skipped.
                if (type.BaseType.Name.Equals("Form"))
                {
                    if (InterfaceItems.ClickedButtonsName == type.Name)
                        return type.Name;
                }
            }
            return null;
        }

        public Form IsFormOpen()
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms)
            {
                // Matches on the form's Name property, not its type, so the clicked button's name
                // must equal the Name given to the form.
                if (form.Name.Equals(InterfaceItems.ClickedButtonsName))
                {
                    return form;
                }
            }
            return null;
        }
    }
}
