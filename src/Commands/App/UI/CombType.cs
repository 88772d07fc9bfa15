namespace Busbar_2025.Commands.App.UI
{
    /// <summary>What the empty form's handler does (<see cref="Busbar_2025.UserForms.CombData.WhichOne"/>): 2 picks the product group.</summary>
    public enum CombType
    {
        PanelComp = 2
    }
}
