/*
 * Revit command that, in a project document, hands the active document and its UI document to
 * ExchangeToPlugInFeeder and runs Exchange; it returns Succeeded on both paths, including when the
 * document is not a project.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ReplaceFeeder : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
    
                    ExchangeToPlugInFeeder exchange = new ExchangeToPlugInFeeder(uidoc.Document, uidoc);
                    exchange.Exchange();
            }
            return Result.Succeeded;
        }
    }
}
