/*
 * Removes every transition-angle fitting among the elements connected to one element and rejoins
 * the run around each removed fitting. RemoveTransitions gathers the connected elements and keeps
 * the family instances that LineProps reports as transition angles. It deletes each one and
 * connects its two former neighbours, then moves the first connected element forward and back and
 * regenerates. The caller states whether a transaction is already open; if not, one is opened and
 * committed here.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands
{
    public class TransitionAngleController
    {
        private readonly Document document;
        private readonly UIDocument uiDoc;
        private readonly Element element;
        /// <summary>
        /// True when the caller already has a transaction open; Revit refuses to start a second
        /// one, so this flag selects the branch that opens none.
        /// </summary>
        private readonly bool isClassInsideTransaction;

        public TransitionAngleController(Document document, UIDocument uiDoc, Element element, bool isClassInsideTransaction)
        {
            this.document = document;
            this.uiDoc = uiDoc;
            this.element = element;
            this.isClassInsideTransaction = isClassInsideTransaction;
        }

        public void RemoveTransitions()
        {
            var connectList = LineProps.GetAllConnectedElements(element);

            // Any exception outside the per-fitting handlers ends the method silently.
            try
            {
                // Transition Angle olan elementleri topla
                var transtitionElems = new List<Element>();
                for (int i = 0; i < connectList.Count; i++)
                {
                    if (LineProps.ElementIsFamilyInstance(connectList[i]))
                    {
                        FamilyInstance fi = (FamilyInstance)connectList[i];
                        if (LineProps.ElementIsTransitionAngle(fi))
                        {
                            transtitionElems.Add(fi);
                        }
                    }
                }

                if (transtitionElems.Count > 0)
                {
                    if (isClassInsideTransaction)
                    {
                        for (int j = 0; j < transtitionElems.Count; j++)
                        {
                            // A failure on one fitting is swallowed, so the remaining fittings are
                            // still processed.
                            try
                            {
                                Element transitionElem = transtitionElems[j];
                                // Neighbours are read before the deletion, because the deleted
                                // element can no longer be queried. They are joined only when
                                // exactly two were found; with any other count the fitting is just
                                // removed.
                                List<Element> transitionconnectedElems = LineProps.ConnectedElements(transitionElem);

                                document.Delete(transitionElem.Id);
                                document.Regenerate();

                                if (transitionconnectedElems.Count.Equals(2))
                                {
                                    LineProps.ConnectElements(transitionconnectedElems.First(), transitionconnectedElems.Last());
                                }
                            }
                            catch { }
                        }

                        // connectList was collected before the deletions; its first element is
                        // moved forward and back, and the model is regenerated.
                        LineProps.MoveForwardAndBack(document, connectList.FirstOrDefault());
                        document.Regenerate();
                    }
                    else
                    {
                        using Transaction transaction = new Transaction(document, "Deleting Transactions");
                        // The using declaration disposes the transaction at the end of this block;
                        // if an exception skips Commit, disposing the uncommitted transaction
                        // rolls its changes back.
                        transaction.Start();

                        for (int j = 0; j < transtitionElems.Count; j++)
                        {
                            try
                            {
                                Element transitionElem = transtitionElems[j];
                                List<Element> transitionconnectedElems = LineProps.ConnectedElements(transitionElem);

                                document.Delete(transitionElem.Id);
                                document.Regenerate();

                                if (transitionconnectedElems.Count.Equals(2))
                                {
                                    LineProps.ConnectElements(transitionconnectedElems.First(), transitionconnectedElems.Last());
                                }
                            }
                            catch { }
                        }

                        LineProps.MoveForwardAndBack(document, connectList.FirstOrDefault());
                        document.Regenerate();
                        transaction.Commit();
                    }
                }
            }
            catch
            {
            }
        }
    }
}
