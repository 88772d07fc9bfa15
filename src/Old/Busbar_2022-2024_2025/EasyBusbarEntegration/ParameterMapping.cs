/*
 * Converts product data items into parameter values on Revit family instances. Two string tables
 * map source module keys and parameter keys to Revit family names and parameter names, and a list
 * of per-parameter rules writes converted values onto an element. The constructor builds both
 * tables. AddMapping expands each parenthesized alternation such as (Al|Cu) into every concrete
 * key, so GetRevitName and GetSapName do exact dictionary lookups rather than regex matches.
 * ApplyRules takes a Revit parameter name, a raw value, a unit factor and the item's data, and
 * runs the matching rule; most rules end in SetParameterValue, which converts the value to the
 * parameter's storage type, divides doubles by the unit factor and regenerates the document.
 * Element writes and Regenerate need an open transaction on the document, and this class never
 * starts one.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Drawing;
using System.Text.RegularExpressions;
using Autodesk.Revit.UI;
using System.Linq;
using Busbar_2019_2020_2021.EasyBusbarEntegration.Services;
using Busbar_2019_2020_2021.EasyBusbarEntegration.Exceptions;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration
{
    /// <summary>
    /// State is built once in the constructor and reused for every element; after construction the
    /// tables are only read.
    /// </summary>
    public class ParameterMapping
    {
        /// <summary>
        /// Keys are concrete, already-expanded strings such as KX-Al-STD, and several keys can
        /// point at the same Revit family or parameter name.
        /// </summary>
        private Dictionary<string, string> sapToRevitMapping;
        /// <summary>
        /// Reverse of sapToRevitMapping, rewritten on every AddMapping, so when several keys share
        /// one Revit value the last key registered for it is the one kept.
        /// </summary>
        private Dictionary<string, string> revitToSapMapping;
        /// <summary>
        /// ApplyRules searches this list front to back, so only the first entry with a given
        /// ParameterName ever runs.
        /// </summary>
        private List<ParameterConfig> parameterConfigs;
        /// <summary>
        /// Created before the tables so that rules delegating to it find it ready; one instance is
        /// shared by every rule call.
        /// </summary>
        private ParameterConfiguration parameterConfiguration;

        // List Definitions
        private readonly List<string> ElbowModules = new List<string> { "U", "D", "L", "R" };
        /// <summary>
        /// For these codes ElbowsProcess crosses the sizes, writing the item's width into the
        /// height parameter and its height into the width parameter.
        /// </summary>
        private readonly List<string> HeightWidthSwapModules = new List<string> { "U", "D", "KDR", "KUR", "KUL", "KDL", "UV", "DV" };
        /// <summary>
        /// For these codes ElbowsProcess writes width and height straight across before ElbowFixer
        /// checks the result.
        /// </summary>
        private readonly List<string> WidthHeightSwapModules = new List<string> { "L", "R", "KRD", "KRU", "KLU", "KLD", "LH", "RH" };
        private readonly List<string> TModulesTypes = new List<string> { "TO", "TYR", "TYL" };
        private readonly List<string> ElbowModulesTypes = new List<string> { "L", "R", "U", "D" };
        private readonly List<string> PanelConPModulesTypes = new List<string> { "P10", "P11" };
        private readonly List<string> PanelConPLPRModulesTypes = new List<string> { "PR30", "PL30", "PL31", "PR31" };
        private readonly List<string> PanelConPUPDModulesTypes = new List<string> { "PD20", "PU20", "PD21", "PU21" };
        private readonly List<string> PanelConP40P41 = new List<string> { "P40", "P41" };
        private readonly List<string> TrafoTUTDModulesTypes = new List<string> { "TU21", "TD21" };
        private readonly List<string> TrafoTRTLModulesTypes = new List<string> { "TR51", "TL51" };
        private readonly List<string> StraightXTypes = new List<string> { "X" };
        private readonly List<string> EndCloserTypes = new List<string> { "S10" };
        /// <summary>
        /// PhaseOrderControl only acts on items whose MODUL_KODU is in this list; every other
        /// module ignores the phase-order value.
        /// </summary>
        private readonly List<string> IsPhaseOrderTrafoModuleNames = new List<string> { "TR31", "TR41", "TR61", "TR71", "P41" };
        /// <summary>
        /// InitializeMappings fills this with R02 to R70 from both the KX and CCR loops; the Ref
        /// rule only tests membership, so repeated entries do not change its outcome.
        /// </summary>
        private List<string> RModules = new List<string>();

        /// <summary>
        /// The order matters: InitializeMappings fills RModules and the dictionaries that rules
        /// consult later, and both tables are complete before any public method can run.
        /// </summary>
        public ParameterMapping()
        {
            // Initialize the parameter configuration
            parameterConfiguration = new ParameterConfiguration();
            
            InitializeMappings();
            InitializeParameterConfigs();
        }

        /// <summary>
        /// Registers every key and name pair through AddMapping, which expands groups in
        /// parentheses, so one line below can add several dictionary entries.
        /// </summary>
        private void InitializeMappings()
        {
            // SAP and Revit mappings for various parameters
        
            // Escape special regex characters
            string escapedAl2 = EscapeRegexSpecialChars("Al-II");
            // Regex.Escape leaves letters and hyphens untouched, so these come out as Al-II and
            // Cu-II and produce keys such as KX-Al-II-STD.
            string escapedCu2 = EscapeRegexSpecialChars("Cu-II");

            // Initialize dictionaries
            sapToRevitMapping = new Dictionary<string, string>();
            revitToSapMapping = new Dictionary<string, string>();

            // Standard mappings
            AddMapping("KX-(Al|Cu)-(STD|X)", "1 631_VELVEREN_KX_STD_X_Feeder");
            AddMapping("KX-(Al|Cu)-(L|R|U|D)", "2 631_VELVEREN_KX_RLUD_Elbow");
            AddMapping("KX-(Al|Cu)-(TO|TYL|TYR)", "3 631_VELVEREN_KX_TYR_TYL_TO_Feeder T");
            AddMapping("KX-(Al|Cu)-(KLD|KRU|KUL|KDR)", "631_VELVEREN_KX_KLD_KRU_KUL_KDR_Combined Offset");
            AddMapping("KX-(Al|Cu)-(KUR|KLU|KRD|KDL)", "631_VELVEREN_KX_KUR_KLU_KRD_KDL_Combined Offset");
            AddMapping("KX-(Al|Cu)-(UV|DV|LH|RH)", "631_VELVEREN_KX_UV-DV_RH-LH_Vertical_Horizontal_Offset");

            // R Module mappings
            for (int i = 2; i <= 70; i++)
            {
                // ToString("00") pads to two digits, so keys run from R02 to R70; a code such as
                // R2 or R100 finds no entry.
                string rKey = "R" + i.ToString("00");
                AddMapping("KX-(Al|Cu)-" + rKey, "631_VELVEREN_KX_RD_Reduction");
                RModules.Add(rKey);
            }

            // Specific module mappings for KX
            AddMapping("KX-(Al|Cu)-(STD|X)-Fire", "631_VELVEREN_KX_Fire Barrier");
            AddMapping("KX-(Al|Cu)-FDM", "631_VELVEREN_KX_FDM_Phase Transposition Module");
            AddMapping("KX-(Al|Cu)-BO", "631_VELVEREN_KX_BO_Central_Feeder Box");
            AddMapping("KX-(Al|Cu)-B11", "631_VELVEREN_KX_B11_Feeder Box");
            AddMapping("KX-(Al|Cu)-B10", "631_VELVEREN_KX_B10_Feeder Box");
            AddMapping("KX-(Al|Cu)-DDT", "631_VELVEREN_KX_DDT_Vertical Expansion");
            AddMapping("KX-(Al|Cu)-YDT", "631_VELVEREN_KX_YDT_Horizontal Expansion");
            AddMapping("KX-(Al|Cu)-(P10|P11)", "631_VELVEREN_KX_P10_P11_Panel Connection");
            AddMapping("KX-(Al|Cu)-(PL30|PL31|PR30|PR31)", "631_VELVEREN_KX_PR_PL_30_31_Right_Left_Panel_Connection");
            AddMapping("KX-(Al|Cu)-(P40|P41)", "631_VELVEREN_KX_P40_P41 Panel Connection");
            AddMapping("KX-(Al|Cu)-TR11", "631_VELVEREN_KX_TR11_Transformer Connection");
            AddMapping("KX-(Al|Cu)-(TU21|TD21)", "631_VELVEREN_KX_TU_TD_Upwards Downwards Transformer Connection");
            // (S|S10) yields both KX-Al-S and KX-Al-S10, along with the Cu pair, for the one end
            // closer family.
            AddMapping("KX-(Al|Cu)-(S|S10)", "631_VELVEREN_KX_S_End Closer");
            AddMapping("KX-(Al|Cu)-(STD|X)-OneWay_NotrLeft", "631_VELVEREN_KX_P_STD_X_Plug-In Feeder_One Way Notr Left");
            AddMapping("KX-(Al|Cu)-(STD|X)-OneWay_NotrRight", "631_VELVEREN_KX_P_STD_X_Plug-In Feeder_One Way Notr Right");
            AddMapping("KX-(Al|Cu)-(STD|X)-1-Symmetric", "631_VELVEREN_KX_P_STD_X_Plug-In Feeder 1+1_Symmetrical");
            AddMapping("KX-(Al|Cu)-(STD|X)-2-Symmetric", "631_VELVEREN_KX_P_STD_X_Plug-In Feeder 2+2_Symmetrical");
            AddMapping("KX-(Al|Cu)-(STD|X)-3-Symmetric", "631_VELVEREN_KX_P_STD_Plug-In Feeder 3+3_Symmetrical");
            // Keys without parentheses are stored verbatim, so Cabinet and Dry each map one to
            // one.
            AddMapping("Cabinet", "ElectricalPanel");
            AddMapping("Dry", "Transformer");
            AddMapping("KX-(Al|Cu)-(PU21|PD21)", "631_VELVEREN_KX_PU_PD_20_21 Upwards Downwards Panel Connection");
            // This is the same family name as the PU21/PD21 line above, so GetSapName for that
            // name returns the last key written here, KX-Cu-PD20.
            AddMapping("KX-(Al|Cu)-(PU20|PD20)", "631_VELVEREN_KX_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping("KX-(Al|Cu)-TR31", "631_VELVEREN_KX_TR31_Transformer Connection");
            AddMapping("KX-(Al|Cu)-TR41", "631_VELVEREN_KX_TR41_Transformer Connection");
            AddMapping("KX-(Al|Cu)-(TR51|TL51)", "631_VELVEREN_KX_TR51_TL51_Right Left Transformer Connection");
            AddMapping("KX-(Al|Cu)-TR61", "631_VELVEREN_KX_TR61_Transformer Connection");
            AddMapping("KX-(Al|Cu)-TR71", "631_VELVEREN_KX_TR71_Transformer Connection");

            // Al-II and Cu-II mappings for KX
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(STD|X)", "1 631_VELVEREN_KX_II_STD_X_Feeder");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(L|R|U|D)", "2 631_VELVEREN_KX_II_RLUD_Elbow");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(TO|TYL|TYR)", "3 631_VELVEREN_KX_II_TYR_TYL_TO_Feeder T");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(KLD|KRU|KUL|KDR)", "631_VELVEREN_KX_II_KLD_KRU_KUL_KDR_Combined Offset");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(KUR|KLU|KRD|KDL)", "631_VELVEREN_KX_II_KUR_KLU_KRD_KDL_Combined Offset");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(UV|DV|LH|RH)", "631_VELVEREN_KX_II_RH_LH_UV_DV_Offset");

            // R Module mappings for Al-II and Cu-II
            for (int i = 2; i <= 70; i++)
            {
                string rKey = "R" + i.ToString("00");
                AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-" + rKey, "631_VELVEREN_KX_II_RD_Reduction");
            }

            // Specific module mappings for Al-II and Cu-II
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(STD|X)-Fire", "631_VELVEREN_KX_II_Fire Barrier");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-FDM", "631_VELVEREN_KX_II_FDM_Phase Transposition Module");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-BO", "631_VELVEREN_KX_II_BO_Central_Feeder Box");
            // BO10 and B10 lead to the same B10 family name; their keys differ, so both entries
            // stay in sapToRevitMapping.
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-BO10", "631_VELVEREN_KX_II_B10_Feeder Box");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-B11", "631_VELVEREN_KX_II_B11_Feeder Box");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-B10", "631_VELVEREN_KX_II_B10_Feeder Box");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-DDT", "631_VELVEREN_KX_II_DDT_Vertical Expansion");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-YDT", "631_VELVEREN_KX_II_YDT_Horizontal Expansion");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(P10|P11)", "631_VELVEREN_KX_II_P10_P11_Panel Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(PL30|PL31|PR30|PR31)", "631_VELVEREN_KX_II_PR_PL_30_31_Right_Left_Panel_Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(P40|P41)", "631_VELVEREN_KX_II_P40_P41 Panel Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-TR11", "631_VELVEREN_KX_II_TR11_Transformer Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(TU21|TD21)", "631_VELVEREN_KX_II_TU_TD_Upwards Downwards Transformer Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(S|S10)", "631_VELVEREN_KX_II_S_S10_S11_End Closer");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(STD|X)-OneWay_NotrLeft", "631_VELVEREN_KX_II_P_STD_X_Plug-In Feeder_One Way Notr Left");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(STD|X)-OneWay_NotrRight", "631_VELVEREN_KX_II_P_STD_X_Plug-In Feeder_One Way Notr Right");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(STD|X)-1-Symmetric", "631_VELVEREN_KX_II_P_STD_X_Plug-In Feeder 1+1_Symmetrical");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(STD|X)-2-Symmetric", "631_VELVEREN_KX_II_P_STD_X_Plug-In Feeder 2+2_Symmetrical");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(STD|X)-3-Symmetric", "631_VELVEREN_KX_II_P_STD_Plug-In Feeder 3+3_Symmetrical");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(PU21|PD21)", "631_VELVEREN_KX_II_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(PU20|PD20)", "631_VELVEREN_KX_II_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-TR31", "631_VELVEREN_KX_II_TR31_Transformer Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-TR41", "631_VELVEREN_KX_II_TR41_Transformer Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-(TR51|TL51)", "631_VELVEREN_KX_II_TR51_TL51_Right Left Transformer Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-TR61", "631_VELVEREN_KX_II_TR61_Transformer Connection");
            AddMapping("KX-(" + escapedAl2 + "|" + escapedCu2 + ")-TR71", "631_VELVEREN_KX_II_TR71_Transformer Connection");

            // ----------------------------- CCR MODULE GEÇİŞ TABLOSU -----------------------------
            AddMapping("CCR-(Al|Cu)-(STD|X)", "1 631_VELVEREN_CCR_STD_X_Feeder");
            AddMapping("CCR-(Al|Cu)-(L|R|U|D)", "2 631_VELVEREN_CCR_RLUD_Elbow");
            AddMapping("CCR-(Al|Cu)-(TO|TYL|TYR)", "3 631_VELVEREN_CCR_TYR_TYL_TO_Feeder T");
            AddMapping("CCR-(Al|Cu)-(KLD|KRU|KUL|KDR)", "631_VELVEREN_CCR_KLD_KRU_KUL_KDR_Combined Offset");
            AddMapping("CCR-(Al|Cu)-(KUR|KLU|KRD|KDL)", "631_VELVEREN_CCR_KUR_KLU_KRD_KDL_Combined Offset");
            AddMapping("CCR-(Al|Cu)-(UV|DV|LH|RH)", "631_VELVEREN_CCR_UV-DV_RH-LH_Vertical_Horizontal_Offset");
            for (int i = 2; i <= 70; i++) // R2-R70 arasi R modüllerinin geçiş tablosuna eklenmesi
            {
                string rKey = "R" + i.ToString("00");
                AddMapping("CCR-(Al|Cu)-" + rKey, "631_VELVEREN_CCR_RD_Reduction");
                RModules.Add(rKey);
            }
            AddMapping("CCR-(Al|Cu)-(STD|X)-Fire", "631_VELVEREN_CCR_STD_X_Feeder-Fire Barrier");
            AddMapping("CCR-(Al|Cu)-FDM", "631_VELVEREN_CCR_FDM_Phase Transposition Module");
            AddMapping("CCR-(Al|Cu)-KX", "631_VELVEREN_CCR_KX_Transition Module");
            AddMapping("CCR-(Al|Cu)-DDT", "631_VELVEREN_CCR_DDT_Vertical Expansion");
            AddMapping("CCR-(Al|Cu)-YDT", "631_VELVEREN_CCR_YDT_Horizontal Expansion");
            AddMapping("CCR-(Al|Cu)-(P10|P11)", "631_VELVEREN_CCR_P10_P11_Panel Connection");
            AddMapping("CCR-(Al|Cu)-(PL30|PL31|PR30|PR31)", "631_VELVEREN_CCR_PR_PL_30_31_Right_Left_Panel_Connection");
            AddMapping("CCR-(Al|Cu)-(P40|P41)", "631_VELVEREN_CCR_P40_P41_Panel Connection");
            AddMapping("CCR-(Al|Cu)-(PU21|PD21)", "631_VELVEREN_CCR_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping("CCR-(Al|Cu)-(PU20|PD20)", "631_VELVEREN_CCR_PU_PD_20_21 Upwards Downwards Panel Connection");
            AddMapping("CCR-(Al|Cu)-(TR10|TR11)", "631_VELVEREN_CCR_TR10_TR11_Transformer Connection");
            AddMapping("CCR-(Al|Cu)-(TU21|TD21)", "631_VELVEREN_CCR_TU_TD_20_21 Upwards Downwards Transformer Connection");
            // Four options times two conductors give eight keys for this one family name.
            AddMapping("CCR-(Al|Cu)-(TR30|TR31|TL30|TL31)", "631_VELVEREN_CCR_TR_TL_30_31_Right Left Transformer Connection");
            AddMapping("CCR-(Al|Cu)-(TR40|TR41)", "631_VELVEREN_CCR_TR40_TR41_Transformer Connection");
            AddMapping("CCR-(Al|Cu)-TR61", "631_VELVEREN_CCR_TR61_Transformer Connection");
            AddMapping("CCR-(Al|Cu)-(S|S10|S11)", "631_VELVEREN_CCR_S10_S11_End Closer");
        
            // ----------------------------- GENEL PARAMETRELER GEÇİŞ TABLOSU -----------------------------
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
            // These base names come from the same ParameterNames calls that
            // InitializeParameterConfigs uses, so the mapped name and the rule name come from one
            // source.
            AddMapping("BASLANGIC", ParameterNames.GetStartCustomBase());
            AddMapping("L1_N", ParameterNames.GetL1NCustomBase());
            AddMapping("L2_L1", ParameterNames.GetL2L1CustomBase());
            AddMapping("L3_L2", ParameterNames.GetL3L2CustomBase());
            AddMapping("PE_L3", ParameterNames.GetPEL3CustomBase());
            AddMapping("BITIS", ParameterNames.GetFinishCustomBase());
            AddMapping("BOGAZ_BOYU", ParameterNames.GetThroatLengthCustomBase());
            AddMapping("EKSEN_OLCUSU", ParameterNames.GetAxisDimensionCustomBase());
            AddMapping("A_B", "A-B Custom");
            AddMapping("B_C", "B-C Custom");
            AddMapping("C_D", "C-D Custom");
            AddMapping("D_E", "D-E Custom");
            AddMapping("FLANS_BOYU", "Flange Height Custom");
            AddMapping("FLANS_ENI", "Flange Width Custom");
            AddMapping("BACAK_BOYU", "Leg Length Custom");
            AddMapping("BACAK_ARASI", "Leg Between Custom");
            AddMapping("BAYRAK_OLCUSU", "Flag");
            AddMapping("A_OLCUSU", "AT Custom");
            AddMapping("B_OLCUSU", "BT Custom");
            AddMapping("C_OLCUSU", "CT Custom");
            AddMapping("PENCERE_OLCUSU_A", "PA custom");
            AddMapping("PENCERE_OLCUSU_B", "PB custom");
            AddMapping("PENCERE_OLCUSU_C", "PC custom");
            AddMapping("PENCERE_OLCUSU_D", "PD custom");
            AddMapping("KX_YON", "Plugin_Type");
            // Both window-count keys share Plugin_WindowCount, and the reverse table keeps
            // PENCERE_SAYISI because it is registered last.
            AddMapping("PENCERE_SAYISI_ARKA", "Plugin_WindowCount");
            AddMapping("PENCERE_SAYISI", "Plugin_WindowCount");
            // Parentheses in the Revit name are not expanded, because AddMapping only scans its
            // first argument for groups.
            AddMapping("YANGIN_BAR_BASLANGIC", "Fire Barrier Start (min.200)");
            AddMapping("YANGIN_BAR_UZUNLUK", "Fire Barrier 850");
            AddMapping("YANGIN_BAR_YON", "Fire Barrier Side Cresent");
            // B11 and B10 map to names whose only use here is to select the two rules at the end
            // of InitializeParameterConfigs.
            AddMapping("B11", "B11_revit");
            AddMapping("B10", "B10_revit");
        }

        /// <summary>
        /// Escapes special regex characters in a string.
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns>Escaped string</returns>
        private string EscapeRegexSpecialChars(string input)
        {
            // Regex.Escape only backslash-escapes regex metacharacters and white space; the result
            // is spliced into keys as plain text and is never evaluated as a pattern later.
            return Regex.Escape(input);
        }

        /// <summary>
        /// Adds a mapping between SAP and Revit, handling regex patterns.
        /// </summary>
        /// <param name="pattern">SAP pattern, possibly containing regex</param>
        /// <param name="revitValue">Revit parameter value</param>
        private void AddMapping(string pattern, string revitValue)
        {
            // Expand regex patterns
            MatchCollection matches = Regex.Matches(pattern, @"\(([^)]+)\)");

            // Each match is one parenthesized group, with the group's text running to the first
            // closing parenthesis, so nested groups cannot be expanded.
            if (matches.Count > 0)
            {
                // Starts from the raw pattern and replaces one group per pass, multiplying the
                // list by that group's option count.
                List<string> expandedPatterns = new List<string> { pattern };

                foreach (Match match in matches)
                {
                    // Options are taken from the groups of the original pattern, in left-to-right
                    // order.
                    string[] options = match.Groups[1].Value.Split('|');
                    List<string> newPatterns = new List<string>();

                    foreach (string option in options)
                    {
                        // Options form the outer loop, so results are ordered by option first: for
                        // (Al|Cu) followed by (STD|X), the list becomes Al-STD, Cu-STD, Al-X,
                        // Cu-X.
                        foreach (string currentPattern in expandedPatterns)
                        {
                            // This always targets the leftmost remaining group; earlier passes
                            // have already replaced the groups before it, so it lines up with the
                            // group whose options are being applied.
                            Match currentMatch = Regex.Match(currentPattern, @"\([^)]+\)");

                            if (currentMatch.Success)
                            {
                                // Splices the option in place of the group text, including the
                                // parentheses.
                                string newPattern = currentPattern.Substring(0, currentMatch.Index) +
                                                   option +
                                                   currentPattern.Substring(currentMatch.Index + currentMatch.Length);
                                newPatterns.Add(newPattern);
                            }
                        }
                    }

                    // Replaces the list for the next pass; after the last group, no parentheses
                    // remain in any entry.
                    expandedPatterns = newPatterns;
                }

                // Do not apply escaping here since we've done it before
                foreach (string expandedPattern in expandedPatterns)
                {
                    // Indexer assignment overwrites silently, so a key registered twice keeps the
                    // later family name, and a shared Revit value keeps the last expanded key.
                    sapToRevitMapping[expandedPattern] = revitValue;
                    revitToSapMapping[revitValue] = expandedPattern;
                }
            }
            else
            {
                // A pattern without groups is stored verbatim in both directions.
                sapToRevitMapping[pattern] = revitValue;
                revitToSapMapping[revitValue] = pattern;
            }
        }
        /// <summary>
        /// Each entry pairs a Revit parameter name with the delegate that ApplyRules runs for it;
        /// the delegate receives the element, the raw value, the unit factor, the item's data and
        /// the document.
        /// </summary>
        private void InitializeParameterConfigs()
        {
            parameterConfigs = new List<ParameterConfig>
            {
                //Bar Lenght 
                new ParameterConfig
                {
                    // The value is passed through unconverted; SetParameterValue turns it into the
                    // parameter's storage type and divides doubles by unitFactor.
                    ParameterName = "A custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "A custom", value, unitFactor);
                        // The companion Special edition flag is set to 1 alongside the value, and
                        // most dimension rules below repeat this value-plus-flag pairing.
                        SetParameterValue(element, "Special edition A", 1, unitFactor);
                    }
                },

                // Rotation Angle
                new ParameterConfig
                {
                    ParameterName = "D_RotationAngle",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The casts need a boxed double; a boxed int would throw
                        // InvalidCastException, which ApplyRules logs before returning false.
                        double originalAngle = (double)value;
                        double angleInMM = (double)value;
                        // Folds angles in the range (90, 180] onto their supplement, so 135
                        // becomes 45, while 90 and 200 stay as they are.
                        if (originalAngle > 90 && originalAngle <= 180)
                        {
                            originalAngle = 180 - originalAngle;
                        }
                        // Both results are radians: the folded 45 gives about 0.785, and the
                        // unfolded 135 gives about 2.356.
                        double angleInDegrees = originalAngle * (Math.PI / 180);
                        double angleInMMConvertedForMirror = angleInMM * (Math.PI / 180);

                        // Non-elbow modules get the unfolded angle on both Angle parameters, and
                        // elbows get the folded angle on D_RotationAngle; a factor of 1 keeps the
                        // radians undivided.
                        if (!ElbowModules.Contains(rootItem.MODUL_KODU))
                        {
                            SetParameterValue(element, "Angle 1_custom", angleInMMConvertedForMirror, 1);
                            SetParameterValue(element, "Angle 2_custom", angleInMMConvertedForMirror, 1);
                        }
                        else
                        {
                            SetParameterValue(element, "D_RotationAngle", angleInDegrees, 1);
                        }
                    }
                },

                // Phase Order Fix
                new ParameterConfig
                {
                    ParameterName = "PhaseOrder",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // PhaseOrderControl acts only for the module codes in
                        // IsPhaseOrderTrafoModuleNames.
                        PhaseOrderControl(element, rootItem, unitFactor, value);
                    }
                },

                // Start Custom
                new ParameterConfig
                {
                    ParameterName = ParameterNames.GetStartCustomBase(),
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The rules from here through the axis dimension hand the raw value and
                        // the factor to ParameterConfiguration, which owns their logic.
                        parameterConfiguration.SetStartCustom(element, rootItem, value, unitFactor);
                    }
                },

                // L1 N Custom
                new ParameterConfig
                {
                    ParameterName = ParameterNames.GetL1NCustomBase(),
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        parameterConfiguration.SetL1NCustom(element, rootItem, value, unitFactor);
                    }
                },

                // L2 L1 Custom
                new ParameterConfig
                {
                    ParameterName = ParameterNames.GetL2L1CustomBase(),
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        parameterConfiguration.SetL2L1Custom(element, rootItem, value, unitFactor);
                    }
                },

                // L3 L2 Custom
                new ParameterConfig
                {
                    ParameterName = ParameterNames.GetL3L2CustomBase(),
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        parameterConfiguration.SetL3L2Custom(element, rootItem, value, unitFactor);
                    }
                },

                // PE L3 Custom
                new ParameterConfig
                {
                    ParameterName = ParameterNames.GetPEL3CustomBase(),
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        parameterConfiguration.SetPEL3Custom(element, rootItem, value, unitFactor);
                    }
                },

                // End Custom
                new ParameterConfig
                {
                    ParameterName = ParameterNames.GetFinishCustomBase(),
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        parameterConfiguration.SetFinishCustom(element, rootItem, value, unitFactor);
                    }
                },

                // Throat Length Custom
                new ParameterConfig
                {
                    ParameterName = ParameterNames.GetThroatLengthCustomBase(),
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        parameterConfiguration.SetThroatLengthCustom(element, rootItem, value, unitFactor);
                    }
                },

                // Axis Dimension Custom
                new ParameterConfig
                {
                    ParameterName = ParameterNames.GetAxisDimensionCustomBase(),
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        parameterConfiguration.SetAxisDimensionCustom(element, rootItem, value, unitFactor);
                    }
                },

                //A-B
                new ParameterConfig
                {
                    ParameterName = "A-B Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "A-B Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition A-B", 1, unitFactor);
                    }
                },

                //B-C
                new ParameterConfig
                {
                    ParameterName = "B-C Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "B-C Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition B-C", 1, unitFactor);
                    }
                },

                //C-D
                new ParameterConfig
                {
                    ParameterName = "C-D Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "C-D Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition C-D", 1, unitFactor);
                    }
                },

                //D-E
                new ParameterConfig
                {
                    ParameterName = "D-E Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "D-E Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition D-E", 1, unitFactor);
                    }
                },

                // Module Code
                new ParameterConfig
                {
                    ParameterName = "Ref",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // "TO" ModulProcess
                        if (TModulesTypes.Contains(rootItem.MODUL_KODU))
                            TModuleProcess(element, rootItem.MODUL_KODU);
                        // "L", "R", "U", "D" ElbowProcess
                        else if (HeightWidthSwapModules.Contains(rootItem.MODUL_KODU) || WidthHeightSwapModules.Contains(rootItem.MODUL_KODU))
                            ElbowsProcess(element, rootItem, unitFactor);
                        // "P10","P11" PanelConProcess
                        else if (PanelConPModulesTypes.Contains(rootItem.MODUL_KODU))
                            KXP10P11Process(element, rootItem.MODUL_KODU);
                        // "PR30", "PL30", "PL31", "PR31" PanelConProcess
                        else if (PanelConPLPRModulesTypes.Contains(rootItem.MODUL_KODU))
                            KXPL30PL31PR30PR31Process(element, rootItem.MODUL_KODU);
                        // "PD20", "PU20", "PD21", "PU21" PanelConProcess
                        else if (PanelConPUPDModulesTypes.Contains(rootItem.MODUL_KODU))
                            KXPUPD2021Process(element, rootItem.MODUL_KODU);
                        // "P40", "P41" PanelConProcess
                        else if (PanelConP40P41.Contains(rootItem.MODUL_KODU))
                            KXP40P41Process(element, rootItem.MODUL_KODU);
                        // "TU21", "TD21" TrafoProcess
                        else if (TrafoTUTDModulesTypes.Contains(rootItem.MODUL_KODU))
                            KXTUTDProcess(element, rootItem.MODUL_KODU);
                        // "TR51", "TL51" TrafoProcess
                        else if (TrafoTRTLModulesTypes.Contains(rootItem.MODUL_KODU))
                            KXTRTLPTRTProcess(element, rootItem.MODUL_KODU);
                        // "X" StraightProcess
                        else if (StraightXTypes.Contains(rootItem.MODUL_KODU))
                            StraightXProcess(element, rootItem, unitFactor);
                        // "R" ModulProcess
                        else if (RModules.Contains(rootItem.MODUL_KODU))
                            RModuleProcess(element, rootItem, value, unitFactor);
                        // "S10" EndCloserProcess
                        else if (EndCloserTypes.Contains(rootItem.MODUL_KODU))
                            EndCloserProcess(element, value, unitFactor);
                        else
                        {
                            // Standard Ref Parameters
                            SetParameterValue(element, "Ref", value, unitFactor);
                        }
                    }
                },

                // Busbar Material
                new ParameterConfig
                {
                    ParameterName = "EL_BusbarMaterial",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // AL IS 1, CU IS 2
                        var busbarMaterial = value.ToString().Contains("Al") ? 1 : 2;
                        // Any text containing Al, including Al-II, gives 1, and everything else
                        // gives 2; ToString on a null value throws, and ApplyRules catches it.
                        SetParameterValue(element, "EL_BusbarMaterial", busbarMaterial, unitFactor);
                    }
                },

                // IP Rate
                new ParameterConfig
                {
                    ParameterName = "EL_IPRate",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // 55 için 5 geliyor, 68 için 8 geliyor
                        if (value.ToString() == "5")
                            SetParameterValue(element, "EL_IPRate", 55, unitFactor);
                        else if (value.ToString() == "8")
                            SetParameterValue(element, "EL_IPRate", 68, unitFactor);
                        else
                            SetParameterValue(element, "EL_IPRate", value, unitFactor);                        
                    }
                },

                // Nominal Current
                new ParameterConfig
                {
                    ParameterName = "EL_NominalCurrent",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Only string values are handled; a boxed number fails the as-cast, and
                        // the rule writes nothing.
                        string valueString = value as string;
                        if (valueString != null)
                        {
                            // Keeps the text before the first space, so 1250 A becomes 1250, which
                            // SetParameterValue then converts for the parameter's storage type.
                            string[] parts = valueString.Split(' ');
                            if (parts.Length > 0)
                            {
                                SetParameterValue(element, "EL_NominalCurrent", parts[0], unitFactor);
                            }
                        }
                    }
                },

                // Elbows Offset
                new ParameterConfig
                {
                    ParameterName = "H custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "H custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition H", 1, unitFactor);
                    }
                },

                // Elbows Filet
                new ParameterConfig
                {
                    ParameterName = "AO custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The Flag rule also writes AO custom and AC custom, so when both rules
                        // run for one element, whichever runs last decides the value.
                        SetParameterValue(element, "AO custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition AO", 1, unitFactor);
                    }
                },

                // Elbows Filet
                new ParameterConfig
                {
                    ParameterName = "AC custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "AC custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special edition AC", 1, unitFactor);
                    }
                },

                //lineName
                new ParameterConfig
                {
                    ParameterName = "Line Name",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Line Name", value, unitFactor);
                    }
                },

                //Color
                new ParameterConfig
                {
                    ParameterName = "Color",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // ToString on the value must give an HTML color such as #FF8000 or a known
                        // color name; otherwise ColorTranslator.FromHtml throws, and ApplyRules
                        // logs it.
                        ChangeElementColor(doc, element.Id, value.ToString());
                    }
                },

                // Elbows Flag
                new ParameterConfig
                {
                    ParameterName = "Flag",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The value is the flag size, and FlagControl decides whether it lands in
                        // AO custom or AC custom.
                        FlagControl(rootItem, element, unitFactor, value);
                    }
                },

                // Feeder Box Flange Height Custom
                new ParameterConfig
                {
                    ParameterName = "Flange Height Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Flange Height Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Flange Height", 1, unitFactor);
                    }
                },

                // Feeder Box Flange Width Custom
                new ParameterConfig
                {
                    ParameterName = "Flange Width Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Flange Width Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Flange Width", 1, unitFactor);
                    }
                },

                // Feeder Box Leg Length Custom
                new ParameterConfig
                {
                    ParameterName = "Leg Length Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Unlike the flange rules, the leg length goes through
                        // ParameterConfiguration instead of a direct value-plus-flag write.
                        parameterConfiguration.SetLegLengthCustom(element, rootItem, value, unitFactor);
                    }
                },

                // Feeder Box Leg Between Custom
                new ParameterConfig
                {
                    ParameterName = "Leg Between Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Leg Between Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition Leg Between Length", 1, unitFactor);
                    }
                },

                // Dimension A
                new ParameterConfig
                {
                    ParameterName = "AT Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "AT Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition AT", 1, unitFactor);
                    }
                },

                // Dimension B
                new ParameterConfig
                {
                    ParameterName = "BT Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "BT Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition BT", 1, unitFactor);
                    }
                },

                // Dimension C
                new ParameterConfig
                {
                    ParameterName = "CT Custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "CT Custom", Convert.ToDouble(value), unitFactor);
                        SetParameterValue(element, "Special Edition CT", 1, unitFactor);
                    }
                },

                // Plugin Window Control
                new ParameterConfig
                {
                    ParameterName = "PA custom",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The incoming value is ignored; the window size is read from the item's
                        // own fields, selected by the letter passed here.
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

                // Plugin Window Count
                new ParameterConfig
                {
                    ParameterName = "Plugin_WindowCount",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // This rule also ignores the value and recomputes the window count from
                        // the item.
                        SetPluginWindowCount(element, rootItem, unitFactor);
                    }
                },

                // Fire Barrier Start
                new ParameterConfig
                {
                    ParameterName = "Fire Barrier Start (min.200)",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Use direct value assignment
                        SetParameterValue(element, "Fire Barrier Start (min.200)", Convert.ToDouble(value), unitFactor);
                    }
                },
        
                // Fire Barrier Length
                new ParameterConfig
                {
                    ParameterName = "Fire Barrier (850-1100)",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        SetParameterValue(element, "Fire Barrier (850-1100)", Convert.ToDouble(value), unitFactor);
                    }
                },

                // Fire Barrier Side
                new ParameterConfig
                {
                    ParameterName = "Fire Barrier Side Cresent",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // Only the exact text AY gives 1; any other value, including lower-case
                        // ay, gives 0.
                        if (value.ToString() == "AY")
                            SetParameterValue(element, "Fire Barrier Side Cresent", 1, unitFactor);
                        else
                            SetParameterValue(element, "Fire Barrier Side Cresent", 0, unitFactor);
                    }
                },
        
                //B11
                new ParameterConfig
                {
                    ParameterName = "B11_revit",
                    Action = (element, value, unitFactor, rootItem, doc) =>
                    {
                        // The value is ignored, and reaching this rule alone sets the direction,
                        // to 0 here and to 1 for B10.
                        SetParameterValue(element, "Electric current direction", 0, unitFactor);
                    }
                },

                //B10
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
        /// Runs only when KX_YON holds a value; that number is cast to PluginType, and an undefined
        /// number falls through the switch, skips the size write and still reaches the count step.
        /// </summary>
        private void SetPluginWindowParameter(Element element, ElementJsonDatas rootItem, string windowType, double unitFactor)
        {
            if (!rootItem.KX_YON.HasValue)
                return;
    
            PluginType pluginType = (PluginType)rootItem.KX_YON.Value;
            double? windowValue = null;
            // Names follow the letter, so B gives PB custom and Special Edition PB.
            string parameterName = "P" + windowType + " custom";
            string specialEditionParamName = "Special Edition P" + windowType;
    
            switch (pluginType)
            {
                case PluginType.OneWay_NotrLeft:
                    windowValue = GetWindowValue(rootItem, windowType, false);
                    break;
                // Only the right-hand one-way type reads the _ARKA sizes; both two-way types and
                // the left-hand one-way type read the plain sizes.
                case PluginType.OneWay_NotrRight:
                    windowValue = GetWindowValue(rootItem, windowType, true);
                    break;
                case PluginType.TwoWay_Symmetric:
                case PluginType.TwoWay_Asymmetric:
                    windowValue = GetWindowValue(rootItem, windowType, false);
                    break;
            }
    
            // A missing size leaves both the size parameter and its flag untouched, but the window
            // count below is still written.
            if (windowValue.HasValue)
            {
                SetParameterValue(element, parameterName, windowValue.Value, unitFactor);
                SetParameterValue(element, specialEditionParamName, 1, unitFactor);
            }
    
            // Plugin window count setting
            SetPluginWindowCount(element, rootItem, unitFactor);
        }

        private void SetPluginWindowCount(Element element, ElementJsonDatas rootItem, double unitFactor)
        {
            // Takes PENCERE_SAYISI when it is above zero, else PENCERE_SAYISI_ARKA when it is
            // above zero, else 1; comparisons with a null count are false, so null or non-positive
            // counts fall through, and a null rootItem also ends at 1.
            int windowCount = (rootItem?.PENCERE_SAYISI > 0 ? rootItem.PENCERE_SAYISI : rootItem?.PENCERE_SAYISI_ARKA > 0 ? rootItem.PENCERE_SAYISI_ARKA : 1) ?? 1;
    
            // Turns the count into three on/off switches: a count of 2 gives 1, 1, 0, and any
            // count of 3 or more turns all three on.
            SetParameterValue(element, "1. window", windowCount >= 1 ? 1 : 0, unitFactor);
            SetParameterValue(element, "2. window", windowCount >= 2 ? 1 : 0, unitFactor);
            SetParameterValue(element, "3. window", windowCount >= 3 ? 1 : 0, unitFactor);
        }

        private double? GetWindowValue(ElementJsonDatas rootItem, string windowType, bool useArka)
        {
            // The letter is upper-cased first, so a works like A; letters other than A to E return
            // null.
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
        
        /// <summary>
        /// Ignores the value and always sets S to 1.
        /// </summary>
        private void EndCloserProcess(Element element, object value, double unitFactor)
        {
            SetParameterValue(element, "S", 1, unitFactor);
        }

        private void PhaseOrderControl(Element element, ElementJsonDatas rootItem, double unitFactor, object value)
        {
            // Only the listed modules are touched; others keep whatever neutral setting they
            // already have.
            if (IsPhaseOrderTrafoModuleNames.Contains(rootItem.MODUL_KODU))
            {
                // Any value containing L2-L1 selects neutral 0 and writes RotationAdjusted into
                // the element's Comments; everything else, such as L1-L2, selects 1.
                if (value.ToString().Contains("L2-L1"))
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
            // The Ref rule calls this for X, and only when no length came in does it write the
            // 1000 default, which SetParameterValue still divides by unitFactor.
            if (!rootItem.UZUNLUK.HasValue)
            {
                SetParameterValue(element, "A custom", 1000, unitFactor);
                SetParameterValue(element, "Special edition A", 1, unitFactor);
            }
        }

        private void FlagControl(ElementJsonDatas root, Element element, double unitFactor, object value)
        {
            // Does nothing without a flag size; with one, codes ending in 1 put the flag into AC
            // custom and the others into AO custom, and the remaining slot can receive AY or
            // YUVARLAK.
            if (root.BAYRAK_OLCUSU.HasValue)
            {
                bool isOdd = root.MODUL_KODU.ToString().EndsWith("1");
                if (!root.YUVARLAK.HasValue && !root.AY.HasValue)
                {
                    // When neither second size is present, only the flag is written.
                    SetFlagParameter(element, isOdd ? "AC custom" : "AO custom", value, unitFactor);
                }
                else if (!root.YUVARLAK.HasValue)
                {
                    // Example: MODUL_KODU PL31 with flag 120, AY 50 and no YUVARLAK gives AC
                    // custom 120 and AO custom 50.
                    SetFlagParameter(element, isOdd ? "AC custom" : "AO custom", value, unitFactor);
                    SetFlagParameter(element, isOdd ? "AO custom" : "AC custom", root.AY, unitFactor);
                }
                else if (!root.AY.HasValue)
                {
                    // When only YUVARLAK is present, it fills the slot the flag does not use; when
                    // both AY and YUVARLAK are present, no branch runs.
                    SetFlagParameter(element, isOdd ? "AC custom" : "AO custom", value, unitFactor);
                    SetFlagParameter(element, isOdd ? "AO custom" : "AC custom", root.YUVARLAK, unitFactor);
                }
            }
        }

        private void SetFlagParameter(Element element, string parameterName, object value, double unitFactor)
        {
            // ConvertToDouble unwraps the boxed nullable from AY or YUVARLAK; a non-numeric value
            // throws here and reaches ApplyRules.
            SetParameterValue(element, parameterName, ConvertToDouble(value), unitFactor);
            // Any name other than AC custom gets the AO flag.
            string specialEditionParameter = parameterName == "AC custom" ? "Special edition AC" : "Special edition AO";
            SetParameterValue(element, specialEditionParameter, 1, unitFactor);
        }

        private void RModuleProcess(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            // Only the fields present are written, each through SetParameterValue with the usual
            // conversion and division.
            if (rootItem.ANMA_AKIMI_RD.HasValue)
                SetParameterValue(element, "NominalCurrentCode_Output", rootItem.ANMA_AKIMI_RD, unitFactor);
            if (rootItem.AKIM_TANIMI_RD != null)
                SetParameterValue(element, "NominalCurrent_Output", rootItem.AKIM_TANIMI_RD, unitFactor);
            if (rootItem.BUSBAR_GENISLIK_RD.HasValue)
                SetParameterValue(element, "D_Width", rootItem.BUSBAR_GENISLIK_RD, unitFactor);
            if (rootItem.BUSBAR_YUKSEKLIK_RD.HasValue)
                SetParameterValue(element, "D_Height", rootItem.BUSBAR_YUKSEKLIK_RD, unitFactor);
        }

        /// <summary>
        /// Writes go straight through Parameter.Set, so there is no unit conversion, no read-only
        /// check and no Regenerate; a missing parameter makes Set throw NullReferenceException,
        /// which ApplyRules logs.
        /// </summary>
        private void KXTRTLPTRTProcess(Element element, string modulKodu)
        {
            Parameter paramPhase = element.LookupParameter("Electric current direction");

            switch (modulKodu)
            {
                case "TR51":
                    // TR51 gives 0 and TL51 gives 1; any other code falls to 0.
                    paramPhase.Set(0);
                    break;
                case "TL51":
                    paramPhase.Set(1);
                    break;
                default:
                    paramPhase.Set(0);
                    break;
            }
        }

        private void KXTUTDProcess(Element element, string modulKodu)
        {
            // Uses the same direct Set path as KXTRTLPTRTProcess: TU21 gives neutral 0, and TD21
            // gives 1.
            Parameter paramNeutralInside = element.LookupParameter("Neutral inside");
            switch (modulKodu)
            {
                case "TU21":
                    paramNeutralInside.Set(0);
                    break;
                case "TD21":
                    paramNeutralInside.Set(1);
                    break;
                default:
                    paramNeutralInside.Set(0);
                    break;
            }
        }

        private void KXP40P41Process(Element element, string modulKodu)
        {
            // P40 gives direction 1, while P41 and any other code give 0.
            Parameter paramPhase = element.LookupParameter("Electric current direction");

            switch (modulKodu)
            {
                case "P40":
                    paramPhase.Set(1);
                    break;
                case "P41":
                    paramPhase.Set(0);
                    break;
                default:
                    paramPhase.Set(0);
                    break;
            }
        }

        private void KXPUPD2021Process(Element element, string modulKodu)
        {
            // The letter after P sets the neutral flag, D giving 1 and U giving 0, and the number
            // sets the direction, 20 giving 1 and 21 giving 0; other codes change nothing.
            Parameter paramNeutralInside = element.LookupParameter("Neutral inside");
            Parameter paramPhase = element.LookupParameter("Electric current direction");

            switch (modulKodu)
            {
                case "PD20":
                    paramPhase.Set(1);
                    paramNeutralInside.Set(1);
                    break;
                case "PD21":
                    paramPhase.Set(0);
                    paramNeutralInside.Set(1);
                    break;
                case "PU20":
                    paramPhase.Set(1);
                    paramNeutralInside.Set(0);
                    break;
                case "PU21":
                    paramPhase.Set(0);
                    paramNeutralInside.Set(0);
                    break;
                default:
                    break;
            }

        }

        private void KXPL30PL31PR30PR31Process(Element element, string modulKodu)
        {
            // Suffix 30 gives direction 1 and suffix 31 gives 0; neutral is 1 for PL31 and PR30
            // and 0 for PL30 and PR31.
            Parameter paramNeutralInside = element.LookupParameter("Neutral inside");
            Parameter paramPhase = element.LookupParameter("Electric current direction");

            switch (modulKodu)
            {
                case "PL30":
                    paramPhase.Set(1);
                    paramNeutralInside.Set(0);
                        break;
                case "PL31":
                    paramPhase.Set(0);
                    paramNeutralInside.Set(1);
                    break;
                case "PR30":
                    paramPhase.Set(1);
                    paramNeutralInside.Set(1);
                    break;
                case "PR31":
                    paramPhase.Set(0);
                    paramNeutralInside.Set(0);
                    break;
                default:
                    break;
            }
        }

        private void KXP10P11Process(Element element, string modulKodu)
        {
            // P10 gives direction 1, while P11 and anything else give 0.
            Parameter paramPhase = element.LookupParameter("Electric current direction");

            switch (modulKodu)
            {
                case "P10":
                    paramPhase.Set(1);
                    break;
                case "P11":
                    paramPhase.Set(0);
                    break;
                default:
                    paramPhase.Set(0);
                    break;
            }
        }

        // "TO", "TYR","TYL" Module Datas
        private void TModuleProcess(Element element, string modulKodu)
        {
            // The Ref rule reaches this for TO, TYR and TYL; as with the other module switches,
            // the Ref parameter itself is not written on this path.
            Parameter paramPhase = element.LookupParameter("Electric current direction");
            Parameter paramNeutral = element.LookupParameter("Elbow current direction");

            switch (modulKodu)
            {
                // TO sets direction 0 and elbow direction 1, TYR sets 1 and 0, and TYL takes the
                // default of 0 and 0.
                case "TO":
                    paramPhase.Set(0);
                    paramNeutral.Set(1);
                    break;
                case "TYR":
                    paramPhase.Set(1);
                    paramNeutral.Set(0);
                    break;
                default:
                    paramPhase.Set(0);
                    paramNeutral.Set(0);
                    break;
            }
        }

        // "U","D","R","L" Module Datas
        private void ElbowsProcess(Element element, ElementJsonDatas rootItem, double unitFactor)
        {
            // The names come from the general table as D_Height and D_Width, so this method
            // depends on those two mappings being registered.
            string fireBarrierHeightLengthGenerator = GetRevitName("BUSBAR_YUKSEKLIK");
            string fireBarrierWidthLengthGenerator = GetRevitName("BUSBAR_GENISLIK");
            // The UIDocument wrapper is used only to refresh the active view after the writes.
            var uidoc = new UIDocument(element.Document);

            if (HeightWidthSwapModules.Contains(rootItem.MODUL_KODU))
            {
                if (string.IsNullOrEmpty(fireBarrierHeightLengthGenerator) || string.IsNullOrEmpty(fireBarrierWidthLengthGenerator))
                    return;

                // Height and width are crossed: an item with BUSBAR_GENISLIK 150 and
                // BUSBAR_YUKSEKLIK 100 gets D_Height 150 and D_Width 100; .Value throws
                // InvalidOperationException when a size is missing, and ApplyRules logs it.
                SetParameterValue(element, fireBarrierHeightLengthGenerator, rootItem.BUSBAR_GENISLIK.Value, unitFactor);
                SetParameterValue(element, fireBarrierWidthLengthGenerator, rootItem.BUSBAR_YUKSEKLIK.Value, unitFactor);
                uidoc.RefreshActiveView();
            }
            else
            {
                // Codes in neither swap list return here without any write.
                if (!WidthHeightSwapModules.Contains(rootItem.MODUL_KODU) || string.IsNullOrEmpty(fireBarrierHeightLengthGenerator) || string.IsNullOrEmpty(fireBarrierWidthLengthGenerator))
                    return;

                SetParameterValue(element, fireBarrierHeightLengthGenerator, rootItem.BUSBAR_YUKSEKLIK.Value, unitFactor);
                SetParameterValue(element, fireBarrierWidthLengthGenerator, rootItem.BUSBAR_GENISLIK.Value, unitFactor);
            }

            // ElbowFixer reads Ref after the size writes, which SetParameterValue has already
            // followed with Regenerate, so the comparison sees the recomputed value.
            uidoc.RefreshActiveView();
            ElbowFixer(element, rootItem, unitFactor);
            uidoc.RefreshActiveView();
        }

        /// <summary>
        /// Tries parameter combinations until the element's Ref text equals MODUL_KODU: first as
        /// written, then with width and height swapped, then swapped with Neutral inside flipped;
        /// if none matches, it swaps back and leaves the flipped neutral in place.
        /// </summary>
        private void ElbowFixer(Element element, ElementJsonDatas rootItem, double unitFactor)
        {
            var uidoc = new UIDocument(element.Document);
            Parameter moduleN = element.LookupParameter("Ref");

            // Without a Ref parameter there is nothing to compare against, so no change is
            // attempted.
            if (moduleN == null)
                return;

            string getParamModuleCode = moduleN.AsString();
            // If Ref already matches, the sizes written by ElbowsProcess stay as they are.
            if (getParamModuleCode == rootItem.MODUL_KODU)
                return;

            string D_HEIGHT = GetRevitName("BUSBAR_YUKSEKLIK");
            string D_WIDTH = GetRevitName("BUSBAR_GENISLIK");
            if (string.IsNullOrEmpty(D_HEIGHT) || string.IsNullOrEmpty(D_WIDTH))
                return;

            Parameter neutralDirection = element.LookupParameter("Neutral inside");
            // -1 stands for a missing Neutral inside and is only used when the parameter exists.
            int originalNeutralInside = -1;
            if (neutralDirection != null)
            {
                originalNeutralInside = neutralDirection.AsInteger();
            }

            SwapWidthHeight(element, D_WIDTH, D_HEIGHT, unitFactor, rootItem);
            // Rereads Ref after SwapWidthHeight has regenerated the document.
            getParamModuleCode = moduleN.AsString();

            if (getParamModuleCode == rootItem.MODUL_KODU)
                return;

            if (neutralDirection != null)
            {
                // Flips 0 to 1 and any non-zero value to 0.
                int newNeutralValue = originalNeutralInside == 0 ? 1 : 0;
                neutralDirection.Set(newNeutralValue);
                // Regenerates so that the reread below sees the values recomputed after the flip.
                element.Document.Regenerate();
                uidoc.RefreshActiveView();

                // Check if the ModuleCode parameter becomes the desired value after modifying the "Neutral inside" parameter
                getParamModuleCode = moduleN.AsString();
                if (getParamModuleCode == rootItem.MODUL_KODU)
                    return;

                // The second swap restores the original width and height while the neutral flip
                // stays, and Ref is not checked again.
                SwapWidthHeight(element, D_WIDTH, D_HEIGHT, unitFactor, rootItem);
            }
            // Also reached when Neutral inside is missing, in which case the swapped sizes are
            // left in place.
            uidoc.RefreshActiveView();
        }

        /// <summary>
        /// Exchanges the two values as stored, in Revit internal units, so unitFactor and rootItem
        /// are not used; a missing name or parameter returns with nothing changed.
        /// </summary>
        private void SwapWidthHeight(Element element, string d_width, string d_height, double unitFactor, ElementJsonDatas rootItem)
        {
            var uidoc = new UIDocument(element.Document);

            if (string.IsNullOrEmpty(d_height) || string.IsNullOrEmpty(d_width))
                return;

            // Get parameters
            Parameter paramWidth = element.LookupParameter(d_width);
            Parameter paramHeight = element.LookupParameter(d_height);

            if (paramWidth == null || paramHeight == null)
                return;

            double widthValue = paramWidth.AsDouble();
            double heightValue = paramHeight.AsDouble();

            // Both old values are read before either write, so the second Set still has the
            // original width; the Regenerate between the writes runs after the first write only.
            paramWidth.Set(heightValue);
            element.Document.Regenerate();

            paramHeight.Set(widthValue);

            element.Document.Regenerate();
            uidoc.RefreshActiveView();
        }

        public string GetRevitName(string sapName)
        {
            // Does an exact, case-sensitive lookup on the expanded keys; an unknown name returns
            // null rather than throwing.
            sapToRevitMapping.TryGetValue(sapName, out string revitValue);
            return revitValue;
        }

        /// <summary>
        /// Builds a key from the root item's group and conductor plus this element's module code,
        /// so KX, Al and L give KX-Al-L, and then looks it up in the same table.
        /// </summary>
        public string GetRevitName(ElementJsonDatas rootElementData, ElementJsonDatas elementData)
        {
            string createdSAPName = string.Empty;

            // An empty part is skipped together with its hyphen, so a missing group gives a key
            // starting with a hyphen, which matches no registered entry.
            if (!string.IsNullOrEmpty(rootElementData.ANA_URUN_GRUBU))
                createdSAPName += rootElementData.ANA_URUN_GRUBU;

            if (!string.IsNullOrEmpty(rootElementData.ILETKEN_CINSI))
                createdSAPName += "-" + rootElementData.ILETKEN_CINSI;

            if (!string.IsNullOrEmpty(elementData.MODUL_KODU))
                createdSAPName += "-" + elementData.MODUL_KODU;

            // A fire barrier takes precedence over any plug-in suffix, turning KX-Al-STD into
            // KX-Al-STD-Fire.
            if (elementData.YANGIN_BARIYER != null)
                createdSAPName += "-Fire";
            else
            {
                // A plug-in suffix needs EK_TIPI P plus both KX_YON and the rear window count;
                // without both numbers the bare key is used.
                if (!string.IsNullOrEmpty(elementData.EK_TIPI) && elementData.EK_TIPI == "P")
                {
                    if (elementData.KX_YON.HasValue && elementData.PENCERE_SAYISI_ARKA.HasValue)
                    {
                        // Example: TwoWay_Symmetric with PENCERE_SAYISI_ARKA 2 turns KX-Cu-STD
                        // into KX-Cu-STD-2-Symmetric; only the 1, 2 and 3 symmetric suffixes and
                        // the two one-way suffixes are registered, so other results return null.
                        string pluginTypeSuffix = GetPluginTypeSuffix(elementData.KX_YON.Value, elementData.PENCERE_SAYISI_ARKA.Value);
                        createdSAPName += pluginTypeSuffix;
                    }
                }
            }

            sapToRevitMapping.TryGetValue(createdSAPName, out string revitValue);
            return revitValue;
        }

        private string GetPluginTypeSuffix(int kxYon, int windowCount)
        {
            // An unknown number cast to PluginType lands in the default branch and is treated as
            // symmetric.
            PluginType pluginType = (PluginType)kxYon;

            switch (pluginType)
            {
                case PluginType.OneWay_NotrLeft:
                    return $"-OneWay_NotrLeft";
                case PluginType.TwoWay_Symmetric:
                    return $"-{windowCount}-Symmetric";
                case PluginType.OneWay_NotrRight:
                    return $"-OneWay_NotrRight";
                case PluginType.TwoWay_Asymmetric:
                    // No key in the tables ends in -Asymmetric, so this suffix leads to a null
                    // name.
                    return $"-{windowCount}-Asymmetric";
                default:
                    return $"-{windowCount}-Symmetric"; // Fallback
            }
        }
        
        public string GetSapName(string revitName)
        {
            // Returns the last key written for the name, so the elbow family registered by
            // KX-(Al|Cu)-(L|R|U|D) gives KX-Cu-D; unknown names give null.
            revitToSapMapping.TryGetValue(revitName, out string sapValue);
            return sapValue;
        }

        /// <summary>
        /// Returns false when no rule has this name or when the rule throws; true means the rule
        /// ran, not that a value landed, since SetParameterValue quietly skips missing or read-only
        /// parameters and logs its own failures.
        /// </summary>
        public bool ApplyRules(Element element, string parameterName, object value, double unitFactor, ElementJsonDatas rootItem, Document doc)
        {
            try
            {
                // Names are compared with ordinal equality, so they must match the ParameterName
                // strings exactly, including case and spaces.
                var config = parameterConfigs.FirstOrDefault(c => c.ParameterName == parameterName);
                if (config == null)
                    return false;

                config.Action(element, value, unitFactor, rootItem, doc);
                return true;
            }
            catch (Exception ex)
            {
                // Logged once per failed rule; any writes the rule made before the exception
                // remain on the element.
                ErrorLogger.LogElementError(
                    ErrorCode.ParameterValueSetFailed,
                    $"Parameter rule application failed: {parameterName}",
                    rootItem, rootItem, ex);
                return false;
            }
        }

        /// <summary>
        /// The central write path for most rules: it looks up the parameter by name, converts the
        /// value to the parameter's storage type, applies unitFactor to doubles and then
        /// regenerates.
        /// </summary>
        public void SetParameterValue(Element element, string parameterName, object value, double unitFactor)
        {
            Parameter param = element.LookupParameter(parameterName);
            // Missing or read-only parameters are skipped without logging and without Regenerate.
            if (param == null || param.IsReadOnly) return;

            try
            {
                // A conversion failure is logged inside ConvertValueToTargetType and the original
                // value comes back, so the type tests below write nothing.
                value = ConvertValueToTargetType(param.StorageType, value);

                // EL_BarCount is forced to int even on a Double parameter, where
                // SetDoubleParameter's int branch passes it to Set without dividing by unitFactor;
                // a fractional value such as 4.5 throws, and the catch below logs it.
                if (parameterName == "EL_BarCount")
                    value = ConvertToInteger(value);

                switch (param.StorageType)
                {
                    case StorageType.Integer:
                        SetIntegerParameter(param, value, unitFactor);
                        break;
                    case StorageType.Double:
                        SetDoubleParameter(param, value, unitFactor);
                        break;
                    case StorageType.String:
                        // String parameters get the text produced by ToString on the original
                        // value.
                        if (value is string strValue)
                            param.Set(strValue);
                        break;
                    case StorageType.ElementId:
                        if (value is int intValue)
                            param.Set(new ElementId(intValue));
                        break;
                }
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogError(Exceptions.ErrorCode.ParameterValueSetFailed,
                    "Failed to set parameter value",
                    $"Parameter: {parameterName}, Value: {value}", ex);
            }

            // Runs after every attempted write, including logged failures, so later reads in the
            // same rule, such as ElbowFixer's Ref checks, see recomputed values.
            element.Document.Regenerate();
        }

   
        /// <summary>
        /// The default branch covers storage types outside the four named ones by converting to
        /// double.
        /// </summary>
        private object ConvertValueToTargetType(StorageType storageType, object value)
        {
            try
            {
                switch (storageType)
                {
                    case StorageType.Integer:
                        return ConvertToInteger(value);
                    case StorageType.Double:
                        return ConvertToDouble(value);
                    case StorageType.String:
                        // A null value throws here, is logged, and comes back as null, so nothing
                        // is written.
                        return value.ToString();
                    case StorageType.ElementId:
                        return ConvertToElementId(value);
                    default:
                        return ConvertToDouble(value);
                }
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogError(Exceptions.ErrorCode.ParameterValueSetFailed,
                    "Failed to convert value to target type",
                    $"Value: {value}, Target type: {storageType}", ex);
                // Returning the unconverted value lets SetParameterValue continue, and its type
                // checks then decide whether anything is set.
                return value;
            }
        }

        private double ConvertToDouble(object value)
        {
            // Boxed doubles pass through; anything else goes through ToString and double.TryParse
            // with the current culture, so a boxed int 5 becomes 5.0, and the decimal separator
            // accepted depends on machine settings.
            if (value is double d)
                return d;

            if (double.TryParse(value.ToString(), out double result))
                return result;

            // Thrown to the caller: ConvertValueToTargetType catches and logs it, while
            // SetFlagParameter lets it reach ApplyRules.
            throw new InvalidCastException($"Cannot convert {value} to double.");
        }
        
        private int ConvertToInteger(object value)
        {
            // Boxed ints pass through; a boxed double 5.0 prints as 5 and parses, while 5.5 or
            // text carrying a unit throws.
            if (value is int i)
                return i;

            if (int.TryParse(value.ToString(), out int result))
                return result;

            throw new InvalidCastException($"Cannot convert {value} to integer.");
        }

        private ElementId ConvertToElementId(object value)
        {
            if (value is ElementId elementId)
                return elementId;

            // Numeric text, or a boxed number that prints as a whole number, becomes an ElementId.
            if (int.TryParse(value.ToString(), out int result))
                return new ElementId(result);

            throw new InvalidCastException($"Cannot convert {value} to ElementId.");
        }
        
        private void SetDoubleParameter(Parameter parameter, object value, double unitFactor)
        {
            // Doubles are divided by unitFactor, so 2000 with a factor of 10 stores 200; ints are
            // stored unchanged.
            if (value is double d)
            {
                parameter.Set(d / unitFactor);
            }
            else if (value is int i)
            {
                parameter.Set(i);
            }
        }
       
        private void SetIntegerParameter(Parameter parameter, object value, double unitFactor)
        {
            // Ints are stored unchanged; doubles are divided by unitFactor and truncated toward
            // zero, so 7.9 with a factor of 1 becomes 7.
            if (value is int i)
            {
                parameter.Set(i);
            }
            else if (value is double d)
            {
                parameter.Set((int)(d / unitFactor));
            }
        }

        //Element changing color 
        private void ChangeElementColor(Document doc, ElementId id, string hexColor)
        {
            // Accepts HTML forms such as #RRGGBB and color names known to ColorTranslator; the
            // alpha channel is dropped when the Revit color is built.
            System.Drawing.Color systemColor = ColorTranslator.FromHtml(hexColor);
            Autodesk.Revit.DB.Color revitColor = new Autodesk.Revit.DB.Color(systemColor.R, systemColor.G, systemColor.B);
            // A fresh OverrideGraphicSettings replaces any existing override on this element in
            // the view, leaving only the projection line color overridden.
            OverrideGraphicSettings overrideSettings = new OverrideGraphicSettings();
            overrideSettings.SetProjectionLineColor(revitColor);
            // Applies to the document's active view only; other views keep their own overrides.
            doc.ActiveView.SetElementOverrides(id, overrideSettings);
        }
    }
}
