/*
 * Holds the currently selected project as static strings that any code in the add-in can read.
 * Only Set and Clear write them, and each call replaces all seven fields together.
 */
namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Aktif proje / seçili proje bilgisi.
    /// </summary>
    internal static class ActiveProject
    {
        public static string Id { get; private set; } = "";
        public static string Number { get; private set; } = "";
        public static string Name { get; private set; } = "";
        public static string City { get; private set; } = "";
        public static string Country { get; private set; } = "";
        public static string CreatedAt { get; private set; } = "";
        public static string UpdatedAt { get; private set; } = "";

        /// <summary>
        /// A selection exists only when Id holds non-whitespace text. The other fields play no
        /// part, so a project set with a blank id reads as no selection.
        /// </summary>
        public static bool HasSelection => !string.IsNullOrWhiteSpace(Id);

        public static void Set(
            string id,
            string number,
            string name,
            string city,
            string country,
            string createdAt,
            string updatedAt)
        {
            // Null inputs are stored as empty strings, so readers never see null.
            Id = id ?? "";
            Number = number ?? "";
            Name = name ?? "";
            City = city ?? "";
            Country = country ?? "";
            CreatedAt = createdAt ?? "";
            UpdatedAt = updatedAt ?? "";
        }

        public static void Clear()
        {
            // Clearing goes through Set with empty strings, which leaves HasSelection false.
            Set("", "", "", "", "", "", "");
        }
    }
}
