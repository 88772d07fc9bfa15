/*
 * Records, for one element, each connector together with the connector it was joined to, so the
 * link can be recreated after it is broken.
 */
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ListViewItem = System.Windows.Forms.ListViewItem;
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Utility;

namespace Busbar_2025.Commands
{
    public class ElementConnectorProps
    {
        public Element CurrentElement { get; set; }

        public List<ConnectedConnectorProps> connectedConnectorProps = new List<ConnectedConnectorProps>();
    }

    public class ConnectedConnectorProps
    {
        public int Id { get; set; }

        /// <summary>
        /// Stays 0, with ConnectedConnector null, when the connector had no partner.
        /// </summary>
        public int ConnectedId { get; set; }

        public Connector Connector { get; set; }

        public Connector ConnectedConnector { get; set; }
    }
}
