/*
 * Swaps the places of two picked busbar family instances inside one Revit transaction. Switch runs
 * the steps in a fixed order: picking, type checks, reading parameters and connector directions,
 * checking Ref values and alignment, then the swap. Any step can set the shared stopProcess flag,
 * and each later step checks it and does nothing once it is set. Data moves between steps through
 * switchElements (the picks and their data), AllElements (everything connected to the first pick)
 * and refElementForPosition (a neighbour whose midpoint is saved before the swap and restored
 * after). The transaction is committed on every path, including when a step stops.
 */
using Autodesk.Revit.UI.Selection;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Holds the state of one swap: the lists start empty and stopProcess starts false, and nothing
    /// in this class clears them between calls to Switch.
    /// </summary>
    public class BusbarSwitchManager
    {
        private Document doc;
        private UIDocument uidoc;
        /// <summary>
        /// Once a step sets this to true it is never set back to false, so every remaining step is
        /// skipped.
        /// </summary>
        private bool stopProcess = false;
        /// <summary>
        /// Filled by GetInformations before anything is disconnected; MakeSwitch later reconnects
        /// coincident connectors among these elements and passes them to MoveForwardAndBack.
        /// </summary>
        private List<Element> AllElements = new List<Element>();
        /// <summary>
        /// Gets the first pick, then the second; later code reads entries [0] and [1] and
        /// First/Last, so it relies on selection having added both.
        /// </summary>
        private List<BusbarDirectionInfoBag> switchElements = new List<BusbarDirectionInfoBag>();
        /// <summary>
        /// Holds the first connected element that is neither pick, together with its midpoint taken
        /// before the swap, so MakeSwitch can move it back to that spot afterwards.
        /// </summary>
        public RefElementInformations refElementForPosition = new RefElementInformations();

        public BusbarSwitchManager(Document document, UIDocument uIDocument)
        {
            doc = document; uidoc = uIDocument;
        }

        /// <summary>
        /// Asks for the two elements one after the other, each after an information dialog. A
        /// cancelled pick, a null reference, or an element that cannot be resolved sets stopProcess
        /// and ends the method, so the list may hold only zero or one entry. Switch checks the flag
        /// before anything indexes the list.
        /// </summary>
        private void BusbarModuleSelection()
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Select First Element!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
            Reference pick1 = null;
            // PickObject throws when the user cancels the pick, and the catch treats that the same
            // as a failed selection.
            try  { pick1 = uidoc.Selection.PickObject(ObjectType.Element, "Please Select the First Element for Join Method"); }
            catch
            {
                stopProcess = true;
                return;
            }

            if (pick1 == null)
            {
                stopProcess = true;
            }
            else
            {
                BusbarDirectionInfoBag busbarDirectionInfoBag = new BusbarDirectionInfoBag();
                try { busbarDirectionInfoBag.Element = doc.GetElement(pick1); }
                catch
                {
                    stopProcess = true;
                    return;
                }

                try { if (busbarDirectionInfoBag.Element == null) { stopProcess = true; return; } }
                catch { stopProcess = true; return; }
                // The first entry is added before the second pick is made, so a failed second pick
                // leaves a single entry behind, with stopProcess set.
                switchElements.Add(busbarDirectionInfoBag);

                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Select Second Element!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
                Reference pick2 = null;
                try { pick2 = uidoc.Selection.PickObject(ObjectType.Element, "Please Select the Second Element for Join Method"); }
                catch { stopProcess = true; return; }

                if (pick2 == null)
                {
                    stopProcess = true;
                }
                else
                {
                    BusbarDirectionInfoBag busbarDirectionInfoBag2 = new BusbarDirectionInfoBag();
                    try
                    {
                        busbarDirectionInfoBag2.Element = doc.GetElement(pick2);
                    }
                    catch { stopProcess = true; return; }

                    try { if (busbarDirectionInfoBag2.Element == null) { stopProcess = true; return; } }
                    catch { stopProcess = true; return; }

                    switchElements.Add(busbarDirectionInfoBag2);
                }
            }
        }

        /// <summary>
        /// With endOfProcess true this commits exactly once, whether or not the process stopped.
        /// With endOfProcess false and no stop, it leaves the transaction open. Switch only calls
        /// it with true.
        /// </summary>
        private void ProcessChecker(Transaction transaction, bool endOfProcess)
        {
            if (stopProcess)
            {
                transaction.Commit();

            }
            if (endOfProcess)
            {
                if (!stopProcess)
                {

                    transaction.Commit();

                }
            }
        }

        /// <summary>
        /// Checks the first element completely before the second. A failing Helper.ElementControl
        /// stops without a dialog from this method; an element that is not a family instance shows
        /// a dialog and then stops.
        /// </summary>
        private void ElementTypeControl()
        {
            if (!Helper.ElementControl(switchElements[0].Element)) { stopProcess = true; return; }
            if (!LineProps.ElementIsFamilyInstance(switchElements[0].Element))
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Element is not FamilyInstance,Please Select STD or X Module of Busbar!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
                stopProcess = true;
                return;
            }
            if (!Helper.ElementControl(switchElements[1].Element)) { stopProcess = true; return; }
            if (!LineProps.ElementIsFamilyInstance(switchElements[1].Element))
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Element is not FamilyInstance,Please Select STD or X Module of Busbar!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
                stopProcess = true;
            }
        }

        /// <summary>
        /// Fills each bag from the instance transform origin, the family name and a long list of
        /// named parameters. After that, each connector is stored with its electrical and neutral
        /// directions and points.
        /// </summary>
        private void GetInformations()
        {
            if (!stopProcess)
            {
                for (int i = 0; i < switchElements.Count(); i++)
                {
                    List<Connector> connectors = LineProps.ElementConnectors(switchElements[i].Element);
                    // The casts to Instance and FamilyInstance rely on ElementTypeControl having
                    // confirmed that both picks are family instances.
                    switchElements[i].MidPoint = ((Instance)switchElements[i].Element).GetTransform().Origin;
                    switchElements[i].ElementId = switchElements[i].Element.Id;
                    switchElements[i].FamilySymbolName = (switchElements[i].Element as FamilyInstance).Symbol.FamilyName;
                    switchElements[i].DirectionWasCorrected = false;
                    switchElements[i].Ref = LineProps.GetParmeterValue<string>(doc, switchElements[i].Element, "Ref");
                    switchElements[i].G_ProductTypeId = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "G-ProductTypeId");
                    switchElements[i].Special_Edition_O = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Special edition O");
                    switchElements[i].Special_Edition_C = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Special edition C");
                    switchElements[i].Special_Edition_AO = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Special edition AO");
                    switchElements[i].Special_Edition_AC = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Special edition AC");
                    switchElements[i].NoutralValue = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Neutral inside");
                    // FirstElectricalValue and ElectricalVal read the same parameter, so the two
                    // start out equal.
                    switchElements[i].FirstElectricalValue = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Electric current direction");
                    switchElements[i].ElectricalVal = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Electric current direction");
                    switchElements[i].Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Elbow current direction");
                    switchElements[i].ConnectorCount = LineProps.ElementConnectors(switchElements[i].Element).Count();
                    switchElements[i].EmptyConnectorCount = LineProps.ElementsEmptyConnectors(switchElements[i].Element).Count();
                    switchElements[i].O_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "O custom");
                    switchElements[i].C_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "C custom");
                    switchElements[i].AO_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "AO custom");
                    switchElements[i].AC_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "AC custom");
                    switchElements[i].A = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "A");
                    switchElements[i].A1 = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "A1");
                    switchElements[i].B = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "B");
                    switchElements[i].B1 = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "B1");
                    switchElements[i].C = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "C");
                    switchElements[i].H = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "H");
                    switchElements[i].O_Dimen = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "O_Dimen");
                    switchElements[i].C_Dimen = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "C_Dimen");
                    switchElements[i].D_RotationAngle = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "D_RotationAngle");
                    switchElements[i].G_Mark = LineProps.GetParmeterValue<string>(doc, switchElements[i].Element, "G_Mark");
                    switchElements[i].AC = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "AC");
                    switchElements[i].AO = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "AO");
                    switchElements[i].Angle1_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "Angle 1_custom");
                    switchElements[i].Angle2_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "Angle 2_custom");
                    switchElements[i].O_Dim = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "O_Dim");
                    switchElements[i].C_Dim = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "C_Dim");
                    // For each connector, GetFaceDirectionByArea is called four times: once for
                    // the electrical area and once for the neutral area, each returning a
                    // direction and, with the trailing true, a point. MakeSwitch later uses these
                    // BusbarConnectorInfos as the list of connectors to disconnect.
                    foreach (Connector busbarConnectors in connectors)
                    {
                        XYZ closestElectrical = LineProps.GetFaceDirectionByArea(switchElements[i].Element, BusbarDirectionAreas.Electrical_Direction, default, busbarConnectors);
                        XYZ closestElectricalPoint = LineProps.GetFaceDirectionByArea(switchElements[i].Element, BusbarDirectionAreas.Electrical_Direction, default, busbarConnectors, true);
                        XYZ closestNeutral = LineProps.GetFaceDirectionByArea(switchElements[i].Element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, busbarConnectors);
                        XYZ closestNeutralPoint = LineProps.GetFaceDirectionByArea(switchElements[i].Element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, busbarConnectors, true);
                        BusbarConnectorInfo busbarConnectorInfo = new BusbarConnectorInfo()
                        {
                            Id = busbarConnectors.Id,
                            ClosestElectricalDirection = closestElectrical,
                            ClosestElectricalDirectionPoint = closestElectricalPoint,
                            ClosestNeutralDirection = closestNeutral,
                            ClosestNeutralDirectionPoint = closestNeutralPoint,
                            Connector = busbarConnectors
                        };
                        switchElements[i].BusbarConnectorInfos.Add(busbarConnectorInfo);
                    }
                }

                // This is collected while the picks are still connected, so it holds the current
                // neighbours as well as the picks themselves.
                AllElements = LineProps.GetAllConnectedElements(switchElements[0].Element);
                // The break keeps only the first element that is neither pick. If every connected
                // element is a pick, Element stays null and the restore step in MakeSwitch is
                // skipped.
                foreach (Element item in AllElements)
                {
                    if (item.Id != switchElements.First().ElementId && item.Id != switchElements.Last().ElementId)
                    {
                        refElementForPosition.Element = item;
                        break;
                    }
                }

                if (refElementForPosition.Element != null)
                {
                    refElementForPosition.MidPoint = LineProps.MidPoint(refElementForPosition.Element);
                }
            }
        }

        /// <summary>
        /// Returns true only for a non-null family name and a Ref that matches one of the four
        /// values after ToUpper. For example "std10" becomes "STD10" and passes, while "STD 10"
        /// fails. A null or empty Ref returns false.
        /// </summary>
        private bool IsBusbarXorSTD(BusbarDirectionInfoBag busbarDirectionInfoBag)
        {
            if (busbarDirectionInfoBag.FamilySymbolName != null && !string.IsNullOrEmpty(busbarDirectionInfoBag.Ref))
            {
                string refVal = busbarDirectionInfoBag.Ref.ToUpper();
                string[] values = { "X", "STD", "UX", "STD10" };
                if (values.Contains(refVal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the element until its neutral direction matches the target, within a dot-product
        /// tolerance of 0.0001 (about 0.8 degrees). The method it uses depends on how vertical the
        /// move direction is.
        /// </summary>
        private void NeutralRotateManager(XYZ targetNeutralDirection, FamilyInstance element)
        {
            targetNeutralDirection = targetNeutralDirection.Normalize();

            XYZ moveDirection;
            // If MoveDirection throws, the instance's own X basis is used as the move direction.
            try { moveDirection = LineProps.MoveDirection(element).Normalize(); } catch { moveDirection = element.GetTransform().BasisX.Normalize(); }

            // When the move direction is within about 8 degrees of vertical, the element is turned
            // once about that axis. AngleTo returns an unsigned angle, so the first turn may go
            // the wrong way; in that case the -2·angle turn ends at -angle from the start.
            // Example: if +30° misses, -60° more gives a net -30°.
            if (Math.Abs(moveDirection.Z) > 0.99)
            {
                XYZ currentNeutral = LineProps.NoutralDirection(element).Normalize();

                if (Math.Abs(currentNeutral.DotProduct(targetNeutralDirection) - 1) < 0.0001) return;

                double angle = currentNeutral.AngleTo(targetNeutralDirection);

                XYZ origin = element.GetTransform().Origin;
                Line rotateAxis = Line.CreateBound(origin, origin + moveDirection);
                ElementTransformUtils.RotateElement(doc, element.Id, rotateAxis, angle);
                // The element is regenerated before NoutralDirection is read again, so the check
                // sees the rotated geometry.
                doc.Regenerate();

                currentNeutral = LineProps.NoutralDirection(element).Normalize();

                double dot = currentNeutral.DotProduct(targetNeutralDirection);

                if (Math.Abs(dot - 1) > 0.0001)
                {
                    ElementTransformUtils.RotateElement(doc, element.Id, rotateAxis, -2 * angle);
                    doc.Regenerate();
                }
            }
            else
            {
                // Otherwise this searches in steps: up to 360 one-degree turns about the element's
                // X basis, then its Y, then its Z, at most 1080 turns in all. The transform is
                // read fresh on each step because rotating changes the basis. After 360 turns
                // about one axis the element is back where it started on that axis. If no turn
                // matches, the element stays wherever the last turn left it.
                double angleIncrement = Math.PI / 180; // 1 degree in radians

                for (int axisIndex = 0; axisIndex < 3; axisIndex++)
                {
                    for (int step = 1; step <= 360; step++)
                    {
                        XYZ currentNeutral = LineProps.NoutralDirection(element).Normalize();
                        double dot = currentNeutral.DotProduct(targetNeutralDirection);

                        if (Math.Abs(dot - 1) < 0.0001) return;

                        Transform t = element.GetTransform();

                        XYZ rotationAxisDir = axisIndex == 0 ? t.BasisX : (axisIndex == 1 ? t.BasisY : t.BasisZ);
                        XYZ p = t.Origin;
                        Line rotateAxis = Line.CreateBound(p, p + rotationAxisDir);
                        ElementTransformUtils.RotateElement(doc, element.Id, rotateAxis, angleIncrement);
                        doc.Regenerate();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same one-degree search as the neutral case, testing the electrical direction
        /// instead, and has no vertical shortcut. MakeSwitch calls it after NeutralRotateManager,
        /// so it starts from the neutral-aligned orientation.
        /// </summary>
        private void ElectricalRotateManager(XYZ targetElectricalDirection, FamilyInstance element)
        {

            targetElectricalDirection = targetElectricalDirection.Normalize();

            double angleIncrement = Math.PI / 180; // 1 degree in radians

            for (int axisIndex = 0; axisIndex < 3; axisIndex++)
            {
                for (int step = 1; step <= 360; step++)
                {
                    XYZ currentNeutral = LineProps.ElectricalDirection(element).Normalize();
                    double dot = currentNeutral.DotProduct(targetElectricalDirection);

                    if (Math.Abs(dot - 1) < 0.0001) return;
                    Transform t = element.GetTransform();

                    XYZ rotationAxisDir = axisIndex == 0 ? t.BasisX : (axisIndex == 1 ? t.BasisY : t.BasisZ);
                    XYZ p = t.Origin;
                    Line rotateAxis = Line.CreateBound(p, p + rotationAxisDir);
                    ElementTransformUtils.RotateElement(doc, element.Id, rotateAxis, angleIncrement);
                    doc.Regenerate();

                }
            }
        }

        /// <summary>
        /// Records and breaks each pick's connections, moves each pick to the other's origin and
        /// turns it to the other's directions, shifts the old neighbours onto the moved elements,
        /// reconnects coincident free connectors, and finally restores the reference element's
        /// position.
        /// </summary>
        private void MakeSwitch()
        {
            if (!stopProcess)
            {
                List<ElementConnectorProps> elementConnectorPropsList = new List<ElementConnectorProps>();
                for (int i = 0; i < switchElements.Count(); i++)
                {
                    ElementConnectorProps elementConnectorProps = new ElementConnectorProps();
                    elementConnectorProps.CurrentElement = switchElements[i].Element;
                    // The partner of each connector is recorded before it is disconnected, so the
                    // neighbour links can be rebuilt after the move.
                    foreach (var item in switchElements[i].BusbarConnectorInfos.Select(x => x.Connector).ToList())
                    {
                        ConnectedConnectorProps connectedConnectorProps = new ConnectedConnectorProps();
                        connectedConnectorProps.Connector = item;
                        connectedConnectorProps.Id = item.Id;
                        // For a free connector this returns null; ConnectedConnector then stays
                        // null and the neighbour loop below skips that entry.
                        Connector connector = LineProps.GetConnectedConnector(item);
                        if (connector != null)
                        {
                            connectedConnectorProps.ConnectedConnector = connector;
                            connectedConnectorProps.ConnectedId = connector.Id;
                        }
                        elementConnectorProps.connectedConnectorProps.Add(connectedConnectorProps);
                        LineProps.DisconnectConnector(item);
                        doc.Regenerate();
                    }
                    elementConnectorPropsList.Add(elementConnectorProps);
                }

                for (int i = 0; i < switchElements.Count(); i++)
                {
                    List<BusbarConnectorInfo> connectors = switchElements[i].BusbarConnectorInfos;
                    foreach (BusbarConnectorInfo item in connectors)
                    {
                        LineProps.DisconnectConnector(item.Connector);
                        doc.Regenerate();
                    }
                }

                // These values are captured after disconnection but before any move, so each
                // element aims at the other's original origin and directions. Only indices 0 and 1
                // are used.
                XYZ[] connectorOrigin = new XYZ[2];
                XYZ[] neutralDirections = new XYZ[2];
                XYZ[] electricalDirections = new XYZ[2];
                List<ConnectedConnectorProps>[] props = new List<ConnectedConnectorProps>[2];
                for (int i = 0; i < 2; i++)
                {
                    connectorOrigin[i] = ((Instance)switchElements[i].Element).GetTransform().Origin;
                    neutralDirections[i] = LineProps.NoutralDirection(switchElements[i].Element);
                    electricalDirections[i] = LineProps.ElectricalDirection(switchElements[i].Element);
                    props[i] = elementConnectorPropsList[i].connectedConnectorProps;
                }

                for (int i = 0; i < 2; i++)
                {
                    // r is the other pick's index: 0 gives 1 and 1 gives 0.
                    int r = i == 0 ? 1 : 0;
                    FamilyInstance element = switchElements[i].Element as FamilyInstance;
                    XYZ currentConnector = element.GetTransform().Origin;
                    // The element is moved first so that the rotations, which pivot on axes
                    // through its own origin, happen at the target spot.
                    XYZ translationVector = connectorOrigin[r] - currentConnector;
                    ElementTransformUtils.MoveElement(doc, element.Id, translationVector);
                    doc.Regenerate();
                    NeutralRotateManager(neutralDirections[r], element);
                    ElectricalRotateManager(electricalDirections[r], element);
                    // The rotations pivot on the origin, so this second move normally finds a
                    // near-zero vector, and IsAlmostEqualTo skips it.
                    currentConnector = element.GetTransform().Origin;
                    translationVector = connectorOrigin[r] - currentConnector;
                    if (!translationVector.IsAlmostEqualTo(XYZ.Zero))
                    {
                        ElementTransformUtils.MoveElement(doc, element.Id, translationVector);
                        doc.Regenerate();
                    }
                }

                // Element i now sits where element r used to be, so each old neighbour of i is
                // lined up with the nearest free connector on r. The whole connected group of that
                // neighbour is moved by the gap, leaving out the two picks.
                for (int i = 0; i < elementConnectorPropsList.Count; i++)
                {
                    int r = i == 0 ? 1 : 0;
                    Element element = elementConnectorPropsList[i].CurrentElement;
                    Element oppositeElement = elementConnectorPropsList[r].CurrentElement;
                    List<ConnectedConnectorProps> connectedConnectorProps = elementConnectorPropsList[i].connectedConnectorProps;
                    List<Connector> oppositeElementConnectors = LineProps.ElementConnectors(oppositeElement);
                    foreach (ConnectedConnectorProps item in connectedConnectorProps)
                    {
                        if (item.ConnectedConnector != null)
                        {
                            Element connectedElement = item.ConnectedConnector.Owner;
                            // Links between the two picks, or from a pick to itself, are skipped
                            // because both picks have already been moved.
                            if (connectedElement.Id == oppositeElement.Id || connectedElement.Id == element.Id) { continue; }

                            Connector nearestOppositeConnector = null;
                            double nearestDistance = Double.MaxValue;
                            foreach (Connector oppConnector in oppositeElementConnectors)
                            {
                                if (!oppConnector.IsConnected)
                                {
                                    double distance = oppConnector.Origin.DistanceTo(item.ConnectedConnector.Origin);
                                    if (distance < nearestDistance)
                                    {
                                        nearestDistance = distance;
                                        nearestOppositeConnector = oppConnector;
                                    }
                                }
                            }

                            if (nearestOppositeConnector != null)
                            {
                                XYZ connectorNearest = nearestOppositeConnector.Origin;
                                XYZ connectorConnected = item.ConnectedConnector.Origin;
                                XYZ translationVector = connectorNearest - connectorConnected;
                                // Neighbours that are already within 0.001 of the target connector
                                // are left where they are.
                                if (!translationVector.IsAlmostEqualTo(XYZ.Zero, 0.001))
                                {
                                    List<ElementId> elementIds = LineProps.GetAllConnectedElements(connectedElement, true);
                                    // The picks are removed from the list so that moving the group
                                    // does not drag them back.
                                    elementIds.Remove(oppositeElement.Id);
                                    elementIds.Remove(element.Id);
                                    try
                                    {
                                        ElementTransformUtils.MoveElements(doc, elementIds, translationVector);
                                        doc.Regenerate();
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }

                // Checks each pair i<j in AllElements once. Each free connector is joined to the
                // first free connector at the same origin on the other element, and a failed
                // ConnectTo is ignored.
                for (int i = 0; i < AllElements.Count; i++)
                {
                    List<Connector> connectors = LineProps.ElementConnectors(AllElements[i]);
                    for (int j = i + 1; j < AllElements.Count; j++)
                    {

                        List<Connector> connector2 = LineProps.ElementConnectors(AllElements[j]);
                        foreach (Connector connector in connectors)
                        {
                            if (connector.IsConnected) continue;
                            foreach (Connector conn2 in connector2)
                            {
                                if (conn2.IsConnected) continue;
                                if (connector.Origin.IsAlmostEqualTo(conn2.Origin))
                                {
                                    try
                                    {
                                        connector.ConnectTo(conn2);
                                        doc.Regenerate();
                                    }
                                    catch { }
                                    // The break happens after the first coincident match whether
                                    // or not the connection worked, so a connector tries only one
                                    // partner on each element of the pair.
                                    break;
                                }
                            }
                        }
                    }
                }
                doc.Regenerate();
                // The offset is the saved midpoint minus the current one. Example: saved (10,0,0)
                // and now (12,0,0) give (-2,0,0), which moves the element back.
                if (refElementForPosition.Element != null && refElementForPosition.MidPoint != null)
                {
                    XYZ refMidPoint = LineProps.MidPoint(refElementForPosition.Element);
                    XYZ offset = refElementForPosition.MidPoint - refMidPoint;
                    ElementTransformUtils.MoveElement(doc, refElementForPosition.Element.Id, offset);
                }
                doc.Regenerate();

                LineProps.MoveForwardAndBack(doc, AllElements);
                doc.Regenerate();
            }
        }

        /// <summary>
        /// Stops at the first pick whose Ref is not accepted, without showing a dialog. It must run
        /// after GetInformations, which reads Ref.
        /// </summary>
        private void AreSelectedUsuableRefValue()
        {
            foreach (BusbarDirectionInfoBag item in switchElements)
            {
                if (!IsBusbarXorSTD(item))
                {
                    stopProcess = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Takes the direction from the first to the last connector point of each pick and compares
        /// them after nk, so opposite directions count as the same. For example (1,0,0) and
        /// (-1,0,0) both become (1,0,0) and pass.
        /// </summary>
        private void AreElementsInsideSameRoot()
        {
            List<XYZ> elemConnectors1 = LineProps.ElementConnectorPoints(switchElements.First().Element);
            List<XYZ> elemConnectors2 = LineProps.ElementConnectorPoints(switchElements.Last().Element);
            XYZ direction1 = Line.CreateBound(elemConnectors1.First(), elemConnectors1.Last()).Direction;
            XYZ direction2 = Line.CreateBound(elemConnectors2.First(), elemConnectors2.Last()).Direction;
            XYZ direction1_ = nk(direction1);
            XYZ direction2_ = nk(direction2);

            bool sameRoot = direction1_.IsAlmostEqualTo(direction2_);
            if (!sameRoot)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Elements are not inside a same root!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
                stopProcess = true;
            }
        }

        /// <summary>
        /// The transaction is started before picking because the later steps change the document.
        /// Each branch that stops commits instead of rolling back, so anything already changed is
        /// kept.
        /// </summary>
        public void Switch()
        {
            Transaction transaction = new Transaction(doc, $"Switch Position of Busbar Elements");
            transaction.Start();
            BusbarModuleSelection();
            if (!stopProcess)
            {
                ElementTypeControl();
                if (!stopProcess)
                {
                    GetInformations();
                    AreSelectedUsuableRefValue();
                    if (!stopProcess)
                    {
                        AreElementsInsideSameRoot();
                        if (!stopProcess)
                        {
                            MakeSwitch();
                            doc.Regenerate();
                            uidoc.RefreshActiveView();
                            ProcessChecker(transaction, true);
                        }
                        else
                        {
                            transaction.Commit();
                        }
                    }
                    else
                    {
                        transaction.Commit();
                    }
                }
                else
                {
                    transaction.Commit();
                }
            }
            else
            {
                transaction.Commit();
            }
        }

        /// <summary>
        /// Takes the absolute value of each component, for example (-0.6, 0.8, 0) becomes (0.6,
        /// 0.8, 0). This makes a direction and its reverse compare equal.
        /// </summary>
        internal static XYZ nk(XYZ direction)
        {
            return new XYZ(Math.Abs(direction.X), Math.Abs(direction.Y), Math.Abs(direction.Z));
        }
    }

    /// <summary>
    /// Both properties stay null until GetInformations finds a connected element that is not one of
    /// the picks.
    /// </summary>
    public class RefElementInformations
    {
        public Element Element { get; set; }
        public XYZ MidPoint { get; set; }
    }
}
