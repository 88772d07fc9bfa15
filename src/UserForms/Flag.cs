namespace Busbar_2025.UserForms
{
    /// <summary>While set, <see cref="InstanceUpdater"/> leaves added elements alone.</summary>
    public static class Flag
    {
        public static bool isSynchronizing;
    }
}
