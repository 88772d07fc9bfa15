/*
 * Holds one product row and its characteristics, which link back through `ProductID`. The
 * characteristic collection starts as an empty list.
 */
using System.Collections.Generic;

namespace Busbar_2025.SapDataManagerAPI
{
    public class Product
    {
        public int ProductID { get; set; }
        /// <summary>
        /// Defaults to empty rather than null, unlike the other string properties here.
        /// </summary>
        public string MATNR { get; set; } = string.Empty;
        public string SPART { get; set; }
        public string ANA_URUN_GRUBU { get; set; }
        public string ALT_URUN_GRUBU { get; set; }

        public ICollection<Characteristic> Characteristics { get; set; }

        public Product()
        {
            Characteristics = new List<Characteristic>();
        }
    }
}
