/*
 * Stores data about one Revit element in public settable properties, with no logic of its own.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
namespace Busbar_2022.Commands.App.UI
{
    /// <summary>
    /// The class is internal, so only code in the same assembly can create or read it.
    /// </summary>
    internal class EditorElement
    {
        /// <summary>
        /// Every property is an auto-property with no validation, so any value can be stored,
        /// including negative counts or mismatched list lengths.
        /// </summary>
        public bool Used { get; set; }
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
        public int Special_Edition_C { get; set; }
        public int Special_Edition_O { get; set; }
        public int Special_Edition_AO { get; set; }
        public int Special_Edition_AC { get; set; }
        public Color Color { get; set; }
        public List<Connector> Connectors {  get; set; }
        public List<XYZ> Element_Noutral_Directions {  get; set; }
        public List<XYZ> Element_Electrical_Directions { get; set; }
        public List<XYZ> Element_Electrical_Direction_Points { get; set; }
        public List<XYZ> Element_Noutral_Direction_Points {  get; set; }
        public XYZ Element_Electrical_Direction { get; set; }
        public XYZ Element_Noutral_Direction {  get; set; }
        /// <summary>
        /// The constructor assigns nothing, so Used starts false, numbers start at zero, and
        /// ElementId, Color, the XYZ values and all lists start null until a caller sets them.
        /// </summary>
        public EditorElement()
        {
        }
    }
}
