/*
 * Connects two or more Revit elements through their connectors, using a mode chosen from a task
 * dialog. Single mode picks two elements, pairs every unconnected connector of the first with
 * every unconnected connector of the second, and connects the closest pair. Multi mode keeps a
 * reference element. For each newly picked element it finds the nearest connector pair, moves and
 * rotates the picked element until the two connectors face each other, connects them, and stamps
 * one new LineId across the connected run. The picked element then becomes the next reference.
 * Each multi-mode step has its own transaction, so a failed step is rolled back without undoing
 * the earlier ones.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Manual transaction mode is needed because both modes open and commit their own Transaction
    /// objects.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ConnectElement : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                Document doc = uidoc.Document;

                TaskDialog mainDialog = new TaskDialog("Connect Elements")
                {
                    MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                    Title = Language.Query("Connect Elements"),
                    AllowCancellation = true,
                    MainInstruction = Language.Query("Please choose connect mode."),
                    FooterText = Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")
                };
                mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.Query("Single Connect"), Language.Query("Select two elements to connect them with alignment and LineId sync."));
                mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.Query("Multi Connect"), Language.Query("Select a reference, then pick elements one by one to align, connect, and sync LineId."));

                // Show blocks until the user chooses. Cancelling returns neither command link, so
                // no connect mode runs, but the usage log below still records the click.
                TaskDialogResult result = mainDialog.Show();
                
                if (result == TaskDialogResult.CommandLink1)
                {
                    SingleConnect(doc, uidoc);
                }
                else if (result == TaskDialogResult.CommandLink2)
                {
                    MultiConnect(doc, uidoc);
                }

                #region ANALYTICS
                // The click is logged once per run after the project check, whichever mode was
                // chosen or if the dialog was cancelled.
                var clickCalculater = new UsageCalculater();
                clickCalculater.ClickLog_R2(Busbar_2025.App.user_Informations.Email,
                    InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "),
                    ProductStandarts.Main_Group,
                    ActiveProject.Id,
                    PlugIn_Info.Panel_Name);
                #endregion
            }
            // Succeeded is returned in every case, including a failed project check or a cancelled
            // dialog.
            return Result.Succeeded;
        }

        private void SingleConnect(Document doc, UIDocument uidoc)
        {
            try
            {
                // The whole single-connect sequence, including both picks, runs inside this one
                // transaction, so the connection and the later move are saved by a single commit.
                using (var t = new Transaction(doc, "Manual Connection"))
                {
                    t.Start();

                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Select First Element"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    Autodesk.Revit.DB.Element element1 = null;
                    // PickObject throws when the user cancels the pick, for example with Escape,
                    // so element1 stays null in that case.
                    try
                    {
                        element1 = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                    }
                    catch (Exception)
                    {
                        t.Commit();
                    }

                    if (element1 is not null)
                    {
                        // Only elements that pass Helper.ElementControl go on to the second pick.
                        // Any other element gets an information dialog instead.
                        if (Helper.ElementControl(element1))
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Select Second Element"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                            Autodesk.Revit.DB.Element element2 = null;
                            try
                            {
                                element2 = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                            }
                            catch (Exception)
                            {
                                t.Commit();
                            }

                            if (element2 is not null)
                            {
                                try
                                {
                                    ConnectorSet connectors1 = Helper.GetConnectors(element1);
                                    ConnectorSet connectors2 = Helper.GetConnectors(element2);
                                    List<Connector> freeConnectors1 = new List<Connector>();
                                    List<Connector> freeConnectors2 = new List<Connector>();

                                    // Connectors that are already connected are skipped. An
                                    // element whose connectors are all in use therefore adds no
                                    // candidates, and lengths.Min() below then throws into the
                                    // catch, so nothing is connected.
                                    foreach (Connector con in connectors1)
                                    {
                                        if (con.IsConnected.Equals(false))
                                        {
                                            freeConnectors1.Add(con);
                                        }
                                    }

                                    foreach (Connector con in connectors2)
                                    {
                                        if (con.IsConnected.Equals(false))
                                        {
                                            freeConnectors2.Add(con);
                                        }
                                    }

                                    List<CoonectElementValues> candidatePairs = new List<CoonectElementValues>();

                                    // Every free connector of element1 is paired with every free
                                    // connector of element2. For example, 2 and 3 free connectors
                                    // give 6 pairs, each recording its i and j index.
                                    for (int i = 0; i < freeConnectors1.Count(); i++)
                                    {
                                        for (int j = 0; j < freeConnectors2.Count(); j++)
                                        {
                                            try
                                            {
                                                // Line.CreateBound throws when the two origins
                                                // coincide or lie closer than Revit's shortest
                                                // allowed curve. The catch records such a pair with
                                                // length 0, so touching connectors always win the
                                                // minimum.
                                                double connectorDistance = Line.CreateBound(freeConnectors1[i].Origin, freeConnectors2[j].Origin).Length;
                                                CoonectElementValues candidatePair = new CoonectElementValues
                                                {
                                                    Bound_Lenght = connectorDistance,
                                                    connector1 = freeConnectors1[i],
                                                    connector2 = freeConnectors2[j],
                                                    con1_index = i,
                                                    con2_index = j,

                                                };
                                                candidatePairs.Add(candidatePair);
                                            }
                                            catch (Exception s)
                                            {
                                                CoonectElementValues candidatePair = new CoonectElementValues
                                                {
                                                    Bound_Lenght = 0,
                                                    connector1 = freeConnectors1[i],
                                                    connector2 = freeConnectors2[j],
                                                    con1_index = i,
                                                    con2_index = j,

                                                };
                                                candidatePairs.Add(candidatePair);

                                            }
                                        }
                                    }

                                    List<double> lengths = new List<double>();
                                    for (int i = 0; i < candidatePairs.Count(); i++)
                                    {
                                        lengths.Add(candidatePairs[i].Bound_Lenght);
                                    }

                                    // IndexOf returns the first pair with the smallest length, so
                                    // ties go to the earliest pair in i-then-j order. For example,
                                    // lengths [1.2, 0, 0.4] give index 1.
                                    int index = lengths.IndexOf(lengths.Min());

                                    Connector conTarget = candidatePairs[index].connector1;
                                    Connector conSource = candidatePairs[index].connector2;

                                    try
                                    {
                                        // A failed ConnectTo is ignored. Regeneration and
                                        // MoveForwardAndBack still run, and the transaction is
                                        // still committed.
                                        conTarget.ConnectTo(conSource);
                                    }
                                    catch (Exception) { }

                                    // Regenerate brings the model up to date with the new
                                    // connection before element1 is passed to
                                    // LineProps.MoveForwardAndBack.
                                    doc.Regenerate();

                                    LineProps.MoveForwardAndBack(doc, element1);
                                }
                                catch (Exception)
                                {
                                }
                                t.Commit();
                            }
                            else
                            {
                                t.Commit();
                            }
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            t.Commit();
                        }
                    }
                    else
                    {
                        t.Commit();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first pick runs outside any transaction. Escape on it throws into the outer catch,
        /// which ends the command without changes.
        /// </summary>
        private void MultiConnect(Document doc, UIDocument uidoc)
        {
            try
            {
                // 1. Select Reference Element
                Autodesk.Revit.DB.Element refElement = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element, Language.Query("Select FIRST (Reference) element")));
                if (refElement == null) return;

                // The loop keeps asking for the next element until Escape or a null pick. Each
                // accepted pick is handled in a fresh transaction.
                while (true)
                {
                    // 2. Select Target Element
                    Autodesk.Revit.DB.Element targetElement = null;
                    try
                    {
                        targetElement = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element, Language.Query("Select NEXT element to connect (ESC to finish)")));
                    }
                    catch
                    {
                        break; // User pressed ESC
                    }

                    if (targetElement == null) break;

                    using (var t = new Transaction(doc, "Align and Connect"))
                    {
                        t.Start();

                        // ConnectTwoElements may move and rotate the picked element before
                        // connecting it. A false result is rolled back, which also undoes those
                        // moves.
                        bool success = ConnectTwoElements(doc, refElement, targetElement);
                        
                        // On success the LineId is re-stamped from the reference, the reference is
                        // passed to MoveForwardAndBack, and the picked element becomes the
                        // reference. Picking A, then B, then C therefore connects A to B and then
                        // B to C. After a failure the reference stays the same, so the next pick
                        // is tried against it again.
                        if (success)
                        {
                            // 3. Sync LineId
                            SyncLineId(doc, refElement);

                            // 4. Move forward and back
                            LineProps.MoveForwardAndBack(doc, refElement);

                            t.Commit();

                            // 5. Target becomes the new reference
                            refElement = targetElement;
                        }
                        else
                        {
                            t.RollBack();
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        private void SyncLineId(Document doc, Autodesk.Revit.DB.Element root)
        {
            // Each call makes a new id: "Line-" plus the first 8 uppercase characters of a GUID,
            // such as "Line-3F2A9C1B". Because every multi-connect step calls this, the whole run
            // is re-stamped with the newest id.
            if (root == null) return;
            string commonId = "Line-" + Guid.NewGuid().ToString().ToUpper().Substring(0, 8);

            var allInLine = LineProps.GetAllConnectedElements(root);
            foreach (var el in allInLine)
            {
                try
                {
                    // Elements without a writable LineId parameter are skipped. A failure on one
                    // element does not stop the others.
                    var param = el.LookupParameter("LineId");
                    if (param != null && !param.IsReadOnly)
                    {
                        param.Set(commonId);
                    }
                }
                catch { }
            }
        }

        private bool ConnectTwoElements(Document doc, Autodesk.Revit.DB.Element first, Autodesk.Revit.DB.Element second)
        {
            // The method rejects null input, an element paired with itself, elements that fail
            // Helper.ElementControl, and missing connector sets.
            if (first == null || second == null || first.Id == second.Id) return false;
            if (!Helper.ElementControl(first) || !Helper.ElementControl(second)) return false;

            ConnectorSet connectors1 = Helper.GetConnectors(first);
            ConnectorSet connectors2 = Helper.GetConnectors(second);
            if (connectors1 == null || connectors2 == null) return false;

            Connector conTarget = null;
            Connector conRef = null;
            // Unlike single mode, this search includes connectors that are already connected. The
            // strict < keeps the first pair found when distances tie.
            double minDistance = double.MaxValue;

            foreach (Connector c1 in connectors1)
            {
                foreach (Connector c2 in connectors2)
                {
                    double dist = c1.Origin.DistanceTo(c2.Origin);
                    if (dist < minDistance)
                    {
                        minDistance = dist;
                        conTarget = c1;
                        conRef = c2;
                    }
                }
            }

            if (conTarget == null || conRef == null) return false;

            // Alignment
            bool posAligned = ModifyLength(minDistance) <= 0.05;
            // The pair counts as ready when the distance, after ModifyLength, is within 0.05
            // internal units (feet) and the Z axes point roughly against each other. A dot product
            // below -0.7 means an angle over about 134 degrees.
            bool dirOpposite = conTarget.CoordinateSystem.BasisZ.DotProduct(conRef.CoordinateSystem.BasisZ) < -0.7;

            // If either test fails, the second element is moved so its connector meets the first
            // element's connector. The tests are then repeated on the connectors' origins with a
            // stricter direction limit: -0.99, about 172 degrees.
            if (!posAligned || !dirOpposite)
            {
                AlignElements(doc, conTarget, conRef, second);
                // Re-check after the element has been moved
                minDistance = conTarget.Origin.DistanceTo(conRef.Origin);
                posAligned = ModifyLength(minDistance) <= 0.05;
                dirOpposite = conTarget.CoordinateSystem.BasisZ.DotProduct(conRef.CoordinateSystem.BasisZ) < -0.99;
            }

            // Before connecting, each connector drops its links to any element other than its
            // partner, so the new pair is its only outside link. Both elements are then recoloured
            // through LineProps.SetElementColor.
            if (posAligned && dirOpposite)
            {
                try
                {
                    // Shared Logic: Cleanup stray references before connecting
                    CleanupConnector(conTarget, second.Id);
                    CleanupConnector(conRef, first.Id);

                    conTarget.ConnectTo(conRef);
                    LineProps.SetElementColor(doc, first, null, true);
                    LineProps.SetElementColor(doc, second, null, true);
                    return true;
                }
                catch (Exception) { return false; }
            }
            return false;
        }

        // Shared Logic: Disconnect from anything that is not our current target
        private void CleanupConnector(Connector con, ElementId intendedPartnerId)
        {
            // Only links to connectors owned by neither the intended partner nor the connector's
            // own element are removed. A connector that is not connected is left untouched.
            if (con.IsConnected)
            {
                foreach (Connector connectedConnector in con.AllRefs)
                {
                    if (connectedConnector.Owner.Id != intendedPartnerId && connectedConnector.Owner.Id != con.Owner.Id)
                    {
                        con.DisconnectFrom(connectedConnector);
                    }
                }
            }
        }

        // Shared Logic: Align Center Points and Rotation
        private void AlignElements(Document doc, Connector refConnector, Connector targetConnector, Autodesk.Revit.DB.Element targetElement)
        {
            // Only family instances are moved. For any other element nothing changes, and the
            // caller's re-check sees the same positions.
            if (targetElement is not FamilyInstance) return;

            // 1. Move to Center
            XYZ moveXYZ = refConnector.Origin - targetConnector.Origin;
            // The translation is the vector from the target connector to the reference connector.
            // For example, reference (10,0,0) and target (9,1,0) give a move of (1,-1,0).
            ElementTransformUtils.MoveElement(doc, targetElement.Id, moveXYZ);
            doc.Regenerate();

            // 2. Rotation Logic (Original approach for precision)
            XYZ dirMain = refConnector.CoordinateSystem.BasisZ;
            // The rotation is a brute-force search. The element is turned in 1-degree steps about
            // the target connector's X axis, then its Y axis, then its Z axis, up to 360 steps per
            // axis. It stops as soon as the target's Z axis points against dirMain.
            double angle = Math.PI / 180.0; // 1 degree steps
            bool rotateControl = false;

            // The three axis directions are captured once before any rotation. Later steps turn
            // about these fixed directions, through the connector's current origin.
            XYZ[] axisArray = new XYZ[]
            {
                targetConnector.CoordinateSystem.BasisX,
                targetConnector.CoordinateSystem.BasisY,
                targetConnector.CoordinateSystem.BasisZ
            };

            for (int i = 0; i < 3; i++)
            {
                XYZ axis = axisArray[i];
                for (int j = 1; j <= 360; j++)
                {
                    // The test comes before each step, so a connector that already faces dirMain
                    // is not rotated at all. A tolerance of 0.001 on the dot product allows
                    // roughly 2.6 degrees of misalignment.
                    if (Math.Abs(targetConnector.CoordinateSystem.BasisZ.Normalize().DotProduct(dirMain) - (-1)) < 0.001)
                    {
                        rotateControl = true;
                        break;
                    }
                    Line axisLine = Line.CreateBound(targetConnector.Origin, targetConnector.Origin + axis);
                    // Each step regenerates the document, so the next loop test reads the
                    // connector's updated coordinate system.
                    ElementTransformUtils.RotateElement(doc, targetElement.Id, axisLine, angle);
                    doc.Regenerate();
                }
                if (rotateControl) break;
            }

            // Final re-synchronization for center alignment
            moveXYZ = refConnector.Origin - targetConnector.Origin;
            // The translation is recomputed and applied again, so any offset left between the
            // connector origins after rotating is closed.
            ElementTransformUtils.MoveElement(doc, targetElement.Id, moveXYZ);
            doc.Regenerate();
        }

        private double ModifyLength(double input)
        {
            // A value whose default string form uses an exponent, such as 1.5E-05, returns 0, and
            // so does any magnitude below 0.0001. A value like 0.03 is returned unchanged.
            if (input.ToString().Contains("E")) return 0.0;
            if (Math.Abs(input) < 0.0001) return 0.0;
            return input;
        }
    }
}
