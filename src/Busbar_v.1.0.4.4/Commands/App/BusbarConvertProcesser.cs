/*
 * Converts every element of a connected busbar line into the product group chosen on the form,
 * inside one Revit transaction. StartConvertProcess collects the line's element ids and runs
 * GeneralControl to reject the whole line before anything is converted. It then converts the
 * elements one by one, copies each original's parameters to its replacement and stamps the
 * line-wide values built by GenerateLineParameters. Each new family instance is turned to the
 * original's orientation with RotateInstanceToMatchBasis. Once every conversion has succeeded,
 * ConnectAllElements joins the new elements and the transaction commits; a single failed
 * conversion rolls back all of them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Busbar_2019_2020_2021.Commands
{
    public class BusbarConvertProcesser
    {
        Document doc;
        UIDocument uidoc;
        Element element;
        /// <summary>
        /// Built from the document; its UnitFactor divides the selected ampere value before that
        /// value is stored as EL_NominalCurrent.
        /// </summary>
        UnitType unitType;
        /// <summary>
        /// Filled once per conversion, so every element of the line receives the same Line Name and
        /// LineId values.
        /// </summary>
        List<ParameterStructure> lineParameters = null;

        public BusbarConvertProcesser(Document doc, UIDocument uidoc, Element element)
        {
            this.doc = doc;
            this.uidoc = uidoc;
            this.element = element;
            unitType = new UnitType(this.doc);
        }

        public void StartConvertProcess()
        {
            Transaction transaction = new Transaction(doc, "Converting Busbars to the New Product Groups");
            transaction.Start();
            List<ElementId> connectedElements = LineProps.GetAllConnectedElements(element, true);
            // Removes ids reached more than once by the connection walk, so that each element is
            // converted exactly once.
            connectedElements = connectedElements.Distinct().ToList();

            if (GeneralControl(connectedElements))
            {
                // The transaction must be closed even when the line is rejected; nothing in this
                // method has changed the model before this point.
                transaction.Commit();
                return;
            }

            bool elementIsNull = false;

            // Built only after the checks pass, so the shared App.count is advanced only for lines
            // that reach the conversion loop.
            lineParameters = GenerateLineParameters();
            List<Element> newElements = new List<Element>();

            for (int i = 0; i < connectedElements.Count(); i++)
            {
                Element row = doc.GetElement(connectedElements[i]);
                BusbarConverter converter = new BusbarConverter(doc, uidoc, row, ProductFormSelectedValues.NewProductGroupName);
                Element newElement = converter.Convert();
                // Regenerating here makes the new element's parameters and geometry current before
                // they are copied and changed below.
                doc.Regenerate();
                // The first unsupported element ends the loop, and elementIsNull later causes
                // every conversion already made in this transaction to be rolled back.
                if (newElement == null)
                {
                    elementIsNull = true;
                    break;
                }

                // A failed parameter copy is only reported; the new element is still kept, stamped
                // and connected.
                try
                {
                    ParameterCopier copier = new ParameterCopier(doc, row, newElement);
                    copier.CopyAndSetParameters();
                    doc.Regenerate();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }

                // Runs after the copy, so these line-wide values override any copied parameters
                // that have the same names.
                SetGeneralParameters(doc, newElement, lineParameters);

                if (newElement is FamilyInstance)
                {
                    // The original element's transform supplies both the target axes and the
                    // target origin for the new instance.
                    Transform transform = ((Instance)row).GetTransform();
                    RotateInstanceToMatchBasis(newElement as FamilyInstance, transform.BasisX, transform.BasisY, transform.BasisZ, transform.Origin);
                }

                newElements.Add(newElement);
            }

            doc.Regenerate();

            if (!elementIsNull)
            {
                // New elements are connected only when every conversion in the line has succeeded.
                ConnectAllElements(newElements);
                LineProps.MoveForwardAndBack(doc, newElements.First());
                transaction.Commit();
            }
            else
            {
                MessageBox.Show("There is a unsupported element inside busbar line!");
                // Discards all conversions made so far, leaving the original line untouched.
                transaction.RollBack();
            }
        }

        private List<ParameterStructure> GenerateLineParameters()
        {
            List<ParameterStructure> ParameterStructures = new List<ParameterStructure>()
            {
                new ParameterStructure{Name = "Line Name", StorageType = StorageType.String, Value = "Line " + Busbar_2019_2020_2021.App.count.ToString()},
                new ParameterStructure{Name = "LineId", StorageType = StorageType.String, Value = Guid.NewGuid().ToString() },
                new ParameterStructure{Name = "EL_NominalCurrent", StorageType = StorageType.Double, Value = ProductFormSelectedValues.ProductAmper / unitType.UnitFactor},
                new ParameterStructure{Name = "EL_BarCount", StorageType = StorageType.Integer, Value = ProductFormSelectedValues.ProductConfuguration },
                new ParameterStructure{Name = "EL_BusbarMaterial", StorageType = StorageType.Integer, Value = ProductFormSelectedValues.ProductMaterial },
                new ParameterStructure{Name = "EL_IPRate", StorageType = StorageType.Integer, Value = ProductFormSelectedValues.ProductDegree },
                new ParameterStructure{Name = "EL_NominalCurrentCode", StorageType = StorageType.Integer, Value = ProductFormSelectedValues.ProductBusbarCode }
            };

            Busbar_2019_2020_2021.App.count++;

            return ParameterStructures;
        }

        /// <summary>
        /// Looks up each entry by name and skips parameters the element lacks. Each value goes
        /// through ToString and is then parsed according to the entry's StorageType; for example, a
        /// bar count of 4 becomes "4" and then int 4. Any failure in parsing or in Set is
        /// swallowed, so one bad value does not stop the remaining entries. The document is
        /// regenerated once after all entries.
        /// </summary>
        private void SetGeneralParameters(Document document, Element element, List<ParameterStructure> controlledParameters)
        {
            Parameter parameter = null;

            foreach (var row in controlledParameters)
            {
                parameter = element.LookupParameter(row.Name);

                if (parameter != null)
                {
                    try
                    {
                        if (row.StorageType == StorageType.String) /////String ise
                        {
                            parameter.Set(row.Value.ToString());
                        }
                        else if (row.StorageType == StorageType.Integer) //////Integer ise
                        {
                            parameter.Set(int.Parse(row.Value.ToString()));
                        }
                        else if (row.StorageType == StorageType.Double) //////Double ise
                        {
                            parameter.Set(double.Parse(row.Value.ToString()));
                        }
                    }
                    catch { }
                }
            }

            document.Regenerate();
        }

        /// <summary>
        /// Computes the rotation that carries the instance's current axes onto the target axes (q1
        /// times the inverse of q0) and converts it to an axis and an angle. It rotates the
        /// instance about that axis through its current origin, then moves the instance so that its
        /// origin lands on originalPosition. Any exception is shown in a message box rather than
        /// thrown.
        /// </summary>
        public void RotateInstanceToMatchBasis(FamilyInstance instance,
                                         XYZ targetBasisX, XYZ targetBasisY, XYZ targetBasisZ,
                                         XYZ originalPosition)
        {
            try
            {
                Transform sourceTransform = instance.GetTransform();
                Quaternion q0 = Quaternion.FromRotationMatrix(
                    sourceTransform.BasisX,
                    sourceTransform.BasisY,
                    sourceTransform.BasisZ
                );
                Quaternion q1 = Quaternion.FromRotationMatrix(targetBasisX, targetBasisY, targetBasisZ);

                // Fark quaternion’u: q1 * inverse(q0)
                Quaternion rotationQuat = q1 * q0.Inverse();
                Quaternion.QuaternionToAxisAngle(rotationQuat, out XYZ rotationAxis, out double rotationAngle);

                // The angle goes straight to RotateElement, so it is in radians; rotations of
                // 0.001 or less are ignored. The early return also skips the move below, so an
                // instance that needs no rotation keeps its own position.
                if (!rotationAxis.IsZeroLength() && Math.Abs(rotationAngle) > 0.001)
                {
                    Autodesk.Revit.DB.Line axisLine = Autodesk.Revit.DB.Line.CreateBound(
                        sourceTransform.Origin,
                        sourceTransform.Origin + rotationAxis
                    );
                    ElementTransformUtils.RotateElement(doc, instance.Id, axisLine, rotationAngle);
                    doc.Regenerate();
                }
                else
                    return;

                // Measured after regeneration, so the move vector is taken from the instance's
                // actual position after the rotation.
                XYZ rotatedOrigin = instance.GetTransform().Origin;
                XYZ moveVector = originalPosition - rotatedOrigin;
                ElementTransformUtils.MoveElement(doc, instance.Id, moveVector);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// For each element, searches every pair made of one of its free connectors and a free
        /// connector on any other element, and picks the closest pair. That pair is connected if
        /// CanConnect allows it. Each element therefore makes at most one new connection per pass.
        /// Connectors joined earlier in the pass are no longer free when later elements are
        /// examined.
        /// </summary>
        public void ConnectAllElements(List<Element> elements)
        {
            foreach (var element1 in elements)
            {
                List<Connector> connectors1 = new List<Connector>();
                List<Connector> element1Conns = LineProps.ElementConnectors(element1);

                Connector closestConnector1 = null;
                Connector closestConnector2 = null;
                double minDistance = double.MaxValue;

                foreach (var element2 in elements)
                {
                    if (element2 != element1)
                    {
                        List<Connector> element2Conns = LineProps.ElementConnectors(element2);

                        for (int i = 0; i < element1Conns.Count(); i++)
                        {
                            for (int j = 0; j < element2Conns.Count(); j++)
                            {
                                double distance = LineProps.Distance(element1Conns[i].Origin, element2Conns[j].Origin);
                                // Only a strictly smaller distance replaces the current best pair,
                                // so on a tie the first pair found is kept.
                                if (distance < minDistance)
                                {
                                    if (!element1Conns[i].IsConnected && !element2Conns[j].IsConnected)
                                    {
                                        minDistance = distance;
                                        closestConnector1 = element1Conns[i];
                                        closestConnector2 = element2Conns[j];
                                    }
                                }
                            }
                        }
                    }
                }

                if (closestConnector1 != null && closestConnector2 != null)
                {
                    if (CanConnect(elements, closestConnector1.Owner, closestConnector2.Owner))
                    {
                        closestConnector1.ConnectTo(closestConnector2);
                    }
                }
                // Regenerating after each element makes IsConnected reflect the new connection
                // before the next element is searched.
                doc.Regenerate();
            }
        }

        /// <summary>
        /// Returns true as soon as some element other than the two owners still has an unconnected
        /// connector. With a two-element list, both elements are excluded, so the result is false.
        /// </summary>
        public bool CanConnect(List<Element> elements, Element ref1, Element ref2)
        {
            bool canConnect = false;

            for (int i = 0; i < elements.Count(); i++)
            {
                Element element = elements[i];
                if (element != null && element.Id != ref1.Id && element.Id != ref2.Id)
                {
                    List<Connector> conns = LineProps.ElementConnectors(element);
                    foreach (var row in conns)
                    {
                        if (!row.IsConnected)
                        {
                            canConnect = true;
                            break;
                        }
                    }

                    if (canConnect)
                    {
                        break;
                    }
                }
            }

            return canConnect;
        }

        /// <summary>
        /// Returns true at the first failing element after showing a dialog. The checks run in
        /// order: the helper element check, a family name containing "Transition", and exactly
        /// three connectors. An empty list returns false.
        /// </summary>
        private bool GeneralControl(List<ElementId> elementIds)
        {
            bool controlFail = false;
            for (int i = 0; i < elementIds.Count(); i++)
            {
                Element element = doc.GetElement(elementIds[i]);

                if (!Helper.ElementControl(element))
                {
                    controlFail = true;
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Line Has a unknown element so, you cannot Convert Succesfully!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    break;
                }

                FamilyInstance familyInstance = element as FamilyInstance;
                if (familyInstance != null)
                {
                    if (familyInstance.Symbol.FamilyName.Contains("Transition"))
                    {
                        controlFail = true;
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Line Has a Transition Angle element, you cannot Convert Succesfully!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        break;
                    }
                }

                if (LineProps.ElementConnectors(element).Count.Equals(3))
                {
                    controlFail = true;
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Line Has a T Module so, you cannot Convert Succesfully!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    break;
                }
            }

            return controlFail;
        }
    }
}
