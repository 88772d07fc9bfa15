/*
 * Data holders for a mirror operation: an element with its opposite product name, a
 * family-instance flag, collected element information, and two end-point sets, one for the element
 * and one for its mirrored counterpart.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Busbar_2025.Commands
{
    public class BusbarMirrorPropClass
    {
        public Element Element { get; set; }
        public string ElemetsOppositeProductName { get; set; }
        public bool ElementIsFamilyInstance {  get; set; }
        public App.UI.BusbarElementInformationColletion busbarElementInformationColletion { get; set; }
        /// <summary>
        /// Both end-point sets are created with the object, so they are not null unless reassigned.
        /// </summary>
        public BusbarElementEndPoints BusbarElementEndPoints = new BusbarElementEndPoints();
        public BusbarElementEndPoints MirroredBusbarElementEndPoints = new BusbarElementEndPoints();
    }
    public class BusbarElementEndPoints
    {
        /// <summary>
        /// Starts at the origin, and the connector list starts empty.
        /// </summary>
        public XYZ MidPoint = new XYZ();
        public List<XYZ> ElementConnectorPoints = new List<XYZ>();
    }
}
