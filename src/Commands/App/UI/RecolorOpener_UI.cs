/*
 * Opens the modeless ColorChanger form from a Revit command, but only in a project document and
 * only when Helper.Query_of_User returns "1"; any other value shows a login prompt and a LoginForm
 * instead. At most one ColorChanger is created: if one is already open it is brought to front with
 * a notice. A usage click is logged only when a new form is made.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    class RecolorOpener : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIApplication uidoc = commandData.Application;
                // Counted before the login check; Application.OpenForms lists every open WinForms
                // form in the process, so a count above zero means a form from an earlier run is
                // still open.
                int formopened = Application.OpenForms.OfType<ColorChanger>().Count();

                if (Helper.Query_of_User() != "1")
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),  Language.Query( "Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm logingform = new LoginForm();
                    logingform.Show();
                }
                else
                {
                    if (formopened == 0)
                    {
                        // The form gets an ExternalEvent wrapping ColorEvent because a modeless
                        // form cannot change the model directly; the event runs its handler later
                        // in a valid Revit API context.
                        ColorChanger form_1 = new ColorChanger(ExternalEvent.Create(new ColorEvent()), uidoc);
                        form_1.Show();

                        UsageCalculater usage = new UsageCalculater();
                        usage.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine, " "), ProductStandarts.Main_Group , ActiveProject.Id, PlugIn_Info.Panel_Name);
                    }
                    else
                    { 
                        Application.OpenForms.OfType<ColorChanger>().First().BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
            return Result.Succeeded;
        }
    }
}
