/*
 * Converts every element of a connected busbar line into a chosen new product group inside one
 * Revit transaction. StartConvertProcess collects the line from a starting element and stops if
 * GeneralControl rejects any element. Otherwise it builds a replacement for each element through
 * BusbarConverter, copies its parameters, stamps shared line values from GenerateLineParameters,
 * and turns family instances to the source element's orientation and origin. Only when every
 * conversion returns an element are the replacements joined by their nearest free connectors and
 * the transaction committed; otherwise it rolls back. The shared Document is regenerated after
 * most steps so later geometry and connector reads see current state.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Busbar_2025.Commands;
using Document = Autodesk.Revit.DB.Document;
using Busbar_2025;

namespace Busbar_2025.Commands
{
    public class BusbarConvertProcesser
    {
        /// <summary>
        /// All Revit calls in this class, including the transaction, run against this document.
        /// </summary>
        Document doc;
        private UIDocument uidoc;
        private Element element;
        /// <summary>
        /// Built once per StartConvertProcess run and applied to every converted element, so all
        /// elements of one run carry the same Line Name and LineId.
        /// </summary>
        List<ParameterStructure> lineParameters;
        /// <summary>
        /// Supplies UnitFactor, the divisor used for the nominal current value.
        /// </summary>
        private UnitType unitType;

        public BusbarConvertProcesser(Document doc, UIDocument uidoc, Element element)
        {
            this.doc = doc;
            this.uidoc = uidoc;
            this.element = element;
            unitType = new UnitType(this.doc);
        }

        public void StartConvertProcess()
        {
            // One transaction covers the whole run, so a rollback at the end discards every
            // replacement already created in the loop.
            Transaction transaction = new Transaction(doc, "Converting Busbars to the New Product Groups");
            transaction.Start();

            List<ElementId> elementIds = LineProps.GetAllConnectedElements(element, true);
            // Distinct keeps an element that is reached more than once from being converted twice.
            elementIds = elementIds.Distinct().ToList();

            //Unsuppoted element control
            if (GeneralControl(elementIds))
            {
                // GeneralControl has already shown its dialog, so the run commits and returns here
                // before any element is converted.
                transaction.Commit(); return;
            }

            // Set when a conversion yields null; it ends the loop and turns the final commit into
            // a rollback.
            bool isNotNull = false;

            //Line parameters fill
            lineParameters = GenerateLineParameters();

            // Keeps the same order as elementIds; the first entry is later passed to
            // LineProps.MoveForwardAndBack.
            List<Element> createdElements = new List<Element>();

            for (int i = 0; i < elementIds.Count(); i++)
            {
                //New element
                Element element = doc.GetElement(elementIds[i]);
                // This local element shadows the field: the field is the starting element, while
                // this is the current line member being replaced.
                BusbarConverter elementCreator = new BusbarConverter(doc, uidoc, element, ProductFormSelectedValues.NewProductGroupName);
                Element convertedElement = elementCreator.Convert();
                // Regenerating here lets the parameter copy and the transform read the new
                // element's current state.
                doc.Regenerate();

                //If convert operation is not successed
                if (convertedElement == null)
                {
                    isNotNull = true;
                    // Replacements made before this point stay in the document until the rollback
                    // below removes them.
                    break;
                }

                // A failure while copying parameters is only shown; the element still gets the
                // line parameters and is kept in createdElements.
                try
                {
                    //New element parameters fill
                    ParameterCopier parameterCopier = new ParameterCopier(doc, element, convertedElement);
                    parameterCopier.CopyAndSetParameters();
                    doc.Regenerate();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

                //Line parameters fill
                SetGeneralParameters(doc, convertedElement, lineParameters);
                //If new element is familyInstance element in revit
                if (convertedElement is FamilyInstance instance)
                {
                    // The source element's transform is the target: the new instance is rotated to
                    // its X, Y and Z bases and then moved to its origin.
                    Transform transform = ((Instance)element).GetTransform();
                    RotateInstanceToMatchBasis(
                                            instance as FamilyInstance,
                                            transform.BasisX,
                                            transform.BasisY,
                                            transform.BasisZ,
                                            transform.Origin);
                }
                createdElements.Add(convertedElement);
            }

            doc.Regenerate();

            // Connecting and committing happen only when every element in the line was converted.
            if (isNotNull == false)
            {
                //Connect all elements
                ConnectAllElements(createdElements);
                LineProps.MoveForwardAndBack(doc, createdElements.First());
                transaction.Commit();
            }
            else
            {
                // Any null conversion reaches this branch, so one failed element undoes the whole
                // line.
                MessageBox.Show("There is a unsupported element inside busbar line!");
                transaction.RollBack();
            }
        }

        private List<ParameterStructure> GenerateLineParameters()
        {
            List<ParameterStructure> resultList = new List<ParameterStructure>();
            resultList.Add(new ParameterStructure() { Name = "Line Name", StorageType = StorageType.String, Value = "Line " + Busbar_2025.App.count.ToString() });
            resultList.Add(new ParameterStructure() { Name = "LineId", StorageType = StorageType.String, Value = System.Guid.NewGuid().ToString() });
            // The selected amperage is divided by the document's UnitFactor before being stored as
            // a Double.
            resultList.Add(new ParameterStructure() { Name = "EL_NominalCurrent", StorageType = StorageType.Double, Value = ProductFormSelectedValues.ProductAmper / unitType.UnitFactor });
            resultList.Add(new ParameterStructure() { Name = "EL_BarCount", StorageType = StorageType.Integer, Value = ProductFormSelectedValues.ProductConfuguration });
            resultList.Add(new ParameterStructure() { Name = "EL_BusbarMaterial", StorageType = StorageType.Integer, Value = ProductFormSelectedValues.ProductMaterial });
            resultList.Add(new ParameterStructure() { Name = "EL_IPRate", StorageType = StorageType.Integer, Value = ProductFormSelectedValues.ProductDegree });
            resultList.Add(new ParameterStructure() { Name = "EL_NominalCurrentCode", StorageType = StorageType.Integer, Value = ProductFormSelectedValues.ProductBusbarCode });
            Busbar_2025.App.count++;
            return resultList;
        }

        /// <summary>
        /// Sets each listed parameter by name; elements that lack a parameter just skip it. Values
        /// go through ToString and are parsed by StorageType, so an Integer entry must hold text
        /// that int.Parse accepts. Any parse or Set failure is swallowed for that parameter alone,
        /// and the rest are still set.
        /// </summary>
        private void SetGeneralParameters(Document document, Element element, List<ParameterStructure> controlledParameters)
        {
            Parameter parameter = null;
            foreach (var item in controlledParameters)
            {

                parameter = element.LookupParameter(item.Name);
                if (parameter != null)
                {
                    try
                    {
                        if (item.StorageType == StorageType.String)
                            parameter.Set(item.Value.ToString());
                        else if (item.StorageType == StorageType.Integer)
                            parameter.Set(int.Parse(item.Value.ToString()));
                        else if (item.StorageType == StorageType.Double)
                            parameter.Set(double.Parse(item.Value.ToString()));
                    }
                    catch { }
                }
            }
            // One regeneration after all values are set, rather than one per parameter.
            document.Regenerate();
        }

        /// <summary>
        /// Computes the rotation between the current and target bases as target × inverse(current).
        /// It converts that rotation to an axis and angle, rotates the instance about a line
        /// through its own origin, and then moves it so its origin equals originalPosition.
        /// Exceptions are shown in a message box and not rethrown, so the caller's loop continues.
        /// </summary>
        public void RotateInstanceToMatchBasis(FamilyInstance instance, XYZ targetBasisX, XYZ targetBasisY, XYZ targetBasisZ, XYZ originalPosition)
        {
            try
            {
                // Get the current transform of the instance
                Transform currentTransform = instance.GetTransform();

                // Convert the current and target bases to a quaternion
                Quaternion currentQuaternion = Quaternion.FromRotationMatrix(currentTransform.BasisX, currentTransform.BasisY, currentTransform.BasisZ);
                Quaternion targetQuaternion = Quaternion.FromRotationMatrix(targetBasisX, targetBasisY, targetBasisZ);

                // Calculate the rotation quaternion from the current to the target orientation
                Quaternion rotationQuaternion = targetQuaternion * currentQuaternion.Inverse();

                // Convert the rotation quaternion to an axis and angle
                Quaternion.QuaternionToAxisAngle(rotationQuaternion, out XYZ rotationAxis, out double rotationAngle);

                // Check if the rotation axis is valid and not zero length
                if (!rotationAxis.IsZeroLength() && Math.Abs(rotationAngle) > 0.001)
                {
                    // The guard above keeps the axis from having zero length, which a bound line
                    // needs.
                    Line axisLine = Line.CreateBound(currentTransform.Origin, currentTransform.Origin + rotationAxis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, axisLine, rotationAngle);

                    doc.Regenerate(); // Ensure the document is regenerated after the rotation
                }
                else
                {
                    // When no rotation is needed the method returns here, so the move to
                    // originalPosition below is also skipped.
                    return;
                }

                // The origin is read again after regeneration so the correcting move is measured
                // from the rotated state.
                XYZ newWorldCoordinated = instance.GetTransform().Origin;
                XYZ movement = originalPosition - newWorldCoordinated;
                ElementTransformUtils.MoveElement(doc, instance.Id, movement);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// For each element, tests every pair of its connectors against the connectors of every
        /// other element. It keeps the closest pair in which both connectors are still free. At
        /// most one connection is made per outer element, and only if CanConnect agrees.
        /// </summary>
        public void ConnectAllElements(List<Element> elements)
        {
            foreach (var item in elements)
            {
                List<Connector> allConnectors = LineProps.ElementConnectors(item);

                Connector closestConnector = null;
                Connector closestElementConnector = null;
                // Starting at MaxValue lets the first eligible pair win, after which only strictly
                // closer pairs replace it.
                double closestDistance = double.MaxValue;

                foreach (var element in elements)
                {

                    if (element != item)
                    {
                        List<Connector> otherElementConnectors = LineProps.ElementConnectors(element);

                        for (int i = 0; i < allConnectors.Count(); i++)
                        {
                            for (int j = 0; j < otherElementConnectors.Count(); j++)
                            {
                                double distance = LineProps.Distance(allConnectors[i].Origin, otherElementConnectors[j].Origin);
                                // Both ends must be free, so a connector joined in an earlier pass
                                // is never reused.
                                if (distance < closestDistance && !allConnectors[i].IsConnected && !otherElementConnectors[j].IsConnected)
                                {
                                    closestDistance = distance;
                                    closestConnector = allConnectors[i];
                                    closestElementConnector = otherElementConnectors[j];
                                }
                            }
                        }
                    }
                }

                if (closestConnector != null && closestElementConnector != null)
                {
                    if (CanConnect(elements, closestConnector.Owner, closestElementConnector.Owner))
                    {
                        closestConnector.ConnectTo(closestElementConnector);
                    }
                }

                // Regenerating makes IsConnected reflect the new link before the next element
                // searches.
                doc.Regenerate();
            }
        }

        /// <summary>
        /// Returns true as soon as any element other than the two owners has at least one
        /// unconnected connector. Null entries are skipped. With only the two owners in the list,
        /// no candidate exists and the result is false.
        /// </summary>
        public bool CanConnect(List<Element> elements, Element ref1, Element ref2)
        {
            bool result = false;
            for (int i = 0; i < elements.Count(); i++)
            {
                Element element = elements[i];
                if (element != null && element.Id != ref1.Id && element.Id != ref2.Id)
                {
                    List<Connector> elementConnectors = LineProps.ElementConnectors(element);

                    foreach (var connector in elementConnectors)
                    {
                        if (connector.IsConnected == false)
                        {
                            result = true;
                            break;
                        }
                    }

                    if (result)
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true for the first element that fails Helper.ElementControl, belongs to a family
        /// whose name contains "Transition", or has exactly three connectors. It shows one
        /// localized dialog for that case and stops checking. A false result lets conversion
        /// proceed.
        /// </summary>
        private bool GeneralControl(List<ElementId> elementIds)
        {
            bool result = false;
            for (int i = 0; i < elementIds.Count(); i++)
            {
                Element element = doc.GetElement(elementIds[i]);
                if (!Helper.ElementControl(element))
                {
                    result = true;
                    LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Line Has a unknown element so, you cannot Convert Succesfully!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    break;
                }

                if (element is FamilyInstance lineElement)
                {
                    if (lineElement.Symbol.FamilyName.Contains("Transition"))
                    {
                        result = true;
                        LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Line Has a Transition Angle element, you cannot Convert Succesfully!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        break;
                    }
                }

                // Exactly three connectors marks the element as a T module, which this conversion
                // rejects.
                if (LineProps.ElementConnectors(element).Count.Equals(3))
                {
                    result = true;
                    LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Line Has a T Module so, you cannot Convert Succesfully!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    break;
                }

            }

            return result;
        }
    }
}
