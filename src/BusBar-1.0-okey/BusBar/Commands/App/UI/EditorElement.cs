/*
 * A plain mutable record for one Revit element: its ElementId, numeric and text values, a Color,
 * its connectors and lists of XYZ vectors and points, with no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    class EditorElement
    {
        /// <summary>
        /// Starts false, and nothing in this class changes it, so callers must set it themselves.
        /// </summary>
        public bool Used { get; set; } = false;
        public ElementId ElementId { get; set; }
        public int G_ProductTypeId { get; set; }
        public Int32 NoutralValue { get; set; }
        public Int32 ElectricalVal { get; set; }
        public string Comments { get; set; }
        public double NominalCurrent { get; set; }
        public double Voltage { get; set; }

        public Int32 Elbow_ElectricalVal { get; set; }
        /// <summary>
        /// These counters start at zero, unlike the list properties below.
        /// </summary>
        public int UsageCount { get; set; } = 0;
        public int ConnectorCount { get; set; } = 0;
        public Int32 EmptyConnectorCount { get; set; } = 0;
        public Int32 Special_Edition_C { get; set; } = 0;
        public Int32 Special_Edition_O { get; set; } = 0;
        public Int32 Special_Edition_AO { get; set; } = 0;
        public Int32 Special_Edition_AC { get; set; } = 0;
        public Color Color { get; set; }
        /// <summary>
        /// Null by default, so callers must assign a list before adding to it.
        /// </summary>
        public List<Connector> Connectors { get; set; }
        public List<XYZ> Element_Noutral_Directions { get; set; }
        public List<XYZ> Element_Electrical_Directions { get; set; }
        public List<XYZ> Element_Electrical_Direction_Points { get; set; }
        public List<XYZ> Element_Noutral_Direction_Points { get; set; }
        /// <summary>
        /// Nothing here keeps this single vector consistent with the direction lists above.
        /// </summary>
        public XYZ Element_Electrical_Direction { get; set; }
        public XYZ Element_Noutral_Direction { get; set; }
    }
}
