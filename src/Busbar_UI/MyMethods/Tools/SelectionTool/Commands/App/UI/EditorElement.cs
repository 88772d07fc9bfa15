/*
 * Holds per-element data about one Revit element as a set of mutable auto-properties with no
 * behavior of its own; callers fill in and read the values directly.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Busbar_2023_2024.Commands.App.UI
{
    class EditorElement
    {
        
        public bool Used { get; set; }
        /// <summary>
        /// A Revit ElementId, which identifies an element only within its own document.
        /// </summary>
        public ElementId ElementId { get; set; }

        public int G_ProductTypeId { get; set; }
        public int NoutralValue { get; set; }
        public int ElectricalVal { get; set; }
        public string Comments { get; set; }
        public double NominalCurrent { get; set; }
        public double Voltage { get; set; }
        public int Elbow_ElectricalVal { get; set; }
        public int UsageCount { get; set; }
        public int ConnectorCount { get; set; }

        public int EmptyConnectorCount { get; set; }

        /// <summary>
        /// These four counters start at 0 explicitly, the same as the int default.
        /// </summary>
        public int Special_Edition_C { get; set; } = 0;
        public int Special_Edition_O { get; set; } = 0;
        public int Special_Edition_AO { get; set; } = 0;
        public int Special_Edition_AC { get; set; } = 0;

        /// <summary>
        /// The Revit API color type, not System.Drawing.Color.
        /// </summary>
        public Autodesk.Revit.DB.Color Color { get; set; }

        /// <summary>
        /// None of these list or XYZ properties has an initializer, so each is null until a caller
        /// assigns it; check before adding or iterating.
        /// </summary>
        public List<Connector> Connectors { get; set; }
        public List<XYZ> Element_Noutral_Directions { get; set; }
        public List<XYZ> Element_Electrical_Directions { get; set; }
        public List<XYZ> Element_Electrical_Direction_Points { get; set; }
        public List<XYZ> Element_Noutral_Direction_Points { get; set; }
        public XYZ Element_Electrical_Direction { get; set; }
        public XYZ Element_Noutral_Direction { get; set; }
    }
}
