/*
 * Applies the selected product settings to a whole connected busbar line inside one transaction.
 * Edit starts from the static Selected element and records every connector pair along the line
 * before disconnecting them. It then writes the product parameters and a fresh line id to each
 * element, snaps width and height to a catalogue entry, restores the recorded links, runs the
 * transition controller again, nudges the line and commits. After the commit, each distinct family
 * instance goes through ParameterController.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using ListViewItem = System.Windows.Forms.ListViewItem;

namespace Busbar_2025.Commands
{
    public class EditMethod
    {
        /// <summary>
        /// UnitFactor turns internal lengths into display values in CheckValues and back in
        /// SetPatemeters.
        /// </summary>
        public EditMethod(Document _doc, UIDocument _uidoc)
        {
            doc = _doc;
            uidoc = _uidoc;
            unitType = new UnitType(doc);
        }

        public void Edit()
        {
            Transaction transaction = null;
            try
            {
                transaction = new Transaction(doc, Language.Query("Edit"));
                transaction.Start();

                // The transition controller runs on Selected before the line is gathered, and
                // Regenerate lets the connection queries below see its changes.
                TransitionAngleController initialTransitionController = new TransitionAngleController(doc, uidoc, Selected, true);
                initialTransitionController.RemoveTransitions();
                doc.Regenerate();

                // Selected must be assigned before Edit runs, and everything connected to it
                // becomes the line being edited.
                var lineElements = LineProps.GetAllConnectedElements(Selected);

                List<ElementConnectorProps> elementConnectorProps = new List<ElementConnectorProps>();

                // One new GUID per Edit call goes to the LineId parameter of every element, tying
                // the line together.
                Line_Id = Guid.NewGuid().ToString();

                foreach (Element element in lineElements)
                {
                    ElementConnectorProps elementConnectorProp = new ElementConnectorProps();
                    elementConnectorProp.CurrentElement = element;
                    var elementConnectors = LineProps.ElementConnectors(element);

                    foreach (var connector in elementConnectors)
                    {
                        ConnectedConnectorProps connectedConnectorProp = new ConnectedConnectorProps();
                        connectedConnectorProp.Connector = connector;
                        connectedConnectorProp.Id = connector.Id;

                        // When the connector has no partner, ConnectedConnector stays null and
                        // ConnectedId stays 0, so the pair is skipped during reconnection.
                        Connector connectedConnector = LineProps.GetConnectedConnector(connector);

                        if (connectedConnector != null)
                        {
                            connectedConnectorProp.ConnectedConnector = connectedConnector;
                            connectedConnectorProp.ConnectedId = connectedConnector.Id;
                        }

                        elementConnectorProp.connectedConnectorProps.Add(connectedConnectorProp);
                        // Disconnection happens before the size parameters are written, and the
                        // recorded pair lets the second loop restore the link.
                        LineProps.DisconnectConnector(connector);
                        doc.Regenerate();
                    }

                    elementConnectorProps.Add(elementConnectorProp);

                    // The ampere value is divided by UnitFactor before writing. Which SetParams
                    // overload runs depends on each value's static type.
                    SetParams(element, ProductFormSelectedValues.ProductAmper / unitType.UnitFactor, "EL_NominalCurrent");
                    SetParams(element, ProductFormSelectedValues.ProductConfuguration, "EL_BarCount");
                    SetParams(element, ProductFormSelectedValues.ProductMaterial, "EL_BusbarMaterial");
                    SetParams(element, ProductFormSelectedValues.ProductDegree, "EL_IPRate");
                    SetParams(element, ProductFormSelectedValues.ProductBusbarCode, "EL_NominalCurrentCode");
                    SetParams(element, ProductFormSelectedValues.LineName, "Line Name");
                    SetParams(element, Line_Id, "LineId");
                    // A dimension error on one element is swallowed so the remaining elements
                    // still get their values. Family instances use D_Width/D_Height, while other
                    // elements use the common width and height parameters.
                    try
                    {
                        if (LineProps.ElementIsFamilyInstance(element))
                        {
                            CheckValues(element, "D_Width", "D_Height");
                        }
                        else
                        {
                            CheckValues(element, CommonParameters.Width, CommonParameters.Height);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                foreach (var elementConnectorProp in elementConnectorProps)
                {
                    foreach (var connectedConnectorProp in elementConnectorProp.connectedConnectorProps)
                    {
                        // A link can be recorded from both of its ends, so IsConnectedTo prevents
                        // joining the same pair twice. A failed reconnection is ignored.
                        if (connectedConnectorProp.Connector != null && connectedConnectorProp.ConnectedConnector != null)
                        {
                            try
                            {
                                if (!connectedConnectorProp.Connector.IsConnectedTo(connectedConnectorProp.ConnectedConnector))
                                {
                                    connectedConnectorProp.Connector.ConnectTo(connectedConnectorProp.ConnectedConnector);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    doc.Regenerate();
                }

                TransitionAngleController finalTransitionController = new TransitionAngleController(doc, uidoc, Selected, true);
                finalTransitionController.RemoveTransitions();
                doc.Regenerate();

                LineProps.MoveForwardAndBack(doc, lineElements);

                doc.Regenerate();
                transaction.Commit();

                // This step runs after Commit, outside the edit transaction, so its failure shows
                // its own dialog and does not undo the edit.
                var items = LineProps.GetUnicInstancesOfLine(Selected);
                try
                {
                    foreach (var item in items)
                    {
                        if (item is FamilyInstance familyInstance)
                        {
                            ParameterController parameterController = new ParameterController(familyInstance, doc);
                            parameterController.ControlParameters();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            catch (Exception ex)
            {
                // RollBack is attempted only while the transaction is still open. An exception
                // after Commit gets here with the edit already saved.
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        /// <summary>
        /// Snaps one dimension to the conductor height, then looks for a catalogue row of the
        /// chosen group whose size text matches, and on a match writes the selected product's
        /// sizes. Nothing happens unless w or h has a displayable value.
        /// </summary>
        private void CheckValues(Element element, string w, string h)
        {
            try
            {
                if (element.GetParameters(w).Any(param => !string.IsNullOrEmpty(param.AsValueString())) || element.GetParameters(h).Any(param => !string.IsNullOrEmpty(param.AsValueString())))
                {
                    // The conductor height is looked up once per EditMethod instance, and after a
                    // non-empty result every later element reuses heightOfRate.
                    if (!heightValueFounded)
                    {
                        heightOfRate = FindHeightByConductor(Buttons.MaingGroupName, Buttons.ProductConductor);
                        if (!string.IsNullOrEmpty(heightOfRate))
                        {
                            heightValueFounded = true;
                        }
                    }

                    // Sizes are converted to display units and rounded to one decimal, halves away
                    // from zero. For example, 54.25 becomes 54.3, so the text built below can be
                    // compared with the catalogue.
                    double width = Math.Round(element.LookupParameter(w).AsDouble() * unitType.UnitFactor, 1, MidpointRounding.AwayFromZero);
                    double height = Math.Round(element.LookupParameter(h).AsDouble() * unitType.UnitFactor, 1, MidpointRounding.AwayFromZero);
                    string widthHeight;
                    string heightWidth;

                    if (heightValueFounded)
                    {
                        var diffValueList = new List<double>();
                        double conductorHeight = Convert.ToDouble(heightOfRate);
                        diffValueList.Add(Math.Abs(width - conductorHeight));
                        diffValueList.Add(Math.Abs(height - conductorHeight));

                        // Whichever dimension is closer to the conductor height is replaced by it,
                        // and on a tie IndexOf picks the first, so width wins. Example: width 120,
                        // height 55.2 and conductor 54 give differences 66 and 1.2, so height
                        // becomes 54.
                        int minValue = diffValueList.IndexOf(diffValueList.Min());

                        var valThatIsClosed = diffValueList[minValue];

                        if (minValue == 0)
                        {
                            width = conductorHeight;
                        }
                        else if (minValue == 1)
                        {
                            height = conductorHeight;
                        }
                    }
                    // Width 120 and height 54 give widthHeight "54-120" and heightWidth "120-54".
                    // A match needs the same text form as the catalogue column.
                    widthHeight = height + "-" + width;
                    heightWidth = width + "-" + height;

                    foreach (var item in ProductStandarts.ProductValues)
                    {
                        var height_ProductValues = item[5];

                        if (heightValueFounded)
                        {
                            // The part after the first dash is replaced by the cached height, so
                            // "120-60" with height 54 becomes "120-54".
                            height_ProductValues = item[5].Split('-').First() + "-" + heightOfRate;
                        }

                        // Only rows of the chosen main group are compared, and the first match
                        // ends the loop. A height-first match writes ProductHeight into the width
                        // parameter and ProductWidth into the height parameter, while a
                        // width-first match writes them straight across.
                        if (Buttons.MaingGroupName == item[1])
                        {
                            if (widthHeight == height_ProductValues)
                            {
                                SetPatemeters(element, ProductFormSelectedValues.ProductHeight, ProductFormSelectedValues.ProductWidth);
                                break;
                            }
                            else if (heightWidth == height_ProductValues)
                            {
                                SetPatemeters(element, ProductFormSelectedValues.ProductWidth, ProductFormSelectedValues.ProductHeight);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please try again"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        /// <summary>
        /// Returns the height text of the first specification matching both group and conductor, or
        /// an empty string when none matches. A code containing no '0' gets one prefixed, so "4"
        /// becomes "04", while "10" is kept as it is.
        /// </summary>
        private string FindHeightByConductor(string productGroupName, string conductorType)
        {
            string height = string.Empty;

            if (!conductorType.Contains("0"))
            {
                conductorType = "0" + conductorType;
            }

            foreach (var heightInfo in Busbar_2025.App.busbarProductsConductorSpesifications)
            {
                if (heightInfo.productGroupName == productGroupName && heightInfo.conductor == conductorType)
                {
                    height = heightInfo.busbarHeight;
                    break;
                }
            }

            return height;
        }

        /// <summary>
        /// Divides by UnitFactor, the inverse of CheckValues. It compares the exact runtime type
        /// name, skips families whose name contains "Transition", and ignores any failure.
        /// </summary>
        private void SetPatemeters(Element item, double width, double height)
        {
            try
            {
                if (item.GetType().Name == "FamilyInstance")
                {
                    if (!((FamilyInstance)item).Symbol.FamilyName.Contains("Transition"))
                    {
                        item.LookupParameter("D_Width").Set(width / unitType.UnitFactor);
                        item.LookupParameter("D_Height").Set(height / unitType.UnitFactor);
                    }
                }
                else
                {
                    item.LookupParameter(CommonParameters.Width).Set(width / unitType.UnitFactor);
                    item.LookupParameter(CommonParameters.Height).Set(height / unitType.UnitFactor);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// GetParameters returns every parameter with that name, so all of them are set, and one
        /// that cannot take the value is skipped silently. The double and string overloads work the
        /// same way.
        /// </summary>
        private void SetParams(Element item, int value, string LookupParameter_name)
        {
            var findedParameter = item.GetParameters(LookupParameter_name);
            foreach (var parameter in findedParameter)
            {
                try
                {
                    parameter.Set(value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void SetParams(Element item, double value, string LookupParameter_name)
        {
            var findedParameter = item.GetParameters(LookupParameter_name);
            foreach (var parameter in findedParameter)
            {
                try
                {
                    parameter.Set(value);
                }
                catch (Exception)
                {
                }
            }
        }

        private void SetParams(Element item, string value, string LookupParameter_name)
        {
            var findedParameter = item.GetParameters(LookupParameter_name);
            foreach (var parameter in findedParameter)
            {
                try
                {
                    parameter.Set(value);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// This field is static and shared by all instances, so callers must set it before Edit.
        /// </summary>
        public static Element Selected;
        Document doc;
        UIDocument uidoc;
        UnitType unitType;

        bool heightValueFounded;
        string heightOfRate;
        private string Line_Id = string.Empty;
    }
}
