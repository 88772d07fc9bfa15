/*
 * Keeps the exact Revit parameter names that the busbar code reads and writes, in groups: plain
 * "custom" values, matching "Special Edition" names, module-specific names with their allowed
 * range in the text, segment, angle, plugin and output names. The getters choose which name to use
 * for a module code (TR31, TR41, TR61) and product group. An empty module code, or the group
 * "CCR", leads to a base or CCR-specific name. An unknown code falls back to the base name.
 * Lookups are by exact string, so spelling, case, spacing and range text must match the family
 * parameters.
 */
namespace Busbar_2025.EasyBusbarEntegration
{
    public static class ParameterNames
    {
        public const string Ref = "Ref";
        public const string ProductCode = "G_ProductCode";
        public const string Color = "Color";
        public const string LineName = "Line Name";
        public const string BusbarMaterial = "EL_BusbarMaterial";
        public const string IPRate = "EL_IPRate";
        public const string BarCount = "EL_BarCount";
        public const string NominalCurrent = "EL_NominalCurrent";
        public const string NominalCurrentCode = "EL_NominalCurrentCode";
        public const string Width = "D_Width";
        public const string Height = "D_Height";
        
        /// <summary>
        /// Each custom value name sits next to its special-edition counterpart, for example "A
        /// custom" and "Special edition A". The capital E in "Special Edition" differs between
        /// groups, and Revit lookups are case-sensitive.
        /// </summary>
        public const string ACustom = "A custom";
        public const string SpecialEditionA = "Special edition A";
        public const string HCustom = "H custom";
        public const string SpecialEditionH = "Special edition H";
        public const string AOCustom = "AO custom";
        public const string SpecialEditionAO = "Special edition AO";
        public const string ACCustom = "AC custom";
        public const string SpecialEditionAC = "Special edition AC";
        public const string RotationAngle = "D_RotationAngle";
        public const string Angle1Custom = "Angle 1_custom";
        public const string Angle2Custom = "Angle 2_custom";
        public const string PhaseOrder = "PhaseOrder";


        // Base parameter names for filtering (Special Edition only)
        private const string StartCustomBase = "Start Custom";
        /// <summary>
        /// The base names have no range suffix, so each one is a prefix of its module names. For
        /// example, "Start Custom (250mm-1500mm)" starts with "Start Custom", so one prefix test
        /// covers all modules.
        /// </summary>
        private const string L1NCustomBase = "L1-N Custom";
        private const string L2L1CustomBase = "L2-L1 Custom";
        private const string L3L2CustomBase = "L3-L2 Custom";
        private const string PEL3CustomBase = "PE-L3 Custom";
        private const string FinishCustomBase = "Finish Custom";
        private const string ThroatLengthCustomBase = "Throat Length Custom";
        private const string AxisDimensionCustomBase = "Axis Dimension Custom";

        // Special edition parameter names (CCR exclusive)
        public const string StartSpecialEdition = "Start Special Edition";
        public const string SpecialEditionL1N = "Special Edition L1-N";
        public const string SpecialEditionL2L1 = "Special Edition L2-L1";
        public const string SpecialEditionL3L2 = "Special Edition L3-L2";
        public const string SpecialEditionPEL3 = "Special Edition PE-L3";
        public const string FinishSpecialEdition = "Finish Special Edition";
        public const string SpecialEditionThroatLength = "Special Edition Throat Length";
        public const string SpecialEditionAxisDimension = "Special Edition Axis Dimension";

        // Module-specific parameter names
        // TR31 module parameters
        public const string StartCustomTR31 = "Start Custom (250mm-1500mm)";
        public const string L1NCustomTR31 = "L1-N Custom (165mm-1500mm)";
        public const string L2L1CustomTR31 = "L2-L1 Custom (165mm-1500mm)";
        public const string L3L2CustomTR31 = "L3-L2 Custom (165mm-1500mm)";
        public const string PEL3CustomTR31 = "PE-L3 Custom (165mm-1500mm)";
        public const string FinishCustomTR31 = "Finish Custom (110mm-1500mm)";

        // TR41 module parameters
        public const string StartCustomTR41 = "Start Custom (250mm-500mm)";
        /// <summary>
        /// Several TR41 and TR61 strings are identical, for example "L1-N Custom (290mm-950mm)". A
        /// parameter found by one of these names cannot tell which of the two modules it came from.
        /// </summary>
        public const string L1NCustomTR41 = "L1-N Custom (290mm-950mm)";
        public const string L2L1CustomTR41 = "L2-L1 Custom (670mm-950mm)";
        public const string L3L2CustomTR41 = "L3-L2 Custom (670mm-950mm)";
        public const string PEL3CustomTR41 = "PE-L3 Custom (100mm-950mm)";
        public const string FinishCustomTR41 = "Finish Custom (110mm-500mm)";
        public const string LegLengthCustomTR41 = "Leg Length Custom (200mm-240mm)";

