/*
 * Looks up a document category by comparing the given id string with each category id's string
 * form, and returns null when none matches.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System;
using System.Net.Http;
using System.Windows;

namespace Busbar_2019_2020_2021.Commands
{
    public static class RevitElementCategories
    {

        public static Category GetCategoryById(Document doc, string categoryId)
        {
            Categories allCategories = doc.Settings.Categories;
            foreach (Category cat in allCategories)
            {
                // The comparison is exact and ordinal, and categoryId must not be null because
                // Equals is called on it.
                if (categoryId.Equals(cat.Id.ToString()))
                {
                    return cat;
                }
            }
            return null;
        }
    }
}
