/*
 * Opens the plugin's main interface through Helper.OpenInterface when the active document is a
 * Revit project; otherwise it does nothing, and both cases return Result.Succeeded.
 */
using Busbar_2019_2020_2021.UserForms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
namespace Busbar_2019_2020_2021.Commands.App.UI;

[Transaction(TransactionMode.Manual)]
[Regeneration(RegenerationOption.Manual)]
internal class PluginInterface : IExternalCommand
{
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        if (Helper.DocumentIsRevitProject(commandData) == true)
        {
            Helper.OpenInterface();
        }

        return Result.Succeeded;
    }
}