        // TR61 module parameters (regular)
        public const string StartCustomTR61 = "Start Custom (110mm-500mm)";
        public const string L1NCustomTR61 = "L1-N Custom (290mm-950mm)";
        public const string L2L1CustomTR61 = "L2-L1 Custom (670mm-950mm)";
        public const string L3L2CustomTR61 = "L3-L2 Custom (670mm-950mm)";
        public const string PEL3CustomTR61 = "PE-L3 Custom (100mm-950mm)";
        public const string FinishCustomTR61 = "Finish Custom (110mm-500mm)";
        public const string ThroatLengthCustomTR61 = "Throat Length Custom (175mm-500mm)";
        public const string LegLengthCustomTR61 = "Leg Length Custom (200mm-240mm)";

        // TR61 module parameters for CCR products
        public const string ThroatLengthCustomTR61CCR = "Throat Length Custom (240mm-490mm)";
        public const string LegLengthCustomTR61CCR = "Leg Length Custom (200mm-350mm)";

        // Segment custom parameters (regular)
        public const string ABCustom = "A-B Custom";
        public const string BCCustom = "B-C Custom";
        public const string CDCustom = "C-D Custom";
        public const string DECustom = "D-E Custom";

        // Special Edition segment parameters
        public const string SpecialEditionAB = "Special Edition A-B";
        public const string SpecialEditionBC = "Special Edition B-C";
        public const string SpecialEditionCD = "Special Edition C-D";
        public const string SpecialEditionDE = "Special Edition D-E";

        // Angle25-30 specific parameters (regular)
        public const string FlangeHeight = "Flange Height Custom";
        public const string FlangeWidth = "Flange Width Custom";
        /// <summary>
        /// Same text as the value returned by GetLegLengthBase and by the leg-length getter's
        /// default case.
        /// </summary>
        public const string LegLength = "Leg Length Custom";
        public const string LegBetween = "Leg Between Custom";
        public const string Flag = "Flag";

        // Special Edition Angle25-30 parameters
        public const string SpecialEditionFlangeHeight = "Special Edition Flange Height";
        public const string SpecialEditionFlangeWidth = "Special Edition Flange Width";
        public const string SpecialEditionLegLength = "Special Edition Leg Length";
        public const string SpecialEditionLegBetweenLength = "Special Edition Leg Between Length";

        // Urun Secim module parameters (Angle45-60)
        public const string ATCustom = "AT Custom";
        public const string BTCustom = "BT Custom";
        public const string CTCustom = "CT Custom";

        // Special Edition Urun Secim parameters  
        public const string SpecialEditionAT = "Special Edition AT";
        public const string SpecialEditionBT = "Special Edition BT";
        public const string SpecialEditionCT = "Special Edition CT";

        // PA-PE segment parameters (Direct A, B, C, D, E measurements)
        public const string PACustom = "PA custom";
        public const string PBCustom = "PB custom";
        public const string PCCustom = "PC custom";
        public const string PDCustom = "PD custom";
        public const string PECustom = "PE custom";

        // Special Edition PA-PE segment parameters
        public const string SpecialEditionPA = "Special Edition PA";
        public const string SpecialEditionPB = "Special Edition PB";
        public const string SpecialEditionPC = "Special Edition PC";
        public const string SpecialEditionPD = "Special Edition PD";
        public const string SpecialEditionPE = "Special Edition PE";

        // Plugin parameters
        public const string PluginType = "Plugin_Type";  
        public const string PluginWindowCount = "Plugin_WindowCount";
        public const string Window1 = "1. window";
        public const string Window2 = "2. window";
        public const string Window3 = "3. window";
        public const string FireBarrierStart = "Fire Barrier Start (min.200)";
        public const string FireBarrier850 = "Fire Barrier 850";
        public const string FireBarrier850_1100 = "Fire Barrier (850-1100)";
        public const string FireBarrierSideCresent = "Fire Barrier Side Cresent";
        public const string B11Revit = "B11_revit";
        public const string B10Revit = "B10_revit";
        public const string ElectricCurrentDirection = "Electric current direction";
        public const string NeutralInside = "Neutral inside";
        public const string ElbowCurrentDirection = "Elbow current direction";
        public const string Comments = "Comments";
        public const string S = "S";
        public const string NominalCurrentCodeOutput = "NominalCurrentCode_Output";
        public const string NominalCurrentOutput = "NominalCurrent_Output";
        
        // Methods to get base parameter names for filtering
        public static string GetStartCustomBase() => StartCustomBase;
        public static string GetL1NCustomBase() => L1NCustomBase;
        public static string GetL2L1CustomBase() => L2L1CustomBase;
        public static string GetL3L2CustomBase() => L3L2CustomBase;
        public static string GetPEL3CustomBase() => PEL3CustomBase;
        public static string GetFinishCustomBase() => FinishCustomBase;
        public static string GetThroatLengthCustomBase() => ThroatLengthCustomBase;
        public static string GetAxisDimensionCustomBase() => AxisDimensionCustomBase;
        /// <summary>
        /// Returns the public LegLength constant, not a private base like the getters above.
        /// </summary>
        public static string GetLegLengthBase() => LegLength;

