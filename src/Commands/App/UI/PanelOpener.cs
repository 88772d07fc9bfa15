/*
 * Revit command that, in a project and for a user whom Helper.Query_of_User reports as "1", logs
 * the click and inserts a standard ElectricalPanel family through Helper.InsertElement. Otherwise
 * it tells the user to log in and opens the login form.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.Commands.App;
using Busbar_2019_2020_2021.Service;
using Busbar_2019_2020_2021.UserForms;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using System.Windows.Forms;


namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]

    class PanelOpener : IExternalCommand
    {
        public List<ElementId> _addedElementIds = new List<ElementId>();
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            // The active document is stored in the shared App.doc field before the project check,
            // so it is updated even when nothing else runs.
            Busbar_2019_2020_2021.App.doc = doc;

            if (Helper.DocumentIsRevitProject(commandData))
            {
                if (Helper.Query_of_User() == "1")
                {
                    UsageCalculater calculater = new UsageCalculater();
                    calculater.ClickLog_R2
                    (
                        Busbar_2019_2020_2021.App.user_Informations.Email,
                        InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine, " "),
                        ProductStandarts.Main_Group,
                        ActiveProject.Id,
                        PlugIn_Info.Panel_Name
                    );
                    // Runs after the usage log, so the click is recorded even if insertion fails.
                    Helper.InsertElement(commandData, "ElectricalPanel", "Standard", true);
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm loginForm = new LoginForm();
                    // Show is modeless, so Execute returns Succeeded without waiting for the
                    // login.
                    loginForm.Show();
                }
            }
            return Result.Succeeded;
        }
    }
}
