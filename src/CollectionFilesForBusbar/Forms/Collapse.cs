/*
 * Closes the plugin's first interface item when run in a project document, and reports success in
 * every case.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    class Collapse : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Outside a project document nothing happens, but the command still returns Succeeded.
            if(Helper.DocumentIsRevitProject(commandData) == true)
                Helper.CloseInterface(CreateInterface.first_item);
            return Result.Succeeded;
        }
    }
}
