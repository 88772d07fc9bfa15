/*
 * Holds one element's family name, compared dimensions and assigned position number.
 */
namespace Busbar_2025.Commands.App.UI
{
    public class PositionInfoCollector
    {
        public string Name { get; set; }

        public ElementLookupParameters ElementLookupParameters { get; set; }
        public int PositionNumber { get; set; }
    }
}