        // Module-specific parameter name getters
        public static string GetStartCustomParameter(string moduleCode, string productGroup = null)
        {
            // The empty-code and CCR checks come before the module switch. Both the module code
            // and "CCR" are compared exactly and case-sensitively, so "ccr" goes to the switch and
            // "tr31" falls to the default. For example, ("TR31", null) gives "Start Custom
            // (250mm-1500mm)" and ("TR31", "CCR") gives "Start Custom".
            if (string.IsNullOrEmpty(moduleCode) || productGroup == "CCR")
                return StartCustomBase; // Default for Special Edition compatibility
                
            switch (moduleCode)
            {
                case "TR31": return StartCustomTR31;
                case "TR41": return StartCustomTR41;
                case "TR61": return StartCustomTR61;
                default: return StartCustomBase; // Fallback
            }
        }

        public static string GetL1NCustomParameter(string moduleCode, string productGroup = null)
        {
            if (string.IsNullOrEmpty(moduleCode) || productGroup == "CCR")
                return L1NCustomBase;
                
            switch (moduleCode)
            {
                case "TR31": return L1NCustomTR31;
                case "TR41": return L1NCustomTR41;
                // This branch returns a string literal rather than L1NCustomTR61. Editing that
                // constant alone does not change this result, and the same holds for the TR61
                // branches of the L2-L1, L3-L2, PE-L3 and Finish getters.
                case "TR61": return "L1-N Custom (290mm-950mm)";
                default: return L1NCustomBase;
            }
        }

        public static string GetL2L1CustomParameter(string moduleCode, string productGroup = null)
        {
            if (string.IsNullOrEmpty(moduleCode) || productGroup == "CCR")
                return L2L1CustomBase;
                
            switch (moduleCode)
            {
                case "TR31": return L2L1CustomTR31;
                case "TR41": return L2L1CustomTR41;
                case "TR61": return "L2-L1 Custom (670mm-950mm)";
                default: return L2L1CustomBase;
            }
        }

        public static string GetL3L2CustomParameter(string moduleCode, string productGroup = null)
        {
            if (string.IsNullOrEmpty(moduleCode) || productGroup == "CCR")
                return L3L2CustomBase;
                
            switch (moduleCode)
            {
                case "TR31": return L3L2CustomTR31;
                case "TR41": return L3L2CustomTR41;
                case "TR61": return "L3-L2 Custom (670mm-950mm)";
                default: return L3L2CustomBase;
            }
        }

        public static string GetPEL3CustomParameter(string moduleCode, string productGroup = null)
        {
            if (string.IsNullOrEmpty(moduleCode) || productGroup == "CCR")
                return PEL3CustomBase;
                
            switch (moduleCode)
            {
                case "TR31": return PEL3CustomTR31;
                case "TR41": return PEL3CustomTR41;
                case "TR61": return "PE-L3 Custom (100mm-950mm)";
                default: return PEL3CustomBase;
            }
        }

        public static string GetFinishCustomParameter(string moduleCode, string productGroup = null)
        {
            if (string.IsNullOrEmpty(moduleCode) || productGroup == "CCR")
                return FinishCustomBase;
                
            switch (moduleCode)
            {
                case "TR31": return FinishCustomTR31;
                case "TR41": return FinishCustomTR41;
                case "TR61": return "Finish Custom (110mm-500mm)";
                default: return FinishCustomBase;
            }
        }

        public static string GetLegLengthParameter(string moduleCode, string productGroup = null)
        {
            // Unlike the other getters, an empty code or CCR gives the CCR range name "Leg Length
            // Custom (200mm-350mm)", not a plain base. TR31 has no case here and gets "Leg Length
            // Custom".
            if (string.IsNullOrEmpty(moduleCode) || productGroup == "CCR")
                return LegLengthCustomTR61CCR; // CCR TR61 Leg Length: 200mm-350mm
                
            switch (moduleCode)
            {
                case "TR41": return LegLengthCustomTR41; // TR41 Leg Length: 200mm-240mm
                case "TR61": return LegLengthCustomTR61; // Regular TR61 Leg Length: 200mm-240mm
                default: return LegLength;
            }
        }

        public static string GetThroatLengthParameter(string moduleCode, string productGroup = null)
        {
            if (string.IsNullOrEmpty(moduleCode) || productGroup == "CCR")
                return ThroatLengthCustomTR61CCR; // CCR TR61 Throat Length: 240mm-490mm
            
            // Only TR61 outside CCR gets its range name. For example, TR31 or TR41 gives "Throat
            // Length Custom".
            return moduleCode == "TR61" ? ThroatLengthCustomTR61 : ThroatLengthCustomBase;
        }

        /// <summary>
        /// The module code is not read, so every caller gets "Axis Dimension Custom".
        /// </summary>
        public static string GetAxisDimensionParameter(string moduleCode)
        {
            // Axis Dimension is common across modules
            return AxisDimensionCustomBase;
        }

    }
}
