/*
 * For a logged-in user in a project document, logs the click and then calls Helper.InsertElement
 * with the command data, the names "ElectricalPanel" and "Standard", and true. Other users get the
 * login prompt and the login form.
 */
#region Namespaces
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
#endregion

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class PanelOpener : IExternalCommand
    {
        public List<ElementId> _addedElementIds = new List<ElementId>();
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            // ActiveUIDocument must exist, because its Document is read and stored in App.doc
            // before the project check.
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            Busbar_2025.App.doc = doc;


            if (Helper.DocumentIsRevitProject(commandData))
            {
                if (Helper.Query_of_User() == "1")
                {
                    UsageCalculater click_calculator = new UsageCalculater();
                    // The click is logged before the insert, so it is recorded even if
                    // InsertElement throws.
                    click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email,InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine," "), ProductStandarts.Main_Group, ActiveProject.Id,PlugIn_Info.Panel_Name);
                    Helper.InsertElement(commandData, "ElectricalPanel", "Standard", true);
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    Busbar_2025.UserForms.LoginForm _LoginForm = new Busbar_2025.UserForms.LoginForm();
                    _LoginForm.Show();
                }
            }
            return Result.Succeeded;
        }
    }
}
