/*
 * Holds one characteristic row linked to a product through `ProductID`, together with its list of
 * constraints. The constructor starts that list empty, so constraints can be added without a null
 * check. The setter still allows the list to be replaced, including with null.
 */
using System.Collections.Generic;

namespace Busbar_2025.SapDataManagerAPI
{
    public class Characteristic
    {
        public int CharacteristicID { get; set; }
        public int ProductID { get; set; }
        public string ATNAM { get; set; }
        public string ATINN { get; set; }
        public string ATWRT { get; set; }
        public string ATWTB { get; set; }
        public string ATFLV { get; set; }
        public string ATFOR { get; set; }
        public string KISIT_VAR { get; set; }
        public string ZLOJ { get; set; }
        public string NO_INPUT { get; set; }
        public string KARAK_GRUP { get; set; }

        public ICollection<Constraint> Constraints { get; set; }

        public Characteristic()
        {
            // A fresh list per instance, so characteristics never share a constraint collection.
            Constraints = new List<Constraint>();
        }
    }
}
