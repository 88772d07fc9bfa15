/*
 * Joins two Revit elements by linking the pair of connectors, one from each element, whose origins
 * lie nearest to each other. The document and both elements are stored at construction, and
 * Connect runs the whole search and link in one call. Every connector of the first element is
 * compared with every connector of the second, so the work grows with the product of their counts.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using Busbar_2019_2020_2021.Commands.App.UI;
using System;

namespace Busbar_2019_2020_2021.Commands
{
    public class ConnectionManager
    {

        private Element firstElement;
        private Element secondElement;
        private Autodesk.Revit.DB.Document doc;

        public ConnectionManager(Document doc, Element firstElement, Element secondElement)
        {
            this.doc = doc;
            this.firstElement = firstElement;
            this.secondElement = secondElement;
        }
        public void Connect()
        {
            DecideCorrectConnectorsAndMakeConnection();
        }
        private double DotProductResult(XYZ Direction1,XYZ Direction2)
        {
            return Direction1.DotProduct(Direction2);
        }
        private void DecideCorrectConnectorsAndMakeConnection()
        {
            // Connectors are ordered by Id so the search order is fixed; when two pairs are
            // equally close, the pair met first in this order wins.
            List<Connector> connectors1 = new List<Connector>(firstElement.ElementConnectors().OrderBy(c => c.Id).ToList());
            List<Connector> connectors2 = new List<Connector>(secondElement.ElementConnectors().OrderBy(c => c.Id).ToList());
            var closestConnectors = FindClosestConnectors(connectors1, connectors2);
            // Null comes back when either element has no connectors, and then nothing is linked.
            if (closestConnectors != null)
            {
                closestConnectors.Item1.ConnectTo(closestConnectors.Item2);
            }
        }
        private Tuple<Connector, Connector> FindClosestConnectors(List<Connector> connectors1, List<Connector> connectors2)
        {
            double minDistance = double.MaxValue;
            Connector closestConnector1 = null;
            Connector closestConnector2 = null;
            foreach (var c1 in connectors1)
            {
                foreach (var c2 in connectors2)
                {
                    double distance = c1.Origin.DistanceTo(c2.Origin);
                    // Strict less-than replaces the best pair only on a smaller distance; for
                    // example distances 0.5, 0.2 and 0.2 keep the first 0.2 pair.
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        closestConnector1 = c1;
                        closestConnector2 = c2;
                    }
                }
            }
            if (closestConnector1 != null && closestConnector2 != null)
            {
                return new Tuple<Connector, Connector>(closestConnector1, closestConnector2);
            }

            return null;
        }
    }
}
