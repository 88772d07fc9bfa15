/*
 * Calls Helper.OpenInterface with no arguments when the active document passes
 * Helper.DocumentIsRevitProject, and otherwise does nothing. It returns Succeeded in both cases,
 * with no login check and no click logging.
 */
#region Namespaces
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
    class PluginInterface : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                Helper.OpenInterface();
            }
                return Result.Succeeded;
        }


    }
}
