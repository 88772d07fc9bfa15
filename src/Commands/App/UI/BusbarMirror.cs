/*
 * Revit external command that runs the mirror operation only when Helper.Query_of_User() returns
 * "1". In that case it captures the application, active UI document and document, then hands them
 * to a BusbarMirrorManager whose CreateMirror does the work. Otherwise nothing happens, yet
 * Succeeded is returned either way. Manual transaction mode means the called code must open its
 * own transactions.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;

using Newtonsoft.Json;

using Busbar_2025.Commands;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]// Attribute needed for the command
    public class BusbarMirrorBuilder : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;

        UsageCalculater click_calculator = new UsageCalculater();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.Query_of_User() == "1")
            {
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;

                BusbarMirrorManager mirrorManager = new BusbarMirrorManager(doc, uidoc, null);
                mirrorManager.CreateMirror();
            }
            return Result.Succeeded;
        }
    }
}
