/*
 * Maps CPQ parameter names to Revit special edition parameter names and uses the map to decide
 * whether a parameter is exported. Unmapped names are always exported; mapped names are exported
 * only when the element's special edition flag is set. AY and BAYRAK_OLCUSU share the target
 * Special edition AC, so both follow the same flag.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Busbar_2025.EasyBusbarEntegration
{
    /// <summary>
    /// CPQ parameter isimlerini Revit Special Edition parameter isimlerine map eder
    /// </summary>
    public static class ParameterSpecialMapping
    {
        // CPQ Name -> Revit Special Edition Parameter Name
        private static readonly Dictionary<string, string> SpecialEditionMapping = new Dictionary<string, string>
        {
            #region Ground Elements - CPQ Name to Revit Parameter Mapping
            
            // Header parametreleri
            { "UZUNLUK", "Special edition A" },
            { "AY", "Special edition AC" },
            { "YUVARLAK", "Special edition AO" },
            { "OFFSET", "Special edition H" },
            { "ACI", "Special Edition Angle" },
            { "BASLANGIC", "Start Special Edition" },
            { "L1_N", "Special edition L1-N" },
            { "L2_L1", "Special edition L2-L1" },
            { "L3_L2", "Special edition L3-L2" },
            { "PE_L3", "Special edition PE-L3" },
            { "BITIS", "Finish Special Edition" },
            { "BOGAZ_BOYU", "Special Edition Throat Length" },
            { "EKSEN_OLCUSU", "Special Edition Axis Dimension" },
            
            // Trapeze parametreleri
            { "A_B", "Special edition A-B" },
            { "B_C", "Special edition B-C" },
            { "C_D", "Special edition C-D" },
            { "D_E", "Special edition D-E" },
            { "FLANS_BOYU", "Special Edition Flange Height" },
            { "FLANS_ENI", "Special Edition Flange Width" },
            { "BACAK_BOYU", "Special Edition Leg Length" },
            { "BACAK_ARASI", "Special Edition Leg Between Length" },
            
            // Stream Water parametreleri
            { "BAYRAK_OLCUSU", "Special edition AC" },
            { "A_OLCUSU", "Special Edition AT" },
            { "B_OLCUSU", "Special Edition BT" },
            { "C_OLCUSU", "Special Edition CT" }
            
            #endregion
        };
        
        /// <summary>
        /// CPQ parametre adını special edition parameter adına çevirir
        /// </summary>
        public static string GetSpecialEditionParameter(string sapParameterName)
        {
            // The lookup is case-sensitive with the default string comparer, and a null name makes
            // Dictionary throw ArgumentNullException.
            if (SpecialEditionMapping.TryGetValue(sapParameterName, out string specialEditionParam))
            {
                return specialEditionParam;
            }
            return null; // Mapping yoksa null dön
        }
        
        /// <summary>
        /// Element'te special edition parameter'ı kontrol eder
        /// </summary>
        public static bool ShouldExportParameter(Element element, string sapParameterName)
        {
            string specialParam = GetSpecialEditionParameter(sapParameterName);
            
            if (string.IsNullOrEmpty(specialParam))
                return true; // Mapping yoksa normal export et
            
            Parameter param = element.LookupParameter(specialParam);
            
            // Export is allowed only when the parameter exists, has a value and its integer is
            // exactly 1. For example, UZUNLUK needs Special edition A equal to 1; a missing or
            // unset parameter, or a value of 0, gives false.
            return param != null && param.HasValue && param.AsInteger() == 1;
        }
    }
}
