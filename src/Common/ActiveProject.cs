/*
 * Holds the selected project's fields as static strings that only this class can set, shared
 * across the add-in.
 */
using Newtonsoft.Json.Linq;
using Autodesk.Revit.UI;
using System.Dynamic;
using Newtonsoft.Json;
using System.ComponentModel.Design;
using Autodesk.Revit.DB;

namespace Busbar_2025.Commands.App.UI
{
    internal static class ActiveProject
    {
        /// <summary>
        /// True only while Id holds a non-blank value, so Clear makes it false.
        /// </summary>
        public static bool HasSelection => !string.IsNullOrWhiteSpace(Id);

        public static string Id { get; private set; } = "";
        public static string Number { get; private set; } = "";
        public static string Name { get; private set; } = "";
        public static string City { get; private set; } = "";
        public static string Country { get; private set; } = "";
        public static string CreatedAt { get; private set; } = "";
        public static string UpdatedAt { get; private set; } = "";

        /// <summary>
        /// Nulls become empty strings, so no property is ever null.
        /// </summary>
        public static void Set(string id, string number, string name, string city, string country, string createdAt, string updatedAt)
        {
            Id = id ?? "";
            Number = number ?? "";
            Name = name ?? "";
            City = city ?? "";
            Country = country ?? "";
            CreatedAt = createdAt ?? "";
            UpdatedAt = updatedAt ?? "";
        }

        public static void Clear() => Set("", "", "", "", "", "", "");
    }
}
