/*
 * For project documents only, builds an ExchangeToPlugInFeeder from the active document and UI
 * document and calls Exchange. There is no user check and no click logging here. Because the
 * transaction mode is Manual, Revit opens no transaction itself, so any model edit inside Exchange
 * must open its own.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class ReplaceFeeder : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Autodesk.Revit.DB.Document doc = uidoc.Document;
                ExchangeToPlugInFeeder exchangeToPlugInFeeder = new ExchangeToPlugInFeeder(doc, uidoc);
                exchangeToPlugInFeeder.Exchange();
            }
            return Result.Succeeded;
        }
    }
}
