/*
 * A property bag for one element: a used flag, its id, neutral and electrical values, usage and
 * connector counts, its connectors, and lists of electrical and neutral directions with their
 * points. It also holds one chosen direction of each kind. It has no logic, and every list and XYZ
 * property stays null until a caller assigns it.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.DirectContext3D;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands
{
    class SplitHelper
    {
        public bool Used { get; set; }
        public ElementId ElementId { get; set; }
        public int NoutralValue { get; set; }
        public int ElectricalVal { get; set; }
        public int Elbow_ElectricalVal { get; set; }
        public int UsageCount { get; set; }
        public int ConnectorCount { get; set; }
        public List<Connector> connectors { get; set; }
        public List<XYZ> Element_Noutral_Directions {get; set;}
        public List<XYZ> Element_Electrical_Directions {get; set;}

        public List<XYZ> Element_Electrical_Direction_Points { get; set; }
        public List<XYZ> Element_Noutral_Direction_Points { get; set; }


        public XYZ Element_Electrical_Direction { get; set; }
        public XYZ Element_Noutral_Direction { get; set; }
    }
}
