using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// <para>Only use for busbars created by rounting by BusBar15/17 plugins </para>
    /// 
    /// <br /><b>Find select lines and give back list of line.</b>
    /// 
    /// </summary>
    #region Class Info
    public class BusbarLineCollector(Document doc, UIDocument uidoc)
    {
        #region Variables
        /// <summary>
        /// A value of 1 makes DecideStarterElement return at once, so the given or picked starter
        /// is kept. Any other value lets the line choose its own starter.
        /// </summary>
        private int WorkingStatus = 0;
        private readonly Document doc = doc;
        private readonly UIDocument uidoc = uidoc;
        /// <summary>
        /// When null, the user is asked to pick an element the first time line elements are
        /// requested.
        /// </summary>
        private Element starter = null;
        #endregion

        /// <summary>
        /// Creates a collector that starts from the given element with the given working status.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="uidoc"></param>
        /// <param name="starter"></param>
        /// <param name="workingStatus"></param>
        public BusbarLineCollector(Document doc, UIDocument uidoc, Element starter, int workingStatus) : this(doc, uidoc)
        {
            this.starter = starter;
            WorkingStatus = workingStatus;
        }

        /// <summary>
        /// Helper method to convert ElementIds to Elements
        /// </summary>
        private List<Element> ElementIdsToElements(List<ElementId> elementIds)
        {
            // Duplicate ids collapse here. The result follows set order rather than input order,
            // and an id with no element gives a null entry.
            HashSet<ElementId> set = new(elementIds);

            // Remove duplicates by converting to a set

            List<Element> elements = [.. set.Select(id => doc.GetElement(id))];
            return elements;
        }

        /// <summary>
        /// Get busbar line elements with transaction and set to starter object.
        /// </summary>
        /// <returns></returns>
        #region Main Methods
        public List<Element> GetBusbarLineElements()
        {
            // Using a transaction to ensure atomic operation on the model.
            using Transaction transaction = new(doc, "Get Busbar Line Elements");
            // The pick happens inside the open transaction. If the user cancels, PickObject throws
            // and disposing the uncommitted transaction rolls it back.
            transaction.Start();

            if (starter is null)
                starter = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));

            // Retrieve the elements related to the first selected element.
            Editor editor = new(doc, starter);
            // The line is collected twice. This first list only feeds DecideStarterElement; the
            // returned list is collected again from the chosen starter.
            List<Element> lineElements = editor.GetElementsRegardingToFirstElement(starter);

            // Determine the starter element for the Busbar Line.
            DecideStarterElement(lineElements);

            // Recollect the elements to ensure the most accurate information.
            lineElements = editor.GetElementsRegardingToFirstElement(starter);

            // Commit the transaction to save the changes in the model.
            transaction.Commit();

            // Return the list of Busbar Line elements.
            return lineElements;
        }

        /// <summary>
        /// Find a busbar wiring element that is convenient to start with without transaction (transactions are already in progress)
        /// </summary>
        /// <returns></returns>
        public List<Element> GetBusbarLineElements(bool withOutTransaction)
        {
            // Same steps as the overload above without opening a transaction. The bool is never
            // read and only selects this overload.
            if (starter is null)
                starter = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));

            // Retrieve the elements related to the first selected element.
            Editor editor = new(doc, starter);
            List<Element> lineElements = editor.GetElementsRegardingToFirstElement(starter);

            // Determine the starter element for the Busbar Line.
            DecideStarterElement(lineElements);

            // Recollect the elements to ensure the most accurate information.
            lineElements = editor.GetElementsRegardingToFirstElement(starter);

            // Return the list of Busbar Line elements.
            return lineElements;
        }

        /// <summary>
        /// Determines the appropriate starting element for the busbar line based on priority.
        /// </summary>
        private void DecideStarterElement(List<Element> lineElements)
        {
            // Only execute the method if the working status is not equal to 1
            if (WorkingStatus.Equals(1)) return;

            #region Variables
            // Every line element is cast to FamilyInstance, so all elements of the line must be
            // family instances.
            Element transformerElement = null;
            Element panelElement = null;
            // Ends as the last element of the list. For an empty list it stays null and starter
            // becomes null.
            Element defaultStarter = null;
            #endregion

            // Iterate through all elements to find a transformer or a panel
            for (int i = 0; i < lineElements.Count(); i++)
            {
                // Check if the element's symbol name contains "Transformer"
                if (((FamilyInstance)lineElements[i]).Symbol.FamilyName.Contains("Transformer"))
                {
                    // If transformerElement is not yet set, set it to the current element
                    if (transformerElement == null)
                        transformerElement = lineElements[i];
                }

                // Check if the element's symbol name contains "Panel"
                if (((FamilyInstance)lineElements[i]).Symbol.FamilyName.Contains("Panel"))
                {
                    // If panelElement is not yet set, set it to the current element
                    if (panelElement == null)
                        panelElement = lineElements[i];
                }

                // Set the default starter element to the current element in the loop
                defaultStarter = lineElements[i];
            }

            // Prioritize the element to become the starter: Transformer > Panel > default
            if (transformerElement != null)
                starter = transformerElement;
            else if (panelElement != null)
                starter = panelElement;
            else
                starter = defaultStarter;
        }
        #endregion
    }
    #endregion
}
