using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Selects the E-LINE KD-III product group and opens the interface for it.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ElineKd3Opener : IExternalCommand
    {
        // Product group selected by this command.
        private string productGroupName = "E-LINE KD-III";
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Set the main product group to "E-LINE KD-III" and mark it as selected in the application
            ProductStandarts.Main_Group = productGroupName;
            // Both UI_Manager calls below read Main_Group or selectedproduct, so these assignments
            // must come first.
            Busbar_2025.App.selectedproduct = ProductStandarts.Main_Group;

            // Launch the application interface
            Helper.OpenInterface();

            // Refresh and disable specific UI elements for streamlined operation with KD-III standard
            UI_Manager.RefreshTextBoxesForKd();
            // Uses this group's build count to decide whether all buttons are enabled before the
            // listed ones are disabled.
            UI_Manager.DisableUnnessearyButtonsForKd();

            return Result.Succeeded;
        }
    }
}
