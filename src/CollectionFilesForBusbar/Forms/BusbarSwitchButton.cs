/*
 * Runs the busbar switch for the active document only when Helper.Query_of_User returns "1". After
 * that check, it records a usage log entry. The log is written whether or not the switch ran, but
 * only for project documents.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using static Busbar_2025.App;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]

    public class BusbarSwitchButton : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                Document doc = uidoc.Document;

                // The comparison is an exact string match, so any other value skips the switch
                // without a message.
                if (Helper.Query_of_User() == "1")
                {
                    var busbarSwitchManager = new BusbarSwitchManager(doc, uidoc);
                    busbarSwitchManager.Switch();
                }

                UsageCalculater usg = new UsageCalculater();
                // The button name has newlines replaced by spaces so the logged label stays on one
                // line.
                usg.ClickLog_R2(
                        user_Informations.Email,
                        InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "),
                        ProductStandarts.Main_Group,
                        ActiveProject.Id,
                        PlugIn_Info.Panel_Name
                    );
            }
            // Succeeded is returned in every branch, including non-project documents.
            return Result.Succeeded;
        }
    }
}
