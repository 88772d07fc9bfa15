/*
 * Mirrors a connected run of busbar elements across a vertical plane that the user defines by
 * picking two points. CreateMirror drives the whole process inside one transaction while the duct
 * and instance updaters are switched off. It collects every element connected to the selection and
 * rejects the run if any element fails the ownership checks. It then records each element's
 * connector points and mid point, reflects them across the picked plane, and creates each mirrored
 * element either by copying and moving it or by placing the opposite product family. The new
 * element is aligned with the private helpers, receives the original's parameters and a shared
 * line id, and is finally joined to neighbours whose connectors coincide. The needToStop flag
 * carries every failure forward so that later stages only commit and re-register the updaters.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using System;
using System.Collections.Generic;
using System.Linq;
using MessageBox = System.Windows.Forms.MessageBox;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Element = Autodesk.Revit.DB.Element;
using Line = Autodesk.Revit.DB.Line;
using XYZ = Autodesk.Revit.DB.XYZ;
using Guid = System.Guid;

namespace Busbar_2025.Commands
{
    /// <summary>
    /// Fields fill up during CreateMirror and are never reset, so each instance holds the state of
    /// one mirroring run.
    /// </summary>
    public class BusbarMirrorManager
    {
        Autodesk.Revit.DB.Document _doc;
        Autodesk.Revit.UI.UIDocument _uidoc;
        Autodesk.Revit.DB.Element _selectedElement;
        /// <summary>
        /// Elements reached from the selection through LineProps.GetAllConnectedElements; the list
        /// is walked once for the ownership check and once to record geometry.
        /// </summary>
        List<Element> BusbarLineElements = new List<Element>();
        /// <summary>
        /// Set by a failed pick, a rejected element, coincident axis points, a cancelled or failed
        /// axis pick, or a missing reference plane; once true, creation is skipped and the run only
        /// commits and re-registers the updaters.
        /// </summary>
        bool needToStop = false;
        /// <summary>
        /// One entry per line element, in the same order as BusbarLineElements, holding the
        /// original connector points and mid point and, after the axis pick, their reflected
        /// counterparts.
        /// </summary>
        List<BusbarMirrorPropClass> refBusbarProductInformations = new List<BusbarMirrorPropClass>();
        /// <summary>
        /// Built from the two picked points; it stays null when the axis pick fails, and that stops
        /// the run.
        /// </summary>
        ReferencePlane refPlane = null;
        /// <summary>
        /// Every element created by the run, collected so that ConnectMirroredElements can join
        /// them once all of them exist.
        /// </summary>
        List<Element> newMirroredElements = new List<Element>();
     
        /// <summary>
        /// selectedElement may be null; CreateMirror then asks the user to pick an element.
        /// </summary>
        public BusbarMirrorManager(Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIDocument uIDocument, Autodesk.Revit.DB.Element selectedElement)
        {
            _doc = document;
            _uidoc = uIDocument;
            _selectedElement = selectedElement;
        }


        /// <summary>
        /// Reflection across the vertical mirror plane leaves Z components unchanged, so the
        /// original and the mirror should report the same vertical part of their electrical
        /// direction. If the Z values differ, AlignMirroredInstance runs a second pass. Any
        /// exception is ignored and the instance keeps whatever orientation it had.
        /// </summary>
        private void CheckVerticalOrientation(Document doc,
     FamilyInstance original,
     FamilyInstance   mirrored,
     Plane mirrorPlane)
        {
            try
            {
                // Regenerate so that ElectricalDirection reads geometry that already reflects the
                // rotations of the preceding alignment.
                doc.Regenerate();
                double zOrig = LineProps.ElectricalDirection(original).Z;
                double zMirr = LineProps.ElectricalDirection(mirrored).Z;

                if (zOrig != zMirr)
                {
                    AlignMirroredInstance(doc, original, mirrored, mirrorPlane);
                }
            }
            catch (Exception ) { }

        }




        /// <summary>
        /// Used when a different family was placed at the reflected mid point. The method first
        /// turns the instance so that its connector 0→1 direction is parallel to the reflected
        /// connector line. It then tries up to four quarter turns about that line until both
        /// connectors sit on the reflected points. It returns unchanged when fewer than two target
        /// points or connectors exist, and any exception ends the alignment where it stands.
        /// </summary>
        private void AlignDifferentProduct(
     Document doc,
     FamilyInstance newInstance,
     BusbarMirrorPropClass info)
        {
            try
            {
                var targetPts = info.MirroredBusbarElementEndPoints.ElementConnectorPoints;
                // With fewer than two points no direction can be derived.
                if (targetPts == null || targetPts.Count < 2)
                    return;

                XYZ tpA = targetPts[0];
                XYZ tpB = targetPts[1];
                XYZ tMid = info.MirroredBusbarElementEndPoints.MidPoint;

                var newConnectors = GetConnectorsFromElement(newInstance);
                if (newConnectors.Count < 2)
                    return;

                XYZ ncA = newConnectors[0].Origin;
                XYZ ncB = newConnectors[1].Origin;

                // Direction from the first to the second reflected point; for example, target
                // points (0,0,0) and (2,0,0) give (1,0,0).
                XYZ targetDir = (tpB - tpA).Normalize();
                XYZ newDir = (ncB - ncA).Normalize();

                if (!newDir.IsAlmostEqualTo(targetDir))
                {
                    // For antiparallel directions the cross product is zero and Z is used instead.
                    // For example, newDir (-1,0,0) and targetDir (1,0,0) give axis Z and angle π,
                    // and a half turn about Z turns (-1,0,0) into (1,0,0).
                    XYZ axis = newDir.CrossProduct(targetDir);
                    if (axis.IsZeroLength()) axis = XYZ.BasisZ;

                    // AngleTo is unsigned (0 to π); turning by it about newDir × targetDir moves
                    // newDir onto targetDir under the right-hand rule.
                    double angle = newDir.AngleTo(targetDir);

                    // The axis passes through the reflected mid point, which is where the new
                    // instance was placed, so the insertion point does not move.
                    Line rotAxis = Line.CreateBound(tMid, tMid + axis);
                    ElementTransformUtils.RotateElement(doc, newInstance.Id,
                                                        rotAxis, angle);
                }

                // Regenerate so that the connector origins read in the loop reflect the rotation.
                doc.Regenerate();

                // Quarter turns about the run direction spin the instance around its own line
                // without changing the direction already set.
                Line tempAxis = Line.CreateBound(tMid,
                             tMid + targetDir);

                // Four quarter turns cover every position about the axis; the loop ends after the
                // fourth turn without checking the result again.
                for (int i = 0; i < 4; i++)
                {
                    var ncs = GetConnectorsFromElement(newInstance);
                    XYZ nA = ncs[0].Origin;
                    XYZ nB = ncs[1].Origin;

                    // Both pairings are measured, so a match in either connector order counts. For
                    // example, nA on tpB and nB on tpA give errorSwapped 0, and the loop stops.
                    double errorDirect = nA.DistanceTo(tpA) +
                                         nB.DistanceTo(tpB);
                    double errorSwapped = nA.DistanceTo(tpB) +
                                          nB.DistanceTo(tpA);

                    double current = Math.Min(errorDirect,
                                              errorSwapped);
                    // Tolerance on the summed distances, in Revit internal length units (feet).
                    if (current < 0.01) { break; }

                    ElementTransformUtils.RotateElement(doc, newInstance.Id,
                                                        tempAxis, Math.PI / 2.0);
                    doc.Regenerate();
                }
            }
            catch (Exception ) { }
        }

        /// <summary>
        /// Checks every pair of new elements (n·(n−1)/2 pairs) and makes at most one connection per
        /// pair: the first two free connectors whose origins lie within 0.001 of each other. A
        /// failed ConnectTo is ignored and the search moves on to the next candidate. When a pair
        /// is joined, both elements get Straight set.
        /// </summary>
        private void ConnectMirroredElements(List<Element> elementsToConnect)
        {
            for (int i = 0; i < elementsToConnect.Count; i++)
            {
                Element el1 = elementsToConnect[i];
                var conns1 = GetConnectorsFromElement(el1);

                for (int j = i + 1; j < elementsToConnect.Count; j++)
                {
                    Element el2 = elementsToConnect[j];
                    var conns2 = GetConnectorsFromElement(el2);

                    bool isConnectedPair = false;

                    foreach (Connector c1 in conns1)
                    {
                        // Connectors already joined are skipped, so each connector gains at most
                        // one new partner; IsConnected is read live, so joins made earlier in the
                        // loop count.
                        if (c1.IsConnected) continue;

                        foreach (Connector c2 in conns2)
                        {
                            if (c2.IsConnected) continue;

                            if (c1.Origin.IsAlmostEqualTo(c2.Origin, 0.001))
                            {
                                try
                                {
                                    c1.ConnectTo(c2);
                                    isConnectedPair = true;
                                    // This break ends the inner loop; the check after the inner
                                    // loop ends the outer one.
                                    break;
                                }
                                catch { }
                            }
                        }
                        if (isConnectedPair) break;
                    }

                    // The flag is true only when ConnectTo succeeded.
                    if (isConnectedPair)
                    {
                        SetStraightParameter(el1);
                        SetStraightParameter(el2);
                    }
                }
            }
        }

        /// <summary>
        /// Family instances supply connectors through their MEP model, and MEP curves through their
        /// own ConnectorManager. Any other element, or an exception, yields an empty list, never
        /// null. Callers use indices 0 and 1 in enumeration order.
        /// </summary>
        private List<Connector> GetConnectorsFromElement(Element e)
        {
            List<Connector> result = new List<Connector>();
            try
            {
                if (e is Autodesk.Revit.DB.FamilyInstance fi && fi.MEPModel != null)
                {
                    foreach (Connector c in fi.MEPModel.ConnectorManager.Connectors) result.Add(c);
                }
                else if (e is Autodesk.Revit.DB.MEPCurve mc)
                {
                    foreach (Connector c in mc.ConnectorManager.Connectors) result.Add(c);
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Writes integer 1 to a writable "Straight" parameter on family instances only; curves and
        /// instances without that parameter are left untouched.
        /// </summary>
        private void SetStraightParameter(Element e)
        {
            if (e is FamilyInstance)
            {
                Parameter p = e.LookupParameter("Straight");
                if (p != null && !p.IsReadOnly)
                {
                    p.Set(1);
                }
            }
        }

        /// <summary>
        /// Rebuilds the copied curve element on the reflected connector points, then moves it so
        /// that its mid point matches the reflected mid point. For rising runs it also rolls the
        /// element about its own axis so the connector X basis matches the reflection of the
        /// original's. Any exception leaves the element as the completed steps left it.
        /// </summary>
        private void AlignMirroredDuct(Document doc, Element mirroredDuct, BusbarMirrorPropClass info, Plane mirrorPlane)
        {
            try
            {
                LocationCurve mirroredloc = mirroredDuct.Location as LocationCurve;
                if (mirroredloc == null) return;
                var targetPts = info.MirroredBusbarElementEndPoints.ElementConnectorPoints;
                if (targetPts == null || targetPts.Count < 2)
                    return;
                var connectorpointA = targetPts[0];
                var connectorpointB = targetPts[1];
                // Coincident points cannot form a bound line, so the element is left as copied.
                if (connectorpointA.IsAlmostEqualTo(connectorpointB)) return;

                Line line = Line.CreateBound(connectorpointA, connectorpointB);

                // Assigning the curve puts both ends directly on the reflected connector points.
                mirroredloc.Curve = line;

                // The move is zero when the recorded mid point equals the average of the connector
                // points. Otherwise the whole element shifts; for example, points (0,0,0) and
                // (4,0,0) with a desired mid point of (2,1,0) move it by (0,1,0).
                XYZ currentGeometricMid = (connectorpointA + connectorpointB) * 0.5;
                XYZ desiredMid = info.MirroredBusbarElementEndPoints.MidPoint;
                XYZ translation = desiredMid - currentGeometricMid;

                if (!translation.IsZeroLength())
                {
                    ElementTransformUtils.MoveElement(doc, mirroredDuct.Id, translation);
                }
                // The roll is corrected only when LineProps.IsGoingUp reports A→B as rising; other
                // runs keep the roll they got from the copy.
                if (LineProps.IsGoingUp(connectorpointA, connectorpointB))
                {
                    if (info.Element is MEPCurve originalCurve)
                    {

                        // Index 0 of the original points pairs with index 0 of the reflected
                        // points, because the reflected list is built in the same order.
                        XYZ originalConnectorPoint = info.BusbarElementEndPoints.ElementConnectorPoints[0];

                        Connector originalConnector = GetConnectorAtPoint(originalCurve, originalConnectorPoint);

                        Connector mirroredConnector = GetConnectorAtPoint(mirroredDuct, connectorpointA);

                        if (originalConnector != null && mirroredConnector != null)
                        {
                            XYZ originalBasisX = originalConnector.CoordinateSystem.BasisX;

                            // Reflecting the original connector's X basis across the plane gives
                            // the direction the mirrored connector should show.
                            XYZ desiredBasisX = MirrorVector(originalBasisX, mirrorPlane);



                            XYZ currentBasisX = mirroredConnector.CoordinateSystem.BasisX;
                            // The unsigned angle gets its sign from the cross product's component
                            // along A→B. For example, current (1,0,0), desired (0,1,0) and axis
                            // (0,0,1) give a cross product of (0,0,1), a positive dot product and
                            // a +90° turn.
                            double angle = currentBasisX.AngleTo(desiredBasisX);

                            if (angle > 0.001)
                            {
                                XYZ axisDir = (connectorpointB - connectorpointA).Normalize();

                                XYZ cross = currentBasisX.CrossProduct(desiredBasisX);

                                if (cross.DotProduct(axisDir) < 0)
                                {
                                    angle = -angle;
                                }

                                // Rotating about the element's own centre line keeps both
                                // endpoints in place.
                                Line rotationAxis = Line.CreateBound(connectorpointA, connectorpointB);

                                ElementTransformUtils.RotateElement(doc, mirroredDuct.Id, rotationAxis, angle);
                            }
                        }
                    }
                } 
            }
            catch (Exception) { }
            
        }

        /// <summary>
        /// Finds a connector of an MEP curve whose origin matches the point within the default
        /// IsAlmostEqualTo tolerance; it returns null for other element kinds or when nothing
        /// matches.
        /// </summary>
        private Connector GetConnectorAtPoint(Element e, XYZ point)
        {
            if (e is MEPCurve mepCurve)
            {
                foreach (Connector c in mepCurve.ConnectorManager.Connectors)
                {
                    if (c.Origin.IsAlmostEqualTo(point))
                        return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Reflects a direction across the plane as v − 2(v·n)n, ignoring the origin because only
        /// direction matters. With a unit normal n = (1,0,0), v = (1,1,0) becomes (-1,1,0).
        /// </summary>
        private XYZ MirrorVector(XYZ vector, Plane plane)
        {
            double dot = vector.DotProduct(plane.Normal);
            return vector - 2 * dot * plane.Normal;
        }

        /// <summary>
        /// Makes two rotations about the mirrored instance's location point. The first turns its
        /// facing onto the reflected facing of the original. The second spins it about the new
        /// facing so that its hand direction matches the reflected hand. Instances without a point
        /// location are left unchanged.
        /// </summary>
        private void AlignMirroredInstance(Document doc,
                                           FamilyInstance original,
                                           FamilyInstance mirrored,
                                           Plane mirrorPlane) 
        {
            if (!(mirrored.Location is LocationPoint loc)) return;
            XYZ rotationCenter = loc.Point;

            XYZ originalFacing = original.FacingOrientation;
            XYZ originalHand = original.HandOrientation;

            XYZ desiredFacing = MirrorVector(originalFacing, mirrorPlane);
            XYZ desiredHand = MirrorVector(originalHand, mirrorPlane);


            XYZ currentFacing = mirrored.FacingOrientation;
            double angleToAlignFacing = currentFacing.AngleTo(desiredFacing);

            // Angles of 0.001 radians or less count as already aligned.
            if (angleToAlignFacing > 0.001)
            {
                XYZ axisDir = currentFacing.CrossProduct(desiredFacing);

                // Opposite facings give a zero cross product; Z is used so that a half turn flips
                // a horizontal facing.
                if (axisDir.IsAlmostEqualTo(XYZ.Zero)) axisDir = XYZ.BasisZ;

                Line rotationAxis = Line.CreateBound(rotationCenter, rotationCenter + axisDir);
                ElementTransformUtils.RotateElement(doc, mirrored.Id, rotationAxis, angleToAlignFacing);
            }

            XYZ currentHand = mirrored.HandOrientation;
            double angleToAlignHand = currentHand.AngleTo(desiredHand);

            if (angleToAlignHand > 0.001)
            {
                // Rotating about the facing keeps the facing already fixed, and because hand is
                // perpendicular to facing, this turn can reach the desired hand.
                XYZ rotationAxisDir = mirrored.FacingOrientation;

                Line rotationAxis = Line.CreateBound(rotationCenter, rotationCenter + rotationAxisDir);

                XYZ cross = currentHand.CrossProduct(desiredHand);
                // The unsigned angle is signed by the cross product's direction along the axis, as
                // in AlignMirroredDuct.
                if (cross.DotProduct(rotationAxisDir) < 0)
                {
                    angleToAlignHand = -angleToAlignHand;
                }

                ElementTransformUtils.RotateElement(doc, mirrored.Id, rotationAxis, angleToAlignHand);
            }
            
        }


        /// <summary>
        /// Makes two passes over the "Busbar_PlugIn_Products" table, which CreateMirror loads
        /// through ImportantJsons.GetInformations before this runs. The first pass finds the entry
        /// whose product_name equals the family name (case-sensitive) and takes its
        /// oppositeModuleId. The second pass returns the product_name of the entry with that id.
        /// The result is null when either pass finds nothing, and entries that lack a key are
        /// skipped.
        /// </summary>
        private string GetOppositeProductName(FamilyInstance familyInstance)
        {
            string oppositeProductId = null;
            string oppositeProductName = null;



            foreach (var moduleInformation in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                try
                {
                    if (familyInstance.Symbol.FamilyName.Equals(moduleInformation["product_name"].ToString()))
                    {
                        oppositeProductId = moduleInformation["oppositeModuleId"].ToString();
                        break;
                    }
                }
                catch { }

            }

            // When no id was found, no entry matches and null is returned.
            foreach (var moduleInformation in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                try
                {
                    if (moduleInformation["id"].ToString() == oppositeProductId)
                    {
                        oppositeProductName = moduleInformation["product_name"].ToString();
                        break;
                    }
                }
                catch { }

            }

            return oppositeProductName;
        }

        public void CreateMirror()
        {
            // Both updaters stay off while elements are copied, moved and edited, and they are
            // registered again on every exit path.
            DuctUpdater.Unregister();
            InstanceUpdater.Unregister();
            ImportantJsons.GetInformations();
            // One transaction covers the picks, the sketch and reference planes, creation and
            // connection; it is committed on every path rather than rolled back.
            Transaction transaction = new Transaction(_doc, "BB Line Mirroring");
            transaction.Start();

            // When no element was passed in, the user picks one; cancelling or a failed pick sets
            // needToStop.
            if (_selectedElement == null)
            {
                try
                {
                    Reference selectedObject = _uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element);
                    _selectedElement = _doc.GetElement(selectedObject);
                }
                catch { needToStop = true; }
            }
            if (needToStop)
            {
                DuctUpdater.Register();
                InstanceUpdater.Register();
                transaction.Commit();
            }
            else
            {
                // The whole run connected to the chosen element is mirrored, not just the element
                // itself.
                BusbarLineElements = LineProps.GetAllConnectedElements(_selectedElement);

                foreach (Element element in BusbarLineElements)
                {
                    // Elements that fail Helper.ElementControl are left out of the ownership
                    // check.
                    if (Helper.ElementControl(element))
                    {
                        try
                        {
                            // A family instance must pass Helper.IsElementOurs(element, true); one
                            // failing instance stops the whole run.
                            if (LineProps.ElementIsFamilyInstance(element))
                            {
                                if (Helper.IsElementOurs(element, true))
                                {
                                    continue;
                                }
                                else
                                {
                                    needToStop = true;
                                    break;
                                }
                            }
                            else
                            {
                                // Other elements are identified only by a duct's type name, so a
                                // non-duct, non-instance element has an empty name and stops the
                                // run.
                                string elementProductName = string.Empty;

                                if (element is Autodesk.Revit.DB.Mechanical.Duct duct)
                                {
                                    elementProductName = duct.Name;
                                }

                                if (!string.IsNullOrEmpty(elementProductName))
                                {
                                    if (Helper.IsElementOurs(elementProductName))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        needToStop = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    needToStop = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // After an exception the element is neither accepted nor rejected, and
                            // the loop continues.
                            MessageBox.Show(ex.ToString());
                        }
                    }
                }

                // On rejection the dialog is shown, the unchanged transaction is committed and the
                // updaters come back on.
                if (needToStop)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                         Language.Query("Information"),
                                         Language.Query("Inside your busbar routing there is an element which wasnt created from VELVEREN Busbar Plug-In!"), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
                    transaction.Commit();
                    DuctUpdater.Register();
                    InstanceUpdater.Register();
                }
                else
                {
                    // All geometry is recorded before the axis pick, in the order of
                    // BusbarLineElements.
                    foreach (Element element in BusbarLineElements)
                    {
                        BusbarMirrorPropClass busbarMirrorPropClass = new BusbarMirrorPropClass();
                        if (LineProps.ElementIsFamilyInstance(element))
                        {
                            busbarMirrorPropClass.ElementIsFamilyInstance = true;
                            // For instances, the direction data, the transform origin used as the
                            // mid point and the opposite product name are stored for later
                            // placement and alignment.
                            busbarMirrorPropClass.busbarElementInformationColletion = new BusbarInformationCollector(_doc, element).ElementDirectionInformations();
                            busbarMirrorPropClass.BusbarElementEndPoints.MidPoint = ((Instance)element).GetTransform().Origin;
                            busbarMirrorPropClass.ElemetsOppositeProductName = GetOppositeProductName(element as Autodesk.Revit.DB.FamilyInstance);
                        }
                        else
                        {
                            busbarMirrorPropClass.ElementIsFamilyInstance = false;
                            busbarMirrorPropClass.BusbarElementEndPoints.MidPoint = LineProps.MidPoint(element);
                        }
                        // The order of these points sets which point counts as index 0 in
                        // AlignMirroredDuct and AlignDifferentProduct.
                        busbarMirrorPropClass.BusbarElementEndPoints.ElementConnectorPoints = LineProps.ElementConnectorPoints(element);
                        busbarMirrorPropClass.Element = element;
                        refBusbarProductInformations.Add(busbarMirrorPropClass);
                    }

                    


                    try
                    {
                        // Uses the selected element's point elevation, or 0 when it has no point
                        // location (for example, a curve element).
                        var selectedelevation = 0.0;

                        if (_selectedElement.Location is LocationPoint locationPoint)
                        {
                            selectedelevation = locationPoint.Point.Z;
                        }

                        XYZ planeOrigin = new XYZ(0, 0, selectedelevation);
                        // A horizontal work plane at that elevation makes the picked points land
                        // at the element's height.
                        Plane plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, planeOrigin);

                        SketchPlane selectedSketchPlane = SketchPlane.Create(_doc, plane);


                        _uidoc.ActiveView.SketchPlane = selectedSketchPlane;
                        _uidoc.ActiveView.ShowActiveWorkPlane();


                        _uidoc.RefreshActiveView();

                        XYZ start = _uidoc.Selection.PickPoint(Autodesk.Revit.UI.Selection.ObjectSnapTypes.Endpoints | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Nearest | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Intersections, "Select the START point of the symmetry axis");
                        // Z is forced to the elevation even when a snap lands on geometry at
                        // another height.
                        start = new XYZ(start.X, start.Y, selectedelevation);
                        XYZ end = _uidoc.Selection.PickPoint(Autodesk.Revit.UI.Selection.ObjectSnapTypes.Endpoints | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Nearest | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Intersections, "Select the END point of the symmetry axis");
                        end = new XYZ(end.X, end.Y, selectedelevation);

                        if (start.IsAlmostEqualTo(end))
                        {
                            TaskDialog.Show("Warning", "Start and End points cannot be the same position.");
                            needToStop = true;
                        }
                        else
                        {
                            // With BasisZ as the cut vector, the reference plane contains the
                            // picked line and the vertical, so the mirror plane is vertical with a
                            // horizontal normal.
                            refPlane = _doc.Create.NewReferencePlane(start, end, XYZ.BasisZ, _doc.ActiveView);
                        }
                        _uidoc.ActiveView.HideActiveWorkPlane();
                        
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException )
                    {
                        needToStop = true;
                       
                        try { _uidoc.ActiveView.HideActiveWorkPlane(); } catch { }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("Axis selection error: " + ex.Message);
                        needToStop = true;
                        try { _uidoc.ActiveView.HideActiveWorkPlane(); } catch { }
                    }

                    Plane mirrorPlane = null;
                    if (refPlane != null)
                    {
                        mirrorPlane = refPlane.GetPlane();
                        XYZ n = mirrorPlane.Normal;
                        XYZ o = mirrorPlane.Origin;

                        // Each point p becomes p − 2((p−o)·n)n. With o = (0,0,0) and n = (1,0,0),
                        // p = (3,2,5) gives a distance of 3 and the point (-3,2,5).
                        foreach (var busbarMirrorPropClass in refBusbarProductInformations) 
                        {
                            // The list starts empty, so it holds exactly one reflected point per
                            // original point, in the same order.
                            if (busbarMirrorPropClass.MirroredBusbarElementEndPoints.ElementConnectorPoints == null) busbarMirrorPropClass.MirroredBusbarElementEndPoints.ElementConnectorPoints = new List<XYZ>(); else busbarMirrorPropClass.MirroredBusbarElementEndPoints.ElementConnectorPoints.Clear();
                            foreach (var point in busbarMirrorPropClass.BusbarElementEndPoints.ElementConnectorPoints) 
                            {
                                XYZ vectorToPoint = point - o;
                                double distance = vectorToPoint.DotProduct(n);
                                XYZ MirroredPoint = point - 2 * distance * n;

                                busbarMirrorPropClass.MirroredBusbarElementEndPoints.ElementConnectorPoints.Add(MirroredPoint);
                            }
                            XYZ midPoint = busbarMirrorPropClass.BusbarElementEndPoints.MidPoint;
                            XYZ vectorToMidPoint = midPoint - o;
                            double distanceMid = vectorToMidPoint.DotProduct(n);

                            busbarMirrorPropClass.MirroredBusbarElementEndPoints.MidPoint = midPoint - 2 * distanceMid * n;
                        }
                    }
                    if (refPlane == null)
                    {
                        needToStop = true;
                    }
                    if (!needToStop)
                    {
                        // One GUID shared by every mirrored element, written to LineId so that the
                        // new elements form one line apart from the original.
                        string busbarLineId = Guid.NewGuid().ToString();
                        foreach (BusbarMirrorPropClass refBusbarProduct in this.refBusbarProductInformations)
                        {
                            bool legOn = false;
                            if (refBusbarProduct.ElementIsFamilyInstance)
                            {
                                for (int i = 0; i < refBusbarProduct.busbarElementInformationColletion.NeutralDirections.Count(); i++)
                                {
                                    double normalResultZ = refBusbarProduct.busbarElementInformationColletion.NeutralDirections[i].Direction.Z;

                                    if (normalResultZ == 0)
                                    {
                                        legOn = true;
                                        break;
                                    }
                                }
                            }
                            Element NewInstance = default;

                            // If the opposite name matches the instance's own family, the instance
                            // is copied and moved. If it names another family, that family's
                            // "Standard" symbol is placed at the reflected mid point, and if the
                            // symbol is not available, the instance is copied and moved. When no
                            // opposite name was found, nothing is created for this element.
                            if (refBusbarProduct.Element is FamilyInstance familyInstance)
                            {
                                string oppositeProduct = refBusbarProduct.ElemetsOppositeProductName;
                                if (!string.IsNullOrEmpty(oppositeProduct))
                                {
                                    var currentFamilyName = familyInstance.Symbol.FamilyName;
                                    if (oppositeProduct.Equals(currentFamilyName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        var newIds = ElementTransformUtils.CopyElements(_doc, new List<ElementId> { familyInstance.Id }, XYZ.Zero);
                                        NewInstance = _doc.GetElement(newIds.First());
                                        // This is only a translation; for example, a mid point of
                                        // (3,2,5) mirrored to (-3,2,5) moves the copy by (-6,0,0),
                                        // and the orientation is fixed later.
                                        XYZ moveVector = refBusbarProduct.MirroredBusbarElementEndPoints.MidPoint - refBusbarProduct.BusbarElementEndPoints.MidPoint;
                                        ElementTransformUtils.MoveElement(_doc, NewInstance.Id, moveVector);
                                    }
                                    else
                                    {
                                        FamilySymbol targetSymbol = Helper.InsertElement(_doc, oppositeProduct, "Standard");
                                        if (targetSymbol != null)
                                        {
                                            // A family symbol must be active before an instance of
                                            // it can be placed.
                                            if (!targetSymbol.IsActive) targetSymbol.Activate();
                                            NewInstance = _doc.Create.NewFamilyInstance(
                                                refBusbarProduct.MirroredBusbarElementEndPoints.MidPoint,
                                                targetSymbol,
                                                familyInstance.StructuralType);
                                        }
                                        else
                                        {
                                            // fallback copy
                                            var newIds = ElementTransformUtils.CopyElements(_doc, new List<ElementId> { familyInstance.Id }, XYZ.Zero);
                                            NewInstance = _doc.GetElement(newIds.First());
                                            XYZ moveVector = refBusbarProduct.MirroredBusbarElementEndPoints.MidPoint - refBusbarProduct.BusbarElementEndPoints.MidPoint;
                                            ElementTransformUtils.MoveElement(_doc, NewInstance.Id, moveVector);
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // Curve elements are copied and moved here; AlignMirroredDuct then
                                // reshapes them onto the reflected points.
                                var newIds = ElementTransformUtils.CopyElements(_doc, new List<ElementId> { refBusbarProduct.Element.Id }, XYZ.Zero);
                                NewInstance = _doc.GetElement(newIds.First());
                                XYZ moveVector = refBusbarProduct.MirroredBusbarElementEndPoints.MidPoint - refBusbarProduct.BusbarElementEndPoints.MidPoint;
                                ElementTransformUtils.MoveElement(_doc, NewInstance.Id, moveVector);
                            }

                            if (NewInstance is FamilyInstance newInstance &&
                                refBusbarProduct.Element is FamilyInstance originalInstance)
                            {
                                string oppositeName =
                                    refBusbarProduct.ElemetsOppositeProductName;

                                // True whenever the opposite name differs from the original
                                // family, including when a copy was made because the symbol could
                                // not be loaded, so connector-based alignment runs for those
                                // copies too.
                                bool oppositeProductNotExisted =
                                    !string.IsNullOrEmpty(oppositeName) &&
                                    !oppositeName.Equals
                                    (
                                        originalInstance.Symbol.FamilyName,
                                        StringComparison.OrdinalIgnoreCase
                                    );

                                if (oppositeProductNotExisted)
                                {
                                    System.Diagnostics.Debug.WriteLine("1");
                                    _doc.Regenerate();
                                    AlignDifferentProduct(_doc,
                                                          newInstance,
                                                          refBusbarProduct);
                                    _doc.Regenerate();
                                    System.Diagnostics.Debug.WriteLine("2");
                                }
                                else
                                {
                                    System.Diagnostics.Debug.WriteLine("1");
                                    _doc.Regenerate();
                                    // Same family: turn the copy into the reflected orientation,
                                    // then recheck its vertical direction.
                                    AlignMirroredInstance(_doc,
                                                          originalInstance,
                                                          newInstance,
                                                          mirrorPlane);
                                    _doc.Regenerate();
                                    System.Diagnostics.Debug.WriteLine("2");

                                    CheckVerticalOrientation(_doc,
                                                             originalInstance,
                                                             newInstance,
                                                             mirrorPlane);
                                    _doc.Regenerate();
                                    System.Diagnostics.Debug.WriteLine("3");
                                }
                            }
                            else if (NewInstance is Duct || NewInstance is CurveElement)
                            {
                                AlignMirroredDuct(_doc, NewInstance, refBusbarProduct, mirrorPlane);
                            }

                            // Only writable parameters that have a value are copied, matched by
                            // name. This happens before the Line Name prefix, so the prefix
                            // applies to the copied name.
                            if (NewInstance != null)
                            {
                                newMirroredElements.Add(NewInstance);

                                foreach (Parameter param in refBusbarProduct.Element.Parameters)
                                {
                                    if (param.IsReadOnly || !param.HasValue) continue;

                                    Parameter targetParam = NewInstance.LookupParameter(param.Definition.Name);
                                    if (targetParam != null && !targetParam.IsReadOnly)
                                    {
                                        if (param.StorageType == StorageType.Double) targetParam.Set(param.AsDouble());
                                        else if (param.StorageType == StorageType.Integer) targetParam.Set(param.AsInteger());
                                        else if (param.StorageType == StorageType.String) targetParam.Set(param.AsString());
                                        else if (param.StorageType == StorageType.ElementId) targetParam.Set(param.AsElementId());
                                    }
                                }

                                Parameter lineNameParam = NewInstance.LookupParameter("Line Name");
                                if (lineNameParam != null && !lineNameParam.IsReadOnly)
                                {
                                    // Mirroring an already mirrored line adds the prefix again.
                                    lineNameParam.Set("Mirrored_" + lineNameParam.AsString());
                                }

                                Parameter lineIdParam = NewInstance.LookupParameter("LineId");
                                if (lineIdParam == null) lineIdParam = NewInstance.LookupParameter("LineId");
                                if (lineIdParam != null && !lineIdParam.IsReadOnly)
                                {
                                    lineIdParam.Set(busbarLineId);
                                }
                            }


                        }

                        // Connections are attempted only after every mirrored element exists, so
                        // every pair can be checked.
                        if (newMirroredElements.Count > 0)
                        {
                            ConnectMirroredElements(newMirroredElements);
                        }

                        transaction.Commit();
                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                    }
                    else
                    {
                        transaction.Commit();
                        DuctUpdater.Register();
                        InstanceUpdater.Register();
                    }
                }
            }
            // Runs after every branch, following the Register calls already made inside each
            // branch.
            DuctUpdater.Register();  
            InstanceUpdater.Register();
        }
    }
}
