/*
 * Links two elements at the pair of connectors, one on each, whose origins lie closest together.
 * Connect gathers both elements' connectors, sorts each list by id, tries every pairing and calls
 * ConnectTo on the nearest pair. Because this changes the model, Connect has to run inside an open
 * transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Windows.Forms;
using static Autodesk.Revit.DB.SpecTypeId;

namespace Busbar_2025.Commands
{
    public class ConnectionManager
    {
        /// <summary>
        /// Connects (End on First) or (First on End) first element with the second element connectors
        /// </summary>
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

        Element firstElement;
        Element secondElement;

        Document doc;

        /// <summary>
        /// Returns the dot product of two directions: 1 for equal unit vectors, 0 for perpendicular
        /// ones and -1 for opposite ones.
        /// </summary>
        private double DotProductResult(XYZ Direction1, XYZ Direction2)
        {
            return Direction1.DotProduct(Direction2);
        }

        private void DecideCorrectConnectorsAndMakeConnection()
        {
            List<Connector> con1 = LineProps.ElementConnectors(firstElement).OrderBy(c => c.Id).ToList();
            List<Connector> con2 = LineProps.ElementConnectors(secondElement).OrderBy(c => c.Id).ToList();

            // Elementler arasındaki en yakın connectorları bulun.
            var closestConnectors = FindClosestConnectors(con1, con2);

            // When either element has no connectors, no pair exists and nothing is connected.
            if (closestConnectors != null)
            {
                // En yakın connectorları birleştirin.
                closestConnectors.Item1.ConnectTo(closestConnectors.Item2);
            }
        }

        /// <summary>
        /// Compares every connector of the first list with every connector of the second and keeps
        /// the pair with the smallest origin distance. The strict less-than keeps the first pair
        /// found on a tie, which with id-sorted lists means the lowest ids: equal distances for
        /// pairs (1,3) and (2,4) pick (1,3).
        /// </summary>
        private Tuple<Connector, Connector> FindClosestConnectors(List<Connector> connectors1, List<Connector> connectors2)
        {
            double minDistance = double.MaxValue;
            Connector closestConnector1 = null;
            Connector closestConnector2 = null;

            foreach (Connector connector1 in connectors1)
            {
                foreach (Connector connector2 in connectors2)
                {
                    double distance = connector1.Origin.DistanceTo(connector2.Origin);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        closestConnector1 = connector1;
                        closestConnector2 = connector2;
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
