/*
 * Finds a document's top-level category by comparing the given text with each category id's text
 * form, returning the first match or null when none matches.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using System;

namespace Busbar_2025.Commands
{
    public static class RevitElementCategories
    {
        public static Category GetCategoryById(Document doc, string categoryId)
        {
            var categories = doc.Settings.Categories; // Bu, dokümandaki tüm kategorileri getirir

            // Kategoriyi bul
            foreach (Category category in categories)
            {
                if (categoryId.Equals(category.Id.ToString()))
                {
                    return category;
                }
            }
            return null; // Kategori bulunamazsa null döner
        }
    }
}
