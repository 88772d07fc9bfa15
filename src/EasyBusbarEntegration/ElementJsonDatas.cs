/*
 * Holds one element record as plain settable properties, grouped by element kind in the comments
 * below. The record nests through `children` to form a tree, and `matrixWorld` carries a flat list
 * of numbers. Every property is a reference type or a nullable value type, so any field a record
 * does not supply stays null rather than becoming zero or empty.
 */
using System.Collections.Generic;

namespace Busbar_2025.EasyBusbarEntegration
{
    /// <summary>
    /// A single shape covers every element kind, so a given record fills only the groups that apply
    /// to it and leaves the others null.
    /// </summary>
    public class ElementJsonDatas
    {
        public string type { get; set; }
        public string owner { get; set; }
        public string lineName { get; set; }
        public string ANA_URUN_GRUBU { get; set; }
        public string ALT_URUN_GRUBU { get; set; }
        public string ILETKEN_CINSI { get; set; }
        public string AKIM_TANIMI { get; set; }
        /// <summary>
        /// Nullable ints keep an absent value (null) apart from a real 0, so readers must check
        /// `HasValue` before using them.
        /// </summary>
        public int? ANMA_AKIMI { get; set; }
        public int? KORUMA_SINIFI { get; set; }
        public string ILETKEN_SAYISI { get; set; }
        public int? BUSBAR_GENISLIK { get; set; }
        public int? BUSBAR_YUKSEKLIK { get; set; }
        public int? SAPCode { get; set; }
        public string MODUL_KODU { get; set; }

        //Single Phase element
        public int? BASLANGIC { get; set; }
        public int? L1_N { get; set; }
        public int? L2_L1 { get; set; }
        public int? L3_L2 { get; set; }
        public int? PE_L3 { get; set; }
        public int? BITIS { get; set; }
       

        //Three Phase element
        public double? A_B { get; set; }
        /// <summary>
        /// The space in `double ?B_C` does not change the type; it is still a nullable double like
        /// its neighbours.
        /// </summary>
        public double ?B_C { get; set; }
        public double? C_D { get; set; }
        public double? D_E { get; set; }
        public double? BOGAZ_BOYU { get; set; }
        public double? EKSEN_OLCUSU { get; set; }
        public string FAZ_SIRASI { get; set; }
        public string EK_TIPI { get; set; }
        public double? YUVARLAK { get; set; }
        public double? OFFSET { get; set; }
        public double? AY { get; set; }

        //CH element ilave
        public double? UZUNLUK { get; set; }
        public double? ACI { get; set; }
        public string ProductName { get; set; }
        public string color { get; set; }
        public double? FLANS_BOYU { get; set; }
        public double? FLANS_ENI { get; set; }
        public double? BACAK_BOYU { get; set; }
        public double? BACAK_ARASI { get; set; }
        public double? BAYRAK_OLCUSU { get; set; }
        public double? A_OLCUSU { get; set; }
        public double? B_OLCUSU { get; set; }
        public double? C_OLCUSU { get; set; }
        public double? rotationAxe { get; set; }

        //Rezapa
        public int? BUSBAR_GENISLIK_RD { get; set; }
        public int? BUSBAR_YUKSEKLIK_RD { get; set; }
        public string AKIM_TANIMI_RD { get; set; }
        public int? ANMA_AKIMI_RD { get; set; }
        public string YANGIN_BARIYER { get; set; }

        //Rezapa Window Feeder
        public int? PENCERE_SAYISI_ARKA { get; set; }
        public int? PENCERE_SAYISI { get; set; }
        public int? KX_YON { get; set; }
        public double? PENCERE_OLCUSU_A { get; set; }
        public double? PENCERE_OLCUSU_A_ARKA { get; set; }
        public double? PENCERE_OLCUSU_B { get; set; }
        public double? PENCERE_OLCUSU_B_ARKA { get; set; }
        public double? PENCERE_OLCUSU_C { get; set; }
        public double? PENCERE_OLCUSU_C_ARKA { get; set; }
        public double? PENCERE_OLCUSU_D { get; set; }
        public double? PENCERE_OLCUSU_D_ARKA { get; set; }
        public double? PENCERE_OLCUSU_E { get; set; }
        public double? PENCERE_OLCUSU_E_ARKA { get; set; }

        //Rezapa Fire Barrier
        public double? YANGIN_BAR_UZUNLUK { get; set; }
        public double? YANGIN_BAR_BASLANGIC { get; set; }
        public string YANGIN_BAR_YON { get; set; }

        /// <summary>
        /// The list's length is not checked here; any code that reads it as a fixed-size matrix has
        /// to verify the count itself.
        /// </summary>
        public List<double> matrixWorld { get; set; }
        /// <summary>
        /// Recursive property, so records form a tree of any depth; it is not initialised, so a
        /// record with no children may hold null rather than an empty list.
        /// </summary>
        public List<ElementJsonDatas> children { get; set; }

        /// <summary>
        /// The empty constructor leaves every property at its default, which is null for all of
        /// them, including both lists.
        /// </summary>
        public ElementJsonDatas()
        {
        }

    }
}
