/*
 * Plain data holders with no behavior. A bag object pairs a Revit Element and its ElementId with a
 * midpoint, counters, flags, text fields and many numeric measurements. It also owns a list of
 * connector records, and each record pairs a Revit Connector with an integer id and the closest
 * electrical and neutral direction vectors and points. Nothing here fills in or checks the values,
 * so they stay zero, false or null until a caller sets them.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
namespace Busbar_2025.Commands
{

    public class BusbarDirectionInfoBag
    {
        public XYZ MidPoint { get; set; }
        public int index { get; set; }
        public int RefereneceNumber { get; set; }
        public string FamilySymbolName { get; set; }
        public bool DirectionWasCorrected { get; set; }
        public int G_ProductTypeId { get; set; }
        public int NoutralValue { get; set; }
        public XYZ NoutralDirection { get; set; }
        public int ElectricalVal { get; set; }
        public int FirstElectricalValue { get; set; }
        public int Elbow_ElectricalVal { get; set; }
        public int UsageCount { get; set; }
        public int ConnectorCount { get; set; }
        public int EmptyConnectorCount { get; set; }
        public int Special_Edition_C { get; set; }
        public int Special_Edition_O { get; set; }
        public int Special_Edition_AO { get; set; }
        public int Special_Edition_AC { get; set; }
        public double O_Custom { get; set; }
        public double C_Custom { get; set; }
        public double AC_Custom { get; set; }
        public double AO_Custom { get; set; }
        public double A { get; set; }
        public double A1 { get; set; }
        public double AO { get; set; }
        public double AC { get; set; }
        public double Angle1_Custom { get; set; }
        public double Angle2_Custom { get; set; }
        public double B { get; set; }
        public double B1 { get; set; }
        public double C { get; set; }
        public double H { get; set; }
        public double O_Dimen { get; set; }
        public double O_Dim { get; set; }
        public double C_Dimen { get; set; }
        public double C_Dim { get; set; }
        public double D_RotationAngle { get; set; }
        public string G_Mark { get; set; }
        public string Ref { get; set; }
        public string Part_Number { get; set; }
        public string Product_Group { get; set; }
        /// <summary>
        /// Element and ElementId are set separately, and nothing here keeps them referring to the
        /// same element.
        /// </summary>
        public Element Element { get; set; }
        public ElementId ElementId { get; set; }
        /// <summary>
        /// This public field starts as an empty list, so callers can add connector records without
        /// creating it first; it can still be replaced or set to null from outside.
        /// </summary>
        public List<BusbarConnectorInfo> BusbarConnectorInfos = new List<BusbarConnectorInfo>();
    }

    public class BusbarConnectorInfo
    {
        public int Id { get; set; }
        public Connector Connector { get; set; }
        /// <summary>
        /// These XYZ values are null until assigned, so readers must handle a connector whose
        /// closest directions were never found.
        /// </summary>
        public XYZ ClosestElectricalDirection { get; set; }
        public XYZ ClosestElectricalDirectionPoint { get; set; }
        public XYZ ClosestNeutralDirection { get; set; }
        public XYZ ClosestNeutralDirectionPoint { get; set; }
    }

}
