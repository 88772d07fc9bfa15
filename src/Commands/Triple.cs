/*
 * A property bag for one element's id, ampere, voltage, usage count, and its neutral and
 * electrical direction lists; the lists start null.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Busbar_2025.Commands
{
    class Triple
    {
        public double Ampere { get; set; }
        public ElementId ElementId { get; set; }
        public double Voltage { get; set; }
        public int UsageCount { get; set; }
        public List<XYZ> Element_Noutral_Directions { get; set; }
        public List<XYZ> Element_Electrical_Directions { get; set; }
    }
}
