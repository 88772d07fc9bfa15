/*
 * Builds a tree of `Node` objects from a Revit element by walking its connectors depth-first,
 * adding one child per newly reached element. A visited-id set that lives as long as the builder
 * stops cycles. A second `BuildHierarchy` call on the same instance skips elements already seen,
 * and if its start element was seen it returns a lone root. Elements with exactly three connectors
 * are handled as branches, and their `Ref` parameter decides which connectors to follow. All other
 * elements follow every connected connector. Message boxes report progress and problems during the
 * walk, so a traversal blocks on user clicks.
 */
using Autodesk.Revit.DB;
using Busbar_2025.Commands;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Busbar_2025.EasyBusbarEntegration
{
    public class HierarchyBuilder
    {
        private Document _doc;
        /// <summary>
        /// Never cleared, so it accumulates across every traversal made by this builder.
        /// </summary>
        private HashSet<ElementId> _visitedElements = new HashSet<ElementId>();

        public HierarchyBuilder(Document doc) => _doc = doc;

        public Node BuildHierarchy(Element startElement)
        {
            var rootNode = new Node(startElement);
            // The root is marked visited inside this call, so connections that lead back to it are
            // not added as children.
            ExploreConnections(rootNode, startElement);
            return rootNode;
        }

        /// <summary>
        /// `previousConnector` is the parent's connector that led here. `expectedId` is the id of
        /// this element's own connector that touches the parent. For the root they are null and -1.
        /// </summary>
        private void ExploreConnections(Node parentNode, Element parentElement, Connector previousConnector = null, int expectedId = -1)
        {
            // Check if element is already visited to prevent infinite loops
            if (_visitedElements.Contains(parentElement.Id)) return;
            // The id is marked before any recursion, so a loop back to this element during its own
            // exploration is skipped.
            _visitedElements.Add(parentElement.Id);

            // Fetch connectors of the current element
            var connectors = Helper.GetConnectors(parentElement);
            // With three connectors, only the ids chosen below are followed, not every connected
            // one.
            if (connectors.Size == 3)
            {
                // Get the Ref parameter value directly
                var refValue = parentElement.LookupParameter("Ref")?.AsString();
                MessageBox.Show($"Processing Element ID: {parentElement.Id}, Ref: {refValue}, Previous Connector ID: {expectedId}");

                // Determine specific connectors to process based on the `Ref` parameter value and previous connector's ID
                switch (refValue)
                {
                    case "TO":
                        // Process connectors 2 and 1 regardless of the previous ID
                        ProcessConnectorsById(connectors, new[] { 2, 1 }, parentNode, parentElement);
                        break;
                    case "TYR":
                    case "TYL":
                        // Check if the previous connector is 1
                        if (previousConnector != null && expectedId == 1)
                        {
                            MessageBox.Show($"Processing {refValue} with Previous Connector ID: 1, expected IDs: 2, 3");
                            ProcessConnectorsById(connectors, new[] { 2, 3 }, parentNode, parentElement);
                        }
                        else
                        {
                            MessageBox.Show($"Processing {refValue} with Previous Connector ID: {previousConnector?.Id}, expected IDs: 1, 3");
                            ProcessConnectorsById(connectors, new[] { 1, 3 }, parentNode, parentElement);
                        }
                        break;
                    // No connectors are followed, so the branch ends at this element.
                    default:
                        // Report unexpected Ref values
                        MessageBox.Show($"Ref parameter {refValue} did not match TO, TYR, or TYL.");
                        break;
                }
            }
            else
            {
                // If not exactly three connectors, explore all connected connectors
                foreach (Connector connector in connectors)
                {
                    if (connector.IsConnected)
                    {
                        foreach (Connector refConnector in connector.AllRefs)
                        {
                            Element connectedElement = refConnector.Owner;
                            // Owners equal to this element or already visited are skipped. The
                            // same check appears in `ProcessConnectorsById`, and both prevent a
                            // child from being added twice.
                            if (connectedElement != null && connectedElement.Id != parentElement.Id && !_visitedElements.Contains(connectedElement.Id))
                            {
                                var childNode = new Node(connectedElement);
                                parentNode.AddChild(childNode);
                                // Passing `refConnector.Id` tells the child which of its
                                // connectors it was entered through, which the three-connector
                                // case relies on.
                                ExploreConnections(childNode, connectedElement, connector, refConnector.Id);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Children are added in the order of `ids`, and each subtree is fully explored before the
        /// next id is handled.
        /// </summary>
        private void ProcessConnectorsById(ConnectorSet connectors, int[] ids, Node parentNode, Element parentElement)
        {
            foreach (int id in ids)
            {
                Connector connector = FindConnectorById(connectors, id);
                if (connector == null)
                {
                    MessageBox.Show($"Connector with ID {id} not found for Element ID: {parentElement.Id}");
                    // A missing id is reported and skipped; the remaining ids are still processed.
                    continue;
                }
                foreach (Connector refConnector in connector.AllRefs)
                {
                    Element connectedElement = refConnector.Owner;
                    if (connectedElement != null && connectedElement.Id != parentElement.Id && !_visitedElements.Contains(connectedElement.Id))
                    {
                        var childNode = new Node(connectedElement);
                        parentNode.AddChild(childNode);
                        ExploreConnections(childNode, connectedElement, connector, refConnector.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first connector with a matching id, or null if none
        /// match.
        /// </summary>
        private Connector FindConnectorById(ConnectorSet connectors, int id)
        {
            foreach (Connector connector in connectors)
            {
                if (connector.Id == id)
                    return connector;
            }
            return null;
        }

    }
}
