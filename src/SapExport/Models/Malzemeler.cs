/*
 * Holds one material row as plain settable properties, with no logic of its own. Reference and
 * nullable properties default to null, but the two `DateTime` timestamps are non-nullable value
 * types. If those timestamps are never assigned they keep `DateTime.MinValue`, which is not the
 * same as being unset.
 */
using System;

namespace Busbar_2025.SapExport.Models
{
    public class Malzemeler
    {
        public int Id { get; set; }
        public string Matnr { get; set; }
        public string Spart { get; set; }
        public string AnaUrunGrubu { get; set; }
        public string AltUrunGrubu { get; set; }
        public string EasyBusbar { get; set; }
        public string EasyList { get; set; }

        public string Tr { get; set; }
        public string En { get; set; }
        public string Ru { get; set; }
        public string It { get; set; }
        public string Vrkme { get; set; }
        public string Msehl { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays null rather than 0; `Katsy` behaves the same way.
        /// </summary>
        public int? Umrez { get; set; }
        public int? Katsy { get; set; }
        public string Meins { get; set; }
        public string VkorgAll { get; set; }
        public string Mtart { get; set; }
        /// <summary>
        /// `decimal?` keeps the stored value exact instead of rounding it the way a double would.
        /// </summary>
        public decimal? Ntgew { get; set; }
        public string Gewei { get; set; }
        public string Zzsdpic { get; set; }
        /// <summary>
        /// Not nullable, so an unassigned value reads as `DateTime.MinValue`; `UpdatedAt` behaves
        /// the same way.
        /// </summary>
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }

    }
}
