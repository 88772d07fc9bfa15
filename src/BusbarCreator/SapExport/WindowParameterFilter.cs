using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// Pencere sayısına göre parametre filtreleme
    /// </summary>
    public class WindowParameterFilter
    {
        // Special Edition parametrelerinin hiyerarşik sıralaması
        private static readonly Dictionary<string, int> ParameterOrder = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "Special Edition PA", 1 },
            { "Special Edition PB", 2 },
            { "Special Edition PC", 3 },
            { "Special Edition PD", 4 },
            { "Special Edition PE", 5 },
            { "Special Edition PA Back", 1 },
            { "Special Edition PB Back", 2 },
            { "Special Edition PC Back", 3 },
            { "Special Edition PD Back", 4 },
            { "Special Edition PE Back", 5 }
        };

        // Window sayısı -> Special Edition parametreleri mapping'i (Main)
        private static readonly Dictionary<int, List<string>> WindowToParameterMapping = new Dictionary<int, List<string>>
        {
            { 1, new List<string> { "Special Edition PA" } },
            { 2, new List<string> { "Special Edition PA", "Special Edition PB" } },
            { 3, new List<string> { "Special Edition PA", "Special Edition PB", "Special Edition PC" } },
            { 4, new List<string> { "Special Edition PA", "Special Edition PB", "Special Edition PC", "Special Edition PD" } },
            { 5, new List<string> { "Special Edition PA", "Special Edition PB", "Special Edition PC", "Special Edition PD", "Special Edition PE" } }
        };

        // Window sayısı -> Special Edition Back parametreleri mapping'i
        private static readonly Dictionary<int, List<string>> WindowBackToParameterMapping = new Dictionary<int, List<string>>
        {
            { 1, new List<string> { "Special Edition PA Back" } },
            { 2, new List<string> { "Special Edition PA Back", "Special Edition PB Back" } },
            { 3, new List<string> { "Special Edition PA Back", "Special Edition PB Back", "Special Edition PC Back" } },
            { 4, new List<string> { "Special Edition PA Back", "Special Edition PB Back", "Special Edition PC Back", "Special Edition PD Back" } },
            { 5, new List<string> { "Special Edition PA Back", "Special Edition PB Back", "Special Edition PC Back", "Special Edition PD Back", "Special Edition PE Back" } }
        };

        /// <summary>
        /// Parametrenin dahil edilip edilmeyeceğini belirler
        /// PA, PB, PC, PD, PA Back, PB Back, PC Back, PD Back, PE, PE Back parametrelerini window count ve window back count'a göre filtreler
        /// </summary>
        public static bool ShouldIncludeWindowParameter(string parameterName, int windowCount, int? windowBackCount = null)
        {
            // Sadece actual PA-PE parametrelerini filtrele
            if (!IsActualWindowParameter(parameterName))
            {
                // Any name outside the ten window parameters passes through unchanged.
                Debug.WriteLine($"WindowParameterFilter: {parameterName} window parametresi değil, dahil ediliyor");
                return true; // Window parametresi değilse dahil et
            }

            // Special Edition equivalent parametreyi al
            var specialEditionParam = GetSpecialEditionParameter(parameterName);
            // A window parameter with no Special Edition mapping is kept rather than dropped.
            if (string.IsNullOrEmpty(specialEditionParam))
                return true; // Mapping yoksa dahil et

            // The Back test below is a case-sensitive Contains on the mapped name. A back
            // parameter is judged only by windowBackCount, never by windowCount.
            Debug.WriteLine($"WindowParameterFilter: {parameterName} -> {specialEditionParam}, WindowCount: {windowCount}, WindowBackCount: {windowBackCount}");

            // Parametre adında "Back" geçiyorsa window back mapping'ini kullan
            bool isBackParameter = specialEditionParam.Contains("Back");

            // Window count'a göre mapping kontrol et
            if (!isBackParameter && IsParameterInRange(specialEditionParam, windowCount, false))
            {
                Debug.WriteLine($"WindowParameterFilter: {parameterName} DAHIL EDİLDİ (main window)");
                return true; // Pencere sayısına göre dahil et
            }
            else if (isBackParameter && windowBackCount.HasValue && IsParameterInRange(specialEditionParam, windowBackCount.Value, true))
            {
                // Back parameters are kept only when windowBackCount is given. A null count always
                // excludes them.
                Debug.WriteLine($"WindowParameterFilter: {parameterName} DAHIL EDİLDİ (back window)");
                return true; // Window back sayısına göre dahil et
            }

            // Counts outside 1 to 5 have no table entry. For example, a window count of 0 drops
            // every main window parameter, and a count of 2 keeps PA and PB but drops PC.
            Debug.WriteLine($"WindowParameterFilter: {parameterName} FİLTRELENDİ");
            return false; // Hiçbiri mapping'de değilse hariç tut
        }

        /// <summary>
        /// Parametrenin actual PA/PB/PC/PD/PA Back/PB Back/PC Back/PD Back/PE/PE Back parametresi olup olmadığını kontrol eder
        /// </summary>
        public static bool IsActualWindowParameter(string parameterName)
        {
            // This is an exact, case-sensitive match against these ten names.
            var actualParameters = new[] {
                "PA custom", "PB custom", "PC custom", "PD custom", "PE custom",
                "PA Back custom", "PB Back custom", "PC Back custom", "PD Back custom", "PE Back custom"
            };
            return actualParameters.Contains(parameterName);
        }

        /// <summary>
        /// Actual parameter adını Special Edition equivalent'a çevirir
        /// </summary>
        private static string GetSpecialEditionParameter(string parameterName)
        {
            // Null or empty gives null, which the caller treats as no mapping, so the parameter is
            // kept.
            if (string.IsNullOrEmpty(parameterName))
                return null;

            // First try direct mapping
            if (AppConfiguration.SpecialEditionParameters.ContainsKey(parameterName))
            {
                // AppConfiguration.SpecialEditionParameters is checked first, so its entries take
                // precedence over the names in ParameterOrder.
                return AppConfiguration.SpecialEditionParameters[parameterName];
            }

            // Then try case-insensitive exact match
            if (ParameterOrder.ContainsKey(parameterName))
            {
                // The name is returned as given, so its casing may differ from the ParameterOrder
                // key. Later comparisons therefore ignore case.
                return parameterName;
            }

            return null;
        }

        /// <summary>
        /// Special Edition parametrenin window count'a göre range'de olup olmadığını kontrol eder
        /// </summary>
        private static bool IsParameterInRange(string specialEditionParam, int windowCount, bool isBack)
        {
            // Only names in ParameterOrder can be in range. Their rank values are not read here.
            if (!ParameterOrder.ContainsKey(specialEditionParam))
                return false;

            // Main and back names live in separate tables, so a main name never matches a back
            // count and a back name never matches a main count.
            if (isBack)
            {
                if (!WindowBackToParameterMapping.ContainsKey(windowCount))
                    return false;

                // Case insensitive comparison for window back parameters
                return WindowBackToParameterMapping[windowCount].Any(p =>
                    string.Equals(p, specialEditionParam, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // For example, with a window count of 3 the list is PA, PB and PC, so Special
                // Edition PD returns false.
                if (!WindowToParameterMapping.ContainsKey(windowCount))
                    return false;

                // Case insensitive comparison for window parameters
                return WindowToParameterMapping[windowCount].Any(p =>
                    string.Equals(p, specialEditionParam, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
