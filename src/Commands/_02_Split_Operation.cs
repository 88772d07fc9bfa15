/*
 * Runs the busbar split for the active document. It stores the application, UI document and
 * document in fields, hands the last two to BusbarSplitManager.Split, and returns Succeeded
 * regardless.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;


namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class Split : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        /// <summary>
        /// Static, so its value is shared across all Split instances.
        /// </summary>
        public static bool SplitUsingNow = false;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            BusbarSplitManager splitManager = new(doc, uidoc);
            splitManager.Split();
           
            return Result.Succeeded;
        }
    }
}
