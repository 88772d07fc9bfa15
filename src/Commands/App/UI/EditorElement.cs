/*
 * Plain data holder for one Revit element's state: id, type and electrical values, connector lists
 * and counts, a color, and direction vectors with matching points. There is no logic; each
 * property starts at a fixed default so unset fields read predictably.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Busbar_2025.Commands.App.UI
{
    class EditorElement
    {
        public bool Used { get; set; } = false;
        /// <summary>
        /// Null until a caller assigns an element.
        /// </summary>
        public ElementId ElementId { get; set; } = null;
        public int G_ProductTypeId { get; set; } = 0;
        public int NoutralValue { get; set; } = 0;
        public int ElectricalVal { get; set; } = 0;
        public string Comments { get; set; } = "";
        public double NominalCurrent { get; set; } = 0;
        public double Voltage { get; set; } = 0;
        public int Elbow_ElectricalVal { get; set; } = 0;
        public int UsageCount { get; set; } = 0;
        public int ConnectorCount { get; set; } = 0;
        /// <summary>
        /// Set independently; nothing here keeps it consistent with Connectors.
        /// </summary>
        public int EmptyConnectorCount { get; set; } = 0;
        public int Special_Edition_C { get; set; } = 0;
        public int Special_Edition_O { get; set; } = 0;
        public int Special_Edition_AO { get; set; } = 0;
        public int Special_Edition_AC { get; set; } = 0;
        /// <summary>
        /// Defaults to black.
        /// </summary>
        public Color Color { get; set; } = new Color(0,0,0);
        public List<Connector> Connectors { get; set; } = new List<Connector>();
        public List<XYZ> Element_Noutral_Directions { get; set; } = new List<XYZ>() { };
        public List<XYZ> Element_Electrical_Directions { get; set; } = new List<XYZ>() { };
        public List<XYZ> Element_Electrical_Direction_Points { get; set; } = new List<XYZ>() { };
        public List<XYZ> Element_Noutral_Direction_Points { get; set; } = new List<XYZ>() { };
        /// <summary>
        /// Unlike the lists above, these single vectors start null, so check them before use.
        /// </summary>
        public XYZ Element_Electrical_Direction { get; set; } = null;
        public XYZ Element_Noutral_Direction { get; set; } = null;
    }
}
