namespace Busbar_2025.Commands.App.UI
{
    /// <summary>The job a line collection is made for.</summary>
    public enum Working
    {
        Direction_Section
    }
}
