/*
 * Writes diagnostic text files to the current user's desktop. One method lists each parameter of
 * an element with its built-in enum name, and the other lists the document's categories with their
 * integer ids. Each method builds the whole text first and then writes it as UTF-8, replacing any
 * earlier file. It then reports either the path or the error message in a Revit task dialog.
 */
using System;
using System.IO;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.Commands
{
    public static class ParameterLister
    {
        public static void ShowAllParameters(Document doc, Element elem)
        {
            // Parametre bilgilerinin tutulacağı StringBuilder
            StringBuilder sb = new StringBuilder();

            foreach (Parameter param in elem.Parameters)
            {
                string name = param.Definition.Name;
                int idInt = param.Id.IntegerValue;

                string builtInName;
                // Enum.IsDefined picks the label: an id equal to a BuiltInParameter member gets
                // that member's name, and any other id gets the placeholder text.
                if (Enum.IsDefined(typeof(BuiltInParameter), idInt))
                {
                    builtInName = ((BuiltInParameter)idInt).ToString();
                }
                else
                {
                    builtInName = "<not built‑in>";
                }

                // Each line holds the parameter's display name, the enum name or placeholder, and
                // the raw integer id.
                sb.AppendLine($"{name}  →  {builtInName}  ({idInt})");
            }

            // Desktop üzerine yazmak istersen:
            try
            {
                string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                string fileName = "ParameterList.txt";
                string fullPath = Path.Combine(desktop, fileName);
                // WriteAllText replaces an existing ParameterList.txt. A failure here, such as an
                // unwritable desktop folder, is shown in the catch dialog and not thrown.
                File.WriteAllText(fullPath, sb.ToString(), Encoding.UTF8);
                TaskDialog.Show("Parameters Exported", $"Parameter list has been written to:\n{fullPath}");
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", $"Failed to write parameter list:\n{ex.Message}");
            }
        }
        public static void ExportCategoriesToDesktop(Document doc)
        {
            try
            {
                // 1) Doc.Settings.Categories ile kategori setine erişiyoruz
                //    Bu, arka planda tüm “builtin” + “user-defined” kategorileri içerir.
                Categories allCategories = doc.Settings.Categories;

                // 2) Masaüstü yolunu alalım
                string desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                // The writer below opens this path with append set to false, so each export
                // replaces the file. The using block closes it before the dialog reports the path.
                string outputFilePath = Path.Combine(desktopFolder, "RevitCategories.txt");

                // 3) Dosyayı tek satırda CategoryName ve ElementId ile yazalım.
                using (StreamWriter sw = new StreamWriter(outputFilePath, false, Encoding.UTF8))
                {
                    // Kolonları isterseniz csv gibi de ayırabilirsiniz.
                    sw.WriteLine("Category Name\t|\tElementId");
                    sw.WriteLine(new string('-', 50));

                    foreach (Category cat in allCategories)
                    {
                        // Kategorinin adı:
                        string catName = cat.Name;
                        object idInt = cat.Id.IntegerValue;

                        sw.WriteLine($"{catName}\t|\t{idInt}");
                    }
                }

                TaskDialog.Show("Export Complete", 
                    $"Category list has been written to:\n{outputFilePath}");
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error Exporting Categories", 
                    $"An error occurred while exporting categories:\n{ex.Message}");
            }
        }
    }
}
