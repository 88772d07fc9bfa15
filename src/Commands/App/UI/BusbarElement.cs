/*
 * Holds one busbar element that has a free connector: its id, connectors, direction data and that
 * connector, which EndCloser uses to place and turn an end closer.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Busbar_2025.Commands.App.UI
{
    class BusbarElement
    {
        public ElementId ElementId {  get; set; }

        public List<Connector> connectors { get; set; }

        public XYZ Element_Direction { get; set; }

        public XYZ NeutralDirection { get; set; }
        public Connector EmptyConnector { get; set; }

        /// <summary>
        /// EndCloser sets this to true when the element's adjusted direction has a nonzero Z
        /// component.
        /// </summary>
        public bool IsGoingUp = false;

        public double AngleBetweenEmptyElement { get; set; }

        public List<XYZ> Element_Noutral_Directions { get; set; }

    }
}
