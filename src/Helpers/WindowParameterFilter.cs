/*
 * Decides whether a window-size parameter should be exported for an element with a given number of
 * front and back windows. ShouldIncludeWindowParameter lets through any name outside the ten fixed
 * "custom" window names. Otherwise it resolves the name to a special-edition name and checks that
 * name against the list allowed for the window count. Front and back names use separate lists, and
 * back names also need a back count.
 */
using Busbar_2025.SapExport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.SapExport
{
    public class WindowParameterFilter
    {
        /// <summary>
        /// Case-insensitive set of recognised special-edition names; only key membership is tested,
        /// so a front name and its Back twin can share a number.
        /// </summary>
        private static readonly Dictionary<string, int> ParameterOrder = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            // Normal pencere parametreleri
            {"Special Edition PA", 1},
            {"Special Edition PB", 2},
            {"Special Edition PC", 3},
            {"Special Edition PD", 4},
            {"Special Edition PE", 5},

            // Back pencere parametreleri
            {"Special Edition PA Back", 1},
            {"Special Edition PB Back", 2},
            {"Special Edition PC Back", 3},
            {"Special Edition PD Back", 4},
            {"Special Edition PE Back", 5}
        };
        /// <summary>
        /// Cumulative lists: a count of n allows the first n names, so 3 allows PA, PB and PC but
        /// not PD. A count outside 1 to 5 has no entry, which makes IsParameterInRange return
        /// false.
        /// </summary>
        private static readonly Dictionary<int, List<string>> WindowToParameterMapping = new Dictionary<int, List<string>>
        {
            {1, new List<string> {"Special Edition PA"}},
            {2, new List<string> {"Special Edition PA", "Special Edition PB"}},
            {3, new List<string> {"Special Edition PA", "Special Edition PB", "Special Edition PC"}},
            {4, new List<string> {"Special Edition PA", "Special Edition PB", "Special Edition PC", "Special Edition PD"}},
            {5, new List<string> {"Special Edition PA", "Special Edition PB", "Special Edition PC", "Special Edition PD", "Special Edition PE"}}
        };

        private static readonly Dictionary<int, List<string>> WindowBackToParameterMapping = new Dictionary<int, List<string>>
        {
            {1, new List<string> {"Special Edition PA Back"}},
            {2, new List<string> {"Special Edition PA Back", "Special Edition PB Back"}},
            {3, new List<string> {"Special Edition PA Back", "Special Edition PB Back", "Special Edition PC Back"}},
            {4, new List<string> {"Special Edition PA Back", "Special Edition PB Back", "Special Edition PC Back", "Special Edition PD Back"}},
            {5, new List<string> {"Special Edition PA Back", "Special Edition PB Back", "Special Edition PC Back", "Special Edition PD Back", "Special Edition PE Back"}}
        };

        /// <summary>
        /// Returns true for names that are not window parameters or cannot be resolved, so
        /// unrelated parameters pass untouched. Example: a name resolving to "Special Edition PD"
        /// is dropped with windowCount 3 and kept with windowCount 4.
        /// </summary>
        public static bool ShouldIncludeWindowParameter(string parameterName, int windowCount, int? windowBackCount = null)
        {
            // Eğer pencere ile ilgili bir parametre değilse, filtreleme yapma
            if (!IsActualWindowParameter(parameterName))
            {
                return true;
            }

            // Pencere parametresi, uygun mu kontrol et
            string specialEditionParameter = GetSpecialEditionParameter(parameterName);

            // Null means neither the configured table nor ParameterOrder knows the name. The
            // front/back split that follows is an ordinal, case-sensitive check for "Back" in the
            // resolved name.
            if (string.IsNullOrEmpty(specialEditionParameter))
            {
                return true; // Parametre tanınmadı, normal parametre olarak kabul et
            }

            // Back pencere parametresi mi?
            bool isBackParameter = specialEditionParameter.Contains("Back");

            // Normal pencere kontrolü
            if (!isBackParameter && IsParameterInRange(specialEditionParameter, windowCount, false))
            {
                return true;
            }

            // Back pencere kontrolü
            if (isBackParameter && windowBackCount.HasValue && IsParameterInRange(specialEditionParameter, windowBackCount.Value, true))
            {
                return true;
            }

            // Reached for a front name beyond the front count, or for a back name whose back count
            // is null or out of range; a back name with no back count is always dropped.
            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match against the ten names; a null name matches none and so
        /// counts as not a window parameter.
        /// </summary>
        public static bool IsActualWindowParameter(string parameterName)
        {
            // Sadece gerçek pencere boyutlarını (PA, PB, PC, PD, PE) kontrol et
            return new[] { "PA custom", "PB custom", "PC custom", "PD custom", "PE custom",
                          "PA Back custom", "PB Back custom", "PC Back custom", "PD Back custom", "PE Back custom" }.Contains(parameterName);
        }

        /// <summary>
        /// Tries AppConfiguration.SpecialEditionParameters first, then accepts a name that is
        /// already a ParameterOrder key, and otherwise returns null.
        /// </summary>
        private static string GetSpecialEditionParameter(string parameterName)
        {
            if (string.IsNullOrEmpty(parameterName))
                return null;

            // Önce statik mapping'den kontrol et
            if (AppConfiguration.SpecialEditionParameters.ContainsKey(parameterName))
            {
                return AppConfiguration.SpecialEditionParameters[parameterName];
            }

            // Zaten SpecialEdition parametresi ise olduğu gibi döndür
            if (ParameterOrder.ContainsKey(parameterName))
            {
                return parameterName;
            }

            return null;
        }

        /// <summary>
        /// Picks the front or back mapping, looks up the count and searches that list
        /// case-insensitively; an unknown name or an unmapped count gives false.
        /// </summary>
        private static bool IsParameterInRange(string specialEditionParam, int windowCount, bool isBack)
        {
            if (!ParameterOrder.ContainsKey(specialEditionParam))
                return false;

            if (isBack)
            {
                if (!WindowBackToParameterMapping.ContainsKey(windowCount))
                    return false;

                return WindowBackToParameterMapping[windowCount].Any(p => string.Equals(p, specialEditionParam, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                if (!WindowToParameterMapping.ContainsKey(windowCount))
                    return false;

                return WindowToParameterMapping[windowCount].Any(p => string.Equals(p, specialEditionParam, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
