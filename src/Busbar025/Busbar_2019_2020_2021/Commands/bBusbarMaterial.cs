/*
 * Converts busbar material between three forms: a name string, a numeric code (as "0"/"1"/"2" or
 * 0/1/2) and the BusbarMaterialType enum. Names are matched exactly against a fixed list of
 * spellings, so "Aluminium", "Aluminum" and their lowercase forms mean aluminium, and "Copper",
 * "Cupper" and their lowercase forms mean copper. Any other casing, such as "ALUMINIUM", is not
 * recognized. In every method, code 1 pairs with Aluminium, 2 with Copper, and 0 or UnKnown stands
 * for no match.
 */
using System;

namespace Busbar_2019_2020_2021.Commands
{
    public static class BusbarMaterial
    {
        /// <summary>
        /// An unmatched non-empty name falls through to the final else and returns an empty string.
        /// A null or empty name reaches the outer else and returns null, so callers must handle two
        /// different no-match results.
        /// </summary>
        public static string MaterialNameToValueAsString(string name)
        {
            string value = string.Empty;
            if (!string.IsNullOrEmpty(name))
                if (name.Equals("Aluminium")) return "1";
                else if (name.Equals("aluminium")) return "1";
                else if (name.Equals("Aluminum")) return "1";
                else if (name.Equals("aluminum")) return "1";
                else if (name.Equals("Copper")) return "2";
                else if (name.Equals("copper")) return "2";
                else if (name.Equals("Cupper")) return "2";
                else if (name.Equals("cupper")) return "2";
                else return value;
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Same matching as the string version, but an unmatched name and a null or empty name both
        /// give 0. For example, "cupper" gives 2 and "Steel" gives 0.
        /// </summary>
        public static int MaterialNameToValueAsInt(string name)
        {
            int value = 0;
            if (!string.IsNullOrEmpty(name))
                if (name.Equals("Aluminium")) return 1;
                else if (name.Equals("aluminium")) return 1;
                else if (name.Equals("Aluminum")) return 1;
                else if (name.Equals("aluminum")) return 1;
                else if (name.Equals("Copper")) return 2;
                else if (name.Equals("copper")) return 2;
                else if (name.Equals("Cupper")) return 2;
                else if (name.Equals("cupper")) return 2;
                else return value;
            else
            {
                return value;
            }
        }
        /// <summary>
        /// Uses separate ifs rather than an else-if chain, so every comparison runs. The result
        /// still matches the other converters because the listed names are distinct. A null or
        /// empty name gives UnKnown.
        /// </summary>
        public static BusbarMaterialType MaterialNameValueToEnum(string name)
        {
            BusbarMaterialType value = BusbarMaterialType.UnKnown;
            if (!string.IsNullOrEmpty(name))
            {
                if (name.Equals("Aluminium")) value = BusbarMaterialType.Aluminium;
                if (name.Equals("aluminium")) value = BusbarMaterialType.Aluminium;
                if (name.Equals("Aluminum")) value = BusbarMaterialType.Aluminium;
                if (name.Equals("aluminum")) value = BusbarMaterialType.Aluminium;
                if (name.Equals("Copper")) value = BusbarMaterialType.Copper;
                if (name.Equals("copper")) value = BusbarMaterialType.Copper;
                if (name.Equals("Cupper")) value = BusbarMaterialType.Copper;
                if (name.Equals("cupper")) value = BusbarMaterialType.Copper;
                return value;
            }
            else return value;
        }
        /// <summary>
        /// Unlike the name converters there is no null check, so input must not be null. Any code
        /// other than "1" or "2" gives UnKnown; for example "3" maps to UnKnown, the same as "0".
        /// </summary>
        public static BusbarMaterialType StringToEnum(string input)
        {
            BusbarMaterialType busbarMaterialType = BusbarMaterialType.UnKnown;

            if (input.Equals("0")) busbarMaterialType = BusbarMaterialType.UnKnown;
            if (input.Equals("1")) busbarMaterialType = BusbarMaterialType.Aluminium;
            if (input.Equals("2")) busbarMaterialType = BusbarMaterialType.Copper;
            return busbarMaterialType;
        }
        /// <summary>
        /// Any enum value other than the three checked here leaves the initial empty string.
        /// </summary>
        public static string EnumToString(BusbarMaterialType busbarMaterial)
        {
            string b = string.Empty;
            if (busbarMaterial.Equals(BusbarMaterialType.UnKnown)) b = "0";
            if (busbarMaterial.Equals(BusbarMaterialType.Aluminium)) b = "1";
            if (busbarMaterial.Equals(BusbarMaterialType.Copper)) b = "2";
            return b;
        }
        /// <summary>
        /// Any enum value other than the three checked here returns the initial 0, the same as
        /// UnKnown.
        /// </summary>
        public static int EnumToInt(BusbarMaterialType busbarMaterial)
        {
            int b = 0;
            if (busbarMaterial.Equals(BusbarMaterialType.UnKnown)) b = 0;
            if (busbarMaterial.Equals(BusbarMaterialType.Aluminium)) b = 1;
            if (busbarMaterial.Equals(BusbarMaterialType.Copper)) b = 2;
            return b;
        }
    }
}
