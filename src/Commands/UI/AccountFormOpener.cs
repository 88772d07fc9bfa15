/*
 * Revit command that opens the login form, one at a time, when the active document is a project.
 * It also stores the active document in the static Busbar_2025.App.doc for use elsewhere.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;

using Application = Autodesk.Revit.ApplicationServices.Application;

using MessageBox = System.Windows.Forms.MessageBox;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;
using TaskDialogIcon = Autodesk.Revit.UI.TaskDialogIcon;
using TaskDialogCommonButtons = Autodesk.Revit.UI.TaskDialogCommonButtons;
using TaskDialogResult = Autodesk.Revit.UI.TaskDialogResult;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Manual mode: Revit opens no transaction for this command, so any model change must open its
    /// own.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    internal class AccountFormOpener : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;

            Busbar_2025.App.doc = doc;

            if (Helper.DocumentIsRevitProject(commandData))
            {
                // OpenForms lists the WinForms forms currently open, which prevents a second login
                // form; Show opens it modeless, so the command returns while the form stays open.
                if (System.Windows.Forms.Application.OpenForms.OfType<LoginForm>().Count() == 0)
                {
                    LoginForm accountForm = new LoginForm();
                    accountForm.Show();
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }


            // Succeeded is returned in every case, including for non-project documents where
            // nothing is shown.
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
