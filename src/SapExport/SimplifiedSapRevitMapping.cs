/*
 * Holds a two-way table between SAP characteristic names and Revit parameter names, filled once by
 * the constructor. Lookups in either direction return null for an unknown name, and the list
 * methods expose the key sets of the two dictionaries.
 */
using System.Collections.Generic;

namespace Busbar_2025.SapExport
{
    public class SimplifiedSapRevitMapping
    {
        /// <summary>
        /// Both dictionaries use the default string comparer, so lookups are case-sensitive.
        /// </summary>
        private Dictionary<string, string> sapToRevitMapping;
        private Dictionary<string, string> revitToSapMapping;

        public SimplifiedSapRevitMapping()
        {
            InitializeMappings();
        }

        /// <summary>
        /// Each AddMapping writes both directions, so call order decides the reverse entry when a
        /// Revit name repeats.
        /// </summary>
        private void InitializeMappings()
        {
            sapToRevitMapping = new Dictionary<string, string>();
            revitToSapMapping = new Dictionary<string, string>();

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

            AddMapping("A_OLCUSU", "AT Custom");
            AddMapping("B_OLCUSU", "BT Custom");
            AddMapping("C_OLCUSU", "CT Custom");
            AddMapping("PENCERE_OLCUSU_A", "PA custom");
            AddMapping("PENCERE_OLCUSU_B", "PB custom");
            AddMapping("PENCERE_OLCUSU_C", "PC custom");
            AddMapping("PENCERE_OLCUSU_D", "PD custom");
            AddMapping("PENCERE_OLCUSU_A_ARKA", "PA Back custom");
            AddMapping("PENCERE_OLCUSU_B_ARKA", "PB Back custom");
            AddMapping("PENCERE_OLCUSU_C_ARKA", "PC Back custom");
            AddMapping("PENCERE_OLCUSU_D_ARKA", "PD Back custom");
            AddMapping("KX_YON", "KX Direction (D) Number");


            AddMapping("PENCERE_SAYISI_ARKA", "Number Of Window (Back)");
            AddMapping("PENCERE_SAYISI", "Number Of Window");

            AddMapping("YANGIN_BAR_BASLANGIC", "Fire Barrier Start (min.200)");
            AddMapping("YANGIN_BAR_UZUNLUK", "Fire Barrier Dim");
            AddMapping("YANGIN_BAR_YON", "Fire Barrier Side Cresent");

            // Shares its Revit name with YANGIN_BAR_YON; being added later, it is what GetSapName
            // returns for "Fire Barrier Side Cresent", while both SAP names still map forward.
            AddMapping("YANGIN_BARIYER", "Fire Barrier Side Cresent");


        }

        /// <summary>
        /// Indexer assignment overwrites an earlier entry with the same key instead of throwing.
        /// </summary>
        private void AddMapping(string sapName, string revitName)
        {
            sapToRevitMapping[sapName] = revitName;
            revitToSapMapping[revitName] = sapName;
        }

        /// <summary>
        /// Returns null for an unknown name; a null argument makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public string GetRevitName(string sapName)
        {
            sapToRevitMapping.TryGetValue(sapName, out string revitName);
            return revitName;
        }

        public string GetSapName(string revitName)
        {
            revitToSapMapping.TryGetValue(revitName, out string sapName);
            return sapName;
        }

        /// <summary>
        /// Returns the live key collection, not a copy; the Revit list can be shorter than the SAP
        /// list because several SAP names share a Revit name.
        /// </summary>
        public IEnumerable<string> GetAllSapParameters()
        {
            return sapToRevitMapping.Keys;
        }

        public IEnumerable<string> GetAllRevitParameters()
        {
            return revitToSapMapping.Keys;
        }
    }
}
