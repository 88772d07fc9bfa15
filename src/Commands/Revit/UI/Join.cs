/*
 * In project documents, builds a BusbarJoinManager over the active document and its UI document
 * and runs Join. It then records the click with the user's email, the clicked button name, the
 * product group, the project id and the panel name.
 */
#region Namespaces

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
#endregion

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Join : IExternalCommand
    {
        /// <summary>
        /// The click is logged only after Join returns, so a join that throws is never recorded.
        /// </summary>
        UsageCalculater click_calculator = new UsageCalculater();
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
            if (Helper.DocumentIsRevitProject(commandData))
            {
                BusbarJoinManager busbarJoinManager = new BusbarJoinManager(doc, uidoc);
                busbarJoinManager.Join();
                click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email,InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine," "), ProductStandarts.Main_Group, ActiveProject.Id,PlugIn_Info.Panel_Name);
            }

               
            return Result.Succeeded;
        }

    }
}
