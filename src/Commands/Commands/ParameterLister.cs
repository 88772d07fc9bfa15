/*
 * Writes diagnostic listings to text files on the user's desktop: either one element's parameters
 * or a document's categories. Each call overwrites the previous file and reports the path or the
 * error message in a task dialog.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using System;
using System.Text;
using System.IO;
using Autodesk.Revit.DB.Mechanical;

namespace Busbar_2025.Commands
{
    public static class ParameterLister
    {
        /// <summary>
        /// Enumerates all parameters of the given element, printing:
        ///   • the family’s parameter definition name
        ///   • the underlying BuiltInParameter enum name (or "<not built‑in>" if none)
        ///   • the integer id of the parameter
        /// Results are written to Desktop\ParameterList.txt.
        /// </summary>
        public static void ShowAllParameters(Document doc, Element elem)
        {
            var lines = new StringBuilder();
            foreach (Parameter p in elem.Parameters)
            {
                var name = p.Definition.Name;
                // The id is read as text and parsed to an int so it can be tested against the
                // BuiltInParameter enum.
                int id = int.Parse(p.Id.Value.ToString());
                string builtInName;

                // Only an id equal to a defined BuiltInParameter value gets its enum name, and any
                // other id gets the placeholder.
                if (Enum.IsDefined(typeof(BuiltInParameter), Enum.ToObject(typeof(BuiltInParameter), id)))
                    builtInName = ((BuiltInParameter)id).ToString();
                else
                    builtInName = "<not built‑in>";

                lines.AppendLine($"{name}  →  {builtInName}  ({id})");
            }

            // Write to desktop file
            try
            {
                var dt = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                var fileName = "ParameterList.txt";
                var fullPath = Path.Combine(dt, fileName);
                File.WriteAllText(fullPath, lines.ToString(), Encoding.UTF8);
                TaskDialog.Show("Parameters Exported",
                                $"Parameter list has been written to:\n{fullPath}");
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error",
                                $"Failed to write parameter list:\n{ex.Message}");
            }
        }
        public static void ExportCategoriesToDesktop(Autodesk.Revit.DB.Document doc)
        {
            try
            {
                // Settings.Categories holds top-level categories only, so subcategories are not
                // listed.
                var categories = doc.Settings.Categories;
                string dt = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                string filePath = System.IO.Path.Combine(dt, "RevitCategories.txt");

                // Append is false, so any earlier file is replaced, and the using block closes the
                // file before the dialog appears.
                using (var writer = new System.IO.StreamWriter(filePath, false, System.Text.Encoding.UTF8))
                {
                    writer.WriteLine("Category Name\t|\tElementId");
                    writer.WriteLine(new string('-', 50));

                    foreach (Category category in categories)
                    {
                        writer.WriteLine($"{category.Name}\t|\t{int.Parse(category.Id.Value.ToString())}");
                    }
                }

                TaskDialog.Show("Export Complete", $"Category list has been written to:\n{filePath}");
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error Exporting Categories", $"An error occurred while exporting categories:\n{ex.Message}");
            }
        }
    }
}
