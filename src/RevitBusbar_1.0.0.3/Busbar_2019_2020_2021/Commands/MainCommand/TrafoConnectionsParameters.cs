/*
 * Holds the current transformer connection dimensions as process-wide static properties, filled
 * from text input by one of two setters that also record CurrentTrafoType.
 * SetStandardTrafoParameters fills the L1N to ThroatLength group and SetTR71TrafoParameters fills
 * the AB to DE group; neither clears the other group, whose values stay until ResetParameters
 * zeroes them. ShouldShowParameter and GetTrafoType decide, from substrings of a product name,
 * which fields and which type apply.
 */
using System;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Transformatör bağlantıları için parametre yönetim sınıfı
    /// </summary>
    public static class TrafoConnectionsParameters
    {
        // Standart Trafo Parametreleri
        public static double StartCustom { get; set; }
        public static double L1N { get; set; }
        public static double L2L1 { get; set; }
        public static double L3L2 { get; set; }
        public static double PEL3 { get; set; }
        public static double FinishCustom { get; set; }
        public static double LegLength { get; set; }
        public static double AxisLength { get; set; }
        public static double ThroatLength { get; set; } // TR61 için
                                                        // TR71 Özel Trafo Parametreleri
        public static double AB { get; set; }
        public static double BC { get; set; }
        public static double CD { get; set; }
        public static double DE { get; set; }


        /// <summary>
        /// Trafo tip enumu
        /// </summary>
        public enum TrafoTypes
        {
            /// <summary>
            /// GetTrafoType maps every product name without TR71 here, including empty ones.
            /// </summary>
            Standard,   // TR31, TR41, TR61
            TR71Special
        }

        /// <summary>
        /// Mevcut trafo tipi
        /// </summary>
        public static TrafoTypes CurrentTrafoType { get; set; }

       
      
        /// <summary>
        /// Ürün adı
        /// </summary>
        public static string ProductName { get; set; }

        // Standart trafo parametrelerini set eder
        public static void SetStandardTrafoParameters(
    string startCustom, string l1n, string l2l1, string l3l2, string pel3,
    string finishCustom, string legLength, string axisLength, string throatLength)
        {
            // Switches the type flag but leaves AB to DE at their previous values.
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

        // TR71 parametrelerini set etmek için farklı bir metod
        public static void SetTR71TrafoParameters(
            string startCustom, string ab, string bc, string cd, string de,
            string finishCustom, string legLength)
        {
            // L1N to PEL3, AxisLength and ThroatLength keep whatever the last standard call or
            // reset left.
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
        /// String değeri double'a çevirme yardımcı metodu
        /// </summary>
        private static double ConvertToDouble(string value)
        {
            // Null, empty or whitespace-only input counts as 0, as does any text TryParse rejects,
            // so a bad entry becomes a zero dimension without error.
            if (string.IsNullOrWhiteSpace(value))
                return 0;

            // TryParse uses the current culture, so "12.5" reads as 12.5 only where the dot is the
            // decimal separator.
            if (double.TryParse(value, out double result))
                return result;

            return 0;
        }

        /// <summary>
        /// Tüm parametreleri temizle
        /// </summary>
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

            // Also returns the type to Standard and blanks ProductName, which neither setter
            // assigns.
            CurrentTrafoType = TrafoTypes.Standard;
            ProductName = string.Empty;
        }

        /// <summary>
        /// Bir parametrenin belirli bir ürün için gösterilip gösterilmeyeceğini belirler
        /// </summary>
        public static bool ShouldShowParameter(string parameterName, string productName)
        {
            // No product name hides every field, even the common ones; parameterName must be
            // non-null because ToUpperInvariant is called on it.
            if (string.IsNullOrEmpty(productName))
                return false;

            // Ortak parametreler - bunlar her zaman gösterilir
            switch (parameterName.ToUpperInvariant())
            {
                // Parameter names compare case-insensitively, so "legLength" matches here.
                case "STARTCUSTOM":
                case "FINISHCUSTOM":
                case "LEGLENGTH":
                    return true;
            }

            // TR31, TR41, TR61, TR71 için özel parametreler
            switch (parameterName.ToUpperInvariant())
            {
                case "L1N":
                case "L2L1":
                case "L3L2":
                case "PEL3":
                    // Product matching is a case-sensitive substring test, so "TR61-800" shows
                    // these fields but "tr61" does not.
                    return productName.Contains("TR31") || productName.Contains("TR41") || productName.Contains("TR61");

                case "AXISLENGTH":
                case "THROATLENGTH":
                    // These two apply to TR61 alone, not to TR31 or TR41.
                    return productName.Contains("TR61");

                case "AB":
                case "BC":
                case "CD":
                case "DE":
                    // Example: "TR71-1" shows AB to DE plus the three common fields, but not the
                    // L1N group.
                    return productName.Contains("TR71");
            }

            // Any other parameter name is hidden.
            return false;
        }

        /// <summary>
        /// Bir ürünün trafo tipini belirler
        /// </summary>
        public static TrafoTypes GetTrafoType(string productName)
        {
            if (string.IsNullOrEmpty(productName))
                return TrafoTypes.Standard;

            // A name containing TR71 anywhere is the special type; everything else, TR31, TR41 and
            // TR61 included, is Standard.
            return productName.Contains("TR71") ? TrafoTypes.TR71Special : TrafoTypes.Standard;
        }
    }
}
