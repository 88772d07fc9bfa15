/*
 * Converts a busbar material between three forms: a material name, the code 1 or 2 as text or as
 * an integer, and the BusbarMaterialType enum. Names are matched by exact, case-sensitive
 * comparison against a fixed set of spellings. "Aluminium", "aluminium", "Aluminum" and "aluminum"
 * give aluminium (1). "Copper", "copper", "Cupper" and "cupper" give copper (2). The code-based
 * methods map "0" or 0 to UnKnown and back, so StringToEnum and EnumToString round-trip all three
 * enum values.
 */
using System;
using System.Linq;

namespace Busbar_2025.Commands
{
    /// <summary>
    /// Processes value from ProjectParameter (EL_BusbarMaterial)
    /// The string input value corresponds to the enum value of the material type
    /// </summary>
    public static class BusbarMaterial
    {
        /// <summary>
        /// Determinate the value of the aluminum and copper
        /// </summary>
        /// <param name="name">Material value "Aluminum" | "Copper"</param>
        /// <returns>"1","2", empty or null</returns>
        public static string MaterialNameToValueAsString(string name)
        {
            // Returned for a non-empty name that matches none of the accepted spellings, so a
            // caller can tell an unrecognised name (empty) from missing input (null).
            string result = string.Empty;

            if(!String.IsNullOrEmpty(name))
            {
                // string.Equals(string) compares ordinally, so "ALUMINIUM" or "Copper " with a
                // trailing space matches nothing and ends in the empty result.
                if (name.Equals("Aluminium"))
                {
                    return "1";
                }
                if (name.Equals("aluminium"))
                {
                    return "1";
                }
                if (name.Equals("Aluminum"))
                {
                    return "1";
                }
                if (name.Equals("aluminum"))
                {
                    return "1";
                }
                else if (name.Equals("Copper"))
                {
                    return "2";
                }
                else if (name.Equals("copper"))
                {
                    return "2";
                }
                else if (name.Equals("Cupper"))
                {
                    return "2";
                }
                else if (name.Equals("cupper"))
                {
                    return "2";
                }
                else
                {
                    return result;
                }
            }
            else
            {
                // Null or empty input gives null here, whereas the integer and enum versions
                // return 0 and UnKnown for the same input.
                return null;
            }
        }

        /// <summary>
        /// Determinate the value of the aluminum and copper
        /// </summary>
        /// <param name="name">Material value "Aluminum" | "Copper"</param>
        /// <returns>0,1,2</returns>
        public static int MaterialNameToValueAsInt(string name)
        {
            // 0 serves both null or empty input and an unrecognised name; for example "Steel"
            // returns 0, just like null does.
            int result = 0;

            if (!String.IsNullOrEmpty(name))
            {
                if (name.Equals("Aluminium"))
                {
                    return 1;
                }
                if (name.Equals("aluminium"))
                {
                    return 1;
                }
                if (name.Equals("Aluminum"))
                {
                    return 1;
                }
                if (name.Equals("aluminum"))
                {
                    return 1;
                }
                else if (name.Equals("Copper"))
                {
                    return 2;
                }
                else if (name.Equals("copper"))
                {
                    return 2;
                }
                else if (name.Equals("Cupper"))
                {
                    return 2;
                }
                else if (name.Equals("cupper"))
                {
                    return 2;
                }
                else
                {
                    return result;
                }
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Determinate the value of the aluminum and copper
        /// </summary>
        /// <param name="name">Material value "Aluminum" | "Copper"</param>
        /// <returns>UnKnown,Aluminium,Copper</returns>
        public static BusbarMaterialType MaterialNameValueToEnum(string name)
        {
            // These checks assign instead of returning, so control always reaches the single
            // return below. At most one spelling can match, so the order of the checks does not
            // change the result; for "Aluminium" the later checks all fail and leave Aluminium in
            // place.
            BusbarMaterialType result = BusbarMaterialType.UnKnown;

            if (!String.IsNullOrEmpty(name))
            {
                if (name.Equals("Aluminium"))
                {
                    result = BusbarMaterialType.Aluminium;
                }
                if (name.Equals("aluminium"))
                {
                    result = BusbarMaterialType.Aluminium;
                }
                if (name.Equals("Aluminum"))
                {
                    result = BusbarMaterialType.Aluminium;
                }
                if (name.Equals("aluminum"))
                {
                    result = BusbarMaterialType.Aluminium;
                }
                else if (name.Equals("Copper"))
                {
                    result = BusbarMaterialType.Copper;
                }
                else if (name.Equals("copper"))
                {
                    result = BusbarMaterialType.Copper;
                }
                else if (name.Equals("Cupper"))
                {
                    result = BusbarMaterialType.Copper;
                }
                else if (name.Equals("cupper"))
                {
                    result = BusbarMaterialType.Copper;
                }

                return result;
            }
            else
            {
                return result;
            }
        }

        public static BusbarMaterialType StringToEnum(string input)
        {
            BusbarMaterialType busbarMaterialType = BusbarMaterialType.UnKnown;
            // Guards the Equals calls below against null. An empty string or any text other than
            // "0", "1" or "2" also ends as UnKnown; for example " 1" with a leading space gives
            // UnKnown.
            if (input == null) { return busbarMaterialType; }

            if (input.Equals("0"))
            {
                busbarMaterialType = BusbarMaterialType.UnKnown;
            }
            if (input.Equals("1"))
            {
                busbarMaterialType = BusbarMaterialType.Aluminium;
            }
            if (input.Equals("2"))
            {
                busbarMaterialType = BusbarMaterialType.Copper;
            }

            return busbarMaterialType;
        }

        public static string EnumToString(BusbarMaterialType busbarMaterial)
        {
            // Stays empty for any enum value other than the three checked below.
            var result = String.Empty;

            if (busbarMaterial.Equals(BusbarMaterialType.UnKnown))
            {
                result = "0";
            }
            if (busbarMaterial.Equals(BusbarMaterialType.Aluminium))
            {
                result = "1";
            }
            if (busbarMaterial.Equals(BusbarMaterialType.Copper))
            {
                result = "2";
            }

            return result;
        }

        public static int EnumToInt(BusbarMaterialType busbarMaterial)
        {
            // Stays 0 for values other than the three checked, which is the same result UnKnown
            // produces.
            var result = 0;

            if (busbarMaterial.Equals(BusbarMaterialType.UnKnown))
            {
                result = 0;
            }
            if (busbarMaterial.Equals(BusbarMaterialType.Aluminium))
            {
                result = 1;
            }
            if (busbarMaterial.Equals(BusbarMaterialType.Copper))
            {
                result = 2;
            }

            return result;
        }
    }
}
