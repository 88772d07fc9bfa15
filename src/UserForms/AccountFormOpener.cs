/*
 * Opens the login form from the ribbon and keeps at most one LoginForm open at a time. It does not
 * check the user query, so it works before login. The active document is copied into App.doc
 * before the project check, so that happens even for non-project documents.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.UserForms;
using Busbar_2019_2020_2021.Utils;
using System;
using System.Linq;
using System.Windows.Forms;
using static Busbar_2019_2020_2021.UserForms.FormLoad;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    internal class AccountFormOpener : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            Busbar_2019_2020_2021.App.doc = doc;

            if (!Helper.DocumentIsRevitProject(commandData))
                return Result.Succeeded;

            // When a LoginForm is already open only a dialog is shown; the existing form is not
            // brought forward.
            int openFormNumber = Application.OpenForms.OfType<LoginForm>().Count();
            if (openFormNumber == 0)
            {
                LoginForm lgnmFrm = new LoginForm();
                lgnmFrm.Show();
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Utils.Language.Query("Information"), Busbar_2019_2020_2021.Utils.Language.Query("Form already opened!"), Busbar_2019_2020_2021.Utils.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            return Result.Succeeded;

        }
    }
}
