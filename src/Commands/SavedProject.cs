/*
 * Plain data models for saved projects. UserProject and UserProjectsLine hold text fields filled
 * from server JSON, and SavedProject holds the currently selected project, which changes only
 * through Set and Clear.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Busbar_2025.Commands
{
    public class UserProject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Description { get; set; }
        public string CreatedDate { get; set; }
        public string UpdatedDate { get; set; }
    }

    /// <summary>
    /// Its properties are never null: Set turns null arguments into "", and Clear empties every
    /// field.
    /// </summary>
    public class SavedProject
    {
        public string Id { get; private set; } = "";
        public string Number { get; private set; } = "";
        public string Name { get; private set; } = "";
        public string Description { get; private set; } = "";
        public string Content { get; private set; } = "";
        public string City { get; private set; } = "";
        public string Country { get; private set; } = "";
        public string CreatedAt { get; private set; } = "";
        public string UpdatedAt { get; private set; } = "";


        /// <summary>
        /// A project counts as selected only when Id has non-whitespace text, so Clear, or Set with
        /// a blank id, deselects it.
        /// </summary>
        public bool HasSelection => !string.IsNullOrWhiteSpace(Id);

        public void Set(string id, string number, string name, string description, string content, string city, string country, string createdAt, string updatedAt)
        {
            Id = id ?? "";
            Number = number ?? "";
            Name = name ?? "";
            Description = description ?? "";
            Content = content ?? "";
            City = city ?? "";
            Country = country ?? "";
            CreatedAt = createdAt ?? "";
            UpdatedAt = updatedAt ?? "";
        }

        public void Clear()
        {
            Set("", "", "", "", "", "", "", "", "");
        }
    }

    // Model classes
    public class UserProjectsLine
    {
        /// <summary>
        /// Filled by ParseProjectLines; Content comes from the "line_content" field.
        /// </summary>
        public string Id { get; set; }
        public string ProjectId { get; set; }
        public string LineName { get; set; }
        public string Content { get; set; }
        public string CreatedDate { get; set; }
        public string UpdatedDate { get; set; }
    }
}
