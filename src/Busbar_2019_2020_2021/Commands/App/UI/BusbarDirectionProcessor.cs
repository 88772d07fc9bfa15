/*
 * Re-orients the electrical and neutral current directions along a chain of busbar line elements
 * and writes the results back as family parameters. Start gathers the line's elements and rejects
 * unusable selections. It resets conflicting T-module values in a transaction of its own, then
 * builds one BusbarElementInformationColletion per element into the shared busbarLineInformations
 * list. Inside a single transaction it fixes the first element's directions, spreads the
 * correction from each corrected element to the uncorrected elements connected to it, and finally
 * writes parameters and position numbers. The list's order matters, because the first entry is
 * treated as the start of the line.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands.Command;
using Busbar_2019_2020_2021.Core.Metot;
using Busbar_2019_2020_2021.Core.Weavers;
using Busbar_2019_2020_2021.Helper.Weavers;
using Busbar_2019_2020_2021.View;
using MaterialSkin.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Holds the document handles, the optional start element and a working mode. It also owns the
    /// per-element direction data that its private steps read and change in place.
    /// </summary>
    public class BusbarDirectionProcessor
    {
        private Document doc;
        private UIDocument uidoc;
        /// <summary>
        /// Element the line is collected from. When null, Start uses the collector constructor that
        /// takes only the documents.
        /// </summary>
        private Element starter;
        /// <summary>
        /// Selects the branch in ProcessStopper and
        /// OrganiseElectricalAndNeutralDirectionOfFirstElement. Value 1 adds the first-element
        /// connector check and value 2 flips the neutral side instead of testing the electrical
        /// side. Any other value, including the default 0, takes the last branch.
        /// </summary>
        private int WorkingStatus = 0;

        /// <summary>
        /// Filled by Start in the same order as the collected elements. Entry 0 is treated as the
        /// line's first element, and every later step reads and mutates these entries rather than
        /// the model.
        /// </summary>
        private List<BusbarElementInformationColletion> busbarLineInformations = new List<BusbarElementInformationColletion>();

        /// <summary>
        /// Leaves starter null and WorkingStatus at 0, so Start collects without a start element
        /// and the first element gets the default electrical check.
        /// </summary>
        public BusbarDirectionProcessor(Document document, UIDocument uiDoc)
        {
            doc = document;
            uidoc = uiDoc;
        }
        public BusbarDirectionProcessor(Document document, UIDocument uiDoc, Element element, int workingStatus)
        {
            doc = document;
            uidoc = uiDoc;
            starter = element;
            WorkingStatus = workingStatus;
        }

        /// <summary>
        /// Entry point: everything, including the transaction work, runs inside one try. Any
        /// exception, for example from First() on an empty element list, ends in a message box
        /// rather than reaching the caller.
        /// </summary>
        public void Start()
        {
            try
            {
                List<Element> elements = new List<Element>();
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
                // A true result means a dialog has already told the user why, so nothing is
                // changed.
                bool imFinish = ProcessStopper(elements);
                if (imFinish == false)
                {
                    // Runs and commits before the direction information is collected, so any elbow
                    // value reset here is already in the model when BusbarInformationCollector
                    // reads the elements.
                    TModuleDoubleOpenDirectionStatusCheck(elements);

                    foreach (Element element in elements)
                    {
                        BusbarInformationCollector busbarInfoCollector = new BusbarInformationCollector(doc, element);
                        busbarLineInformations.Add(busbarInfoCollector.ElementDirectionInformations());
                    }
                    Transaction directionAdjuster = new Transaction(doc, "Electrical and Neutral Direction Processor");
                    directionAdjuster.Start();
                    // Only the first entry is fixed on its own. The remaining entries are then
                    // corrected relative to their already-corrected neighbours, so this call must
                    // come before AdjustingBusbarLineElementDirections.
                    OrganiseElectricalAndNeutralDirectionOfFirstElement(busbarLineInformations.First());
                    AdjustingBusbarLineElementDirections();
                    // Parameters are written only after all in-memory direction changes are
                    // finished, and before the regenerate and commit.
                    SetElementParameters(busbarLineInformations);
                    doc.Regenerate();
                    directionAdjuster.Commit();
                }
            }
            catch (Exception exc)
            {
                System.Windows.MessageBox.Show(exc.ToString());
            }
        }

        /// <summary>
        /// Returns true, after showing a dialog, on the first element that is not a family instance
        /// or that is a transition angle. The scan stops there, so later elements are not checked.
        /// An empty list passes this check when WorkingStatus is not 1.
        /// </summary>
        private bool ProcessStopper(List<Element> elements)
        {
            for (int i = 0; i < elements.Count(); i++)
            {
                if (LineProps.ElementIsFamilyInstance(elements[i]) == false)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), $"Please Select a line which splitted by the VELVEREN Bubar PlugIn!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    return true;
                }

                if (LineProps.ElementIsTransitionAngle(elements[i]))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), $"Line has Transition Angle Element, so please delete this element then try to use method again!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    return true;
                }
            }
            // In mode 1 the line must begin at its first element. The first collected element must
            // therefore report at least one empty connector, or the run is refused.
            if (WorkingStatus.Equals(1))
            {
                if (LineProps.ElementsEmptyConnectors(elements.First()).Count.Equals(0))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), $"Please select first element of Busbar Line!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Looks at every T-module in the line. If any one has a product of its two direction
        /// parameters equal to 1, the elbow direction of all T-modules is set to 0.
        /// </summary>
        private void TModuleDoubleOpenDirectionStatusCheck(List<Element> elements)
        {
            bool b = false;
            List<Element> tModules = new List<Element>();
            for (int i = 0; i < elements.Count(); i++)
            {
                if (LineProps.ElementIsTModule(elements[i]))
                {
                    tModules.Add(elements[i]);
                }
            }
            if (tModules.Count() > 0)
            {
                Transaction t_c = new Transaction(doc, "Electrical and Neutral Direction Processor Tmodule Control");
                t_c.Start();
                // Regenerates before reading, so the parameter values read below are current.
                doc.Regenerate();
                for (int i = 0; i < tModules.Count(); i++)
                {
                    // The product is 1 only when both integers are 1 or both are -1. For example,
                    // 1*1 and -1*-1 trigger the reset, while 1*0 or 0*1 do not.
                    if (LineProps.GetParmeterValue<int>(doc, tModules[i], "Electric current direction") * LineProps.GetParmeterValue<int>(doc, tModules[i], "Elbow current direction") == 1)
                    {
                        b = true;
                        break;
                    }
                }
                // The reset applies to every T-module in the line, not only the one that matched.
                if (b)
                {
                    for (int i = 0; i < tModules.Count(); i++)
                    {
                        LineProps.SetParameterValue(tModules[i], "Elbow current direction", 0);
                    }
                }
                // The transaction is started and committed only when at least one T-module exists.
                t_c.Commit();
            }
        }
        /// <summary>
        /// Decides whether the first element's directions must be reversed, reverses them in the
        /// shared entry, toggles the matching lookup value, and then marks all of its directions as
        /// corrected. These corrected entries are the seed that
        /// AdjustingBusbarLineElementDirections spreads from.
        /// </summary>
        private void OrganiseElectricalAndNeutralDirectionOfFirstElement(BusbarElementInformationColletion firstElementInfos)
        {
            // Mode 2 reverses every neutral direction without any geometric test, and leaves the
            // electrical side unchanged.
            if (WorkingStatus.Equals(2))
            {
                foreach (NeutralDirectionBag neutralDirection in firstElementInfos.NeutralDirections)
                {
                    neutralDirection.Direction = -neutralDirection.Direction;
                }
                // Toggles between 0 and 1. Any non-zero value becomes 0, and 0 becomes 1, so 2
                // would also become 0.
                firstElementInfos.ElementLookupParameters.NoutralValue = firstElementInfos.ElementLookupParameters.NoutralValue != 0 ? 0: 1;
            }
            else if (WorkingStatus.Equals(1))
            {
                // One connector per electrical direction entry. The count separates an element
                // with a single connector from one with several.
                var connectorsWithoutEmpty = firstElementInfos.ElectricalDirections.Select(ed => ed.Connector).ToList();

                // With a single connector, the expected direction points from the owner instance's
                // transform origin toward that connector.
                if (connectorsWithoutEmpty.Count.Equals(1))
                {
                    Connector firstConnector = connectorsWithoutEmpty.FirstOrDefault();
                    var firstPoint = ((Instance)firstConnector.Owner).GetTransform().Origin;

                    bool direction = firstElementInfos.ElectricalDirections.Where(ed => ed.Connector.Equals(firstConnector)).Any(ed =>
                    {
                        try
                        {
                            // Line.CreateBound throws when the two points are closer than Revit's
                            // tolerance. The catch shows the error and counts that entry as
                            // matching, so nothing is flipped.
                            Line line = Line.CreateBound(firstPoint, ed.Connector.Origin);
                            // ModifyPoint is applied to both vectors before they are compared. A
                            // mismatch means the stored direction must be reversed.
                            return !LineProps.ModifyPoint(line.Direction).IsAlmostEqualTo(LineProps.ModifyPoint(ed.Direction));
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show(exc.ToString());
                            return false;
                        }
                    });
                    if (direction)
                    {
                        foreach (var electricalDirection in firstElementInfos.ElectricalDirections)
                        {
                            electricalDirection.Direction = -electricalDirection.Direction;
                        }

                        // ElectricalVal is toggled together with the vectors so the parameter
                        // written later agrees with the reversed directions.
                        firstElementInfos.ElementLookupParameters.ElectricalVal = firstElementInfos.ElementLookupParameters.ElectricalVal != 0 ? 0 : 1;
                    }
                }
                else
                {
                    // With several connectors, the first unconnected one is taken as the free end
                    // of the line. The expected direction then runs from that connector toward the
                    // owner's midpoint.
                    Connector lastConnector = connectorsWithoutEmpty.FirstOrDefault(conn => !conn.IsConnected);
                    // When every connector is connected, the method returns here and skips the
                    // IsCorrected marking at the end. The first element then stays uncorrected.
                    if (lastConnector == null) return;

                    bool direction = firstElementInfos.ElectricalDirections.Where(ed => ed.Connector.Equals(lastConnector)).Any(ed =>
                    {
                        try
                        {
                            Line line = Line.CreateBound(ed.Connector.Origin, LineProps.MidPoint(ed.Connector.Owner));
                            return !LineProps.ModifyPoint(line.Direction).IsAlmostEqualTo(LineProps.ModifyPoint(ed.Direction));
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show(exc.ToString());
                            return false;
                        }
                    });
                    if (direction)
                    {
                        foreach (var electricalDirection in firstElementInfos.ElectricalDirections)
                        {
                            electricalDirection.Direction = -electricalDirection.Direction;
                        }

                        firstElementInfos.ElementLookupParameters.ElectricalVal = firstElementInfos.ElementLookupParameters.ElectricalVal != 0 ? 0 : 1;
                    }
                }
            }
            else
            {
                // Same test as mode 1, used for every mode other than 1 and 2.
                var connectorsWithoutEmpty = firstElementInfos.ElectricalDirections.Select(ed => ed.Connector).ToList();

                if (connectorsWithoutEmpty.Count.Equals(1))
                {
                    Connector firstConnector = connectorsWithoutEmpty.FirstOrDefault();
                    // Casts the owner to Instance to get its transform origin as the start point
                    // of the comparison line.
                    var firstPoint = ((Instance)firstConnector.Owner).GetTransform().Origin;

                    bool direction = firstElementInfos.ElectricalDirections.Where(ed => ed.Connector.Equals(firstConnector)).Any(ed =>
                    {
                        try
                        {
                            Line line = Line.CreateBound(firstPoint, ed.Connector.Origin);
                            return !LineProps.ModifyPoint(line.Direction).IsAlmostEqualTo(LineProps.ModifyPoint(ed.Direction));
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show(exc.ToString());
                            return false;
                        }
                    });
                    if (direction)
                    {
                        foreach (var electricalDirection in firstElementInfos.ElectricalDirections)
                        {
                            electricalDirection.Direction = -electricalDirection.Direction;
                        }

                        firstElementInfos.ElementLookupParameters.ElectricalVal = firstElementInfos.ElementLookupParameters.ElectricalVal != 0 ? 0 : 1;
                    }
                }
                else
                {
                    // The first connector with no connection is used as the reference end.
                    Connector lastConnector = connectorsWithoutEmpty.FirstOrDefault(conn => !conn.IsConnected);
                    if (lastConnector == null) return;

                    bool direction = firstElementInfos.ElectricalDirections.Where(ed => ed.Connector.Equals(lastConnector)).Any(ed =>
                    {
                        try
                        {
                            // For a multi-connector element, the line runs from the free connector
                            // to the owner's midpoint.
                            Line line = Line.CreateBound(ed.Connector.Origin, LineProps.MidPoint(ed.Connector.Owner));
                            return !LineProps.ModifyPoint(line.Direction).IsAlmostEqualTo(LineProps.ModifyPoint(ed.Direction));
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show(exc.ToString());
                            return false;
                        }
                    });
                    if (direction)
                    {
                        foreach (var electricalDirection in firstElementInfos.ElectricalDirections)
                        {
                            electricalDirection.Direction = -electricalDirection.Direction;
                        }

                        // Toggles the direction value, as in the other branches, so the written
                        // parameter matches the flipped vectors.
                        firstElementInfos.ElementLookupParameters.ElectricalVal = firstElementInfos.ElementLookupParameters.ElectricalVal != 0 ? 0 : 1;
                    }
                }
            }
            // Marks every direction of the first entry as corrected, whether or not it was
            // flipped. Both sides are marked, so in mode 2 the electrical side is also taken as
            // correct without a test.
            firstElementInfos.ElectricalDirections.ForEach(ed => ed.IsCorrected = true);
            firstElementInfos.NeutralDirections.ForEach(nd => nd.IsCorrected = true);
        }
        /// <summary>
        /// Makes one pass over the entries in list order. An entry is aligned only to connected
        /// elements that are already fully corrected when it is reached, and an entry with no such
        /// neighbour at that moment is left uncorrected. Electrical and neutral directions are
        /// handled separately, each against the same neighbour.
        /// </summary>
        private void AdjustingBusbarLineElementDirections()
        {
            foreach (var busbarLineInfo in busbarLineInformations)
            {
                // Entries that are already corrected, including the first one, are skipped.
                if (busbarLineInfo.ElectricalDirections.All(ed => ed.IsCorrected) == true)
                {
                }
                else
                {
                    for (int i = 0; i < busbarLineInfo.ConnectedElementIds.Count(); i++)
                    {
                        // Stays 0 when no entry's first connector owner matches the connected id,
                        // so in that case the first entry is used as the neighbour.
                        int connectedElementsIndex = 0;
                        for (int j = 0; j < busbarLineInformations.Count(); j++)
                        {
                            if (busbarLineInformations[j].ElectricalDirections.First().Connector.Owner.Id.Equals(busbarLineInfo.ConnectedElementIds[i]))
                            {
                                connectedElementsIndex = j;
                                break;
                            }
                        }
                        // Only a neighbour whose electrical directions are all corrected can serve
                        // as the reference.
                        if (busbarLineInformations[connectedElementsIndex].ElectricalDirections.All(ed => ed.IsCorrected))
                        {
                            bool isConnector = false;
                            int specialConnectorId = 0;
                            // Compares each pair of connectors that are joined to each other. The
                            // scan stops at the first joined pair whose directions differ.
                            // specialConnectorId then holds this element's connector on that pair,
                            // or the last joined one if none differ.
                            foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                            {
                                foreach (var conElectricalDirections in busbarLineInformations[connectedElementsIndex].ElectricalDirections)
                                {
                                    if (electricalDirection.Connector.IsConnectedTo(conElectricalDirections.Connector))
                                    {
                                        specialConnectorId = electricalDirection.Connector.Id;
                                        if (electricalDirection.Direction.IsAlmostEqualTo(conElectricalDirections.Direction))
                                        {}
                                        else
                                        {
                                            isConnector = true;
                                            break;
                                        }
                                    }
                                }
                                if (isConnector)
                                {
                                    break;
                                }
                            }
                            if (isConnector)
                            {
                                // An element with three electrical directions is handled by which
                                // connector met the mismatch and by the current pair of
                                // ElectricalVal and Elbow_ElectricalVal. Connector ids 1, 2 and 3
                                // are used literally.
                                if (busbarLineInfo.ElectricalDirections.Count().Equals(3))
                                {
                                    // Counts the position of the mismatching connector within the
                                    // list. The count is not read later.
                                    int specialIcon = 0;
                                    foreach (var element in busbarLineInfo.ElectricalDirections)
                                    {
                                        if (element.Connector.Id.Equals(specialConnectorId))
                                        {
                                            break;
                                        }
                                        specialIcon++;
                                    }
                                    // Case elbow 1 and electrical 0. A mismatch at connector 1
                                    // reverses every direction except connector 2's and sets
                                    // electrical 1 and elbow 0. A mismatch at connector 2 reverses
                                    // all except connector 1's and sets both values to 0. Any
                                    // other id changes nothing here.
                                    if (busbarLineInfo.ElementLookupParameters.Elbow_ElectricalVal == 1 && busbarLineInfo.ElementLookupParameters.ElectricalVal == 0)
                                    {
                                        if (specialConnectorId.Equals(1))
                                        {
                                            foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                                            {
                                                if (!electricalDirection.Connector.Id.Equals(2))
                                                {
                                                    electricalDirection.Direction = -electricalDirection.Direction;
                                                }
                                            }
                                            busbarLineInfo.ElementLookupParameters.ElectricalVal = 1;
                                            busbarLineInfo.ElementLookupParameters.Elbow_ElectricalVal = 0;
                                        }
                                        else if (specialConnectorId.Equals(2))
                                        {
                                            foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                                            {
                                                if (!electricalDirection.Connector.Id.Equals(1))
                                                {
                                                    electricalDirection.Direction = -electricalDirection.Direction;
                                                }
                                            }
                                            busbarLineInfo.ElementLookupParameters.ElectricalVal = 0;
                                            busbarLineInfo.ElementLookupParameters.Elbow_ElectricalVal = 0;
                                        }
                                    }
                                    else if (busbarLineInfo.ElementLookupParameters.Elbow_ElectricalVal == 0 && busbarLineInfo.ElementLookupParameters.ElectricalVal == 1)
                                    {
                                        if (specialConnectorId.Equals(1) || specialConnectorId.Equals(2))
                                        {
                                            foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                                            {
                                                if (!electricalDirection.Connector.Id.Equals(3))
                                                {
                                                    electricalDirection.Direction = -electricalDirection.Direction;
                                                }
                                            }
                                            if (busbarLineInfo.ElementLookupParameters.ElectricalVal == 0)
                                            {
                                                busbarLineInfo.ElementLookupParameters.ElectricalVal = 1;
                                            }
                                            else
                                            {
                                                busbarLineInfo.ElementLookupParameters.ElectricalVal = 0;
                                            }
                                            busbarLineInfo.ElementLookupParameters.Elbow_ElectricalVal = 0;
                                        }
                                        else
                                        {
                                            foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                                            {
                                                if (!electricalDirection.Connector.Id.Equals(2))
                                                {
                                                    electricalDirection.Direction = -electricalDirection.Direction;
                                                }
                                            }
                                            busbarLineInfo.ElementLookupParameters.ElectricalVal = 0;
                                            busbarLineInfo.ElementLookupParameters.Elbow_ElectricalVal = 1;
                                        }
                                    }
                                    else
                                    {
                                        // Every other combination, such as both 0 or both 1. A
                                        // mismatch at connector 1 or 2 reverses all but connector
                                        // 3, toggles ElectricalVal and clears the elbow. Otherwise
                                        // all but connector 1 are reversed, with elbow 1 and
                                        // electrical 0.
                                        if (specialConnectorId.Equals(1) || specialConnectorId.Equals(2))
                                        {
                                            foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                                            {
                                                if (!electricalDirection.Connector.Id.Equals(3))
                                                {
                                                    electricalDirection.Direction = -electricalDirection.Direction;
                                                }
                                            }
                                            if (busbarLineInfo.ElementLookupParameters.ElectricalVal == 0)
                                            {
                                                busbarLineInfo.ElementLookupParameters.ElectricalVal = 1;
                                            }
                                            else
                                            {
                                                busbarLineInfo.ElementLookupParameters.ElectricalVal = 0;
                                            }
                                            busbarLineInfo.ElementLookupParameters.Elbow_ElectricalVal = 0;
                                        }
                                        else
                                        {
                                            foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                                            {
                                                if (!electricalDirection.Connector.Id.Equals(1))
                                                {
                                                    electricalDirection.Direction = -electricalDirection.Direction;
                                                }
                                            }
                                            busbarLineInfo.ElementLookupParameters.Elbow_ElectricalVal = 1;
                                            busbarLineInfo.ElementLookupParameters.ElectricalVal = 0;
                                        }
                                    }
                                    // The three-connector entry is marked corrected here, before
                                    // the marking that follows for all cases.
                                    foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                                    {
                                        electricalDirection.IsCorrected = true;
                                    }
                                }
                                else
                                {
                                    // Any element without exactly three electrical directions
                                    // simply toggles ElectricalVal and reverses all of its
                                    // electrical directions.
                                    if (busbarLineInfo.ElementLookupParameters.ElectricalVal == 0)
                                    {
                                        busbarLineInfo.ElementLookupParameters.ElectricalVal = 1;
                                    }
                                    else
                                    {
                                        busbarLineInfo.ElementLookupParameters.ElectricalVal = 0;
                                    }
                                    foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                                    {
                                        electricalDirection.Direction = -electricalDirection.Direction;
                                    }
                                }
                            }
                            // Marked corrected even when no mismatch was found, so the element can
                            // now serve as a reference for elements that come later in the pass.
                            foreach (var electricalDirection in busbarLineInfo.ElectricalDirections)
                            {
                                electricalDirection.IsCorrected = true;
                            }
                        }
                        // The neutral side is aligned in the same way, but always as a whole: on
                        // the first mismatching joined pair, every neutral direction is reversed
                        // and NoutralValue is toggled.
                        if (busbarLineInformations[connectedElementsIndex].NeutralDirections.All(ed => ed.IsCorrected))
                        {
                            bool isConnector = false;
                            foreach (var neutralDirection in busbarLineInfo.NeutralDirections)
                            {
                                foreach (var conNeutralDirections in busbarLineInformations[connectedElementsIndex].NeutralDirections)
                                {
                                    if (neutralDirection.Connector.IsConnectedTo(conNeutralDirections.Connector))
                                    {
                                        if (!neutralDirection.Direction.IsAlmostEqualTo(conNeutralDirections.Direction))
                                        {
                                            isConnector = true;
                                            break;
                                        }
                                        else
                                        {}
                                    }
                                }
                                if (isConnector)
                                {
                                    break;
                                }
                            }
                            if (isConnector)
                            {
                                // Toggle between 0 and 1 so the neutral parameter written later
                                // matches the reversed neutral vectors.
                                if (busbarLineInfo.ElementLookupParameters.NoutralValue == 0)
                                {
                                    busbarLineInfo.ElementLookupParameters.NoutralValue = 1;
                                }
                                else
                                {
                                    busbarLineInfo.ElementLookupParameters.NoutralValue = 0;
                                }
                                foreach (var neutralDirection in busbarLineInfo.NeutralDirections)
                                {
                                    neutralDirection.Direction = -neutralDirection.Direction;
                                }
                            }
                            // Set regardless of whether a flip happened, so the entry can serve as
                            // a neutral reference for later elements.
                            foreach (var neutralDirection in busbarLineInfo.NeutralDirections)
                            {
                                neutralDirection.IsCorrected = true;
                            }
                        }
                    }
                    
                }
            }
        }
        /// <summary>
        /// Writes each entry's lookup values to the owner of its first electrical connector, in
        /// list order. The physical control number counts 1, 2, 3 and so on in that order. Position
        /// numbers are shared between elements whose name and listed dimensions all match. For
        /// example, with elements A, B and A' where A' matches A, the positions are 1, 2, 1 and the
        /// control numbers are 1, 2, 3.
        /// </summary>
        private void SetElementParameters(List<BusbarElementInformationColletion> busbarLineInformations)
        {
            List<PositionInfoCollector> positions = new List<PositionInfoCollector>();
            int positionNumber = 1;
            int physicalControlNumber = 1;
            foreach (var element in busbarLineInformations)
            {
                // Must run before the direction parameter is overwritten below, because it
                // compares the element's stored direction with the new ElectricalVal.
                SpecialLegParameterController(element);
                // The family instance to write to is the owner of the first electrical connector,
                // fetched again from the document by its id.
                Element tagFamily = doc.GetElement(element.ElectricalDirections.First().Connector.Owner.Id);

                LineProps.SetParameterValue(tagFamily, "Electric current direction", element.ElementLookupParameters.ElectricalVal);
                LineProps.SetParameterValue(tagFamily, "Special edition O", element.ElementLookupParameters.Special_Edition_O);
                LineProps.SetParameterValue(tagFamily, "Special edition C", element.ElementLookupParameters.Special_Edition_C);
                LineProps.SetParameterValue(tagFamily, "Special edition AO", element.ElementLookupParameters.Special_Edition_AO);
                LineProps.SetParameterValue(tagFamily, "Special edition AC", element.ElementLookupParameters.Special_Edition_AC);
                LineProps.SetParameterValue(tagFamily, "O custom", element.ElementLookupParameters.O_Custom);
                LineProps.SetParameterValue(tagFamily, "C custom", element.ElementLookupParameters.C_Custom);
                LineProps.SetParameterValue(tagFamily, "AO custom", element.ElementLookupParameters.AO_Custom);
                LineProps.SetParameterValue(tagFamily, "AC custom", element.ElementLookupParameters.AC_Custom);
                LineProps.SetParameterValue(tagFamily, "Neutral inside", element.ElementLookupParameters.NoutralValue);
                LineProps.SetParameterValue(tagFamily, "EL_NominalCurrent", element.ElementLookupParameters.NominalCurrent);
                LineProps.SetParameterValue(tagFamily, "Elbow current direction", element.ElementLookupParameters.Elbow_ElectricalVal);
                // The physical control number, which increases by one for each element in list
                // order.
                LineProps.SetParameterValue(tagFamily, "VELVEREN_PCN", physicalControlNumber);
                // Regenerates so the values written above are in place before
                // PositionNumberGenerator reads this element.
                doc.Regenerate();
                PositionNumberGenerator positionNumberGenerator = new PositionNumberGenerator(doc, tagFamily);
                var currentPosition = positionNumberGenerator.GetInformation();

                // Looks for an earlier element with the same name and equal values for every
                // listed dimension, angle and mark. A match reuses that element's position number.
                var futurPositionCheck = positions.FirstOrDefault(p => p.Name.Equals(currentPosition.Name) &&
                    p.ElementLookupParameters.A.Equals(currentPosition.ElementLookupParameters.A) &&
                    p.ElementLookupParameters.A1.Equals(currentPosition.ElementLookupParameters.A1) &&
                    p.ElementLookupParameters.B.Equals(currentPosition.ElementLookupParameters.B) &&
                    p.ElementLookupParameters.B1.Equals(currentPosition.ElementLookupParameters.B1) &&
                    p.ElementLookupParameters.C.Equals(currentPosition.ElementLookupParameters.C) &&
                    p.ElementLookupParameters.H.Equals(currentPosition.ElementLookupParameters.H) &&
                    p.ElementLookupParameters.O_Dimen.Equals(currentPosition.ElementLookupParameters.O_Dimen) &&
                    p.ElementLookupParameters.C_Dimen.Equals(currentPosition.ElementLookupParameters.C_Dimen) &&
                    p.ElementLookupParameters.D_RotationAngle.Equals(currentPosition.ElementLookupParameters.D_RotationAngle) &&
                    p.ElementLookupParameters.G_Mark.Equals(currentPosition.ElementLookupParameters.G_Mark)
                    );
                if (futurPositionCheck != null)
                {
                    element.PositionNumber = futurPositionCheck.PositionNumber;
                }
                else
                {
                    // A new combination takes the next free number, and only new combinations
                    // advance positionNumber.
                    currentPosition.PositionNumber = positionNumber;
                    positions.Add(currentPosition);
                    element.PositionNumber = positionNumber;
                    positionNumber += 1;
                }
                
                // The position is stored as text, unlike the integer values above.
                LineProps.SetParameterValue(tagFamily, "Position", element.PositionNumber.ToString());
                physicalControlNumber++;
            }
        }
        /// <summary>
        /// When the element's current direction parameter differs from the new ElectricalVal (that
        /// is, its direction was reversed) and any special edition flag is 1, it toggles a pair of
        /// special edition flags and swaps the matching custom values. This keeps those special
        /// values with the correct side of the element after the reversal.
        /// </summary>
        private void SpecialLegParameterController(BusbarElementInformationColletion elementInfoCollection)
        {
            // Reads the owner directly from the connector, not through doc.GetElement as
            // SetElementParameters does.
            Element tagFamily = elementInfoCollection.ElectricalDirections.First().Connector.Owner;
            if (tagFamily != null)
            {
                Autodesk.Revit.DB.Parameter doorCurrentDirectionParameter = tagFamily.LookupParameter("Electric current direction");
                // Compares the value still stored in the model with the computed one. Equal values
                // mean no reversal happened, so nothing is swapped.
                if (!doorCurrentDirectionParameter.AsInteger().Equals(elementInfoCollection.ElementLookupParameters.ElectricalVal))
                {
                    if (elementInfoCollection.ElementLookupParameters.Special_Edition_O == 1 || elementInfoCollection.ElementLookupParameters.Special_Edition_C == 1 || elementInfoCollection.ElementLookupParameters.Special_Edition_AC == 1 || elementInfoCollection.ElementLookupParameters.Special_Edition_AO == 1)
                    {
                        try
                        {
                            List<double> variables;
                            // If either O or C custom is positive, the O/C pair is used; otherwise
                            // the AO/AC pair is swapped.
                            if (elementInfoCollection.ElementLookupParameters.O_Custom > 0 || elementInfoCollection.ElementLookupParameters.C_Custom > 0)
                            {
                                // Copies the two values first so they can be swapped. For example,
                                // O_Custom 120 and C_Custom 80 become O_Custom 80 and C_Custom
                                // 120.
                                variables = new List<double> { elementInfoCollection.ElementLookupParameters.O_Custom, elementInfoCollection.ElementLookupParameters.C_Custom };

                                // XOR with 1 turns 0 into 1 and 1 into 0, so each special edition
                                // flag moves to the other side.
                                elementInfoCollection.ElementLookupParameters.Special_Edition_O = elementInfoCollection.ElementLookupParameters.Special_Edition_O ^ 1;
                                elementInfoCollection.ElementLookupParameters.Special_Edition_C ^= 1;

                                elementInfoCollection.ElementLookupParameters.O_Custom = variables.Last();
                                elementInfoCollection.ElementLookupParameters.C_Custom = variables.First();
                            }
                            else
                            {
                                // The same copy-then-swap for the AO and AC values. This branch is
                                // also taken when both pairs are 0.
                                variables = new List<double> { elementInfoCollection.ElementLookupParameters.AO_Custom, elementInfoCollection.ElementLookupParameters.AC_Custom };

                                elementInfoCollection.ElementLookupParameters.Special_Edition_AO = elementInfoCollection.ElementLookupParameters.Special_Edition_AO ^ 1;
                                // Both flags are toggled independently, so AO 1 and AC 0 become AO
                                // 0 and AC 1.
                                elementInfoCollection.ElementLookupParameters.Special_Edition_AC = elementInfoCollection.ElementLookupParameters.Special_Edition_AC ^ 1;

                                elementInfoCollection.ElementLookupParameters.AO_Custom = variables.Last();
                                elementInfoCollection.ElementLookupParameters.AC_Custom = variables.First();
                            }
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show(exc.ToString());
                        }
                    }
                }
            }
        }
    }
}
