/*
 * Maps SAP-side module codes and field names to Revit family and parameter names, and writes
 * imported values onto Revit elements with per-parameter special rules. The constructor first
 * fills two lookup dictionaries, expanding each "(a|b)" alternation pattern into every literal
 * key, and then registers a list of rule actions keyed by Revit parameter name. A caller resolves
 * names through GetRevitName or GetSapName, then offers each value to ApplyRules, which runs the
 * matching action or returns false when none exists. Every action ends in SetParameterValue, which
 * converts the value to the parameter's storage type, scales it by unitFactor and regenerates the
 * document. Because these methods call Parameter.Set and Document.Regenerate, Revit requires them
 * to run inside an open transaction.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Document = Autodesk.Revit.DB.Document;
using Parameter = Autodesk.Revit.DB.Parameter;
using Color = Autodesk.Revit.DB.Color;
using System.Drawing;
using Autodesk.Revit.UI;
using Busbar_2025.EasyBusbarEntegration.Exceptions;

namespace Busbar_2025.EasyBusbarEntegration
{
    // SAP ve Revit parametre adları arasındaki eşleme ve özel atama kuralları
    public class ParameterMapping
    {
        /// <summary>
        /// Holds each expanded SAP key and its Revit name, for example "KX-Al-STD" mapped to the
        /// feeder family name. The same dictionary also holds plain field-name pairs such as
        /// "BUSBAR_GENISLIK" to "D_Width". A later AddMapping call with the same key overwrites the
        /// earlier entry.
        /// </summary>
        private Dictionary<string, string> sapToRevitMapping;
        /// <summary>
        /// Holds the reverse lookup. Many SAP keys share one Revit name, so each Revit name keeps
        /// only the key written last. For example, the reduction family name ends up paired with
        /// "KX-Cu-R70".
        /// </summary>
        private Dictionary<string, string> revitToSapMapping;
        /// <summary>
        /// Lists the rule actions that ApplyRules searches by exact Revit parameter name. It is
        /// built once in InitializeParameterConfigs.
        /// </summary>
        private List<ParameterConfig> parameterConfigs;
        /// <summary>
        /// Each module-code list is tested with List.Contains, which is an exact, case-sensitive
        /// match against rootItem.MODUL_KODU. For example, "u" matches nothing here.
        /// </summary>
        private readonly List<string> HeightWidthSwapModules = new List<string>() { "U", "D", "KDR", "KUR", "KUL", "KDL", "UV", "DV" };  // Yüksekliği genişliğe çevrilecek elemanlar listesi
        private readonly List<string> WidthHeightSwapModules = new List<string>() { "L", "R", "KRD", "KRU", "KLU", "KLD", "LH", "RH" }; // Genişliği yüksekliğe çevrilecek elemanlar listesi
        private readonly List<string> TModulesTypes = new List<string>() { "TO", "TYR", "TYL" }; // TModuleProcess'e girebilecek elemanlar listesi
        private readonly List<string> ElbowModulesTypes = new List<string>() { "L", "R", "U", "D" };

        // Panel bağlantı elemanları listeleri
        private readonly List<string> PanelConPModulesTypes = new List<string>() { "P10", "P11" }; // Panel bağlantı tipi P10 ve P11
        /// <summary>
        /// PL and PR codes are handled together in KXPL30PL31PR30PR31Process, which sets both
        /// direction and neutral flags.
        /// </summary>
        private readonly List<string> PanelConPLPRModulesTypes = new List<string>() { "PR30", "PL30", "PL31", "PR31" }; // Panel bağlantı tipi PR30, PL30, PL31 ve PR31
        /// <summary>
        /// These four codes reach KXPUPD2021Process, which sets both direction and neutral flags.
        /// </summary>
        private readonly List<string> PanelConPUPDModulesTypes = new List<string>() { "PD20", "PU20", "PD21", "PU21" }; // Panel bağlantı tipi PD20, PU20, PD21 ve PU21
        /// <summary>
        /// These codes reach KXP40P41Process. P41 is also listed among the phase-order transformer
        /// codes, so it can additionally be handled by the PhaseOrder rule.
        /// </summary>
        private readonly List<string> PanelConP40P41 = new List<string>() { "P40","P41" }; //Panel bağlantı tipi P40 ve P41

        // Trafo transfer elemanları listeleri
        private readonly List<string> TrafoTUTDModulesTypes = new List<string>() { "TU21", "TD21" }; // Trafo transfer tipi TU21 ve TD21
        /// <summary>
        /// These codes reach KXTRTLPTRTProcess, which only sets "Electric current direction".
        /// </summary>
        private readonly List<string> TrafoTRTLModulesTypes = new List<string>() { "TR51", "TL51" }; // Trafo transfer tipi TR51 ve TL51

        // StraightXProcess'e girebilecek elemanlar listesi
        private readonly List<string> StraightXTypes = new List<string>() { "X" }; // X modülleri

        // EndCloserProcess'e girebilecek elemanlar listesi
        private readonly List<string> EndCloserTypes = new List<string>() { "S10" }; // End closer modülleri

        // PhaseOrderControl'e girebilecek trafo elemanlar listesi
        private readonly List<string> IsPhaseOrderTrafoModuleNames = new List<string>() { "TR31", "TR41", "TR61", "TR71", "P41" };
        /// <summary>
        /// Filled in InitializeMappings with the two-digit reduction codes "R02" through "R70". It
        /// is not readonly because it is populated after construction starts. A plain "R" is not in
        /// it, so an "R" module goes to the elbow handling instead.
        /// </summary>
        private List<string> RModules = new List<string>();

        /// <summary>
        /// Builds the mappings before the rule list. The rule lambdas only read the lists and
        /// dictionaries when ApplyRules later invokes them.
        /// </summary>
        public ParameterMapping()
        {
            InitializeMappings();
            InitializeParameterConfigs();
        }

        /// <summary>
        /// Registers every SAP-to-Revit pair through AddMapping. Pattern keys become literal keys
        /// by expanding their parenthesised alternatives, and plain field names are stored as they
        /// are.
        /// </summary>
        private void InitializeMappings()
        {
            // Regex özel karakterlerini escape etmek için yardımcı metod
            string escapedAlII = EscapeRegexSpecialChars("Al-II");
            // Regex.Escape leaves "Al-II" and "Cu-II" unchanged, because a hyphen and letters are
            // not among the characters it escapes. The keys built from them therefore contain the
            // plain text.
            string escapedCuII = EscapeRegexSpecialChars("Cu-II");

            sapToRevitMapping = new Dictionary<string, string>();
            revitToSapMapping = new Dictionary<string, string>();

            // Expands to four keys: "KX-Al-STD", "KX-Cu-STD", "KX-Al-X" and "KX-Cu-X". All four
            // point to the same feeder family.
            AddMapping(@"KX-(Al|Cu)-(STD|X)", "1 631_VELVEREN_KX_STD_X_Feeder");
            AddMapping(@"KX-(Al|Cu)-(L|R|U|D)", "2 631_VELVEREN_KX_RLUD_Elbow");
            AddMapping(@"KX-(Al|Cu)-(TO|TYL|TYR)", "3 631_VELVEREN_KX_TYR_TYL_TO_Feeder T");
            AddMapping(@"KX-(Al|Cu)-(KLD|KRU|KUL|KDR)", @"631_VELVEREN_KX_KLD_KRU_KUL_KDR_Combined Offset");
            AddMapping(@"KX-(Al|Cu)-(KUR|KLU|KRD|KDL)", @"631_VELVEREN_KX_KUR_KLU_KRD_KDL_Combined Offset");
            AddMapping(@"KX-(Al|Cu)-(UV|DV|LH|RH)", @"631_VELVEREN_KX_UV-DV_RH-LH_Vertical_Horizontal_Offset");

            // R2-R70 aralığı için
            for (int i = 2; i <= 70; i++)
            {
                // The "00" format pads to two digits, so i = 2 gives "R02" and i = 70 gives "R70".
                // Each registration therefore yields keys such as "KX-Al-R02" and "KX-Cu-R02".
                string revitModuleCode = $"R{i:00}";
                AddMapping($@"KX-(Al|Cu)-{revitModuleCode}", @"631_VELVEREN_KX_RD_Reduction");
                RModules.Add(revitModuleCode);
            }

            // This is a distinct key from the plain feeder key, because GetRevitName appends
            // "-Fire" when the element carries fire-barrier data.
            AddMapping(@"KX-(Al|Cu)-(STD|X)-Fire", @"631_VELVEREN_KX_Fire Barrier");
            AddMapping(@"KX-(Al|Cu)-FDM", @"631_VELVEREN_KX_FDM_Phase Transposition Module");
            AddMapping(@"KX-(Al|Cu)-BO", @"631_VELVEREN_KX_BO_Central_Feeder Box");
            AddMapping(@"KX-(Al|Cu)-B11", @"631_VELVEREN_KX_B11_Feeder Box");
            AddMapping(@"KX-(Al|Cu)-B10", @"631_VELVEREN_KX_B10_Feeder Box");
            AddMapping(@"KX-(Al|Cu)-DDT", @"631_VELVEREN_KX_DDT_Vertical Expansion");
            AddMapping(@"KX-(Al|Cu)-YDT", @"631_VELVEREN_KX_YDT_Horizontal Expansion");
            AddMapping(@"KX-(Al|Cu)-(P10|P11)", @"631_VELVEREN_KX_P10_P11_Panel Connection");
            AddMapping(@"KX-(Al|Cu)-(PL30|PL31|PR30|PR31)", @"631_VELVEREN_KX_PR_PL_30_31_Right_Left_Panel_Connection");
            AddMapping(@"KX-(Al|Cu)-(P40|P41)", @"631_VELVEREN_KX_P40_P41 Panel Connection");
            AddMapping(@"KX-(Al|Cu)-TR11", @"631_VELVEREN_KX_TR11_Transformer Connection");
            AddMapping(@"KX-(Al|Cu)-(TU21|TD21)", @"631_VELVEREN_KX_TU_TD_Upwards Downwards Transformer Connection");
            // The group includes both "S" and "S10". EndCloserTypes holds only "S10", so only that
            // code triggers EndCloserProcess in the Ref rule.
            AddMapping(@"KX-(Al|Cu)-(S|S10)", @"631_VELVEREN_KX_S_End Closer");
            AddMapping(@"KX-(Al|Cu)-(STD|X)-OneWay_NotrLeft", @"631_VELVEREN_KX_P_STD_X_Plug-In Feeder_One Way Notr Left");
            AddMapping(@"KX-(Al|Cu)-(STD|X)-OneWay_NotrRight", @"631_VELVEREN_KX_P_STD_X_Plug-In Feeder_One Way Notr Right");
            AddMapping(@"KX-(Al|Cu)-(STD|X)-1-Symmetric", @"631_VELVEREN_KX_P_STD_X_Plug-In Feeder 1+1_Symmetrical");
            AddMapping(@"KX-(Al|Cu)-(STD|X)-2-Symmetric", @"631_VELVEREN_KX_P_STD_X_Plug-In Feeder 2+2_Symmetrical");
            AddMapping(@"KX-(Al|Cu)-(STD|X)-3-Symmetric", @"631_VELVEREN_KX_P_STD_Plug-In Feeder 3+3_Symmetrical");
            // Contains no parentheses, so AddMapping stores "Cabinet" literally rather than
            // expanding it.
            AddMapping(@"Cabinet", @"ElectricalPanel");
            AddMapping(@"Dry", @"Transformer");
            AddMapping(@"KX-(Al|Cu)-(PU21|PD21)", @"631_VELVEREN_KX_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping(@"KX-(Al|Cu)-(PU20|PD20)", @"631_VELVEREN_KX_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping(@"KX-(Al|Cu)-TR31", @"631_VELVEREN_KX_TR31_Transformer Connection");
            AddMapping(@"KX-(Al|Cu)-TR41", @"631_VELVEREN_KX_TR41_Transformer Connection");
            AddMapping(@"KX-(Al|Cu)-(TR51|TL51)", @"631_VELVEREN_KX_TR51_TL51_Right Left Transformer Connection");
            AddMapping(@"KX-(Al|Cu)-TR61", @"631_VELVEREN_KX_TR61_Transformer Connection");
            AddMapping(@"KX-(Al|Cu)-TR71", @"631_VELVEREN_KX_TR71_Transformer Connection");

            // Covers the "-II" conductor variants. Their composed keys look like "KX-Al-II-STD",
            // matching what GetRevitName builds from ILETKEN_CINSI "Al-II".
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(STD|X)", @"1 631_VELVEREN_KX_II_STD_X_Feeder");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(L|R|U|D)", "2 631_VELVEREN_KX_II_RLUD_Elbow");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(TO|TYL|TYR)", @"3 631_VELVEREN_KX_II_TYR_TYL_TO_Feeder T");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(KLD|KRU|KUL|KDR)", @"631_VELVEREN_KX_II_KLD_KRU_KUL_KDR_Combined Offset");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(KUR|KLU|KRD|KDL)", @"631_VELVEREN_KX_II_KUR_KLU_KRD_KDL_Combined Offset");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(UV|DV|LH|RH)", @"631_VELVEREN_KX_II_RH_LH_UV_DV_Offset");

            // R2-R70 aralığı için
            for (int i = 2; i <= 70; i++)
            {
                string revitModuleCode = $"R{i:00}";
                AddMapping($@"KX-({escapedAlII}|{escapedCuII})-{revitModuleCode}", @"631_VELVEREN_KX_II_RD_Reduction");
            }

            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(STD|X)-Fire", @"631_VELVEREN_KX_II_Fire Barrier");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-FDM", @"631_VELVEREN_KX_II_FDM_Phase Transposition Module");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-BO", @"631_VELVEREN_KX_II_BO_Central_Feeder Box");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(B10|B11)", @"631_VELVEREN_KX_II_B10_B11_Feeder Box");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-DDT", @"631_VELVEREN_KX_II_DDT_Vertical Expansion");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-YDT", @"631_VELVEREN_KX_II_YDT_Horizontal Expansion");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(P10|P11)", @"631_VELVEREN_KX_II_P10_P11_Panel Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(PL30|PL31|PR30|PR31)", @"631_VELVEREN_KX_II_PR_PL_30_31_Right_Left_Panel_Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(P40|P41)", @"631_VELVEREN_KX_II_P40_P41 Panel Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(P40|P41)", @"631_VELVEREN_KX_II_P40_P41 Panel Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-TR11", @"631_VELVEREN_KX_II_TR11_Transformer Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(TU21|TD21)", @"631_VELVEREN_KX_II_TU_TD_Upwards Downwards Transformer Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(S|S10)", @"631_VELVEREN_KX_II_S_S10_S11_End Closer");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(STD|X)-OneWay_NotrLeft", @"631_VELVEREN_KX_II_P_STD_X_Plug-In Feeder_One Way Notr Left");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(STD|X)-OneWay_NotrRight", @"631_VELVEREN_KX_II_P_STD_X_Plug-In Feeder_One Way Notr Right");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(STD|X)-1-Symmetric", @"631_VELVEREN_KX_II_P_STD_X_Plug-In Feeder 1+1_Symmetrical");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(STD|X)-2-Symmetric", @"631_VELVEREN_KX_II_P_STD_X_Plug-In Feeder 2+2_Symmetrical");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(STD|X)-3-Symmetric", @"631_VELVEREN_KX_II_P_STD_Plug-In Feeder 3+3_Symmetrical");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(PU21|PD21)", @"631_VELVEREN_KX_II_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(PU20|PD20)", @"631_VELVEREN_KX_II_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-TR31", @"631_VELVEREN_KX_II_TR31_Transformer Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-TR41", @"631_VELVEREN_KX_II_TR41_Transformer Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-(TR51|TL51)", @"631_VELVEREN_KX_II_TR51_TL51_Right Left Transformer Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-TR61", @"631_VELVEREN_KX_II_TR61_Transformer Connection");
            AddMapping($@"KX-({escapedAlII}|{escapedCuII})-TR71", @"631_VELVEREN_KX_II_TR71_Transformer Connection");

            // From here on the entries map field names rather than module codes. ElbowsProcess
            // relies on the BUSBAR_YUKSEKLIK and BUSBAR_GENISLIK entries to find the height and
            // width parameters.
            AddMapping("ILETKEN_CINSI", "EL_BusbarMaterial");
            AddMapping("KORUMA_SINIFI", "EL_IPRate");
            AddMapping("ILETKEN_SAYISI", "EL_BarCount");
            AddMapping("AKIM_TANIMI", "EL_NominalCurrent");
            AddMapping("ANMA_AKIMI", "EL_NominalCurrentCode");
            AddMapping("BUSBAR_GENISLIK", "D_Width");
            AddMapping("BUSBAR_YUKSEKLIK", "D_Height");
            AddMapping("lineName", "Line Name");
            AddMapping("MODUL_KODU", "Ref");

            AddMapping("SAPCode", "G_ProductCode");
            AddMapping("color", "Color");
            AddMapping("OFFSET", "H custom");
            AddMapping("YUVARLAK", "AO custom");
            AddMapping("AY", "AC custom");
            AddMapping("ACI", "D_RotationAngle");
            AddMapping("UZUNLUK", "A custom");
            AddMapping("FAZ_SIRASI", "PhaseOrder");
            AddMapping("BASLANGIC", "Start custom");
            AddMapping("L1_N", "L1-N custom");
            AddMapping("L2_L1", "L2-L1 custom");
            AddMapping("L3_L2", "L3-L2 custom");
            AddMapping("PE_L3", "PE-L3 custom");
            AddMapping("BITIS", "Finish custom");
            AddMapping("BOGAZ_BOYU", "Throat Length custom");
            AddMapping("EKSEN_OLCUSU", "Axis Dimension custom");
            AddMapping("A_B", "A-B custom");
            AddMapping("B_C", "B-C custom");
            AddMapping("C_D", "C-D custom");
            AddMapping("D_E", "D-E custom");
            AddMapping("FLANS_BOYU", "Flange Height");
            AddMapping("FLANS_ENI", "Flange Width");
            AddMapping("BACAK_BOYU", "Leg Length");
            AddMapping("BACAK_ARASI", "Leg Between");
            AddMapping("BAYRAK_OLCUSU", "Flag");
            AddMapping("A_OLCUSU", "AT Custom");
            AddMapping("B_OLCUSU", "BT Custom");
            AddMapping("C_OLCUSU", "CT Custom");
            AddMapping("PENCERE_OLCUSU_A", "PA custom");
            AddMapping("PENCERE_OLCUSU_B", "PB custom");
            AddMapping("PENCERE_OLCUSU_C", "PC custom");
            AddMapping("PENCERE_OLCUSU_D", "PD custom");
            AddMapping("KX_YON", "Plugin_Type");
            AddMapping("PENCERE_SAYISI_ARKA", "Plugin_WindowCount");
            // This key pairs with the same Revit name as the entry above. In the reverse
            // dictionary "Plugin_WindowCount" therefore resolves to "PENCERE_SAYISI", the key
            // written last.
            AddMapping("PENCERE_SAYISI", "Plugin_WindowCount");
            AddMapping("YANGIN_BAR_BASLANGIC", "Fire Barrier Start (min.200)");
            AddMapping("YANGIN_BAR_UZUNLUK", "Fire Barrier 850");
            AddMapping("YANGIN_BAR_YON", "Fire Barrier Side Cresent");
            AddMapping("B11", "B11_revit");
            AddMapping("B10", "B10_revit");
        }

        /// <summary>
        /// Wraps Regex.Escape, which backslash-escapes regex metacharacters in the input.
        /// </summary>
        private string EscapeRegexSpecialChars(string input)
        {
            return System.Text.RegularExpressions.Regex.Escape(input);
        }

        /// <summary>
        /// Turns a pattern with "(a|b)" groups into every literal combination. Groups are
        /// substituted left to right, one per pass, so a pattern with groups of 2 and 4 options
        /// yields 8 keys.
        /// </summary>
        private void AddMapping(string pattern, string revitValue)
        {
            // Matches a parenthesised group without nested parentheses. Each match's inner text
            // supplies the options for one pass.
            var regex = new Regex(@"\(([^)]+)\)");
            var matches = regex.Matches(pattern);

            if (matches.Count > 0)
            {
                // Starts from the raw pattern. Each pass multiplies the list by the option count
                // of the current group.
                var combinations = new List<string> { pattern };

                foreach (Match match in matches)
                {
                    var options = match.Groups[1].Value.Split('|');
                    var newCombinations = new List<string>();

                    foreach (var option in options)
                    {
                        foreach (var combination in combinations)
                        {
                            // Always replaces the first group still left in the partial string.
                            // This keeps each pass aligned with the group its options came from.
                            // For example, pass one turns "KX-(Al|Cu)-(STD|X)" into
                            // "KX-Al-(STD|X)" and "KX-Cu-(STD|X)".
                            var matchIndex = Regex.Match(combination, @"\([^)]+\)");
                            if (matchIndex.Success)
                            {
                                // Splices the option in place of the group text, for example
                                // "KX-Al-(STD|X)" with option "X" becomes "KX-Al-X".
                                var newCombo = combination.Substring(0, matchIndex.Index) + option + combination.Substring(matchIndex.Index + matchIndex.Length);
                                newCombinations.Add(newCombo);
                            }
                        }
                    }

                    // After the last pass no parentheses remain, so every string is a literal key.
                    combinations = newCombinations;
                }

                foreach (var combination in combinations)
                {
                    sapToRevitMapping[combination] = revitValue;
                    // The outer loop runs over options and the inner loop over combinations, so
                    // the final reverse entry comes from the last option and the last combination,
                    // for example "KX-Cu-X".
                    revitToSapMapping[revitValue] = combination;
                }
            }
            else
            {
                // Keys without any group, such as "ILETKEN_CINSI", are stored directly in both
                // directions.
                sapToRevitMapping[pattern] = revitValue;
                revitToSapMapping[revitValue] = pattern;
            }
        }

        /// <summary>
        /// Each ParameterConfig pairs a Revit parameter name with an action that takes the element,
        /// the raw value, unitFactor, the root JSON item and the document. Many actions write a
        /// value and then set a companion "Special edition" flag to 1.
        /// </summary>
        private void InitializeParameterConfigs()
        {
            parameterConfigs = new List<ParameterConfig>
            {
                // Özel ayar durumları aşağıdaki gibi eklenebilir
                new ParameterConfig
                {
                    ParameterName = "A custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Writes the length and then raises the matching special-edition switch to
                        // 1. SetParameterValue silently skips either write if the family lacks
                        // that parameter.
                        SetParameterValue(element, "A custom", value, unitFactor);
                        SetParameterValue(element, "Special edition A", 1, unitFactor);
                    }
                },
                new ParameterConfig //Elbowlar için derece verisi geliyor fakat Revit radyen kullanıyor. gelen veriler 90 den büyük ise düzeltiliyor.
                {
                    ParameterName = "D_RotationAngle" ,
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // value bir dereceyi temsil ediyor, bu değeri radyana çeviriyoruz
                        double degreeValue = (double)value;
                        // Folds angles between 90 and 180 degrees into the 0 to 90 range. For
                        // example, 120 becomes 60 and is written as about 1.0472 radians. Values
                        // above 180, or at 90 or below, pass through unchanged, so 200 becomes
                        // about 3.4907 radians.
                        if (degreeValue > 90 && degreeValue <= 180)
                        {
                            degreeValue = 180 - degreeValue;
                        }
                        double radianValue = degreeValue * (Math.PI / 180); // Dereceyi radyana çevir
                        // Passes a unitFactor of 1 so the radian value is stored without further
                        // scaling.
                        SetParameterValue(element, "D_RotationAngle", radianValue, 1); // Radyan olarak parametreyi ayarla
                    }
                },
                 new ParameterConfig
                {
                    ParameterName = "PhaseOrder" ,
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Delegates to PhaseOrderControl, which acts only for the transformer
                        // codes in IsPhaseOrderTrafoModuleNames.
                        PhaseOrderControl(element, rootItem , unitFactor, value);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Start custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Start custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Start Special Edition", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "L1-N custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "L1-N custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition L1-N", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "L2-L1 custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "L2-L1 custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition L2-L1", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "L3-L2 custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "L3-L2 custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition L3-L2", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "PE-L3 custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "PE-L3 custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition PE-L3", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Finish custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Finish custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Finish Special Edition", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Throat Length custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Throat Length custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Throat Length", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Axis Dimension custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Axis Dimension custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Axis Dimension", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "A-B custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "A-B custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition A-B", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "B-C custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "B-C custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition B-C", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "C-D custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "C-D custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition C-D", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "D-E custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "D-E custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition D-E", 1, unitFactor);
                    }
                },

                new ParameterConfig
                {
                    ParameterName = "Ref",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The branches are tested in order and only the first matching list runs.
                        // For example, "TO" goes to TModuleProcess, "R" to ElbowsProcess, "R05" to
                        // RModuleProcess and "X" to StraightXProcess. Only the final else branch
                        // writes the Ref parameter itself.
                        if (TModulesTypes.Contains(rootItem.MODUL_KODU)) //TModuleProcess behavior listesi için behavior var mı kontrol
                        {
                            TModuleProcess(element, rootItem.MODUL_KODU);
                        }
                        else if (HeightWidthSwapModules.Contains(rootItem.MODUL_KODU) || WidthHeightSwapModules.Contains(rootItem.MODUL_KODU)) //Eğer Elbows behavior listesinde ise değerlerini düzelt
                        {
                            ElbowsProcess(element, rootItem, unitFactor);
                        }
                        else if (PanelConPModulesTypes.Contains(rootItem.MODUL_KODU)) //KXPanelConnectionProcess behavior listesinde ise değerlerini düzelt
                        {
                            KXP10P11Process(element, rootItem.MODUL_KODU);
                        }
                        else if (PanelConPLPRModulesTypes.Contains(rootItem.MODUL_KODU))
                        {
                            KXPL30PL31PR30PR31Process(element, rootItem.MODUL_KODU);
                        }
                        else if (PanelConPUPDModulesTypes.Contains(rootItem.MODUL_KODU)) //KXPanelConnectionProcess behavior listesinde ise değerlerini düzelt
                        {
                            KXPUPD2021Process(element, rootItem.MODUL_KODU);
                        }
                        else if (PanelConP40P41.Contains(rootItem.MODUL_KODU)) //KXPanelConnectionProcess behavior listesinde ise değerlerini düzelt
                        {
                            KXP40P41Process(element, rootItem.MODUL_KODU);
                        }
                        else if (TrafoTUTDModulesTypes.Contains(rootItem.MODUL_KODU))
                        {
                            KXTUTDProcess(element, rootItem.MODUL_KODU);
                        }
                        else if (TrafoTRTLModulesTypes.Contains(rootItem.MODUL_KODU))
                        {
                            KXTRTLPTRTProcess(element, rootItem.MODUL_KODU);
                        }
                        else if (StraightXTypes.Contains(rootItem.MODUL_KODU)) //Straight X, uzunluk JSON da yoksa 1000 olarak ayarlanıyor
                        {
                            // The X branch only fills in a default length. It does not write Ref.
                            StraightXProcess(element, rootItem, unitFactor);
                        }
                        else if (RModules.Contains(rootItem.MODUL_KODU))
                        {
                            RModuleProcess(element, rootItem, value, unitFactor);
                        }
                        else if (EndCloserTypes.Contains(rootItem.MODUL_KODU))
                        {
                            EndCloserProcess(element, value, unitFactor);
                        }
                        else
                        {
                            // Module codes in none of the lists are written straight into "Ref".
                            SetParameterValue(element, "Ref", value, unitFactor);
                        }
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "EL_BusbarMaterial",
                        Action = (element, value, unitFactor, rootItem, doc) =>
                        {
                            // A substring test, so both "Al" and "Al-II" become 1, while anything
                            // without "Al", such as "Cu", becomes 2.
                            int materialValue = value.ToString().Contains("Al") ? 1 : 2; // 1 alüminyum için, 2 bakır için
                            SetParameterValue(element, "EL_BusbarMaterial", materialValue, unitFactor);
                        }
                },
                new ParameterConfig
                {
                    ParameterName = "EL_IPRate",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The text "5" is stored as 55. Any other value, for example "65", is
                        // passed through for SetParameterValue to convert.
                        if (value.ToString() == "5")
                        {
                            SetParameterValue(element, "EL_IPRate", 55, unitFactor);
                        }
                        else
                        {
                            SetParameterValue(element, "EL_IPRate", value, unitFactor);
                        }
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "EL_NominalCurrent",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Değeri dönüştür ve boşluklara göre ayır
                        string stringValue = value as string;
                        // Only string values are handled. For "1000 A", Split(' ') gives "1000" as
                        // the first part, which is written. A non-string value writes nothing.
                        if (stringValue != null)
                        {
                            string[] parts = stringValue.Split(' ');
                            if (parts.Length > 0) // Eğer en az bir parça varsa
                            {
                                SetParameterValue(element, "EL_NominalCurrent", parts[0], unitFactor); // İlk sayısal değeri al
                            }
                        }
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "H custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "H custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition H", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "AO custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "AO custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition AO", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "AC custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "AC custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition AC", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Line Name",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Line Name", value, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Color",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The colour override is applied in doc.ActiveView only, and not to the
                        // element itself.
                        ChangeElementColor(doc, element.Id, value.ToString());
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Flag",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // FlagControl decides between the AO and AC parameters depending on
                        // whether YUVARLAK is present.
                        FlagControl(rootItem, element, unitFactor, value);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Flange Height",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Flange Height", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Flange Height", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Flange Width",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Flange Width", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Flange Width", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Leg Length",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Leg Length", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Leg Length", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Leg Between",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Leg Between", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Leg Between Length", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "AT Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "AT Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition AT", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "BT Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "BT Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition BT", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "CT Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "CT Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition CT", 1, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "PA custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The incoming value is ignored here. The width is read from rootItem by
                        // window letter, and the window count is refreshed as well.
                        SetPluginWindowParameter(element, rootItem, "A", unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "PB custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetPluginWindowParameter(element, rootItem, "B", unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "PC custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetPluginWindowParameter(element, rootItem, "C", unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "PD custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetPluginWindowParameter(element, rootItem, "D", unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "PE custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetPluginWindowParameter(element, rootItem, "E", unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Plugin_WindowCount",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Sets the three window on/off switches from the window counts in
                        // rootItem.
                        SetPluginWindowCount(element, rootItem, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Fire Barrier Start (min.200)",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Fire Barrier Start (min.200)", Convert.ToDouble(value), unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Fire Barrier (850-1100)",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Fire Barrier (850-1100)", Convert.ToDouble(value), unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "Fire Barrier Side Cresent",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Only the exact text "AY" sets the flag to 1. Every other value,
                        // including "ay", sets it to 0.
                        if(value.ToString() == "AY")
                        {
                            SetParameterValue(element, "Fire Barrier Side Cresent", 1, unitFactor);
                        }
                        else
                        {
                            SetParameterValue(element, "Fire Barrier Side Cresent", 0, unitFactor);
                        }
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "B11_revit",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // B11 sets current direction 0 and B10 sets 1, no matter what value
                        // arrives.
                        SetParameterValue(element, "Electric current direction", 0, unitFactor);
                    }
                },
                new ParameterConfig
                {
                    ParameterName = "B10_revit",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Electric current direction", 1, unitFactor);
                    }
                }
            };
        }

        /// <summary>
        /// Chooses the front or rear measurement for one window letter from the KX_YON plug-in
        /// type. It writes that value and its special-edition flag, then always resets the window
        /// switches.
        /// </summary>
        private void SetPluginWindowParameter(Element element, ElementJsonDatas rootItem, string windowType, double unitFactor)
        {
            // Without a KX_YON value nothing is written, not even the window count.
            if (!rootItem.KX_YON.HasValue) return;

            PluginType pluginType = (PluginType)rootItem.KX_YON.Value;
            double? windowValue = null;
            string parameterName = "P" + windowType + " custom";
            string specialEditionName = "Special Edition P" + windowType;

            switch (pluginType)
            {
                case PluginType.OneWay_NotrLeft:
                    windowValue = GetWindowValue(rootItem, windowType, false);
                    break;
                case PluginType.OneWay_NotrRight:
                    // Only the one-way neutral-right type reads the rear fields, for example
                    // PENCERE_OLCUSU_A_ARKA for "A".
                    windowValue = GetWindowValue(rootItem, windowType, true);
                    break;
                case PluginType.TwoWay_Symmetric:
                case PluginType.TwoWay_Asymmetric:
                    windowValue = GetWindowValue(rootItem, windowType, false);
                    break;
            }

            // A KX_YON value outside the enum cases leaves windowValue null. In that case only the
            // count switches below are set.
            if (windowValue.HasValue)
            {
                SetParameterValue(element, parameterName, windowValue.Value, unitFactor);
                SetParameterValue(element, specialEditionName, 1, unitFactor);
            }

            // Pencere sayısını ayarla
            SetPluginWindowCount(element, rootItem, unitFactor);
        }

        private void SetPluginWindowCount(Element element, ElementJsonDatas rootItem, double unitFactor)
        {
            // Uses PENCERE_SAYISI when it is above 0, otherwise PENCERE_SAYISI_ARKA when above 0,
            // otherwise 1. A null count compares as not greater than 0. For example, null and 2
            // gives 2, and null and null gives 1.
            int windowCount = rootItem?.PENCERE_SAYISI > 0 ? rootItem.PENCERE_SAYISI.Value :
                             (rootItem?.PENCERE_SAYISI_ARKA > 0 ? rootItem.PENCERE_SAYISI_ARKA.Value : 1);

            // The switches turn on cumulatively, so a count of 2 sets windows 1 and 2 to 1 and
            // window 3 to 0. Counts above 3 still enable only three.
            bool enableWindow1 = windowCount >= 1;
            SetParameterValue(element, "1. window", enableWindow1 ? 1 : 0, unitFactor);

            bool enableWindow2 = windowCount >= 2;
            SetParameterValue(element, "2. window", enableWindow2 ? 1 : 0, unitFactor);

            bool enableWindow3 = windowCount >= 3;
            SetParameterValue(element, "3. window", enableWindow3 ? 1 : 0, unitFactor);
        }

        private double? GetWindowValue(ElementJsonDatas rootItem, string windowType, bool useArka)
        {
            // ToUpper lets "a" select the same fields as "A". An unknown letter returns null, so
            // nothing is written for it.
            switch (windowType.ToUpper())
            {
                case "A":
                    return useArka ? rootItem.PENCERE_OLCUSU_A_ARKA : rootItem.PENCERE_OLCUSU_A;
                case "B":
                    return useArka ? rootItem.PENCERE_OLCUSU_B_ARKA : rootItem.PENCERE_OLCUSU_B;
                case "C":
                    return useArka ? rootItem.PENCERE_OLCUSU_C_ARKA : rootItem.PENCERE_OLCUSU_C;
                case "D":
                    return useArka ? rootItem.PENCERE_OLCUSU_D_ARKA : rootItem.PENCERE_OLCUSU_D;
                case "E":
                    return useArka ? rootItem.PENCERE_OLCUSU_E_ARKA : rootItem.PENCERE_OLCUSU_E;
                default:
                    return null;
            }
        }

        private void EndCloserProcess(Element element, object value, double unitFactor)
        {
            // Raises the "S" switch to 1 whenever the module is an S10 end closer.
            SetParameterValue(element, "S", 1, unitFactor);
        }

        private void PhaseOrderControl(Element element, ElementJsonDatas rootItem, double unitFactor, object value)
        {
            // Acts only for transformer and panel codes listed in IsPhaseOrderTrafoModuleNames.
            // For other modules the phase order is not written at all.
            if (IsPhaseOrderTrafoModuleNames.Contains(rootItem.MODUL_KODU))
            {
                // Any phase-order text containing "L2-L1" clears "Neutral inside" and tags
                // Comments with "RotationAdjusted". Every other text sets "Neutral inside" to 1.
                if(value.ToString().Contains("L2-L1"))
                {
                    SetParameterValue(element, "Neutral inside", 0, unitFactor);
                    SetParameterValue(element, "Comments", "RotationAdjusted", unitFactor);
                }
                else
                {
                    SetParameterValue(element, "Neutral inside", 1, unitFactor);
                }
            }
        }

        private void StraightXProcess(Element element, ElementJsonDatas rootItem, double unitFactor)
        {
            // A 1000 length is written only when UZUNLUK is missing. A given length is handled by
            // the "A custom" rule instead.
            if (!rootItem.UZUNLUK.HasValue) //Uzunluk verisi (Length Datası JSON içine yoksa) olarak SetParameter a 1000 değeri gönderilecek
            {
                SetParameterValue(element, "A custom", 1000, unitFactor);
                SetParameterValue(element, "Special edition A", 1, unitFactor);
            }
        }

        private void FlagControl(ElementJsonDatas root, Element element, double unitFactor, object value)
        {
            if (!root.YUVARLAK.HasValue) // Eğer YUVARLAK değeri yoksa bu bayraktır
            {
                // ConvertToDouble throws for text it cannot parse. ApplyRules then logs the
                // failure and nothing is written.
                SetParameterValue(element, "AO custom", ConvertToDouble(value), unitFactor);
                SetParameterValue(element, "Special edition AO", 1, unitFactor);
            }
            else // YUVARLAK değeri varsa
            {
                SetParameterValue(element, "AC custom", ConvertToDouble(value), unitFactor);
                SetParameterValue(element, "Special edition AC", 1, unitFactor);
            }
        }

        /// <summary>
        /// Overwrites current and size parameters with the "_RD" variants for reduction modules.
        /// D_Width and D_Height take the RD dimensions, and each write happens only when its source
        /// is present.
        /// </summary>
        private void RModuleProcess(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            if (rootItem.ANMA_AKIMI_RD.HasValue)
            {
                // The nullable is boxed as its underlying value when present, so SetParameterValue
                // receives a plain number.
                SetParameterValue(element, "NominalCurrentCode_Output", rootItem.ANMA_AKIMI_RD, unitFactor);
            }
            if (rootItem.AKIM_TANIMI_RD != null)
            {
                SetParameterValue(element, "NominalCurrent_Output", rootItem.AKIM_TANIMI_RD, unitFactor);
            }
            if (rootItem.BUSBAR_GENISLIK_RD.HasValue)
            {
                SetParameterValue(element, "D_Width", rootItem.BUSBAR_GENISLIK_RD, unitFactor);
            }
            if (rootItem.BUSBAR_YUKSEKLIK_RD.HasValue)
            {
                SetParameterValue(element, "D_Height", rootItem.BUSBAR_YUKSEKLIK_RD, unitFactor);
            }
        }

        private void KXTRTLPTRTProcess(Element element, string modulKodu)
        {
            // LookupParameter returns null when the family lacks this parameter. Set then throws,
            // and ApplyRules logs the exception.
            Parameter currentDirection = element.LookupParameter("Electric current direction");
            switch (modulKodu)
            {
                case "TR51":
                    currentDirection.Set(0);
                    break;
                case "TL51":
                    currentDirection.Set(1);
                    break;
                default:
                    currentDirection.Set(0);
                    break;
            }
        }

        private void KXTUTDProcess(Element element, string modulKodu)
        {
            // The variable is named for current direction but holds "Neutral inside". TU21 sets it
            // to 0 and TD21 sets it to 1.
            Parameter currentDirection = element.LookupParameter("Neutral inside");
            switch (modulKodu)
            {
                case "TU21":
                    currentDirection.Set(0);
                    break;
                case "TD21":
                    currentDirection.Set(1);
                    break;
                default:
                    currentDirection.Set(0);
                    break;
            }
        }

        private void KXP40P41Process(Element element, string modulKodu)
        {
            Parameter currentDirection = element.LookupParameter("Electric current direction");
            switch (modulKodu)
            {
                case "P40":
                    // P40 sets direction 1 and P41 sets direction 0.
                    currentDirection.Set(1);
                    break;

                case "P41":
                    currentDirection.Set(0);
                    break;

                default:
                    currentDirection.Set(0);
                    break;
            }
        }

        private void KXPUPD2021Process(Element element, string modulKodu)
        {
            Parameter currentDirection = element.LookupParameter("Electric current direction");
            Parameter neutralInside = element.LookupParameter("Neutral inside");

            // Each code sets a direction and neutral pair. For example, PD20 gives 1 and 1 and
            // PU21 gives 0 and 0. A code outside the four changes neither parameter.
            switch (modulKodu)
            {
                case "PD20":
                    currentDirection.Set(1);
                    neutralInside.Set(1);
                    break;
                case "PD21":
                    currentDirection.Set(0);
                    neutralInside.Set(1);
                    break;
                case "PU20":
                    currentDirection.Set(1);
                    neutralInside.Set(0);
                    break;
                case "PU21":
                    currentDirection.Set(0);
                    neutralInside.Set(0);
                    break;
            }
        }

        private void KXPL30PL31PR30PR31Process(Element element, string modulKodu)
        {
            Parameter currentDirection = element.LookupParameter("Electric current direction");
            Parameter neutralInside = element.LookupParameter("Neutral inside");

            // The pairs are PL30 = (1,0), PL31 = (0,1), PR30 = (1,1) and PR31 = (0,0), as
            // direction and neutral.
            switch (modulKodu)
            {
                case "PL30":
                    currentDirection.Set(1);
                    neutralInside.Set(0);
                    break;
                case "PL31":
                    currentDirection.Set(0);
                    neutralInside.Set(1);
                    break;
                case "PR30":
                    currentDirection.Set(1);
                    neutralInside.Set(1);
                    break;
                case "PR31":
                    currentDirection.Set(0);
                    neutralInside.Set(0);
                    break;
            }
        }

        private void KXP10P11Process(Element element, string modulKodu)
        {
            Parameter currentDirection = element.LookupParameter("Electric current direction");

            switch (modulKodu)
            {
                case "P10":
                    // P10 sets direction 1 and P11 sets direction 0.
                    currentDirection.Set(1);
                    break;

                case "P11":
                    currentDirection.Set(0);
                    break;

                default:
                    currentDirection.Set(0);
                    break;
            }
        }

        private void TModuleProcess(Element element, string modulKodu)
        {
            Parameter currentDirection = element.LookupParameter("Electric current direction");
            Parameter elbowCurrentDirection = element.LookupParameter("Elbow current direction");

            // TO gives direction 0 and elbow direction 1, and TYR gives 1 and 0. TYL has no case
            // of its own and takes the default of 0 and 0.
            switch (modulKodu)
            {
                case "TO":
                    currentDirection.Set(0);
                    elbowCurrentDirection.Set(1);
                    break;

                case "TYR":
                    currentDirection.Set(1);
                    elbowCurrentDirection.Set(0);
                    break;

                default:
                    currentDirection.Set(0);
                    elbowCurrentDirection.Set(0);
                    break;
            }
        }

        /// <summary>
        /// Writes the busbar dimensions onto an elbow. For up/down-type codes, height and width
        /// come from the JSON in crossed order, while left/right-type codes write them directly.
        /// ElbowFixer then checks the result and corrects it.
        /// </summary>
        private void ElbowsProcess(Element element, ElementJsonDatas rootItem, double unitFactor)
        {
            string d_height = GetRevitName("BUSBAR_YUKSEKLIK");
            string d_width = GetRevitName("BUSBAR_GENISLIK");

            // A new UIDocument wraps the element's document so that RefreshActiveView can be
            // called.
            UIDocument uidoc = new UIDocument(element.Document); //ekranı yenilemek için uidoc oluşturuldu.

            if (HeightWidthSwapModules.Contains(rootItem.MODUL_KODU))
            {
                if (string.IsNullOrEmpty(d_height) || string.IsNullOrEmpty(d_width))
                    return;

                // Crossed assignment: the height parameter receives BUSBAR_GENISLIK and the width
                // parameter receives BUSBAR_YUKSEKLIK. A null in either JSON value makes the cast
                // throw, and ApplyRules logs it.
                SetParameterValue(element, d_height, (double)rootItem.BUSBAR_GENISLIK, unitFactor);
                SetParameterValue(element, d_width, (double)rootItem.BUSBAR_YUKSEKLIK, unitFactor);
                uidoc.RefreshActiveView(); //Ekranı yeniler ve parametre revite doğru girmiş olur, ekran yenilenmez ise parametre değerleri elementejsondatas içine Revit tarafından geri aktarılıyor ve hala eski değer görünüyor. Doğru değer getirilmesi için bu uidoc mecburi.
            }
            else if (WidthHeightSwapModules.Contains(rootItem.MODUL_KODU))
            {
                if (string.IsNullOrEmpty(d_height))
                    return;
                if (string.IsNullOrEmpty(d_width))
                    return;

                // Direct assignment for left/right-type codes. Height receives BUSBAR_YUKSEKLIK
                // and width receives BUSBAR_GENISLIK.
                SetParameterValue(element, d_height, (double)rootItem.BUSBAR_YUKSEKLIK, unitFactor);
                SetParameterValue(element, d_width, (double)rootItem.BUSBAR_GENISLIK, unitFactor);
            }
            else
            {
                return;
            }
            uidoc.RefreshActiveView(); //Yukarıdaki kod sadece parametreleri değiştiriyor ekran güncellenmediği için jsondata içine geri aktarılıyor. Eski değerleri yanlış yönlendireceği için düzeltilemiyor. Fakat ekranı update ediyoruz ki jsondatalar bizim update ettiklerimiz olsun.
            ElbowFixer(element, rootItem, unitFactor);
            uidoc.RefreshActiveView(); // zaten fonksiyon içinde refresh var ama burdar da refresh local bir problemden dolayı gerekebiliyor.
        }

        /// <summary>
        /// Tries up to three states until the element's Ref parameter reads the same as MODUL_KODU.
        /// First it keeps the state as written, then swaps width and height, then flips "Neutral
        /// inside". It returns as soon as Ref matches.
        /// </summary>
        private void ElbowFixer(Element element, ElementJsonDatas rootItem, double unitFactor)
        {
            UIDocument uidoc = new UIDocument(element.Document); //ekranı yenilemek için uidoc oluşturuldu.

            string revitRefParameterName = "Ref"; //Ref adını revit içinde „Module code“ olarak eşleştiriyorum
            Parameter refrenceParameter = element.LookupParameter(revitRefParameterName);

            // Without a Ref parameter there is nothing to compare, so no correction is attempted.
            if (refrenceParameter is null) // Eğer Ref Parameter null ise
                return;

            // Ref already equals the expected module code, so the written state stands.
            if (refrenceParameter.AsString() == rootItem.MODUL_KODU) // bu parametre parta code ile eşleşmiş mi 
                return; // Eşleşti okeyse fonk bitir

            string d_height = GetRevitName("BUSBAR_YUKSEKLIK"); // Revit içindeki karşılığını aldık BUSBAR_YUKSEKLIK
            string d_width = GetRevitName("BUSBAR_GENISLIK"); // Revit içindeki karşılığını aldık BUSBAR_GENISLIK


            if (string.IsNullOrEmpty(d_height) || string.IsNullOrEmpty(d_width))
                return; // Eğer JSON içinde eşleştiremediysek return, şimdilik böyle bir durum olmayacak

            // refrance parametreler farklı ise eski değerlere dönüyor olabilir (width olması gereken yerde height yazmış olabiliyor) bu durumda open geometry error alıyoruz.

            Parameter neutralInside = element.LookupParameter("Neutral inside");
            // Saves the current neutral value before the swap so the flip below toggles from it.
            // The -1 is only a placeholder used when the parameter is absent.
            int before_swap = -1;
            if (neutralInside != null)
                before_swap = neutralInside.AsInteger();

            // First attempt: exchange the stored width and height values.
            SwapWidthHeight(element, d_width, d_height, unitFactor, rootItem); // Yükseklik ve genişliği tekrardan ayarla


            // Ref is re-read after the regenerations inside SwapWidthHeight, so this check sees
            // any change those regenerations produced.
            if (refrenceParameter.AsString() == rootItem.MODUL_KODU) // bu parametre parta code ile eşleşmiş mi 
                return; // Eşleşti okeyse fonk bitir

            if (neutralInside != null)
            {
                // Mevcut değeri tersine çevir
                int newValue = before_swap == 0 ? 1 : 0;
                neutralInside.Set(newValue); // tersine çevirdiğimiz değeri geri ayarla
                element.Document.Regenerate();
                uidoc.RefreshActiveView();

                if (refrenceParameter.AsString() == rootItem.MODUL_KODU) // bu parametre parta code ile eşleşmiş mi 
                    return; // Eşleşti okeyse fonk bitir

                // Third attempt: swap width and height again while the neutral flag stays flipped.
                SwapWidthHeight(element, d_width, d_height, unitFactor, rootItem); // Elde var olan değerleri tekrardan ekranda değiştir

                string modDegeri = refrenceParameter.AsString();
            }

            uidoc.RefreshActiveView(); //Yeni değerleri ekranda yenile
        }


        /// <summary>
        /// Exchanges the stored values of the width and height parameters. It regenerates after
        /// each Set so the second write sees the model updated by the first. The raw internal
        /// values are copied, so unitFactor is not applied.
        /// </summary>
        private void SwapWidthHeight(Element element, string d_width, string d_height, double unitFactor, ElementJsonDatas rootItem)
        {
            UIDocument uidoc = new UIDocument(element.Document); //ekranı yenilemek için uidoc oluşturuldu.

            if (string.IsNullOrEmpty(d_height) || string.IsNullOrEmpty(d_width))
                return;

            Parameter parametreGenislik = element.LookupParameter(d_width);
            Parameter parametreYukseklik = element.LookupParameter(d_height);

            // Either parameter missing ends the swap with both values untouched.
            if (parametreGenislik is null || parametreYukseklik is null)
                return;

            double gonderilenGenislik = parametreGenislik.AsDouble();
            double gonderilenYukseklik = parametreYukseklik.AsDouble();

            parametreGenislik.Set(gonderilenYukseklik);
            element.Document.Regenerate();
            parametreYukseklik.Set(gonderilenGenislik);
            element.Document.Regenerate();

            uidoc.RefreshActiveView(); //Ekranı yenile
        }

        /// <summary>
        /// Returns the mapped Revit name, or null when the SAP name is not registered.
        /// </summary>
        public string GetRevitName(string sapName)
        {
            sapToRevitMapping.TryGetValue(sapName, out string revitName);
            return revitName;
        }

        /// <summary>
        /// Builds an SAP key such as "KX-Al-STD" from the root's product group and conductor type
        /// plus the element's module code, then looks it up. Empty parts are skipped along with
        /// their hyphen. The result is null when the composed key is not registered.
        /// </summary>
        public string GetRevitName(ElementJsonDatas rootElementData, ElementJsonDatas elementData)
        {
            string sapModuleCode = string.Empty;

            if (!string.IsNullOrEmpty(rootElementData.ANA_URUN_GRUBU))
                sapModuleCode += rootElementData.ANA_URUN_GRUBU;

            if (!string.IsNullOrEmpty(rootElementData.ILETKEN_CINSI))
                sapModuleCode += "-" + rootElementData.ILETKEN_CINSI;

            if (!string.IsNullOrEmpty(elementData.MODUL_KODU))
                sapModuleCode += "-" + elementData.MODUL_KODU;

            // Fire-barrier data takes precedence. When YANGIN_BARIYER is set the plug-in suffix is
            // never added, giving keys like "KX-Cu-X-Fire".
            if (elementData.YANGIN_BARIYER != null)
            {
                sapModuleCode += "-Fire";
            }

            else if (!string.IsNullOrEmpty(elementData.EK_TIPI))
            {
                // A plug-in suffix is added only for EK_TIPI "P" with both KX_YON and
                // PENCERE_SAYISI_ARKA present. For example, TwoWay_Symmetric with 2 rear windows
                // gives "KX-Al-STD-2-Symmetric".
                if (elementData.EK_TIPI == "P")
                {
                    if (elementData.KX_YON.HasValue)
                    {
                        if (elementData.PENCERE_SAYISI_ARKA.HasValue)
                        {
                            string pluginTypeSuffix = GetPluginTypeSuffix(elementData.KX_YON.Value, elementData.PENCERE_SAYISI_ARKA.Value);
                            sapModuleCode += pluginTypeSuffix;
                        }
                    }
                }
            }
            sapToRevitMapping.TryGetValue(sapModuleCode, out string revitModuleCode);

            return revitModuleCode;
        }

        /// <summary>
        /// Turns the KX_YON value into the key suffix. One-way types get fixed text, and two-way
        /// types embed the window count, for example "-3-Symmetric". The lookup returns null for
        /// any suffix that has no registered key, such as those ending in "-Asymmetric".
        /// </summary>
        private string GetPluginTypeSuffix(int kxYon, int windowCount)
        {
            switch ((PluginType)kxYon)
            {
                case PluginType.OneWay_NotrLeft:
                    return "-OneWay_NotrLeft";
                case PluginType.TwoWay_Symmetric:
                    return $"-{windowCount}-Symmetric";
                case PluginType.OneWay_NotrRight:
                    return "-OneWay_NotrRight";
                case PluginType.TwoWay_Asymmetric:
                    return $"-{windowCount}-Asymmetric";
                default:
                    return $"-{windowCount}-Symmetric";
            }
        }


        /// <summary>
        /// Reverse lookup. When several SAP keys share a Revit name, it returns the key registered
        /// last, and null when the name is unknown.
        /// </summary>
        public string GetSapName(string revitName)
        {
            revitToSapMapping.TryGetValue(revitName, out string sapName);
            return sapName;
        }

        /// <summary>
        /// Returns true when a rule for parameterName exists and its action ran without throwing.
        /// It returns false when there is no rule or the action threw; in the second case the
        /// exception is logged against rootItem.
        /// </summary>
        public bool ApplyRules(Element element, string parameterName, object value, double unitFactor, ElementJsonDatas rootItem, Document doc)
        {
            try
            {
                // İlgili parametre adı için conditions varsayılan ayarlar dışında bir istisna koşulu ara
                var config = parameterConfigs.FirstOrDefault(c => c.ParameterName == parameterName);
                if (config == null)
                    return false; // Özel bir istisna koşulu yok

                // Eğer bir istisna koşulu varsa, özel aksiyonu çalıştır.
                config.Action(element, value, unitFactor, rootItem, doc);

                // İstisna durumu uygulandı.
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ParameterValueSetFailed, "Parameter rule application failed: " + parameterName, rootItem, rootItem, ex, null);
                return false;
            }
        }

        /// <summary>
        /// Finds the parameter by name, converts the value to the parameter's storage type and
        /// writes it. The document is regenerated after every call that finds a writable parameter.
        /// Missing or read-only parameters are skipped quietly, without regenerating.
        /// </summary>
        public void SetParameterValue(Element element, string parameterName, object value, double unitFactor)
        {
            // Parametreyi etikete göre bul
            Parameter parameter = element.LookupParameter(parameterName);

            if (parameter == null || parameter.IsReadOnly)
                return;

            try
            {
                // If conversion fails, the helper logs the error and returns the original object.
                // For an Integer parameter that can leave a double such as 304.8, which
                // SetIntegerParameter then scales and truncates.
                value = ConvertValueToTargetType(parameter.StorageType, value);

                // EL_BarCount is forced to an int after the general conversion. A value that
                // cannot be parsed throws here, and the catch below logs it.
                if (parameterName == "EL_BarCount") // Eğer parametre adı "EL_BarCount" ise
                {
                    value = ConvertToInteger(value); // Değeri integer'a dönüştür
                }

                // Parametre türüne göre atama işlemi
                switch (parameter.StorageType)
                {
                    case StorageType.Integer:
                        SetIntegerParameter(parameter, value, unitFactor);
                        break;

                    case StorageType.Double:
                        SetDoubleParameter(parameter, value, unitFactor);
                        break;

                    case StorageType.String:
                        // A string storage type only accepts string values. The conversion step
                        // already calls ToString, so this branch normally writes.
                        if (value is string stringValue)
                        {
                            parameter.Set(stringValue);
                        }
                        break;

                    case StorageType.ElementId:
                        if (value is ElementId elementIdValue)
                        {
                            parameter.Set(elementIdValue);
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Hata yönetimi
                ErrorLogger.LogError(ErrorCode.ParameterValueSetFailed, "Failed to set parameter value", $"Parameter: {parameterName}, Value: {value}", ex);
            }

            // Regenerate runs even when the write above failed and was logged, so later reads see
            // the current model state.
            element.Document.Regenerate();
        }

        // Değeri hedef türe dönüştürme fonksiyonu
        private object ConvertValueToTargetType(StorageType storageType, object value)
        {
            // Each branch returns a value typed for the later switch in SetParameterValue. Any
            // exception is logged, and the unconverted value is returned instead of being
            // rethrown.
            try
            {
                switch (storageType)
                {
                    case StorageType.Integer:
                        return ConvertToInteger(value); // int olarak dönüştürme
                    case StorageType.Double:
                        return ConvertToDouble(value); // double olarak dönüştürme
                    case StorageType.String:
                        return value.ToString(); // String ise doğrudan dönüştür
                    case StorageType.ElementId:
                        return ConvertToElementId(value); // ElementId olarak dönüştürme
                    default:
                        // Any other storage type shows the raw value in a message box and then
                        // tries a double conversion.
                        MessageBox.Show("value: " + value?.ToString());
                        return ConvertToDouble(value); // Varsayılan durumlar için double dönüşümü
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ErrorCode.ParameterValueSetFailed, "Failed to convert value to target type", $"Value: {value}, Target type: {storageType}", ex);
                return value;
            }
        }


        // String, int, double türlerine dönüştürme fonksiyonları
        private double ConvertToDouble(object value)
        {
            // A boxed double is returned unchanged. Everything else goes through its ToString
            // text.
            if (value is double doubleValue)
                return doubleValue;

            // TryParse uses the current culture, so text such as "1.5" or "1,5" parses differently
            // depending on the system's decimal separator.
            if (double.TryParse(value.ToString(), out double parsedValue))
                return parsedValue;

            throw new InvalidCastException($"Cannot convert {value} to double.");
        }

        /// <summary>
        /// Accepts a boxed int, or text that parses as a whole number. For example, "3" gives 3,
        /// while "2.5" throws InvalidCastException.
        /// </summary>
        private int ConvertToInteger(object value)
        {
            if (value is int intValue)
                return intValue;

            if (int.TryParse(value.ToString(), out int parsedValue))
                return parsedValue;

            throw new InvalidCastException($"Cannot convert {value} to integer.");
        }

        /// <summary>
        /// Accepts an ElementId as is, or integer text that is wrapped into a new ElementId.
        /// Anything else throws.
        /// </summary>
        private ElementId ConvertToElementId(object value)
        {
            if (value is ElementId elementIdValue)
                return elementIdValue;

            if (int.TryParse(value.ToString(), out int intValue))
                return new ElementId(intValue);

            throw new InvalidCastException($"Cannot convert {value} to ElementId.");
        }



        // int olarak atama
        private void SetIntegerParameter(Parameter parameter, object value, double unitFactor)
        {
            // An int is written unchanged. A double is divided by unitFactor and truncated toward
            // zero, so 304.8 with a factor of 100 stores 3.
            if (value is int intValue)
            {
                parameter.Set(intValue);
            }
            else if (value is double doubleValue)
            {
                parameter.Set((int)(doubleValue / unitFactor));
            }
        }

        // double olarak atama
        private void SetDoubleParameter(Parameter parameter, object value, double unitFactor)
        {
            // A double is divided by unitFactor before storing, so 1000 with a factor of 304.8
            // stores about 3.2808. An int is stored without scaling.
            if (value is double doubleValue)
            {
                parameter.Set(doubleValue / unitFactor);
            }
            else if (value is int intValue)
            {
                parameter.Set(intValue);
            }
        }

        /// <summary>
        /// Converts an HTML colour string to RGB and overrides the element's projection line colour
        /// in the active view only. For example, "#FF0000" becomes 255, 0, 0. FromHtml throws on
        /// unparseable text, and ApplyRules logs the exception.
        /// </summary>
        private void ChangeElementColor(Document doc, ElementId id, string hexColor)
        {
            System.Drawing.Color color = ColorTranslator.FromHtml(hexColor);
            Color revitColor = new Color(color.R, color.G, color.B);

            OverrideGraphicSettings overrideSettings = new OverrideGraphicSettings();
            overrideSettings.SetProjectionLineColor(revitColor);

            doc.ActiveView.SetElementOverrides(id, overrideSettings);
        }
    }
}
