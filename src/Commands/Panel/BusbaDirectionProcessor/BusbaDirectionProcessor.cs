/*
 * Sets the electrical and neutral current direction parameters on every element of a busbar line,
 * then numbers the elements by position. Start gathers the line's elements through
 * BusbarLineCollector, rejects unsuitable lines in ProcessStopper, clears a conflicting elbow
 * direction on T modules in a transaction of its own, and builds one
 * BusbarElementInformationColletion per element. Inside a second transaction the first element is
 * oriented, each following element is reversed to agree with an already corrected neighbour, and
 * SetElementParameters writes the results and assigns position numbers. These steps share the
 * busbarLineInformations list and the WorkingStatus mode, so they must run in this order.
 */
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Linq;
using System.Windows.Forms;
using System;

namespace Busbar_2025.Commands.App.UI
{
    public class BusbarDirectionProcessor
    {
        Document doc;
        UIDocument uidoc;
        Element starter;

        /// <summary>
        /// Chooses how the first element is oriented: 2 reverses its neutral side, while 1 and
        /// every other value check its electrical direction against its geometry. Only 1 also
        /// requires the first element to have a free connector. The two-argument constructor leaves
        /// it at 0.
        /// </summary>
        int WorkingStatus;    //1 is just selected elemen and calculate others.

        /// <summary>
        /// Holds one entry per collected element, in collector order. Start fills it and every
        /// later step reads it. Because the adjustment step makes a single pass in this order, the
        /// order decides which elements can be corrected.
        /// </summary>
        List<BusbarElementInformationColletion> busbarLineInformations =
            new List<BusbarElementInformationColletion>();

        /// <summary>
        /// Leaves starter null and WorkingStatus 0. Start then collects the line without a starting
        /// element, and the first element is oriented by its electrical geometry.
        /// </summary>
        public BusbarDirectionProcessor(Document document, UIDocument uiDoc)
        {
            doc = document;
            uidoc = uiDoc;
        }

        /// <summary>
        /// Starts the line from the given element; workingStatus is passed on to
        /// BusbarLineCollector and also picks the orientation mode.
        /// </summary>
        public BusbarDirectionProcessor(Document document, UIDocument uiDoc, Element element, int workingStatus)
        {
            doc = document; uidoc = uiDoc; starter = element;
            WorkingStatus = workingStatus;
        }

        /// <summary>
        /// Any exception from the steps below is caught at the end and shown in a message box, so
        /// nothing propagates to the caller.
        /// </summary>
        public void Start()
        {
            try
            {
                List<Element> elements = new List<Element>();

                // With no starter the collector is built without an element or a mode; otherwise
                // both are passed on.
                if (starter == null)
                {
                    BusbarLineCollector busbarLineCollector = new BusbarLineCollector(doc, uidoc);
                    elements = busbarLineCollector.GetBusbarLineElements();
                }
                else
                {
                    BusbarLineCollector busbarLineCollector = new BusbarLineCollector(doc, uidoc, starter, WorkingStatus);
                    elements = busbarLineCollector.GetBusbarLineElements();
                }

                // Stops before the main transaction opens when the line is rejected; the dialog
                // has already told the user why.
                if (ProcessStopper(elements)) return;
                // Runs and commits its own transaction before any direction information is
                // gathered.
                TModuleDoubleOpenDirectionStatusCheck(elements);

                // Each element yields one information entry, added in the same order as elements.
                foreach (Element ele in elements)
                {
                    BusbarInformationCollector busbarInformationCollector = new BusbarInformationCollector(doc, ele);
                    busbarLineInformations.Add(busbarInformationCollector.ElementDirectionInformations());
                }

                // Orientation, propagation and parameter writing all share this one transaction;
                // Regenerate before Commit refreshes the model after the last writes.
                Transaction transaction = new Transaction(doc, "Electrical and Neutral Direction Processor");
                transaction.Start();

                // The first collected element is the reference for the whole line. First throws on
                // an empty list, and the catch at the end of Start reports that.
                OrganiseElectricalAndNeutralDirectionOfFirstElement(busbarLineInformations.First());

                // Must follow the first-element step, because propagation can only start from
                // entries already marked corrected.
                AdjustingBusbarLineElementDirections();

                // Writes the values adjusted in each entry back to its element.
                this.SetElementParameters(busbarLineInformations);

                doc.Regenerate();
                transaction.Commit();
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
        }

        /// <summary>
        /// Shows a dialog and returns true at the first element that is not a family instance or is
        /// a transition angle. With WorkingStatus 1 it also rejects the line when
        /// LineProps.ElementsEmptyConnectors returns no connectors for the first element. Returns
        /// false when the line can be processed. With WorkingStatus 1 and an empty list, First
        /// throws and the exception reaches Start's catch.
        /// </summary>
        private bool ProcessStopper(List<Element> elements)
        {
            for (int i = 0; i < elements.Count(); i++)
            {
                if (LineProps.ElementIsFamilyInstance(elements[i]) is not true)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                       "Please Select a line which splitted by the VELVEREN Bubar PlugIn!",
                       Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    return true;
                }
                if (LineProps.ElementIsTransitionAngle(elements[i]))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                       "Line has Transition Angle Element, so please delete this element then try to use method again!",
                       Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    return true;
                }
            }

