/*
 * Finds the elements of a busbar line from a starting element. The starting element is taken from
 * the constructor, or picked by the user when none was given. GetBusbarLineElements collects the
 * line once through Editor, lets DecideStarterElement choose a new starter, then collects again
 * from that starter. The starter field therefore changes during the call and stays changed for
 * later calls. One overload wraps the work in a transaction; the other expects the caller to
 * manage it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2025;
using System.Linq;

namespace Busbar_2025.Commands.App.UI
{
    public class BusbarLineCollector
    {
        Document doc;
        UIDocument uidoc;
        Element starter;
        /// <summary>
        /// Defaults to 0 with the two-argument constructor; it controls whether the starter is
        /// re-chosen.
        /// </summary>
        int WorkingStatus;

        public BusbarLineCollector(Document doc, UIDocument uidoc)
        {
            this.doc = doc;
            this.uidoc = uidoc;
        }

        public BusbarLineCollector(Document doc, UIDocument uidoc, Element starter, int workingStatus)
        {
            this.doc = doc;
            this.uidoc = uidoc;
            this.starter = starter;
            WorkingStatus = workingStatus;
        }

        private List<Element> ElementIdsToElements(List<ElementId> elementIds)
        {            
            // The HashSet drops duplicate ids, but its enumeration order is not guaranteed to
            // match the input order.
            return new HashSet<ElementId>(elementIds).Select(id =>
            {
                return doc.GetElement(id);
            }).ToList();
        }

        public List<Element> GetBusbarLineElements()
        {
            using Transaction trans = new Transaction(doc, "Get Busbar Line Elements");
            // Pick and collection run inside this transaction, which is committed only if every
            // step returns normally.
            trans.Start();
            if (starter == null)
            {
                starter = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            }

            Editor editor = new Editor(doc, starter);
            List<Element> lineElements = editor.GetElementsRegardingToFirstElement(starter);

            DecideStarterElement(lineElements);

            // The second collection starts from the starter chosen by DecideStarterElement, so the
            // returned order follows that element.
            lineElements = editor.GetElementsRegardingToFirstElement(starter);

            trans.Commit();
            return lineElements;
        }

        /// <summary>
        /// The bool argument is never read; it only selects the overload without its own
        /// transaction.
        /// </summary>
        public List<Element> GetBusbarLineElements(bool withOutTransaction)
        {
            if (starter == null)
            {
                starter = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            }

            Editor editor = new Editor(doc, starter);
            List<Element> lineElements = editor.GetElementsRegardingToFirstElement(starter);

            DecideStarterElement(lineElements);

            lineElements = editor.GetElementsRegardingToFirstElement(starter);

            return lineElements;
        }

        private void DecideStarterElement(List<Element> lineElements)
        {
            // In Direction_Section mode the starter is kept as given or picked.
            if (!WorkingStatus.Equals((int)Working.Direction_Section)) // Togle Shengels direction acutally problem depends on the reason that its applicaiton functions refferes the starter element
            {
                Element transformer = null;
                Element panel = null;
                Element last = null;
                for (int i = 0; i < lineElements.Count(); i++)
                {
                    // Each element is cast to FamilyInstance, so a list containing any other
                    // element type throws InvalidCastException. The Contains match is
                    // case-sensitive.
                    if (((FamilyInstance)lineElements[i]).Symbol.FamilyName.Contains("Transformer") && transformer == null)
                    {
                        transformer = lineElements[i];
                    }
                    if (((FamilyInstance)lineElements[i]).Symbol.FamilyName.Contains("Panel") && panel == null)
                    {
                        panel = lineElements[i];
                    }
                    last = lineElements[i];
                }
                // Priority is the first Transformer, then the first Panel, then the last element.
                // Example: [Panel A, Busbar B, Transformer C] gives C. On an empty list the
                // starter becomes null.
                if (transformer != null)
                    starter = transformer;
                else if (panel != null)
                    starter = panel;
                else
                    starter = last;
            }
        }
    }
}
