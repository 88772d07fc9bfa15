/*
 * One constraint row tied to a characteristic by `CharacteristicID`, with `MIN_D` and `MAX_D`
 * stored as strings.
 */
namespace Busbar_2025.SapDataManagerAPI
{
    public class Constraint
    {
        public int ConstraintID { get; set; }
        public int CharacteristicID { get; set; }
        public string KOL_SIRASI { get; set; }
        public string MIN_D { get; set; }
        public string MAX_D { get; set; }
    }
}
