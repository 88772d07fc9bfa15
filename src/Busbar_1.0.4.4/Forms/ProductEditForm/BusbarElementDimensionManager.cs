/*
 * Finds the width and height text of a busbar element, first from the product standards table and
 * otherwise from the element's own size parameters. GetDimensions always returns two strings,
 * width then height, and the public overloads take its first or last item. Each call repeats the
 * full lookup, so asking for both sizes searches the table twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

namespace Busbar_2019_2020_2021.UserForms
{
    public static class BusbarElementDimensionManager
    {
        private static string widthParameterName = "D_Width";
        private static string heightParameterName = "D_Height";

        public static string FindHeight(Document doc, Element element, double unitFactor)
        {
            string heightValue = GetDimensions(doc, element, unitFactor).Last();
            return heightValue;
        }

        public static string FindHeight(Document doc, ElementId elementId, double unitFactor)
        {
            string heightValue = GetDimensions(doc, doc.GetElement(elementId), unitFactor).Last();
            return heightValue;
        }

        public static string FindWidth(Document doc, Element element, double unitFactor)
        {
            string widthValue = GetDimensions(doc, element, unitFactor).First();
            return widthValue;
        }

        public static string FindWidth(Document doc, ElementId elementId, double unitFactor)
        {
            string widthValue = GetDimensions(doc, doc.GetElement(elementId), unitFactor).First();
            return widthValue;
        }

        /// <summary>
        /// Matches the first row whose group (index 1) and nominal current code (index 4) equal the
        /// element's, then splits that row's index 5 text on '-'. For example, '100-50' gives width
        /// '100' and height '50'. A matching row whose text does not split into exactly two parts
        /// ends the search with nothing, so the fallback below runs.
        /// </summary>
        private static List<string> GetDimensions(Document doc, Element element, double unitFactor)
        {
            List<string> values = new List<string>();

            string elementGroup = Commands.LineProps.GetParmeterValue<string>(doc, element, "G_ProductGroup");
            string elementCurrent = Commands.LineProps.GetParmeterValue<int>(doc, element, "EL_NominalCurrentCode").ToString();
            foreach (List<string> product in Commands.ProductStandarts.ProductValues)
            {
                string productGroup = product[1];
                string productCurrent = product[4];
                string productDemensions = product[5];
                if (elementGroup == productGroup && elementCurrent == productCurrent)
                {
                    string[] value = productDemensions.Split('-');
                    if (value.Length == 2)
                    {
                        values.Add(value[0]);
                        values.Add(value[1]);
                    }
                    break;
                }
            }

            if (values.Count == 0)
            {
                string widthName = widthParameterName;
                string heightName = heightParameterName;
                // A missing parameter yields null through ?. and the product stays null, so ??
                // turns it into 0. The format 'F0' rounds to whole numbers, so 12.6 becomes '13'.
                double widthValue = element.LookupParameter(widthName)?.AsDouble() * unitFactor ?? 0;
                double heightValue = element.LookupParameter(heightName)?.AsDouble() * unitFactor ?? 0;

                values.Add(widthValue.ToString("F0"));
                values.Add(heightValue.ToString("F0"));
            }
            return values;
        }
    }
}
