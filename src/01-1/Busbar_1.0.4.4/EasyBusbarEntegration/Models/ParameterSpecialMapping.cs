using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration
{
    /// <summary>
    /// Translates SAP parameter names to the Revit yes/no parameters that gate their export. Keys
    /// are matched case-sensitively, so "uzunluk" is not found.
    /// </summary>
    public static class ParameterSpecialMapping
    {
        // Special Edition parameter mapping from SAP to Revit special edition parameters
        private static readonly Dictionary<string, string> SpecialEditionMapping = new Dictionary<string, string>
        {
            // Basic dimensions
            { "UZUNLUK", "Special edition A" },
            { "AY", "Special edition AC" },
            { "YUVARLAK", "Special edition AO" },
            { "OFFSET", "Special edition H" },
            { "ACI", "Special Edition Angle" },

                // Special Edition Start/Finish parameters
            { "BASLANGIC", "Start Special Edition" },
            { "L1_N", "Special edition L1-N" },
            { "L2_L1", "Special edition L2-L1" },
            { "L3_L2", "Special edition L3-L2" },
            { "PE_L3", "Special edition PE-L3" },
            { "BITIS", "Finish Special Edition" },

            // Throat and Axis dimensions (CCR Special Edition)
            { "BOGAZ_BOYU", "Special Edition Throat Length" },
            { "EKSEN_OLCUSU", "Special Edition Axis Dimension" },

            // Segment dimensions
            { "A_B", "Special edition A-B" },
            { "B_C", "Special edition B-C" },
            { "C_D", "Special edition C-D" },
            { "D_E", "Special edition D-E" },

            // Angle25-30 specific parameters
            { "FLANS_BOYU", "Special Edition Flange Height" },
            { "FLANS_ENI", "Special Edition Flange Width" },
            { "BACAK_BOYU", "Special Edition Leg Length" },
        { "BACAK_ARASI", "Special Edition Leg Between Length" },
        
        // Urun Secim modules
        { "BAYRAK_OLCUSU", "Special edition AC" }, // Urun Secim also uses Special edition AC
        { "A_OLCUSU", "Special Edition AT" },      // Urun Secim A_OLCUSU -> AT parameter (special edition)
        { "B_OLCUSU", "Special Edition BT" },      // Urun Secim B_OLCUSU -> BT parameter (special edition)
        { "C_OLCUSU", "Special Edition CT" }       // Urun Secim C_OLCUSU -> CT parameter (special edition)
    };
        
        /// <summary>
        /// Get the Special Edition parameter name for a SAP parameter
        /// </summary>
        public static string GetSpecialEditionParameter(string sapParameterName)
        {
            // A null name makes TryGetValue throw ArgumentNullException, so callers must pass a
            // non-null name.
            if (SpecialEditionMapping.TryGetValue(sapParameterName, out string specialParam))
            {
                return specialParam;
            }
            return null;
        }
        
        /// <summary>
        /// Check if an element should be exported based on Special Edition flag
        /// </summary>
        public static bool ShouldExportParameter(Element element, string sapParameterName)
        {
            // AY and BAYRAK_OLCUSU both map to "Special edition AC", so one flag on the element
            // controls both.
            string specialParam = GetSpecialEditionParameter(sapParameterName);
            
            // If it's not a Special Edition parameter, always export
            if (string.IsNullOrEmpty(specialParam))
            {
                // Names with no mapping are exported whatever the element holds.
                return true;
            }
            
            // Check if the element has the Special Edition parameter and if it's enabled
            var param = element.LookupParameter(specialParam);
            // A mapped name is exported only when the flag exists, has a value and reads exactly
            // 1. A missing or unset parameter suppresses export.
            return param != null && param.HasValue && param.AsInteger() == 1;
        }
    }
}
