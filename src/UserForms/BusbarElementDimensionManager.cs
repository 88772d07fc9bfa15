/*
 * Resolves a busbar element's width and height as strings by matching its product group and
 * nominal current code against rows of ProductStandarts.ProductValues, and falls back to the
 * element's own dimension parameters when no usable row is found. Each Find method calls
 * GetDimensions and takes the first entry as width and the last as height, so that list must keep
 * width before height. GetDimensions always returns exactly two entries, from either the table or
 * the fallback.
 */
using Autodesk.Revit.DB;
using Busbar_2025.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.UserForms
{
    public static class BusbarElementDimensionManager
    {
        /// <summary>
        /// Read only on the fallback path, when no matching table row yields two dimensions.
        /// </summary>
        static string widthParameterName = "D_Width";
        static string heightParameterName= "D_Height";

        #region Perfoms -Finding Busbar dimensions By Group And Current- Operations

        /// <summary>
        /// Height is the last of the two entries GetDimensions returns.
        /// </summary>
        public static string FindHeight(Document doc, Element element, double unitFactor)
        {
            string height = GetDimensions(doc, element, unitFactor).Last();
            return height;
        }

        public static string FindHeight(Document doc, ElementId elementId, double unitFactor)
        {
            string height = GetDimensions(doc, doc.GetElement(elementId), unitFactor).Last();
            return height;
        }

        public static string FindWidth(Document doc, Element element, double unitFactor)
        {
            string width = GetDimensions(doc, element, unitFactor).First();
            return width;
        }

        public static string FindWidth(Document doc, ElementId elementId, double unitFactor)
        {
            string width = GetDimensions(doc, doc.GetElement(elementId), unitFactor).First();
            return width;
        }

        //Its Important For Height And Width Calculation
        private static List<string> GetDimensions(Document doc, Element element, double unitFactor)
        {
            List<string> dimensions = new List<string>();

            string productGroup = LineProps.GetParmeterValue<string>(doc, element, "G_ProductGroup");
            string currentCode = LineProps.GetParmeterValue<int>(doc, element, "EL_NominalCurrentCode").ToString();

            // The first row whose column 1 equals the product group and whose column 4 equals the
            // current code decides the result, and the search stops there.
            foreach (var dynamicArray in ProductStandarts.ProductValues) //Import Excel Values
            {
                string dynamicProduct = dynamicArray[1];
                string dynamicCurrentCode = dynamicArray[4];
                string dynamicDimensions = dynamicArray[5];

                if (productGroup == dynamicProduct && currentCode == dynamicCurrentCode)
                {
                    // A value such as "100-50" gives width "100" and height "50"; a value that
                    // doesn't split into exactly two parts ends the search with no entries, so the
                    // parameter fallback runs instead of any later row.
                    string[] splitDimensions = dynamicDimensions.Split('-');

                    if (splitDimensions.Length != 2)
                        break;

                    dimensions.Add(splitDimensions[0]);
                    dimensions.Add(splitDimensions[1]);
                    break;
                }
            }

            if (dimensions.Count == 0)
            {
                string parameterWidthName = widthParameterName;
                string parameterHeightName = heightParameterName;


                // A missing parameter makes the expression null, so 0 is used; otherwise, for
                // example, 1.234 with unitFactor 100 gives 123.4, which "F0" formats as "123".
                double widthValue = element.LookupParameter(parameterWidthName)?.AsDouble() * unitFactor ?? 0;
                double heightValue = element.LookupParameter(parameterHeightName)?.AsDouble() * unitFactor ?? 0;
                dimensions.Add(widthValue.ToString("F0"));
                dimensions.Add(heightValue.ToString("F0"));
            }

            return dimensions;
        }

        #endregion
    }
}
