/*
 * Holds transformer connection dimensions as static state that the whole process shares. Values
 * are parsed from text input and read back by other code. A caller fills one of two sets depending
 * on the product: the standard set (phase spacings plus leg, axis and throat lengths) or the TR71
 * set (AB to DE spacings plus leg length). GetTrafoType chooses between the sets from the product
 * name, and ShouldShowParameter decides which inputs belong to a product. Each setter writes only
 * its own set, so ResetParameters should come first when refilling.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    public static class TrafoConnectionsParameters
    {
        public enum TrafoTypes
        {
            Standard,
            TR71Special
        }

        /// <summary>
        /// These are static properties, so every caller sees one copy until ResetParameters or a
        /// setter overwrites it.
        /// </summary>
        public static double StartCustom { get; set; }
        public static double L1N { get; set; }
        public static double L2L1 { get; set; }
        public static double L3L2 { get; set; }
        public static double PEL3 { get; set; }
        public static double FinishCustom { get; set; }
        public static double LegLength { get; set; }
        public static double AxisLength { get; set; }
        public static double ThroatLength { get; set; }

        public static double AB { get; set; }
        public static double BC { get; set; }
        public static double CD { get; set; }
        public static double DE { get; set; }
        public static TrafoTypes CurrentTrafoType { get; set; }
        public static string ProductName { get; set; }
        /// <summary>
        /// Marks the type Standard and overwrites the nine standard values; AB to DE and
        /// ProductName keep whatever they held before.
        /// </summary>
        public static void SetStandardTrafoParameters(string startCustom, string l1n, string l2l1,
            string l3l2, string pel3, string finishCustom, string legLength, string axisLength, string throatLength)
        {
            CurrentTrafoType = TrafoTypes.Standard;

            StartCustom = ConvertToDouble(startCustom);
            L1N = ConvertToDouble(l1n);
            L2L1 = ConvertToDouble(l2l1);
            L3L2 = ConvertToDouble(l3l2);
            PEL3 = ConvertToDouble(pel3);
            FinishCustom = ConvertToDouble(finishCustom);
            LegLength = ConvertToDouble(legLength);
            AxisLength = ConvertToDouble(axisLength);
            ThroatLength = ConvertToDouble(throatLength);
        }
        /// <summary>
        /// Marks the type TR71Special and overwrites only the seven values of this set; AxisLength,
        /// ThroatLength and the phase spacings stay as they were.
        /// </summary>
        public static void SetTR71TrafoParameters(string startCustom, string ab, string bc, string cd,
            string de, string finishCustom, string legLength)
        {
            CurrentTrafoType = TrafoTypes.TR71Special;

            StartCustom = ConvertToDouble(startCustom);
            AB = ConvertToDouble(ab);
            BC = ConvertToDouble(bc);
            CD = ConvertToDouble(cd);
            DE = ConvertToDouble(de);
            FinishCustom = ConvertToDouble(finishCustom);
            LegLength = ConvertToDouble(legLength);
        }

        /// <summary>
        /// Null, blank or unparsable text becomes 0.0 instead of failing. Parsing follows the
        /// current culture: under a culture with a comma decimal separator, "12,5" gives 12.5.
        /// </summary>
        private static double ConvertToDouble(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return 0.0;

            if (double.TryParse(value, out double result))
                return result;

            return 0.0;
        }

        public static void ResetParameters()
        {           
            StartCustom = 0;
            L1N = 0;
            L2L1 = 0;
            L3L2 = 0;
            PEL3 = 0;
            FinishCustom = 0;
            LegLength = 0;
            AxisLength = 0;
            ThroatLength = 0;
            
            AB = 0;
            BC = 0;
            CD = 0;
            DE = 0;
            
            CurrentTrafoType = TrafoTypes.Standard;
            ProductName = string.Empty;
            
        }
        /// <summary>
        /// parameterName is compared case-insensitively and must not be null, while the product
        /// checks are case-sensitive substring matches. Example: for a name containing "TR61", L1N
        /// and AxisLength give true and AB gives false; for one containing only "TR71", just the
        /// three common names and AB to DE give true.
        /// </summary>
        public static bool ShouldShowParameter(string parameterName, string productName)
        {
            // ProductName null ise veya boşsa false dön
            if (string.IsNullOrEmpty(productName))
                return false;

            switch (parameterName.ToUpperInvariant())
            {
                case "STARTCUSTOM":
                case "FINISHCUSTOM":
                case "LEGLENGTH":
                    return true;

                case "L1N":
                case "L2L1":
                case "L3L2":
                case "PEL3":
                    return productName.Contains("TR31") ||
                           productName.Contains("TR41") ||
                           productName.Contains("TR61");

                case "THROATLENGTH":
                case "AXISLENGTH":
                    return productName.Contains("TR61");

                case "AB":
                case "BC":
                case "CD":
                case "DE":
                    return productName.Contains("TR71");

                default:
                    return false;
            }
        }
        /// <summary>
        /// Any name containing "TR71" maps to TR71Special; every other name, including null or
        /// empty, maps to Standard.
        /// </summary>
        public static TrafoTypes GetTrafoType(string productName)
        {
            // ProductName null ise veya boşsa Standard dön
            if (string.IsNullOrEmpty(productName))
                return TrafoTypes.Standard;

            // TR71 ürünü ve altındaki ürünler için kullanılan parametre setine sahip
            return productName.Contains("TR71") ? TrafoTypes.TR71Special : TrafoTypes.Standard;
        }
    }
}
