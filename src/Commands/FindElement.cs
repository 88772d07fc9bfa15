/*
 * Walks a network of connected Revit elements by following connector references, and runs two
 * lookups in a document. Each walk marks every element it reaches in a shared visited list. It
 * follows one unvisited neighbour at a time until it reaches an element with exactly three
 * connectors, then queues that element. The queue is drained by taking its head's next unvisited
 * neighbour and walking again from there. Start() stops at the first element with an open
 * connector, while Start(Element) skips open connectors and returns every visited id.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands
{
    internal class FindElement
    {
        /// <summary>
        /// Cursor of the current walk. TMod moves it forward one element at a time, so after
        /// Start() it holds the element where the walk stopped.
        /// </summary>
        private Element firstElement;
        private Element firstInstance;
        /// <summary>
        /// Set by the one-argument TMod when it meets an unconnected connector. Nothing in this
        /// class resets it.
        /// </summary>
        private bool endFlag;
        private List<ElementId> elements = new List<ElementId>();
        /// <summary>
        /// Queue of three-connector elements whose branches are still being walked. The head stays
        /// until it has no unvisited neighbour left.
        /// </summary>
        private List<Element> TModule = new List<Element>();
        /// <summary>
        /// Ids of all elements already reached, which every neighbour check tests against.
        /// Start(Element) returns this same list.
        /// </summary>
        private List<ElementId> idSsProcess = new List<ElementId>();

        /// <summary>
        /// Start() reads the element given here.
        /// </summary>
        public FindElement(Element _firstElement)
        {
            firstElement = _firstElement;
        }

        public FindElement()
        {
        }

        public Element Start()
        {
            idSsProcess.Add(firstElement.Id);
            TMod(firstElement);
            do
            {
                if (endFlag)
                {
                    return firstElement;
                }
                // Starts a new branch from a neighbour of a queued element. Null means the queue
                // is empty.
                Element nextElement = TModProcces();
                if (nextElement != null)
                {
                    TMod(nextElement);
                }
                else
                {
                    break;
                }
            } while (TModule.Count != 0);
            return firstElement;
        }

        /// <summary>
        /// Returns the ids of ele and every element reachable from it. The result is the internal
        /// list, so the next call to this method clears it.
        /// </summary>
        public List<ElementId> Start(Element ele)
        {
            TModule.Clear();
            firstElement = ele;
            idSsProcess.Clear();
            idSsProcess.Add(firstElement.Id);
            // This overload skips unconnected connectors instead of ending the walk, and the bool
            // is not read.
            TMod(firstElement, false);
            do
            {
                Element nextElement = TModProcces();
                if (nextElement != null)
                {
                    TMod(nextElement, false);
                }
                else
                {
                    break;
                }
            } while (TModule.Count != 0);
            return idSsProcess;
        }

        /// <summary>
        /// Returns the first id whose element has a G-ProductTypeId of 5, else the first with 4,
        /// else null. Null ids, missing elements and elements without the parameter are skipped.
        /// </summary>
        public ElementId GetTransformerOrPanelConnection(List<ElementId> elements, Document doc)
        {
            int[] priorityIds = new int[] { 5, 4 };
            return elements
                .Where(id => id != null)
                .Select(id => new { ElementId = id, Element = doc.GetElement(id) })
                .Where(e => e.Element != null)
                .Where(e => e.Element.LookupParameter("G-ProductTypeId") != null)
                .Select(e => new { e.ElementId, ProductTypeId = Convert.ToInt32(e.Element.LookupParameter("G-ProductTypeId").AsString()) })
                .Where(e => priorityIds.Contains(e.ProductTypeId))
                .OrderBy(e => Array.IndexOf(priorityIds, e.ProductTypeId))
                .Select(e => e.ElementId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns the queued three-connector element when the walk reaches one. If it meets an
        /// unconnected connector, it sets endFlag and returns the current element. At a dead end it
        /// returns null.
        /// </summary>
        private Element TMod(Element item)
        {
            firstElement = item;
            ConnectorSet connectors;
            bool found;
            do
            {
                connectors = Helper.GetConnectors(firstElement);
                // A three-connector element is queued and ends this chain, and its other branches
                // are left for TModProcces.
                if (connectors.Size.Equals(3))
                {
                    TModule.Add(firstElement);
                    idSsProcess.Add(firstElement.Id);
                    return firstElement;
                }
                found = false;
                foreach (Connector connector in connectors)
                {
                    if (connector.IsConnected)
                    {
                        ConnectorSetIterator iterator = connector.AllRefs.ForwardIterator();
                        int processed = 0;
                        while (iterator.MoveNext())
                        {
                            Connector refConnector = iterator.Current as Connector;
                            processed = 0;
                            // AllRefs can include a connector owned by the current element itself,
                            // so that reference is skipped.
                            if (firstElement.Id == refConnector.Owner.Id)
                            {
                                continue;
                            }
                            foreach (ElementId id in idSsProcess)
                            {
                                if (refConnector.Owner.Id == id)
                                {
                                    processed = 1;
                                }
                            }
                            // The first unvisited neighbour becomes the cursor, and the do loop
                            // restarts from its connectors.
                            if (processed != 1)
                            {
                                idSsProcess.Add(refConnector.Owner.Id);
                                firstElement = refConnector.Owner;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // This only happens if no unvisited neighbour was found on earlier
                        // connectors, so connector order decides whether the walk ends here.
                        endFlag = true;
                        return firstElement;
                    }
                }
            } while (found);
            return null;
        }

        /// <summary>
        /// Walks the same way as the one-argument TMod but ignores unconnected connectors. It stops
        /// only at a three-connector element, which it returns, or at a dead end, which returns
        /// null.
        /// </summary>
        private Element TMod(Element item, bool value)
        {
            firstElement = item;
            ConnectorSet connectors;
            bool found;
            do
            {
                connectors = Helper.GetConnectors(firstElement);
                if (connectors.Size.Equals(3))
                {
                    TModule.Add(firstElement);
                    idSsProcess.Add(firstElement.Id);
                    return firstElement;
                }
                found = false;
                foreach (Connector connector in connectors)
                {
                    if (!connector.IsConnected)
                    {
                        continue;
                    }
                    ConnectorSetIterator iterator = connector.AllRefs.ForwardIterator();
                    int processed = 0;
                    while (iterator.MoveNext())
                    {
                        Connector refConnector = iterator.Current as Connector;
                        processed = 0;
                        if (firstElement.Id == refConnector.Owner.Id)
                        {
                            continue;
                        }
                        foreach (ElementId id in idSsProcess)
                        {
                            if (refConnector.Owner.Id == id)
                            {
                                processed = 1;
                            }
                        }
                        if (processed != 1)
                        {
                            idSsProcess.Add(refConnector.Owner.Id);
                            firstElement = refConnector.Owner;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
            } while (found);
            return null;
        }

        /// <summary>
        /// Returns the queue head's next unvisited neighbour and marks it visited. The head is
        /// kept, so repeated calls return its branches one by one, and it is dropped only when none
        /// remain.
        /// </summary>
        private Element TModProcces()
        {
            while (TModule.Count != 0)
            {
                foreach (Connector connector in Helper.GetConnectors(TModule.First()))
                {
                    if (!connector.IsConnected)
                    {
                        continue;
                    }
                    ConnectorSetIterator iterator = connector.AllRefs.ForwardIterator();
                    int processed = 0;
                    while (iterator.MoveNext())
                    {
                        Connector refConnector = iterator.Current as Connector;
                        processed = 0;
                        ElementId ownerId = refConnector.Owner.Id;
                        if (ownerId == TModule.First().Id)
                        {
                            continue;
                        }
                        foreach (ElementId id in idSsProcess)
                        {
                            if (ownerId == id)
                            {
                                processed = 1;
                            }
                        }
                        if (processed != 1)
                        {
                            // Records the branching element that the returned neighbour came from.
                            firstInstance = TModule.First();
                            idSsProcess.Add(refConnector.Owner.Id);
                            return refConnector.Owner;
                        }
                    }
                }
                TModule.RemoveAt(0);
            }
            return null;
        }

        public List<ElementId> FindStarterElementsInLine(Document doc, Element elem)
        {
            // elem must carry a LineId parameter.
            string lineId = elem.LookupParameter("LineId").AsString();
            return new FilteredElementCollector(doc)
                .OfClass(typeof(FamilyInstance))
                .WhereElementIsNotElementType()
                .Where(e => e.LookupParameter("LineId")?.AsString() == lineId)
                .Cast<FamilyInstance>()
                .Where(fi =>
                {
                    // Instances with no MEP model or connector manager are excluded. Those with
                    // exactly one connected connector are the open ends of the line, which can
                    // include elem itself.
                    ConnectorManager connectorManager = fi.MEPModel?.ConnectorManager;
                    return connectorManager != null
                        && connectorManager.Connectors.Cast<Connector>().Count(connector => connector.IsConnected) == 1;
                })
                .Select(fi => fi.Id)
                .ToList();
        }
    }
}