            // A count of zero is taken to mean the selection is not the first element of the line,
            // as the dialog text says.
            if (WorkingStatus.Equals(1))
            {
                if (LineProps.ElementsEmptyConnectors(elements.First()).Count.Equals(0))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                         "Please select first element of Busbar Line!",
                         Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks for T modules whose electric and elbow current direction parameters multiply to 1,
        /// for example 1 and 1. If even one exists, Elbow current direction is set to 0 on every T
        /// module in the line, not only on that one. With values 1 and 0 the product is 0 and
        /// nothing changes. The transaction is opened and committed only when the line has at least
        /// one T module.
        /// </summary>
        private void TModuleDoubleOpenDirectionStatusCheck(List<Element> elements)
        {
            bool isTModuleUncommonInDirectionRotationFoundInFloor = false;

            List<Element> tElements = new List<Element>();
            for (int i = 0; i < elements.Count(); i++)
            {
                if (LineProps.ElementIsTModule(elements[i]))
                {
                    tElements.Add(elements[i]);
                }
            }

            if (tElements.Count() > 0)
            {
                Transaction transaction = new Transaction(doc, "Electrical and Neutral Direction Processor Tmodule Control");
                transaction.Start();
                // Refreshes the document before the parameters are read.
                doc.Regenerate();

                for (int i = 0; i < tElements.Count(); i++)
                {
                    if ((LineProps.GetParmeterValue<int>(doc, tElements[i], "Electric current direction") *
                    LineProps.GetParmeterValue<int>(doc, tElements[i], "Elbow current direction")).Equals(1))
                    {
                        isTModuleUncommonInDirectionRotationFoundInFloor = true;
                        break;
                    }
                }

                if (isTModuleUncommonInDirectionRotationFoundInFloor)
                {
                    for (int i = 0; i < tElements.Count(); i++)
                    {
                        LineProps.SetParameterValue(tElements[i], "Elbow current direction", 0);
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Fixes the orientation of the first element, which every other element is later aligned
        /// to. With WorkingStatus 2 it only reverses the neutral directions. Otherwise it checks
        /// the electrical direction against the element's geometry and reverses all electrical
        /// directions on a mismatch. The branch for 1 and the branch for other values run the same
        /// checks. At the end every bag is marked corrected, unless a multi-connector element has
        /// no free connector; in that case the method returns early and nothing is marked.
        /// </summary>
        private void OrganiseElectricalAndNeutralDirectionOfFirstElement(BusbarElementInformationColletion firstElementInfos)
        {
            // Birinci elementin ilk Connector'ü lazım. Bütün durumlar ele alınmalı
            // Busbarlerin wpf sinde eğer elektriksel akım seçilmiş ise fark etmeksizin
            // ilk olarak seçilen elemanın ilk connector yönü öncelikli diğer elemanlara göre değerlendirilecek...

            if (WorkingStatus.Equals(2))
            {
                // Status 2 reverses the neutral side unconditionally. The electrical directions
                // stay as collected but are still marked corrected below.
                foreach (NeutralDirectionBag nd in firstElementInfos.NeutralDirections) nd.Direction = -nd.Direction;

                // Toggle: 0 becomes 1, and any other value becomes 0.
                firstElementInfos.ElementLookupParameters.NoutralValue =
                   firstElementInfos.ElementLookupParameters.NoutralValue == 0 ? 1 : 0;
            }
            else if (WorkingStatus.Equals(1))
            { //Elemana bakılarak tüm elemanların yönü belirlenecek...
                List<Connector> connectors = firstElementInfos.ElectricalDirections.Select(ed => ed.Connector).ToList();
                int connCount = connectors.Count();
                // With a single connector, the expected direction is the vector from the
                // instance's transform origin to the connector origin. Both vectors go through
                // LineProps.ModifyPoint before IsAlmostEqualTo compares them.
                if (connCount.Equals(1))
                {
                    Connector connector = connectors.FirstOrDefault();
                    Transform transform = ((Instance)connector.Owner).GetTransform();
                    // Only bags on this connector are checked, and any one of them disagreeing
                    // triggers the flip. An exception inside the check is shown and counted as
                    // agreement, so that bag causes no flip.
                    if (firstElementInfos.ElectricalDirections.Where(ed => ed.Connector.Equals(connector)).Any(
                        ed =>
                        {
                            try
                            {
                                return !LineProps.ModifyPoint(Line.CreateBound(transform.Origin,
                                    ed.Connector.Origin).Direction).IsAlmostEqualTo(LineProps.ModifyPoint(ed.Direction));
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                return false;
                            }
                        }))
                    {
                        // Reverses every electrical bag of the element, not only the checked one,
                        // and toggles ElectricalVal to match.
                        foreach (ElectricalDirectionBag ed in firstElementInfos.ElectricalDirections) ed.Direction = -ed.Direction;

                        firstElementInfos.ElementLookupParameters.ElectricalVal =
                            firstElementInfos.ElementLookupParameters.ElectricalVal == 0 ? 1 : 0;
                    }
                }
                else
                {
                    // With several connectors, the reference is the first connector that is not
                    // connected to anything, which is the open end of the line.
                    Connector notConnectedConnector = connectors.FirstOrDefault(conn => !conn.IsConnected);

                    // With no open connector the element is not oriented. Returning here also
                    // skips the corrected marks at the end of the method, so the adjustment pass
                    // gets no corrected entry from the first element.
                    if (notConnectedConnector == null) return;

                    // Here the expected direction runs from the open connector's origin to the
                    // element midpoint given by LineProps.MidPoint, so it points into the element
                    // from its free end.
                    if (firstElementInfos.ElectricalDirections.Where(ed => ed.Connector.Equals(notConnectedConnector)).Any(
                        ed =>
                        {
                            try
                            {
                                return !LineProps.ModifyPoint(Line.CreateBound(ed.Connector.Origin,
                                    LineProps.MidPoint(ed.Connector.Owner)).Direction).IsAlmostEqualTo
                                    (LineProps.ModifyPoint(ed.Direction));
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                return false;
                            }
                        }))
                    {
                        foreach (ElectricalDirectionBag ed in firstElementInfos.ElectricalDirections) ed.Direction = -ed.Direction;

                        firstElementInfos.ElementLookupParameters.ElectricalVal =
                              firstElementInfos.ElementLookupParameters.ElectricalVal == 0 ? 1 : 0;
                    }
                }
            }
            else
            {
                // Runs the same single-connector and open-end checks as status 1; this branch
                // handles WorkingStatus 0 and any value other than 1 and 2.
                List<Connector> connectors = firstElementInfos.ElectricalDirections.Select(ed => ed.Connector).ToList();
                int connCount = connectors.Count();

                if (connCount.Equals(1))
                {
                    Connector connector = connectors.FirstOrDefault();
                    Transform transform = ((Instance)connector.Owner).GetTransform();
                    if (firstElementInfos.ElectricalDirections.Where(ed => ed.Connector.Equals(connector)).Any(
                        ed =>
                        {
                            try
                            {
                                return !LineProps.ModifyPoint(Line.CreateBound(transform.Origin,
                                ed.Connector.Origin).Direction).IsAlmostEqualTo(LineProps.ModifyPoint(ed.Direction));
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                return false;
                            }
                        }))
                    {
                        foreach (ElectricalDirectionBag ed in firstElementInfos.ElectricalDirections) ed.Direction = -ed.Direction;

                        firstElementInfos.ElementLookupParameters.ElectricalVal =
                            firstElementInfos.ElementLookupParameters.ElectricalVal == 0 ? 1 : 0;
                    }
                }
                else
                {
                    Connector notConnectedConnector = connectors.FirstOrDefault(conn => !conn.IsConnected);

                    if (notConnectedConnector == null) return;

                    if (firstElementInfos.ElectricalDirections.Where(ed => ed.Connector.Equals(notConnectedConnector)).Any(
                        ed =>
                        {
                            try
                            {
                                return !LineProps.ModifyPoint(Line.CreateBound(ed.Connector.Origin,
                                    LineProps.MidPoint(ed.Connector.Owner)).Direction).IsAlmostEqualTo
                                    (LineProps.ModifyPoint(ed.Direction));
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                return false;
                            }
                        }))
                    {
                        foreach (ElectricalDirectionBag ed in firstElementInfos.ElectricalDirections) ed.Direction = -ed.Direction;

                        firstElementInfos.ElementLookupParameters.ElectricalVal =
                              firstElementInfos.ElementLookupParameters.ElectricalVal == 0 ? 1 : 0;
                    }
                }
            }

            // Marking these bags corrected is what lets AdjustingBusbarLineElementDirections use
            // the first element as its anchor.
            firstElementInfos.ElectricalDirections.ForEach(ed => ed.IsCorrected = true);

            firstElementInfos.NeutralDirections.ForEach(nd => nd.IsCorrected = true);
        }

        /// <summary>
        /// Makes one pass over the entries in list order. For an entry whose electrical bags are
        /// not all corrected, it checks each connected element. If that neighbour is already
        /// corrected and a pair of connected connectors carries different directions, the entry is
        /// reversed to match, and its bags are then marked corrected. Neutral directions are
        /// handled the same way with their own flags. An entry is only fixed if a neighbour was
        /// corrected earlier in the pass or by the first-element step.
        /// </summary>
        private void AdjustingBusbarLineElementDirections()
        {
            foreach (BusbarElementInformationColletion currInfo in busbarLineInformations)
            {
                // Entries whose electrical bags are already corrected, including the first
                // element, are skipped entirely; their neutral side is not revisited here either.
                if (!currInfo.ElectricalDirections.All(ed => ed.IsCorrected))
                {
                    for (int sayi = 0; sayi < currInfo.ConnectedElementIds.Count(); sayi++)
                    {
                        int i = 0;

                        // Finds the neighbour's entry by matching the owner of that entry's first
                        // electrical connector. If nothing matches, i stays 0 and the first entry
                        // is used.
                        for (int j = 0; j < busbarLineInformations.Count(); j++)
                        {
                            if (busbarLineInformations[j].ElectricalDirections.First().Connector.Owner.Id.Equals(currInfo.ConnectedElementIds[sayi]))
                            {
                                i = j; break;
                            }
                        }

                        // A neighbour that is not yet corrected cannot serve as the reference, so
                        // it is passed over for this entry.
                        if (busbarLineInformations[i].ElectricalDirections.All(ed => ed.IsCorrected))
                        {
                            bool isDirectionCorrect = false;

                            // Ends up holding the Id of the last connector of this entry found
                            // connected to the neighbour. The search stops at the first connected
                            // pair whose directions differ, which is also the pair that sets
                            // isDirectionCorrect to true.
                            int intersectedConnectorId = 0;

                            //Verilen connector'lerin hangisiyle ilişkilidir?
                            //Hem o önemli hem de elbowda ters dügüm yapılıp yapılmayacagının tespiti çok önemli
                            foreach (ElectricalDirectionBag currEd in currInfo.ElectricalDirections)
                            {
                                foreach (ElectricalDirectionBag ed in busbarLineInformations[i].ElectricalDirections)
                                {
                                    if (currEd.Connector.IsConnectedTo(ed.Connector))
                                    {
                                        intersectedConnectorId = currEd.Connector.Id;
                                        // Unequal directions on two connected connectors mean this
                                        // entry runs against its neighbour and must be reversed.
                                        if (!currEd.Direction.IsAlmostEqualTo(ed.Direction))
                                        {
                                            isDirectionCorrect = true;
                                            break;
                                        }
                                    }
                                }
                                if (isDirectionCorrect) break;
                            }

                            if (isDirectionCorrect)
                            {
                                // Three electrical bags are handled by connector Id. Depending on
                                // which connector meets the neighbour and on the current
                                // ElectricalVal and Elbow_ElectricalVal, every bag except one
                                // chosen connector is reversed, and the two values are set to
                                // match.
                                if (currInfo.ElectricalDirections.Count().Equals(3))
                                {
                                    // Elbow 1, electrical 0: meeting at connector 1 reverses all
                                    // but connector 2 and gives electrical 1, elbow 0. Meeting at
                                    // connector 2 reverses all but connector 1 and gives 0 and 0.
                                    // Any other Id changes nothing here, although the bags are
                                    // still marked corrected.
                                    if (currInfo.ElementLookupParameters.Elbow_ElectricalVal.Equals(1)
                                        && currInfo.ElementLookupParameters.ElectricalVal.Equals(0))
                                    {
                                        if (intersectedConnectorId.Equals(1))
                                        {
                                            foreach (ElectricalDirectionBag ed in currInfo.ElectricalDirections)
                                            {
                                                if (!ed.Connector.Id.Equals(2)) { ed.Direction = -ed.Direction; }
                                            }
                                            currInfo.ElementLookupParameters.ElectricalVal = 1;
                                            currInfo.ElementLookupParameters.Elbow_ElectricalVal = 0;
                                        }
                                        else if (intersectedConnectorId.Equals(2))
                                        {
                                            foreach (ElectricalDirectionBag ed in currInfo.ElectricalDirections)
                                            {
                                                if (!ed.Connector.Id.Equals(1)) { ed.Direction = -ed.Direction; }
                                            }
                                            currInfo.ElementLookupParameters.ElectricalVal = 0;
                                            currInfo.ElementLookupParameters.Elbow_ElectricalVal = 0;
                                        }
                                    }
                                    else if (currInfo.ElementLookupParameters.Elbow_ElectricalVal.Equals(0)
                                    && currInfo.ElementLookupParameters.ElectricalVal.Equals(1))
                                    {
                                        // Elbow 0, electrical 1: at connector 1 or 2, all but
                                        // connector 3 are reversed, ElectricalVal toggles from 1
                                        // to 0 and elbow stays 0. At any other connector, all but
                                        // connector 2 are reversed and the pair becomes electrical
                                        // 0, elbow 1.
                                        if (intersectedConnectorId.Equals(1) || intersectedConnectorId.Equals(2))
                                        {
                                            foreach (ElectricalDirectionBag ed in currInfo.ElectricalDirections)
                                            {
                                                if (!ed.Connector.Id.Equals(3)) { ed.Direction = -ed.Direction; }
                                            }

                                            if (currInfo.ElementLookupParameters.ElectricalVal.Equals(0))
                                            {
                                                currInfo.ElementLookupParameters.ElectricalVal = 1;
                                            }
                                            else { currInfo.ElementLookupParameters.ElectricalVal = 0; }

                                            currInfo.ElementLookupParameters.Elbow_ElectricalVal = 0;
                                        }
                                        else
                                        {
                                            foreach (ElectricalDirectionBag ed in currInfo.ElectricalDirections)
                                            {
                                                if (!ed.Connector.Id.Equals(2)) { ed.Direction = -ed.Direction; }
                                            }
                                            currInfo.ElementLookupParameters.ElectricalVal = 0;
                                            currInfo.ElementLookupParameters.Elbow_ElectricalVal = 1;
                                        }
                                    }
                                    else
                                    {
                                        // Any other combination, such as both 0 or both 1: at
                                        // connector 1 or 2, all but connector 3 are reversed,
                                        // ElectricalVal toggles and elbow becomes 0. Otherwise all
                                        // but connector 1 are reversed and the pair becomes
                                        // electrical 0, elbow 1.
                                        if (intersectedConnectorId.Equals(1) || intersectedConnectorId.Equals(2))
                                        {
                                            foreach (ElectricalDirectionBag ed in currInfo.ElectricalDirections)
                                            {
                                                if (!ed.Connector.Id.Equals(3)) { ed.Direction = -ed.Direction; }
                                            }
                                            if (currInfo.ElementLookupParameters.ElectricalVal.Equals(0))
                                            {
                                                currInfo.ElementLookupParameters.ElectricalVal = 1;
                                            }
                                            else { currInfo.ElementLookupParameters.ElectricalVal = 0; }
                                            currInfo.ElementLookupParameters.Elbow_ElectricalVal = 0;
                                        }
                                        else
                                        {
                                            foreach (ElectricalDirectionBag ed in currInfo.ElectricalDirections)
                                            {
                                                if (!ed.Connector.Id.Equals(1)) { ed.Direction = -ed.Direction; }
                                            }

                                            currInfo.ElementLookupParameters.Elbow_ElectricalVal = 1;
                                            currInfo.ElementLookupParameters.ElectricalVal = 0;
                                        }
                                    }

                                    foreach (ElectricalDirectionBag currEd in currInfo.ElectricalDirections) currEd.IsCorrected = true;
                                }
                                else
                                {
                                    // For any bag count other than three, the whole element is
                                    // reversed and ElectricalVal toggles from 0 to 1, or from
                                    // anything else to 0.
                                    if (currInfo.ElementLookupParameters.ElectricalVal.Equals(0))
                                    { currInfo.ElementLookupParameters.ElectricalVal = 1; }
                                    else { currInfo.ElementLookupParameters.ElectricalVal = 0; }

                                    foreach (ElectricalDirectionBag currEd in currInfo.ElectricalDirections) currEd.Direction = -currEd.Direction;
                                }
                            }

                            // The entry is marked corrected even when no differing pair was found.
                            // It then keeps its collected orientation and can anchor later
                            // entries.
                            foreach (ElectricalDirectionBag currEd in currInfo.ElectricalDirections) currEd.IsCorrected = true;
                        }

                        // The neutral side is checked separately, against the neighbour's own
                        // neutral corrected flags.
                        if (busbarLineInformations[i].NeutralDirections.All(nd => nd.IsCorrected))
                        {
                            bool isDirectionCorrect = false;
                            foreach (NeutralDirectionBag currNd in currInfo.NeutralDirections)
                            {
                                foreach (NeutralDirectionBag nd in busbarLineInformations[i].NeutralDirections)
                                {
                                    // Unlike the electrical search, only a connected pair with
                                    // differing directions counts. There are no per-connector
                                    // cases: the whole neutral side reverses and NoutralValue
                                    // toggles.
                                    if (currNd.Connector.IsConnectedTo(nd.Connector) && !currNd.Direction.IsAlmostEqualTo(nd.Direction))
                                    {
                                        isDirectionCorrect = true;
                                        break;
                                    }
                                }
                                if (isDirectionCorrect) break;
                            }

                            if (isDirectionCorrect)
                            {
                                if (currInfo.ElementLookupParameters.NoutralValue.Equals(0))
                                { currInfo.ElementLookupParameters.NoutralValue = 1; }
                                else { currInfo.ElementLookupParameters.NoutralValue = 0; }

                                foreach (NeutralDirectionBag currNd in currInfo.NeutralDirections) currNd.Direction = -currNd.Direction;
                            }
                            foreach (NeutralDirectionBag currNd in currInfo.NeutralDirections) currNd.IsCorrected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each entry's computed values to its element and assigns position numbers.
        /// Elements with the same family name and the same values from A through G_Mark share a
        /// number, and the first element of each new combination takes the next number. For
        /// example, three elements where the third matches the first get positions 1, 2 and 1.
        /// Positions are written as strings.
        /// </summary>
        private void SetElementParameters(List<BusbarElementInformationColletion> busbarLineInformations)
        {
            List<PositionInfoCollector> positionInfoCollectors = new List<PositionInfoCollector>();

            // The next position number to hand out; it grows only when a new combination is found.
            int positionNumber = 1;

            // Sequence counter: 1 for the first entry, rising by one for every element whatever
            // its position number.
            int VELVEREN_PCN = 1;

            foreach (BusbarElementInformationColletion infoCollection in busbarLineInformations)
            {
                // Must run before the writes below. It compares the element's stored Electric
                // current direction with the new ElectricalVal, and once that value is written the
                // two would always match.
                SpecialLegParameterController(infoCollection);

                // The element is found through the owner of its first electrical connector.
                Element element = doc.GetElement(infoCollection.ElectricalDirections.First().Connector.Owner.Id);

                LineProps.SetParameterValue(element, "Electric current direction", infoCollection.ElementLookupParameters.ElectricalVal);
                LineProps.SetParameterValue(element, "Special edition O", infoCollection.ElementLookupParameters.Special_Edition_O);
                LineProps.SetParameterValue(element, "Special edition C", infoCollection.ElementLookupParameters.Special_Edition_C);
                LineProps.SetParameterValue(element, "Special edition AO", infoCollection.ElementLookupParameters.Special_Edition_AO);
                LineProps.SetParameterValue(element, "Special edition AC", infoCollection.ElementLookupParameters.Special_Edition_AC);

                LineProps.SetParameterValue(element, "O custom", infoCollection.ElementLookupParameters.O_Custom);
                LineProps.SetParameterValue(element, "C custom", infoCollection.ElementLookupParameters.C_Custom);
                LineProps.SetParameterValue(element, "AO custom", infoCollection.ElementLookupParameters.AO_Custom);
                LineProps.SetParameterValue(element, "AC custom", infoCollection.ElementLookupParameters.AC_Custom);

                LineProps.SetParameterValue(element, "Neutral inside", infoCollection.ElementLookupParameters.NoutralValue);

                LineProps.SetParameterValue(element, "EL_NominalCurrent", infoCollection.ElementLookupParameters.NominalCurrent);

                LineProps.SetParameterValue(element, "Elbow current direction", infoCollection.ElementLookupParameters.Elbow_ElectricalVal);

                LineProps.SetParameterValue(element, "VELVEREN_PCN", VELVEREN_PCN);

                // Regenerates so that the values PositionNumberGenerator reads reflect the writes
                // above.
                doc.Regenerate(); // Önemli

                PositionNumberGenerator positionNumberGenerator = new PositionNumberGenerator(doc, element);

                PositionInfoCollector info = positionNumberGenerator.GetInformation();

                // Matches on name and ten dimension fields; AC, AO, the custom angles, O_Dim and
                // C_Dim play no part.
                PositionInfoCollector selectedInfo = positionInfoCollectors.FirstOrDefault(p =>
                  p.Name.Equals(info.Name) &&
                  p.ElementLookupParameters.A.Equals(info.ElementLookupParameters.A)
               && p.ElementLookupParameters.A1.Equals(info.ElementLookupParameters.A1)
               && p.ElementLookupParameters.B.Equals(info.ElementLookupParameters.B)
               && p.ElementLookupParameters.B1.Equals(info.ElementLookupParameters.B1)
               && p.ElementLookupParameters.C.Equals(info.ElementLookupParameters.C)
               && p.ElementLookupParameters.H.Equals(info.ElementLookupParameters.H)
               && p.ElementLookupParameters.O_Dimen.Equals(info.ElementLookupParameters.O_Dimen)
               && p.ElementLookupParameters.C_Dimen.Equals(info.ElementLookupParameters.C_Dimen)
               && p.ElementLookupParameters.D_RotationAngle.Equals(info.ElementLookupParameters.D_RotationAngle)
               && p.ElementLookupParameters.G_Mark.Equals(info.ElementLookupParameters.G_Mark));

                // A repeated combination reuses the earlier number without advancing the counter.
                if (selectedInfo != null)
                {
                    infoCollection.PositionNumber = selectedInfo.PositionNumber;
                }
                else
                {
                    info.PositionNumber = positionNumber;
                    positionInfoCollectors.Add(info);
                    infoCollection.PositionNumber = positionNumber;
                    positionNumber += 1;
                }

                LineProps.SetParameterValue(element, "Position", infoCollection.PositionNumber.ToString());

                VELVEREN_PCN++;
            }
        }
        /// <summary>
        /// Acts only when the element's stored Electric current direction differs from the newly
        /// computed ElectricalVal and at least one special edition flag is 1. It then swaps the
        /// special edition flags and custom lengths between the two ends. If O_Custom or C_Custom
        /// is positive the O and C pair is swapped; otherwise the AO and AC pair is. For example, O
        /// 1, C 0, O_Custom 300, C_Custom 0 becomes O 0, C 1, O_Custom 0, C_Custom 300. Only the
        /// entry changes; SetElementParameters writes it.
        /// </summary>
        private void SpecialLegParameterController(BusbarElementInformationColletion elementInfoCollection)
        {
            bool DoesFamilyIsSpecial() =>
               elementInfoCollection.ElementLookupParameters.Special_Edition_O == 1 ||
               elementInfoCollection.ElementLookupParameters.Special_Edition_C == 1 ||
               elementInfoCollection.ElementLookupParameters.Special_Edition_AC == 1 ||
               elementInfoCollection.ElementLookupParameters.Special_Edition_AO == 1;

            // Leaves the entry unchanged when the connector's owner is not an Element.
            if (elementInfoCollection.ElectricalDirections.First().Connector.Owner is not Element element) return;

            if (!element.LookupParameter("Electric current direction").AsInteger().Equals(
                elementInfoCollection.ElementLookupParameters.ElectricalVal))
            {
                if (DoesFamilyIsSpecial())
                {
                    try
                    {
                        if (elementInfoCollection.ElementLookupParameters.O_Custom > 0 ||
                        elementInfoCollection.ElementLookupParameters.C_Custom > 0)
                        {

                            List<double> customList = new List<double>()
                         {
                            elementInfoCollection.ElementLookupParameters.O_Custom,
                            elementInfoCollection.ElementLookupParameters.C_Custom,
                         };

                            // XOR with 1 turns 0 into 1 and 1 into 0.
                            elementInfoCollection.ElementLookupParameters.Special_Edition_O ^= 1; // 1 veya 0
                            elementInfoCollection.ElementLookupParameters.Special_Edition_C ^= 1; // 1 veya 0

                            // The list still holds the old values, so the O and C custom lengths
                            // trade places.
                            elementInfoCollection.ElementLookupParameters.O_Custom = customList.Last();
                            elementInfoCollection.ElementLookupParameters.C_Custom = customList.First();
                        }
                        else
                        {
                            List<double> customList = new List<double>()
                         {
                            elementInfoCollection.ElementLookupParameters.AO_Custom,
                            elementInfoCollection.ElementLookupParameters.AC_Custom,
                         };

                            elementInfoCollection.ElementLookupParameters.Special_Edition_AO ^= 1; // 1 veya 0
                            elementInfoCollection.ElementLookupParameters.Special_Edition_AC ^= 1; // 1 veya 0

                            // As with O and C, the old AO and AC lengths trade places through the
                            // list.
                            elementInfoCollection.ElementLookupParameters.AO_Custom = customList.Last();
                            elementInfoCollection.ElementLookupParameters.AC_Custom = customList.First();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
        }
    }
}
