/*
 * A ribbon command that runs a busbar switch on the active Revit project and logs the button
 * click. The switch runs only when Helper.Query_of_User returns "1"; the click is logged whether
 * or not it does.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class BusbarSwitchButton : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // UI and document setup from Revit's current context
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;

                UsageCalculater click_calculator;

                // Any value other than "1" skips the switch silently.
                if (Helper.Query_of_User() == "1")
                {
                    // Instantiate BusbarSwitchManager and call Switch method
                    BusbarSwitchManager busbarSwitchManager = new BusbarSwitchManager(doc, uidoc);
                    busbarSwitchManager.Switch();
                }


                click_calculator = new UsageCalculater();
                // The log uses the button name with line breaks replaced by spaces.
                click_calculator.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);

            }
            // The command reports success on every path, including outside a project.
            return Result.Succeeded;
        }
    }
}
