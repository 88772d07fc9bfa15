/*
 * Mutable data holder for one element: its id, connectors, direction vectors, an empty connector
 * with an angle, and an IsGoingUp flag that starts false; it contains no logic of its own.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    internal class BusbarElement
    {
        public ElementId ElementId { get; set; }
        public List<Connector> connectors { get; set; }
        public XYZ Element_Direction { get; set; }
        public XYZ NeutralDirection {  get; set; }
        public Connector EmptyConnector { get; set; }
        public double AngleBetweenEmptyElement {  get; set; }
        public List<XYZ> Element_Noutral_Directions { get; set; }
        public bool IsGoingUp = false;
        public BusbarElement()
        {

        }
    }
}
