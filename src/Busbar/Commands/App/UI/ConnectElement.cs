/*
 * Revit external command that connects family elements by their connectors, using a mode the user
 * picks from a task dialog. Single mode runs two picks inside one open transaction, keeps only
 * each element's free connectors, and joins the pair whose origins are closest. Multi mode takes a
 * reference pick and then a series of further picks. For each pick, ConnectTwoElements moves and
 * rotates the new element onto the nearest connector pair and connects it, all in its own
 * transaction, and SyncLineId stamps a fresh LineId across the connected chain. After each
 * successful link the new element becomes the reference, so the picks form a chain.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System;
using System.Linq;
using System.Collections.Generic;
namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ConnectElement : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The command only proceeds for a project document; in any other case it returns
            // Succeeded and does nothing.
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;

                TaskDialog dialog = new TaskDialog("Connect Elements");
                dialog.MainIcon = TaskDialogIcon.TaskDialogIconInformation;
                dialog.Title = Language.Query("Connect Elements");
                dialog.AllowCancellation = true;
                dialog.MainInstruction = Language.Query("Please choose connect mode.");
                dialog.FooterText = Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.");
                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.Query("Single Connect"), Language.Query("Select two elements to connect them with alignment and LineId sync."));
                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.Query("Multi Connect"), Language.Query("Select a reference, then pick elements one by one to align, connect, and sync LineId."));
                // Closing or cancelling the dialog matches neither command link, so no mode runs,
                // but the usage log below still executes.
                TaskDialogResult result = dialog.Show();

                if (result == TaskDialogResult.CommandLink1)
                {
                    SingleConnect(doc, uidoc);
                }
                else if (result == TaskDialogResult.CommandLink2)
                {
                    MultiConnect(doc, uidoc);
                }

                UsageCalculater calculater = new UsageCalculater();
                // The usage log runs whenever the document check passed, whatever mode was chosen
                // and whether or not anything was connected.
                calculater.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine," "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// One transaction spans both picks. Cancelling either pick makes PickObject throw; the
        /// catch commits the transaction and leaves the element null, and the null checks below
        /// then end the method with no change.
        /// </summary>
        private void SingleConnect(Document doc, UIDocument uidoc)
        {
            try
            {
                Transaction transaction = new Transaction(doc, "Manual Connection");
                transaction.Start();
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Select First Element"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                Element element1 = null;
                try
                {
                    element1 = doc.GetElement(uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element));
                }
                catch
                {
                    transaction.Commit();
                }

                if (element1 != null)
                {
                    // Only the first element goes through ElementControl in this mode; the second
                    // pick is not checked.
                    if (Helper.ElementControl(element1))
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Select Second Element"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                        Element element2 = null;
                        try
                        {
                            element2 = doc.GetElement(uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element));
                        }
                        catch
                        {
                            transaction.Commit();
                        }

                        if (element2 != null)
                        {
                            try
                            {
                                ConnectorSet conSet1 = Helper.GetConnectors(element1);
                                ConnectorSet conSet2 = Helper.GetConnectors(element2);
                                List<Connector> conList1 = new List<Connector>();
                                List<Connector> conList2 = new List<Connector>();
                                // Only connectors whose IsConnected is false are kept, so ends
                                // already joined to something are never candidates here.
                                foreach (Connector c in conSet1)
                                {
                                    if (c.IsConnected.Equals(false))
                                    {
                                        conList1.Add(c);
                                    }
                                }
                                foreach (Connector c in conSet2)
                                {
                                    if (c.IsConnected.Equals(false))
                                    {
                                        conList2.Add(c);
                                    }
                                }
                                List<CoonectElementValues> coonectElementValues = new List<CoonectElementValues>();
                                // Every pairing of free connectors is recorded with its index
                                // pair. For example, two free connectors on each element give four
                                // entries.
                                for (int i = 0; i < conList1.Count(); i++)
                                {
                                    for (int j = 0; j < conList2.Count(); j++)
                                    {
                                        try
                                        {
                                            // Line.CreateBound throws when the two origins are
                                            // closer than Revit's short-curve tolerance, such as
                                            // when they coincide. The catch records that pair with
                                            // length 0, so it then wins as the minimum.
                                            double boundLenght = Line.CreateBound(conList1[i].Origin, conList2[j].Origin).Length;
                                            CoonectElementValues cn_values = new CoonectElementValues()
                                            {
                                                Bound_Lenght = boundLenght,
                                                connector1 = conList1[i],
                                                connector2 = conList2[j],
                                                con1_index = i,
                                                con2_index = j
                                            };
                                            coonectElementValues.Add(cn_values);
                                        }
                                        catch (Exception)
                                        {
                                            CoonectElementValues cn_values = new CoonectElementValues()
                                            {
                                                Bound_Lenght = 0,
                                                connector1 = conList1[i],
                                                connector2 = conList2[j],
                                                con1_index = i,
                                                con2_index = j
                                            };
                                            coonectElementValues.Add(cn_values);
                                        }
                                    }
                                }

                                List<double> boundLenghtArr = new List<double>();
                                for (int i = 0; i < coonectElementValues.Count(); i++)
                                {
                                    boundLenghtArr.Add(coonectElementValues[i].Bound_Lenght);
                                }
                                // IndexOf on the minimum returns the first pair with the smallest
                                // length, so ties go to the lowest i, then j. If either element
                                // has no free connector, the list is empty and Min throws; the
                                // outer catch swallows it and the transaction is committed with no
                                // connection.
                                int index = boundLenghtArr.IndexOf(boundLenghtArr.Min());
                                Connector con1 = coonectElementValues[index].connector1;
                                Connector con2 = coonectElementValues[index].connector2;

                                try
                                {
                                    // A failed ConnectTo is ignored, and the regenerate and
                                    // MoveForwardAndBack steps below still run.
                                    con1.ConnectTo(con2);
                                }
                                catch (Exception)
                                {
                                }
                                doc.Regenerate();
                                LineProps.MoveForwardAndBack(doc, element1);
                            }
                            catch (Exception)
                            {
                            }
                            transaction.Commit();
                        }
                        else
                        {
                            transaction.Commit();
                        }
                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        transaction.Commit();
                    }
                }
                else
                {
                    transaction.Commit();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first pick happens outside any transaction; cancelling it throws, and the outer
        /// catch ends the command silently. Each later pick gets its own transaction, so links
        /// already committed stay in place when a later link fails or the user presses ESC.
        /// </summary>
        private void MultiConnect(Document doc, UIDocument uidoc)
        {
            try
            {
                // Step 1: Select first reference element
                Element firstElement = doc.GetElement(uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, Language.Query("Select FIRST (Reference) element")));
                if (firstElement == null) return;

                // Loop for multiple selections
                while (true)
                {
                    Element nextElement = null;
                    try
                    {
                        nextElement = doc.GetElement(uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, Language.Query("Select NEXT element to connect (ESC to finish)")));
                    }
                    catch
                    {
                        // User pressed ESC or cancelled
                        break;
                    }

                    if (nextElement == null) break;

                    // Rolling back on failure also undoes any move or rotation AlignElements
                    // applied, leaving the picked element where it was.
                    using (Transaction t = new Transaction(doc, "Align and Connect"))
                    {
                        t.Start();
                        bool success = ConnectTwoElements(doc, firstElement, nextElement);
                        if (success)
                        {
                            // This runs after every successful link, so the whole chain gets a new
                            // id each time and the latest id overwrites the earlier ones.
                            SyncLineId(doc, firstElement); // Sync with root (firstElement)
                            LineProps.MoveForwardAndBack(doc, firstElement); // Visual update for root
                            
                            t.Commit();
                            
                            // Update firstElement to the last successfully connected element 
                            // so the next connection chains from it.
                            firstElement = nextElement;
                        }
                        else
                        {
                            // firstElement is left unchanged here, so the next pick tries again
                            // against the same reference.
                            t.RollBack();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The default GUID format begins with eight hex digits before its first hyphen, so the id
        /// is "Line-" followed by eight uppercase hex characters. Elements without a writable
        /// LineId parameter, or whose Set throws, are skipped without stopping the loop.
        /// </summary>
        private void SyncLineId(Document doc, Element root)
        {
            if (root == null) return;
            
            // Generate a NEW unique LineId for the entire chain
            string newLineId = "Line-" + Guid.NewGuid().ToString().ToUpper().Substring(0, 8);

            List<Element> allConnected = LineProps.GetAllConnectedElements(root);
            foreach (Element el in allConnected)
            {
                try
                {
                    Parameter param = el.LookupParameter("LineId");
                    if (param != null && !param.IsReadOnly)
                    {
                        param.Set(newLineId);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns false for a null element, the same element twice, an element rejected by
        /// ElementControl, or a missing connector set. Unlike SingleConnect, it considers every
        /// connector, including ones already connected, and any connections they have to third
        /// elements are removed by CleanupConnector before linking.
        /// </summary>
        private bool ConnectTwoElements(Document doc, Element first, Element second)
        {
            if (first == null || second == null || first.Id == second.Id) return false;
            if (!Helper.ElementControl(first) || !Helper.ElementControl(second)) return false;

            ConnectorSet conSet1 = Helper.GetConnectors(first);
            ConnectorSet conSet2 = Helper.GetConnectors(second);

            if (conSet1 == null || conSet2 == null) return false;

            Connector best1 = null;
            Connector best2 = null;

            // Pick the geometrically closest pair of connectors
            double minDist = double.MaxValue;
            foreach (Connector c1 in conSet1)
            {
                foreach (Connector c2 in conSet2)
                {
                    double d = c1.Origin.DistanceTo(c2.Origin);
                    // The strict comparison keeps the first pair found at a given minimum
                    // distance.
                    if (d < minDist) { minDist = d; best1 = c1; best2 = c2; }
                }
            }

            if (best1 == null || best2 == null) return false;

            // Lengths are in Revit internal feet, so 0.05 is about 15 mm. A dot product below -0.7
            // means the two connector Z directions are within about 45.6 degrees of directly
            // opposite.
            bool isSpatiallyConnected = ModifyLength(minDist) <= 0.05;
            bool isRotationallyConnected = best1.CoordinateSystem.BasisZ.DotProduct(best2.CoordinateSystem.BasisZ) < -0.7;

            // Only a pair that is out of position or orientation is realigned. After alignment,
            // the orientation test tightens to -0.99, which is within about 8.1 degrees of
            // opposite.
            if (!isSpatiallyConnected || !isRotationallyConnected)
            {
                AlignElements(doc, best1, best2, second);
                
                // Update distances after align for final validation
                double postDist = best1.Origin.DistanceTo(best2.Origin);
                isSpatiallyConnected = ModifyLength(postDist) <= 0.05;
                // IMPORTANT: We only count it as "connected" if they are facing EXACTLY opposite (< -0.99)
                isRotationallyConnected = best1.CoordinateSystem.BasisZ.DotProduct(best2.CoordinateSystem.BasisZ) < -0.99;
            }

            // A false result here makes the MultiConnect caller roll back the transaction,
            // including the alignment.
            if (!isSpatiallyConnected || !isRotationallyConnected) return false;

            try
            {
                // FORCE CLEANUP: Before connecting, disconnect refs from things other than intended targets
                CleanupConnector(best1, second.Id);
                // Each connector is cleaned against the other element's id, so only links to third
                // elements are dropped.
                CleanupConnector(best2, first.Id);

                best1.ConnectTo(best2);
                // Any exception from cleanup, ConnectTo or coloring returns false, and the caller
                // then rolls everything back.
                LineProps.SetElementColor(doc, first, null, true);
                LineProps.SetElementColor(doc, second, null, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Drops each existing link from con to a connector owned by a third element. Links to the
        /// intended partner, and links to con's own owner, are kept. A connector that is not
        /// connected is left untouched.
        /// </summary>
        private void CleanupConnector(Connector con, ElementId intendedPartnerId)
        {
            if (con.IsConnected)
            {
                foreach (Connector existingRef in con.AllRefs)
                {
                    if (existingRef.Owner.Id != intendedPartnerId && existingRef.Owner.Id != con.Owner.Id)
                    {
                        con.DisconnectFrom(existingRef);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the target is a FamilyInstance, so the post-align checks in
        /// ConnectTwoElements then see the unchanged positions. First it translates the target so
        /// its connector origin lands on the reference origin. Then it rotates the target in
        /// one-degree steps about the target connector's X, then Y, then Z axis, up to 360 steps
        /// per axis. It stops once the target Z direction's dot product with the reference Z is
        /// within 0.001 of -1, which is about 2.6 degrees from opposite.
        /// </summary>
        private void AlignElements(Document doc, Connector refConnector, Connector targetConnector, Element targetElement)
        {
            if (!(targetElement is FamilyInstance)) return;

            // ALIGNMENT ROUTINE
            // 1. Move Target to Ref
            XYZ distanceToMove = refConnector.Origin - targetConnector.Origin;
            ElementTransformUtils.MoveElement(doc, targetElement.Id, distanceToMove);
            doc.Regenerate();

            // 2. Rotate for perfect opposition (-1.0 dot product)
            XYZ refZ = refConnector.CoordinateSystem.BasisZ;
            // One degree in radians, so a full sweep of one axis is 360 rotations, each followed
            // by a regenerate.
            double angle = 1 * (Math.PI / 180);
            bool isParallel = false;
            
            // The three axes are read once, before any rotation, while targetZ is re-read on every
            // step from the regenerated connector.
            XYZ[] rotationAxes = new XYZ[] { targetConnector.CoordinateSystem.BasisX, targetConnector.CoordinateSystem.BasisY, targetConnector.CoordinateSystem.BasisZ };

            foreach (XYZ axis in rotationAxes)
            {
                for (int i = 1; i <= 360; i++)
                {
                    XYZ targetZ = targetConnector.CoordinateSystem.BasisZ.Normalize();
                    if (Math.Abs(targetZ.DotProduct(refZ) - (-1.0)) < 0.001)
                    {
                        isParallel = true;
                        break;
                    }

                    // The axis line starts at the connector origin, so each rotation pivots about
                    // that point; the final move below still snaps the origins together again.
                    Line axisLine = Line.CreateBound(targetConnector.Origin, targetConnector.Origin + axis);
                    ElementTransformUtils.RotateElement(doc, targetElement.Id, axisLine, angle);
                    doc.Regenerate();
                }
                if (isParallel) break;
            }
            
            // Re-center after rotation
            distanceToMove = refConnector.Origin - targetConnector.Origin;
            ElementTransformUtils.MoveElement(doc, targetElement.Id, distanceToMove);
            doc.Regenerate();
        }

        /// <summary>
        /// Double's default ToString switches to exponent form for very small or very large
        /// magnitudes. A value such as 1E-05 therefore prints with "E" and maps to 0, and so does
        /// any other value printed that way. Other values whose magnitude is below 0.0001 also map
        /// to 0, and all remaining values are returned unchanged.
        /// </summary>
        private double ModifyLength(double input)
        {
            if (input.ToString().Contains("E")) return 0;
            if (Math.Abs(input) < 0.0001) return 0;
            return input;
        }
    }

    /// <summary>
    /// Holds one candidate connector pair from SingleConnect, with the distance between the two
    /// origins and each connector's position in its list of free connectors; only the connectors
    /// and Bound_Lenght are read afterward.
    /// </summary>
    public class CoonectElementValues
    {
        public Connector connector1 { get; set; }
        public Connector connector2 { get; set; }
        public int con1_index { get; set; }
        public int con2_index { get; set; }
        public double Bound_Lenght { get; set; }
    }
}
