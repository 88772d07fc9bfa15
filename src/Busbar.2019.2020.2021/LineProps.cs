using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Color = Autodesk.Revit.DB.Color;
using Element = Autodesk.Revit.DB.Element;
using Material = Autodesk.Revit.DB.Material;
using Parameter = Autodesk.Revit.DB.Parameter;
using Transaction = Autodesk.Revit.DB.Transaction;
using View = Autodesk.Revit.DB.View;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Static helpers for busbar lines: connector walking, view overrides, parameter access and
    /// face-based directions. The static fields below hold form state shared between
    /// GetLineParameters, EditFormValues and callers. Methods that create, move, connect or
    /// override elements change the document and must run inside an open transaction.
    /// </summary>
    public class LineProps
    {
        /// <summary>
        /// Gets the connector that is connected to the given connector.
        /// </summary>
        /// <param name="connector">The connector to search.</param>
        /// <returns>The connected connector, or null if none is found.</returns>
        public static Connector GetConnectedConnector(Connector connector)
        {
            var allConnectors = connector.AllRefs;
            foreach (Connector refConnector in allConnectors)
            {
                // Connectors on the same owner and logical Reference connectors are skipped. The
                // first physical connector on another element wins, and null means nothing is
                // attached.
                if (refConnector.Owner.Id != connector.Owner.Id && refConnector.ConnectorType != ConnectorType.Reference)
                {
                    return refConnector;
                }
            }
            return null;
        }
        /// <summary>
        /// Disconnects the specified connector from any connected connectors.
        /// </summary>
        /// <param name="connector">The connector to disconnect.</param>
        public static void DisconnectConnector(Connector connector)
        {
            if (connector == null) return;

            if (connector.IsConnected)
            {
                foreach (Connector refConnector in connector.AllRefs)
                {
                    if (refConnector.Owner.Id != connector.Owner.Id)
                    {
                        // Only the first connector on another element is detached. Any further
                        // attachments on this connector remain.
                        connector.DisconnectFrom(refConnector);
                        break; // Exit after successful disconnection
                    }
                }
            }
        }
        /// <summary>
        /// Sets the projection line color of the specified element.
        /// </summary>
        /// <param name="doc">The Revit document</param>
        /// <param name="color">The color code as RGB format</param>
        /// <param name="element">Target element</param>
        public static void SetColorToElement(Document doc, Color color, Element element)
        {
            OverrideGraphicSettings settings = new OverrideGraphicSettings();
            settings.SetProjectionLineColor(color);
            // Overrides are applied in the active view only. Other views keep their own graphics.
            settings.SetProjectionLineWeight(6);
            doc.ActiveView.SetElementOverrides(element.Id, settings);
        }
        /// <summary>
        /// Visualizes the coordinates of a connector or an element containing connectors by creating lines in the document.
        /// </summary>
        /// <param name="doc">The document in which to create the lines.</param>
        /// <param name="element">The element containing connectors to visualize.</param>
        /// <returns>A list of created pipe elements.</returns>
        public static List<Pipe> VisualizeConnectorCoordinates(Document doc, Element element)
        {
            List<Pipe> createdPipes = new List<Pipe>();
            ConnectorSet connectors = null;

            if (element is FamilyInstance familyInstance && familyInstance.MEPModel != null)
            {
                // Element is a FamilyInstance with MEP connectors
                connectors = familyInstance.MEPModel.ConnectorManager.Connectors;
            }
            else if (element is MEPCurve mepCurve)
            {
                // Element is an MEPCurve (like Pipe, Duct)
                connectors = mepCurve.ConnectorManager.Connectors;
            }

            // Returns null rather than an empty list when the element has no connectors. That
            // includes a FamilyInstance without an MEPModel and anything that is neither a
            // FamilyInstance nor an MEPCurve.
            if (connectors == null || connectors.IsEmpty) return null;

            // The axis length is in internal units (feet). Each connector gets three pipes from
            // its origin: X red, Y green and Z blue, in that order in the returned list.
            double pipeLength = 1.5;

            foreach (Connector connector in connectors)
            {
                Transform coordinateSystem = connector.CoordinateSystem;
                XYZ origin = coordinateSystem.Origin;
                XYZ connectorOrigin = origin;

                XYZ basisXEndPoint = connectorOrigin + coordinateSystem.BasisX * pipeLength;
                XYZ basisYEndPoint = connectorOrigin + coordinateSystem.BasisY * pipeLength;
                XYZ basisZEndPoint = connectorOrigin + coordinateSystem.BasisZ * pipeLength;

                // BasisX Pipe
                Pipe basisXPipe = CreatePipe(doc, connectorOrigin, basisXEndPoint);
                SetColorToElement(doc, new Color(255, 0, 0), basisXPipe); // Red for BasisX
                createdPipes.Add(basisXPipe);

                // BasisY Pipe
                Pipe basisYPipe = CreatePipe(doc, connectorOrigin, basisYEndPoint);
                SetColorToElement(doc, new Color(0, 255, 0), basisYPipe); // Green for BasisY
                createdPipes.Add(basisYPipe);

                // BasisZ Pipe
                Pipe basisZPipe = CreatePipe(doc, connectorOrigin, basisZEndPoint);
                SetColorToElement(doc, new Color(0, 0, 255), basisZPipe); // Blue for BasisZ
                createdPipes.Add(basisZPipe);
            }

            // A single regenerate runs after all pipes are created and coloured.
            doc.Regenerate();
            return createdPipes;
        }
        public static List<Pipe> VisualizeConnectorCoordinates(Document doc, Connector connector)
        {
            List<Pipe> createdPipes = new List<Pipe>();

            double pipeLength = 1.5;

            Transform coordinateSystem = connector.CoordinateSystem;
            XYZ origin = coordinateSystem.Origin;
            XYZ connectorOrigin = origin;

            XYZ basisXEndPoint = connectorOrigin + coordinateSystem.BasisX * pipeLength;
            XYZ basisYEndPoint = connectorOrigin + coordinateSystem.BasisY * pipeLength;
            XYZ basisZEndPoint = connectorOrigin + coordinateSystem.BasisZ * pipeLength;

            // BasisX Pipe
            Pipe basisXPipe = CreatePipe(doc, connectorOrigin, basisXEndPoint);
            SetColorToElement(doc, new Color(255, 0, 0), basisXPipe); // Red for BasisX
            createdPipes.Add(basisXPipe);

            // BasisY Pipe
            Pipe basisYPipe = CreatePipe(doc, connectorOrigin, basisYEndPoint);
            SetColorToElement(doc, new Color(0, 255, 0), basisYPipe); // Green for BasisY
            createdPipes.Add(basisYPipe);

            // BasisZ Pipe
            Pipe basisZPipe = CreatePipe(doc, connectorOrigin, basisZEndPoint);
            SetColorToElement(doc, new Color(0, 0, 255), basisZPipe); // Blue for BasisZ
            createdPipes.Add(basisZPipe);

            doc.Regenerate();
            return createdPipes;
        }
        /// <summary>
        /// Focus on the family instance and zoom in to it.
        /// </summary>
        /// <param name="uidoc">Target UI document</param>
        /// <param name="familyInstance">Target family instance</param>
        /// <param name="focus_distance">Distance to focus</param>
        public static void FocusOnFamilyInstance(UIDocument uidoc, FamilyInstance familyInstance, double focus_distance)
        {
            try
            {
                // Make the element visible in the current view
                uidoc.ShowElements(familyInstance.Id);

                // Refresh the active view to ensure the element is drawn
                uidoc.RefreshActiveView();

                // Get the active view
                View activeView = uidoc.ActiveView;
                if (activeView != null)
                {
                    // Get the bounding box of the family instance in the active view
                    BoundingBoxXYZ familyBoundingBox = familyInstance.get_BoundingBox(activeView);
                    // The bounding box is null when the element has no extent in this view. The
                    // view then zooms to fit instead.
                    if (familyBoundingBox != null)
                    {
                        // Convert the focus distance to internal units (feet)
                        double focusDistanceInFeet = UnitUtils.ConvertToInternalUnits(focus_distance, DisplayUnitType.DUT_METERS);

                        // Expand the bounding box by the specified focus distance in all directions
                        XYZ expandedMin = familyBoundingBox.Min - new XYZ(focusDistanceInFeet, focusDistanceInFeet, focusDistanceInFeet);
                        XYZ expandedMax = familyBoundingBox.Max + new XYZ(focusDistanceInFeet, focusDistanceInFeet, focusDistanceInFeet);

                        // Get the active UIView
                        UIView uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);

                        // Zoom to the expanded bounding box
                        if (uiView != null)
                        {
                            uiView.ZoomAndCenterRectangle(expandedMin, expandedMax);
                        }
                    }
                    else
                    {
                        // If no bounding box is found, zoom to fit all elements in the active view
                        UIView uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        if (uiView != null)
                        {
                            uiView.ZoomToFit();
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Logs the ID numbers of connectors associated with the given element.
        /// </summary>
        /// <param name="doc">The document containing the element.</param>
        /// <param name="element">The element whose connectors' ID numbers are to be logged.</param>
        public static void LogOfConnectorIdNumbers(Document doc, Element element)
        {
            List<Connector> connectors = ElementConnectors(element);

            foreach (Connector connector in connectors)
            {
                // Create a pipe starting at the point (0, 0, 0) and ending at the connector's origin
                Pipe pipe = LineProps.CreatePipe(doc, new XYZ(), connector.Origin);

                // Regenerate the document to ensure the element is added to the document's element list
                doc.Regenerate();

                // Show the Id of the connector
                System.Windows.MessageBox.Show(connector.Id.ToString());

                doc.Delete(pipe.Id);
            }
        }
        /// <summary>
        /// Safely sets a parameter value for an instance.
        /// </summary>
        /// <param name="element">The element with the parameter</param>
        /// <param name="parameterName">The name of the parameter</param>
        /// <param name="value">The value to set for the parameter, cast to the appropriate type</param>
        public static void SetParameterValue(Element element, string parameterName, object value)
        {
            // Find the parameter by name for the instance
            Parameter param = element.LookupParameter(parameterName);

            // A missing parameter, a null value or a read-only parameter makes this a silent
            // no-op.
            if (param != null && value != null && !param.IsReadOnly)
            {
                switch (param.StorageType)
                {
                    case StorageType.Double:
                        if (value is double)
                        {
                            param.Set((double)value);
                        }
                        else if (double.TryParse(value.ToString(), out double doubleResult))
                        {
                            param.Set(doubleResult);
                        }
                        break;

                    case StorageType.Integer:
                        if (value is int)
                        {
                            param.Set((int)value);
                        }
                        else if (int.TryParse(value.ToString(), out int intResult))
                        {
                            param.Set(intResult);
                        }
                        break;

                    case StorageType.String:
                        param.Set(value.ToString());
                        break;

                    case StorageType.ElementId:
                        if (value is ElementId)
                        {
                            param.Set((ElementId)value);
                        }
                        else if (int.TryParse(value.ToString(), out int elementIdResult))
                        {
                            param.Set(new ElementId(elementIdResult));
                        }
                        break;
                    default:
                        // Only a parameter with StorageType.None reaches this, and it throws even
                        // though the other cases fail silently.
                        throw new InvalidOperationException("Unsupported parameter storage type.");
                }
            }
        }
        /// <summary>
        /// Sets or resets the color of an element in the current view of the document.
        /// </summary>
        /// <param name="doc">The document containing the element.</param>
        /// <param name="element">The element whose color is to be set or reset.</param>
        /// <param name="color">The color to apply to the element if not resetting to default.</param>
        /// <param name="setdefault">If true, resets the element's color to default; otherwise, applies the specified color.</param>
        public static void SetElementColor(Document doc, Element element, Color color, bool setdefault)
        {
            // Create OverrideGraphicSettings object
            OverrideGraphicSettings ogs = new OverrideGraphicSettings();

            // An empty OverrideGraphicSettings clears every override on the element in this view,
            // not just the line colour.
            if (setdefault)
            {
                // Reset to default if set_default is true
                doc.ActiveView.SetElementOverrides(element.Id, ogs);
            }
            else
            {
                // Set the projection line color
                ogs.SetProjectionLineColor(color);

                // Apply the override settings to the element in the current view
                doc.ActiveView.SetElementOverrides(element.Id, ogs);
            }
        }
        /// <summary>
        /// Gets the color of the projection line for the specified element in the current view.
        /// </summary>
        /// <param name="doc">The document containing the element.</param>
        /// <param name="element">The element whose color is to be retrieved.</param>
        /// <returns>The color of the element.</returns>
        public static Color GetElementColor(Document doc, Element element)
        {
            try
            {
                // Get the override settings for the element in the current view
                OverrideGraphicSettings ogs = doc.ActiveView.GetElementOverrides(element.Id);

                // Retrieve the projection line color
                Color currentColor = ogs.ProjectionLineColor;

                return currentColor;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Adds an element into the list and returns the list.
        /// </summary>
        /// <typeparam name="T">The type of the elements in the list.</typeparam>
        /// <param name="elementList">The original list.</param>
        /// <param name="newElement">The new element to add to the list.</param>
        /// <returns>The list with the element added.</returns>
        public static List<T> AddElementToList<T>(List<T> elementList, T newElement)
        {
            // Check if the new element is null and return the original list if it is
            if (newElement == null)
            {
                // The same list instance is always returned, changed in place. A null element is
                // ignored.
                return elementList;
            }

            // Add the new element to the list
            elementList.Add(newElement);

            // Return the original list
            return elementList;
        }
        /// <summary>
        /// Round int value
        /// </summary>
        /// <param name="pay">Int value 1</param>
        /// <param name="payda">Int value 2</param>
        /// <returns>Roundable int value</returns>
        public static int CustomRound(int pay, int payda)
        {
            try
            {
                double number = (double)pay / (double)payda;

                // Exact quotients skip the floating-point path. Other quotients use Math.Round,
                // which rounds halves to even: 7/2 = 3.5 gives 4, while 5/2 = 2.5 gives 2, and
                // -5/2 gives -2. A zero divisor makes the % throw DivideByZeroException, which
                // shows a dialog and returns 0.
                if (pay % payda == 0)
                {
                    return pay / payda;
                }
                else
                {
                    return (int)Math.Round(number);
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            return 0;
        }
        /// <summary>
        /// Retrieves the value of a specified parameter from a document element.
        /// </summary>
        /// <typeparam name="T">The type of the parameter value to retrieve.</typeparam>
        /// <param name="doc">The document containing the element.</param>
        /// <param name="element">The document element from which to retrieve the parameter value.</param>
        /// <param name="parametername">The name of the parameter to retrieve.</param>
        /// <returns>The value of the specified parameter, cast to the specified type. If the parameter is not found or cannot be cast, the default value for the type is returned.</returns>
        public static T GetParmeterValue<T>(Document doc, Element element, string parametername)
        {
            try
            {
                // Get all parameters of the specified name
                IList<Parameter> parameters = element.GetParameters(parametername);

                foreach (var param in parameters)
                {
                    // Check if the parameter exists and is of the specified type
                    if (param != null)
                    {
                        if (typeof(T) == typeof(double) && param.StorageType == StorageType.Double)
                        {
                            return (T)(object)param.AsDouble();
                        }
                        else if (typeof(T) == typeof(string) && param.StorageType == StorageType.String)
                        {
                            return (T)(object)param.AsString();
                        }
                        else if (typeof(T) == typeof(int) && param.StorageType == StorageType.Integer)
                        {
                            return (T)(object)param.AsInteger();
                        }
                    }
                }

                // Return the default value if the parameter is not found or cannot be cast
                return default(T);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                return default(T);

            }
        }
        /// <summary>
        /// Edit form parameters for the document element.
        /// </summary>
        /// <param name="doc">The document containing the element.</param>
        /// <param name="element">Target element</param>
        /// <returns>Parameter list</returns>
        public static List<string> GetLineParameters(Document doc, Element element)
        {
            // General Values
            GeneralValues();

            // Clear fron the before
            Clear();

            // Starting this Transaction throws if the caller already has a transaction open on
            // doc.
            Transaction trans = new Transaction(doc);
            trans.Start("Check Parameters");

            // Calculating straight points of the line
            LineProps.Straight = string.Empty;

            List<ElementId> connected_elements = GetAllConnectedElements(element, true);

            foreach (ElementId id in connected_elements)
            {
                Element connected_element = doc.GetElement(id);

                // Get Parameter Values
                GetParameterValues(connected_element);

                // Layers
                string strline = connected_element.LookupParameter("Straight").AsInteger().ToString();
                if (!strline.Equals("1")) LineProps.Straight = strline;
            }

            // When every element reports 1, or none changed the value, the line is marked "1".
            if (LineProps.Straight.Equals("")) LineProps.Straight = "1";

            // Forms                
            AddValues_Edit_Parameters();

            trans.Commit();

            // Get back the forms
            return EditFormParameters;
        }
        /// <summary>
        /// Shows a task dialog with the given icon, title, instruction and footer.
        /// </summary>
        /// <param name="taskDialogIcon">Icon of the dialog</param>
        /// <param name="title">Title of the dialog</param>
        /// <param name="maininstraction">Main instruction text</param>
        /// <param name="footertext">Footer text</param>
        public static void TaskDialog(TaskDialogIcon taskDialogIcon, string title, string maininstraction, string footertext)
        {
            Autodesk.Revit.UI.TaskDialog dialog = new Autodesk.Revit.UI.TaskDialog("TaskDialog");
            // The fixed Id is shared by every dialog this method shows.
            dialog.Id = "id";
            dialog.MainIcon = taskDialogIcon;
            dialog.Title = title;
            dialog.MainInstruction = maininstraction;
            dialog.FooterText = footertext;
            dialog.Show();
        }
        /// <summary>
        /// Checks whether the product group of the element, or of its connected line, is the main product group.
        /// </summary>
        /// <param name="doc">The document containing the element.</param>
        /// <param name="element">Target element</param>
        /// <returns>True if the product group matches, otherwise false.</returns>
        public static bool MainProductMatch(Document doc, Element element)
        {
            string productGroup = string.Empty;

            // The name check matches only exactly FamilyInstance, not derived types. Such an
            // element uses its own G_ProductGroup. Any other element takes the value from the
            // first FamilyInstance on its line that has a non-empty one.
            if (element.GetType().Name.Equals("FamilyInstance"))
            {
                try
                {
                    foreach (Parameter par in element.GetParameters("G_ProductGroup"))
                    {
                        try
                        {
                            // AsString can return null for an unset value. That throws here and is
                            // skipped, so only non-empty values count.
                            if (par.AsString().Length > 0)
                            {
                                productGroup = par.AsString();
                                break;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                List<ElementId> connected_elements = GetAllConnectedElements(element, true);

                foreach (ElementId id in connected_elements)
                {
                    Element connected_element = doc.GetElement(id);

                    if (connected_element.GetType().Name.Equals("FamilyInstance"))
                    {
                        bool isfound = false;
                        try
                        {
                            foreach (Parameter par in connected_element.GetParameters("G_ProductGroup"))
                            {
                                try
                                {
                                    if (par.AsString().Length > 0)
                                    {
                                        productGroup = par.AsString();
                                        isfound = true;
                                        break;
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // The search stops at the first FamilyInstance that supplies a group, in
                        // traversal order.
                        if (isfound) break;
                    }
                }
            }

            if (ProductStandarts.Main_Group.Equals(productGroup))
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Clears the cache for old values.
        /// </summary>
        private static void Clear()
        {
            // Clear the cache
            LineId = string.Empty;
            Line_Name = string.Empty;
            EL_NominalCurrent = string.Empty;
            EL_NominalCurrentCode = string.Empty;
            EL_BusbarMaterial = 0;
            EL_IPRate = 0;
            EL_BarCount = 0;
            CheckParCount = 0;
            EditFormParameters.Clear();
            Split_First_Element = null;
        }
        /// <summary>
        /// Calculating materials and ampere values.
        /// </summary>
        private static void GeneralValues()
        {
            // Calculating ampere values
            if (amperes.Count().Equals(0))
                for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
                {
                    // Column 3 of each product row goes to amperes and column 4 to ampere_codes.
                    // The two lists stay index-aligned only when every row has at least five
                    // entries.
                    for (int j = 0; j < ProductStandarts.ProductValues[i].Count(); j++)
                    {
                        if (j.Equals(3)) amperes.Add(ProductStandarts.ProductValues[i][j]);
                        if (j.Equals(4)) ampere_codes.Add(ProductStandarts.ProductValues[i][j]);
                    }
                }
        }
        /// <summary>
        /// Get parameter values from cable.
        /// </summary>
        /// <param name="element"></param>
        private static void GetParameterValues(Element element)
        {
            double unt = 9.84251968503937;

            // Seven fields are tracked. Once all of them hold a value, later elements on the line
            // are not read, so the first element providing each field wins.
            if (CheckParCount == 7) return;
            try
            {
                if (string.IsNullOrEmpty(LineId))
                {
                    LineId = LineProps.GetParmeterValue<string>(App.doc, element, "LineId");
                    if (!string.IsNullOrEmpty(LineId)) CheckParCount++;
                }

                if (string.IsNullOrEmpty(Line_Name))
                {
                    Line_Name = LineProps.GetParmeterValue<string>(App.doc, element, "Line Name");
                    if (!string.IsNullOrEmpty(Line_Name)) CheckParCount++;
                }

                if (string.IsNullOrEmpty(EL_NominalCurrent))
                {
                    // The stored value is multiplied by 3000 and divided by unt, a net factor of
                    // about 304.8. For example, a stored 2.0 becomes "609.6". A result of exactly
                    // 0 is treated as not found, so the field stays empty and another connected
                    // element may fill it.
                    double value = LineProps.GetParmeterValue<double>(App.doc, element, "EL_NominalCurrent") * 3000 / unt;
                    EL_NominalCurrent = value != 0 ? value.ToString() : string.Empty;
                    if (!string.IsNullOrEmpty(EL_NominalCurrent)) CheckParCount++;
                }

                if (string.IsNullOrEmpty(EL_NominalCurrentCode))
                {
                    int currentCode = LineProps.GetParmeterValue<int>(App.doc, element, "EL_NominalCurrentCode");
                    EL_NominalCurrentCode = currentCode != 0 ? currentCode.ToString() : string.Empty;
                    if (!string.IsNullOrEmpty(EL_NominalCurrentCode)) CheckParCount++;
                }

                // Zero counts as missing for the numeric fields. An element whose EL_IPRate,
                // EL_BusbarMaterial or EL_BarCount is genuinely 0 can never satisfy them.
                if (EL_IPRate == 0)
                {
                    EL_IPRate = LineProps.GetParmeterValue<int>(App.doc, element, "EL_IPRate");
                    if (EL_IPRate != 0) CheckParCount++;
                }

                if (EL_BusbarMaterial == 0)
                {
                    EL_BusbarMaterial = LineProps.GetParmeterValue<int>(App.doc, element, "EL_BusbarMaterial");
                    if (EL_BusbarMaterial != 0) CheckParCount++;
                }

                if (EL_BarCount == 0)
                {
                    EL_BarCount = LineProps.GetParmeterValue<double>(App.doc, element, "EL_BarCount");
                    if (EL_BarCount != 0) CheckParCount++;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Edit form parameters for the document element.
        /// </summary>
        /// <param name="element">Target element</param>
        /// <returns>Parameter list</returns>
        public static List<string> EditFormValues(Element element)
        {
            // Clear from the before
            Clear();

            double unt = 9.84251968503937;

            // To take a form in the any selected family instance
            if (!CheckParCount.Equals(7))
            {
                // LineId
                try
                {
                    if (LineId.ToString().Length.Equals(0))
                    {
                        foreach (Parameter par in element.GetParameters("LineId"))
                        {
                            if (par.AsString().Length > 0)
                            {
                                LineId = par.AsString();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }

                // Line Name
                try
                {
                    if (Line_Name.ToString().Length.Equals(0))
                    {
                        foreach (Parameter par in element.GetParameters("Line Name"))
                        {
                            if (par.AsString().Length > 0)
                            {
                                Line_Name = par.AsString();
                                CheckParCount++;
                                break;
                            }

                            // The neighbour search runs only while the element has a "Line Name"
                            // parameter whose value is empty. An element with no such parameter
                            // never looks at its connected elements.
                            List<Element> connectedElements = LineProps.ConnectedElements(element);

                            foreach (Element connectedElement in connectedElements)
                            {
                                bool islevel = false;
                                foreach (Parameter par2 in connectedElement.GetParameters("Line Name"))
                                {
                                    if (par2.AsString().Length > 0)
                                    {
                                        Line_Name = par2.AsString();
                                        CheckParCount++;
                                        islevel = true;
                                        break;
                                    }
                                }
                                if (islevel) break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }

                // Nominal Current
                try
                {
                    if (EL_NominalCurrent.Length.Equals(0))
                    {
                        foreach (Parameter par in element.GetParameters("EL_NominalCurrent"))
                        {
                            if (par.AsDouble().ToString().Length > 0)
                            {
                                EL_NominalCurrent = (par.AsDouble() * 3000 / unt).ToString();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }

                // Nominal Current Code
                try
                {
                    if (EL_NominalCurrentCode.Length.Equals(0))
                    {
                        foreach (Parameter par in element.GetParameters("EL_NominalCurrentCode"))
                        {
                            if (par.AsInteger().ToString().Length > 0)
                            {
                                EL_NominalCurrentCode = par.AsInteger().ToString();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }

                // IP Rate
                try
                {
                    if (EL_IPRate.Equals(0))
                    {
                        foreach (Parameter par in element.GetParameters("EL_IPRate"))
                        {
                            if (par.AsInteger() > 0)
                            {
                                EL_IPRate = element.LookupParameter("EL_IPRate").AsInteger();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }

                // Material
                try
                {
                    if (EL_BusbarMaterial.Equals(0))
                    {
                        foreach (Parameter par in element.GetParameters("EL_BusbarMaterial"))
                        {
                            if (par.AsInteger() > 0)
                            {
                                EL_BusbarMaterial = par.AsInteger();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }

                // Bar Count
                try
                {
                    if (EL_BarCount.Equals(0))
                    {
                        foreach (Parameter par in element.GetParameters("EL_BarCount"))
                        {
                            if (par.AsDouble() > 0)
                            {
                                EL_BarCount = par.AsDouble();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            if (Line_Name.Length.Equals(0))
            {
                Line_Name = "Line " + App.count;
            }

            // First Set
            AddValues_Edit_Parameters();

            // Get back the forms
            return EditFormParameters;
        }
        /// <summary>
        /// Creates a new pipe. A pipe is a line that has a length and material.
        /// </summary>
        /// <param name="doc">
        /// Document in which to create the pipe
        /// </param>
        /// <returns>The new pipe.</returns>
        public static Pipe CreatePipe(Document doc, XYZ start, XYZ end)
        {
            //Get the necessary information to create a line
            MEPSystemType systemType = new FilteredElementCollector(doc).OfClass(typeof(MEPSystemType))
                .Cast<MEPSystemType>().FirstOrDefault(sysType => sysType.SystemClassification == MEPSystemClassification.SupplyHydronic);

            Autodesk.Revit.DB.Plumbing.PipeType pipeType = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.Plumbing.PipeType))
                .Cast<Autodesk.Revit.DB.Plumbing.PipeType>().FirstOrDefault();

            Level pipeLevel = new FilteredElementCollector(doc).OfClass(typeof(Level))
                .Cast<Level>().FirstOrDefault();

            //Create the line
            Pipe line = Pipe.Create(doc, systemType.Id, pipeType.Id, pipeLevel.Id, start, end);

            // Change Dimension
            try
            {
                // The text "3 mm" is applied only where a "Dimension" parameter accepts a string.
                // A missing or differently typed parameter is ignored.
                Parameter param = line.LookupParameter("Dimension");
                param.Set("3 mm");
            }
            catch (Exception)
            {

            }
            return line;
        }
        /// <summary>
        /// Create FlexDuct with color red
        /// </summary>
        /// <param name="doc">Target document</param>
        /// <param name="startPoint">Start point</param>
        /// <param name="endPoint">End point</param>
        /// <param name="width">Width paramter value</param>
        /// <param name="height">Height paramter value</param>
        /// <returns>FlexDuct</returns>
        public static FlexDuct CreateFlexPipe(Document doc, XYZ startPoint, XYZ endPoint, double width, double height)
        {
            // Retrieve a FlexDuctType
            FlexDuctType flexDuctType = new FilteredElementCollector(doc)
                .OfClass(typeof(FlexDuctType)).Cast<FlexDuctType>().FirstOrDefault();

            // Retrieve an appropriate MEPSystemType
            MEPSystemType ductSystemType = new FilteredElementCollector(doc)
                .OfClass(typeof(MEPSystemType)).Cast<MEPSystemType>()
                .FirstOrDefault(sysType => sysType.SystemClassification == MEPSystemClassification.SupplyAir);

            Level ductLevel = new FilteredElementCollector(doc)
               .OfClass(typeof(Level))
               .Cast<Level>()
               .FirstOrDefault();

            // Points for the FlexDuct
            IList<XYZ> pnts = new List<XYZ>
            {
                startPoint,
                endPoint
            };

            // Create the FlexDuct
            FlexDuct flexDuct = null;
            flexDuct = FlexDuct.Create(doc, ductSystemType.Id, flexDuctType.Id, ductLevel.Id, pnts);

            if (flexDuct != null)
            {
                try
                {
                    var overrideSettings = new OverrideGraphicSettings();
                    overrideSettings.SetProjectionLineColor(new Color(255, 0, 0));
                    doc.ActiveView.SetElementOverrides(flexDuct.Id, overrideSettings);
                }
                catch (Exception ex)
                {
                    // A failed colour override is only reported. Creation continues.
                    MessageBox.Show(ex.ToString());
                }

                try
                {
                    // Set the width parameter
                    Parameter widthParam = flexDuct.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
                    if (widthParam != null && !widthParam.IsReadOnly)
                    {
                        widthParam.Set(width);
                    }

                    // Set the height parameter
                    Parameter heightParam = flexDuct.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);
                    if (heightParam != null && !heightParam.IsReadOnly)
                    {
                        heightParam.Set(height);
                    }

                    // Create or retrieve a material with a red color
                    Material redMaterial = GetOrCreateRedMaterial(doc);

                    // Assign the material to the flexDuct
                    if (redMaterial != null)
                    {
                        Parameter ductMaterialParam = flexDuct.get_Parameter(BuiltInParameter.FABRICATION_PART_MATERIAL_SHORT_CODE);
                        if (ductMaterialParam != null && !ductMaterialParam.IsReadOnly)
                        {
                            ductMaterialParam.Set(redMaterial.Id);
                        }
                    }

                    // Regenerate the document to apply changes
                    doc.Regenerate();

                    return flexDuct;
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }
        /// <summary>
        /// Gets or creates a material named "Red Material" with red color.
        /// </summary>
        /// <param name="doc">Target document</param>
        /// <returns></returns>
        private static Material GetOrCreateRedMaterial(Document doc)
        {
            // Try to find an existing "Red Material"
            Material redMaterial = new FilteredElementCollector(doc)
                .OfClass(typeof(Material))
                .Cast<Material>()
                .FirstOrDefault(m => m.Name == "Red Material");

            // An existing material with this exact name is reused with whatever colour it already
            // has. Creating one changes the document and needs an open transaction.
            if (redMaterial == null)
            {
                // Create a new material named "Red Material" and set its color to red
                ElementId materialId = null;
                materialId = Material.Create(doc, "Red Material");

                redMaterial = doc.GetElement(materialId) as Material;

                redMaterial.Color = new Color(255, 0, 0); // Red color (RGB: 255, 0, 0)
            }

            return redMaterial;
        }
        /// <summary>
        /// Moves the elements a small step forward and back again.
        /// </summary>
        /// <param name="doc">The document that holds the elements to be moved.</param>
        /// <param name="elements">The list of elements to move.</param>
        public static void MoveForwardAndBack(Document doc, List<Element> elements)
        {
            if (elements == null || !elements.Any()) return;

            try
            {
                // Get the move direction by taking the first two points of the any element
                XYZ moveDirection = LineProps.MoveDirection(elements.First());

                // Get the element IDs
                ElementId[] ids = elements.Select(e => e.Id).ToArray();

                XYZ directionVector;

                // Check if it's only move to X
                if (Math.Round(moveDirection.X, 2) > 0 && Math.Round(moveDirection.Y, 2) == 0)
                {
                    directionVector = new XYZ(0.1, 0, 0);
                }
                else if (Math.Round(moveDirection.X, 2) > 0 && Math.Round(moveDirection.Y, 2) > 0)
                {
                    directionVector = new XYZ(0, 0.1, 0);
                }
                else
                {
                    directionVector = new XYZ(0, 0, 0.1);
                }

                // Move the elements forward and back
                ElementTransformUtils.MoveElements(doc, ids, directionVector);
                ElementTransformUtils.MoveElements(doc, ids, directionVector.Negate());
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Moves the element a small step forward and back again.
        /// </summary>
        /// <param name="doc">The document that holds the element to be moved.</param>
        /// <param name="first">The element to move.</param>
        public static void MoveForwardAndBack(Document doc, Element first)
        {
            try
            {
                // Get the move direction by taking the first two points of the any element
                XYZ moveDirection = LineProps.MoveDirection(first);

                // This uses the same direction rule as the list overload: X only moves along X, X
                // and Y positive moves along Y, and everything else moves along Z. Each move is
                // 0.1 internal units.
                if (Math.Round(moveDirection.X, 2) > 0 && Math.Round(moveDirection.Y, 2).Equals(0))
                {
                    ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0.1, 0, 0));
                    ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(-0.1, 0, 0));
                }
                else if (Math.Round(moveDirection.X, 2) > 0 && Math.Round(moveDirection.Y, 2) > 0)
                {
                    ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0, 0.1, 0));
                    ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0, -0.1, 0));
                }
                else
                {
                    ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0, 0, 0.1));
                    ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0, 0, -0.1));
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Gets the direction in which to move the element by comparing the first and last points of the connectors.
        /// </summary>
        /// <param name="element">The element whose connectors are being analyzed.</param>
        /// <returns>The direction vector from the first connector to the last.</returns>
        public static XYZ MoveDirection(Element element)
        {
            ConnectorSet connectors = Helper.GetConnectors(element);
            List<Connector> connectorList = new List<Connector>();

            foreach (Connector connector in connectors)
            {
                connectorList.Add(connector);
            }

            // Return the direction vector between the first and last connectors
            return Line.CreateBound(connectorList.First().Origin, connectorList.Last().Origin).Direction;
        }
        /// <summary>
        /// Gets the points of connectors within the given element.
        /// </summary>
        /// <param name="element">The element whose connectors' points are to be retrieved.</param>
        /// <returns>A list of XYZ points representing the locations of the element's connectors.</returns>
        public static List<XYZ> ElementConnectorPoints(Element element)
        {
            List<XYZ> points = new List<XYZ>();

            ConnectorSet connectors = Helper.GetConnectors(element);
            foreach (Connector connector in connectors)
            {
                points.Add(connector.Origin);
            }

            return points;
        }
        /// <summary>
        /// Gets connectors within the given element.
        /// </summary>
        /// <param name="element">The element whose connectors are to be retrieved.</param>
        /// <returns>A list of Connectors of the element's connectors.</returns>
        public static List<Connector> ElementConnectors(Element element)
        {
            List<Connector> connectors = new List<Connector>();
            try
            {
                ConnectorSet elementconnectors = Helper.GetConnectors(element);
                foreach (Connector connector in elementconnectors)
                {
                    connectors.Add(connector);
                }
                // Any failure returns the connectors collected so far, so the result is never null
                // but may be partial.
                return connectors;
            }
            catch (Exception)
            {
                return connectors;
            }
        }
        /// <summary>
        /// Gets the not connected connectors within the given element.
        /// </summary>
        /// <param name="element">The element whose connectors are to be retrieved.</param>
        /// <returns>A list of the element's not connected connectors.</returns>
        public static List<Connector> ElementsEmptyConnectors(Element element)
        {
            List<Connector> connectors = new List<Connector>();
            try
            {
                ConnectorSet elementconnectors = Helper.GetConnectors(element);
                foreach (Connector connector in elementconnectors)
                {
                    // Only connectors that are not connected are returned. The list is never null.
                    if (connector.IsConnected.Equals(false))
                    {
                        connectors.Add(connector);
                    }
                }
                return connectors;
            }
            catch (Exception)
            {
                return connectors;
            }
        }
        /// <summary>
        /// Retrieves the elements directly connected to a given element.
        /// </summary>
        /// <param name="element">The starting element.</param>
        /// <returns>A list of connected elements.</returns>
        public static List<Element> ConnectedElements(Element element)
        {
            List<Element> connectedElements = new List<Element>();
            ConnectorSet connectors = Helper.GetConnectors(element);

            foreach (Connector connector in connectors)
            {
                if (connector.IsConnected)
                {
                    // An owner is added once per connecting reference and is not de-duplicated. An
                    // element joined through two connectors appears twice.
                    var refs = connector.AllRefs;
                    ConnectorSetIterator csi = refs.ForwardIterator();
                    while (csi.MoveNext())
                    {
                        Connector refConnector = csi.Current as Connector;
                        if (element.Id != refConnector.Owner.Id)
                        {
                            connectedElements.Add(refConnector.Owner);
                        }
                    }
                }
            }

            return connectedElements;
        }
        /// <summary>
        /// Retrieves all IDs of elements that are connected to a given element.
        /// </summary>
        /// <param name="lineElement">The starting element.</param>
        /// <param name="returnWithLineId">Returns with line id</param>
        /// <returns>A list of ElementIds of the connected elements.</returns>
        public static List<ElementId> GetAllConnectedElements(Element lineElement, bool returnWithLineId)
        {
            var result = new List<ElementId>();
            var visited = new HashSet<ElementId>();

            // A null start shows a dialog and returns an empty list, never null.
            if (lineElement == null)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Element is null!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            else
            {
                TraverseConnectedElements(lineElement, result, visited);
            }

            return result;
        }
        /// <summary>
        /// Retrieves all elements that are connected to a given element.
        /// </summary>
        /// <param name="lineElement">The starting element.</param>
        /// <returns>A list of connected elements.</returns>
        public static List<Element> GetAllConnectedElements(Element lineElement)
        {
            var result = new List<Element>();
            var visited = new HashSet<ElementId>();

            if (lineElement == null)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Element is null!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            else
            {
                TraverseConnectedElements(lineElement, result, visited);
            }

            return result;
        }
        /// <summary>
        /// Gets first element of all connected elements.
        /// </summary>
        /// <param name="lineElements"></param>
        /// <returns></returns>
        public static Element GetFirstElementOfConnectedElements(List<Element> lineElements)
        {
            // Returns the first element in list order that has at least one unconnected connector,
            // which is an open end of the line. Returns null when the list is empty or every
            // connector is connected, as in a closed loop.
            foreach (Element element in lineElements)
            {
                List<Connector> elementConnectors = LineProps.ElementConnectors(element);

                if (elementConnectors != null)
                {
                    foreach (Connector element2 in elementConnectors)
                    {
                        if (!element2.IsConnected)
                        {
                            return element;
                        }
                    }
                }
            }
            return null;
        }
        public static List<Element> GetUnicInstancesOfLine(Element element)
        {
            // Takes all connected elements of the given element
            List<Element> elements = LineProps.GetAllConnectedElements(element);

            // Gets every one element whose family type are unique
            List<Element> uniqueElements =
                elements.OfType<FamilyInstance>()
                        .GroupBy(f => f.Symbol.FamilyName)
                        .Select(g => g.First())
                        .Cast<Element>()
                        .ToList();

            return uniqueElements;
        }
        /// <summary>
        /// Retrieves the category of the specified element.
        /// </summary>
        /// <param name="element">The element whose category is being retrieved.</param>
        /// <returns>The category of the element, or null if the element or category is not found.</returns>
        public static Category GetElementCategory(Element element)
        {
            // A null element gives null without showing a dialog. Errors while reading the
            // category do show one.
            if (element == null) return null;

            try
            {
                // Get the category of the element
                return element.Category;
            }
            catch (Exception ex)
            {
                // Show an error message if something goes wrong
                Autodesk.Revit.UI.TaskDialog.Show("Error", "There is a problem while getting category: " + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Retrieves the Ids of elements directly connected to a given element.
        /// </summary>
        /// <param name="element">The starting element.</param>
        /// <returns>A list of ElementIds of the connected elements.</returns>
        public static List<ElementId> ConnectedElementIds(Element element)
        {
            List<ElementId> connectedElementsIds = new List<ElementId>();

            ConnectorSet connectors = Helper.GetConnectors(element);

            foreach (Connector connector in connectors)
            {
                if (connector.IsConnected)
                {
                    // Ids are added once per connecting reference, so the same id can appear more
                    // than once.
                    var refs = connector.AllRefs;
                    ConnectorSetIterator csi = refs.ForwardIterator();
                    while (csi.MoveNext())
                    {
                        Connector refConnector = csi.Current as Connector;
                        if (element.Id != refConnector.Owner.Id)
                        {
                            connectedElementsIds.Add(refConnector.Owner.Id);
                        }
                    }
                }
            }

            return connectedElementsIds;
        }
        /// <summary>
        /// Calculates the neutral direction of a given element by analyzing its faces and selecting the 
        /// one that has a specific face area. The method iterates through the geometry of the element, 
        /// including all of its instances, and finds planar faces with areas matching a predefined value. 
        /// The normal vector of the matching face is then returned.
        /// </summary>
        /// <param name="element">The element (Revit Document Element) for which the neutral direction is to be determined.</param>
        /// <returns>
        /// An XYZ object representing the normalized face normal vector of the face that matches the specified area. 
        /// If no matching face is found, returns a zero vector (0, 0, 0).
        /// </returns>
        public static XYZ NoutralDirection(Element element)
        {
            XYZ direction = new XYZ(0, 0, 0);

            Options options = new Options();
            GeometryElement geoElem = element.get_Geometry(options);

            foreach (GeometryObject geoObj in geoElem)
            {
                GeometryInstance geoInst = geoObj as GeometryInstance;
                IEnumerable<GeometryObject> instGeoElem = geoInst != null ? geoInst.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { geoObj };
                foreach (GeometryObject instGeoObj in instGeoElem)
                {
                    if (instGeoObj is Solid)
                    {
                        Solid instConnSol = (Solid)instGeoObj;
                        foreach (Face face in instConnSol.Faces)
                        {
                            BoundingBoxUV bbox = face.GetBoundingBox();
                            UV uvPoint = (bbox.Max + bbox.Min) / 2;
                            XYZ normal = face.ComputeNormal(uvPoint).Normalize();

                            // A face counts only when its area, rounded to 12 decimals, equals one
                            // of the two reference areas exactly. Any change to the family
                            // geometry that alters these areas, even far below display precision,
                            // means no face is found and the zero vector is returned.
                            if (Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaNeutral, 12)) ||
                                Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaNeutralBlend, 12)))
                            {
                                PlanarFace pface = face as PlanarFace;

                                // The break leaves only the face loop. Later solids and instances
                                // are still scanned, so the last solid with a match sets the
                                // result. The cast assumes the matching face is planar; a
                                // non-planar face with the same area would make pface null here.
                                direction = pface.FaceNormal; break;
                            }
                        }
                    }
                }
            }

            return direction;
        }
        /// <summary>
        /// Calculates the neutral directions of a given element by analyzing its faces and selecting the 
        /// ones that have a specific face area. The method iterates through the geometry of the element, 
        /// including all of its instances, and finds planar faces with areas matching a predefined value. 
        /// The normal vectors of the matching faces are then returned.
        /// </summary>
        /// <param name="element">The element (Revit Document Element) for which the neutral directions are to be determined.</param>
        /// <returns>
        /// A list of the face normal vectors of the faces that match the specified areas.
        /// </returns>
        public static List<XYZ> NoutralDirections(Element element)
        {
            // Get back Noutral face origin points
            LineProps.Noutral_Direction_Points.Clear();

            // List of the Face Noutral Directions
            List<XYZ> directions = new List<XYZ>();

            Options options = new Options();
            GeometryElement geoElem = element.get_Geometry(options);

            foreach (GeometryObject geoObj in geoElem)
            {
                GeometryInstance geoInst = geoObj as GeometryInstance;
                IEnumerable<GeometryObject> instGeoElem = geoInst != null ? geoInst.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { geoObj };
                foreach (GeometryObject instGeoObj in instGeoElem)
                {
                    if (instGeoObj is Solid)
                    {
                        Solid instConnSol = (Solid)instGeoObj;
                        foreach (Face face in instConnSol.Faces)
                        {
                            BoundingBoxUV bbox = face.GetBoundingBox();
                            UV uvPoint = (bbox.Max + bbox.Min) / 2;
                            XYZ normal = face.ComputeNormal(uvPoint).Normalize();

                            // This uses the same exact-area rule as NoutralDirection. Unlike that
                            // method, it has no break, so every matching face on every solid is
                            // collected in traversal order.
                            if (Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaNeutral, 12)) ||
                                Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaNeutralBlend, 12)))
                            {
                                PlanarFace pface = face as PlanarFace;

                                // Get back Noutral face Normal Direction
                                directions.Add(pface.FaceNormal);

                                // Get back Noutral face origin points
                                LineProps.Noutral_Direction_Points.Add(pface.Origin);
                            }
                        }
                    }
                }
            }

            return directions;
        }
        /// <summary>
        /// Calculates the neutral directions and normal vectors of the element's faces.
        /// \nThis method iterates through the geometry of the provided element to find faces with specified areas 
        /// (neutral and neutral blend). It then computes the normals of these faces and 
        /// adds the normal vectors and their origins to the respective lists.
        /// </summary>
        /// <param name="element">The Revit Element for which to calculate the neutral directions and normals.</param>
        /// <returns>
        /// A list of XYZ points representing the normal vectors of the element's faces and their origins.
        /// </returns>
        public static List<XYZ> NoutralDirections_And_Points(Element element)
        {
            List<XYZ> normals = new List<XYZ>();
            List<XYZ> direction_point_P3 = new List<XYZ>();

            Options options = new Options();
            GeometryElement geoElem = element.get_Geometry(options);

            foreach (GeometryObject geoObj in geoElem)
            {
                GeometryInstance geoInst = geoObj as GeometryInstance;
                IEnumerable<GeometryObject> instGeoElem = geoInst != null ? geoInst.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { geoObj };
                foreach (GeometryObject instGeoObj in instGeoElem)
                {
                    if (instGeoObj is Solid)
                    {
                        Solid instConnSol = (Solid)instGeoObj;
                        foreach (Face face in instConnSol.Faces)
                        {
                            BoundingBoxUV bbox = face.GetBoundingBox();
                            UV uvPoint = (bbox.Max + bbox.Min) / 2;
                            XYZ normal = face.ComputeNormal(uvPoint).Normalize();

                            if (Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaNeutral, 12)) ||
                                Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaNeutralBlend, 12)))
                            {
                                PlanarFace pface = face as PlanarFace;
                                normals.Add(pface.FaceNormal);
                                direction_point_P3.Add(pface.Origin);
                            }
                        }
                    }
                }
            }

            // Everything up to here gathers normals and origins in two separate lists. This loop
            // appends the origins after the normals, so the returned list holds n normals followed
            // by n origins. The origin of face i is at index n + i. For two matching faces the
            // list is [N0, N1, O0, O1], and callers must split it at Count / 2.
            for (int j = 0; j < direction_point_P3.Count(); j++)
            {
                normals.Add(direction_point_P3[j]);
            }

            return normals;
        }
        /// <summary>
        /// Calculates the electrical direction of a given element by analyzing its faces and selecting the 
        /// one that has a specific face area. The method iterates through the geometry of the element, 
        /// including all of its instances, and finds planar faces with areas matching a predefined value. 
        /// The normal vector of the matching face is then returned.
        /// </summary>
        /// <param name="element">The element (Revit Document Element) for which the electrical direction is to be determined.</param>
        /// <returns>
        /// An XYZ object representing the normalized face normal vector of the face that matches the specified area. 
        /// If no matching face is found, returns a zero vector (0, 0, 0).
        /// </returns>
        public static XYZ ElectricalDirection(Element element)
        {
            XYZ direction = new XYZ(0, 0, 0);

            Options options = new Options();
            GeometryElement geoElem = element.get_Geometry(options);

            foreach (GeometryObject geoObj in geoElem)
            {
                GeometryInstance geoInst = geoObj as GeometryInstance;
                IEnumerable<GeometryObject> instGeoElem = geoInst != null ? geoInst.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { geoObj };
                foreach (GeometryObject instGeoObj in instGeoElem)
                {
                    if (instGeoObj is Solid)
                    {
                        Solid instConnSol = (Solid)instGeoObj;
                        foreach (Face face in instConnSol.Faces)
                        {
                            BoundingBoxUV bbox = face.GetBoundingBox();
                            UV uvPoint = (bbox.Max + bbox.Min) / 2;
                            XYZ normal = face.ComputeNormal(uvPoint).Normalize();

                            // Matching uses the single direction reference area rounded to 12
                            // decimals. As in NoutralDirection, the break leaves only the face
                            // loop, so a match in a later solid overrides an earlier one. The zero
                            // vector means no face matched.
                            if (Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaDirection, 12)))
                            {
                                PlanarFace pface = face as PlanarFace;

                                direction = pface.FaceNormal; break;
                            }
                        }
                    }
                }
            }

            return direction;
        }
        /// <summary>
        /// Calculates the electrical directions of a given element by analyzing its faces and selecting the 
        /// ones that have a specific face area. The method iterates through the geometry of the element, 
        /// including all of its instances, and finds planar faces with areas matching a predefined value. 
        /// The normal vectors of the matching faces are then returned.
        /// </summary>
        /// <param name="element">The element (Revit Document Element) for which the electrical directions are to be determined.</param>
        /// <returns>
        /// A list of the face normal vectors of the faces that match the specified area.
        /// </returns>
        public static List<XYZ> ElectricalDirections(Element element)
        {
            // Get back Electrical face origin points
            LineProps.Electrical_Direction_Points.Clear();

            // List of Electrical Directions
            List<XYZ> directions = new List<XYZ>();

            Options options = new Options();
            GeometryElement geoElem = element.get_Geometry(options);

            foreach (GeometryObject geoObj in geoElem)
            {
                GeometryInstance geoInst = geoObj as GeometryInstance;
                IEnumerable<GeometryObject> instGeoElem = geoInst != null ? geoInst.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { geoObj };
                foreach (GeometryObject instGeoObj in instGeoElem)
                {
                    if (instGeoObj is Solid)
                    {
                        Solid instConnSol = (Solid)instGeoObj;
                        foreach (Face face in instConnSol.Faces)
                        {
                            BoundingBoxUV bbox = face.GetBoundingBox();
                            UV uvPoint = (bbox.Max + bbox.Min) / 2;
                            XYZ normal = face.ComputeNormal(uvPoint).Normalize();

                            if (Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaDirection, 12)))
                            {
                                PlanarFace pface = face as PlanarFace;

                                // Get back Electrical face Normal Direction
                                directions.Add(pface.FaceNormal);

                                // Get back Electrical face origin points
                                LineProps.Electrical_Direction_Points.Add(pface.Origin);
                            }
                        }
                    }
                }
            }

            return directions;
        }
        /// <summary>
        /// Calculates the electrical directions and normal vectors of the element's faces.
        /// \nThis method iterates through the geometry of the provided element to find faces with the specified area 
        /// (electrical direction). It then computes the normals of these faces and 
        /// adds the normal vectors and their origins to the respective lists.
        /// </summary>
        /// <param name="element">The Revit Element for which to calculate the electrical directions and normals.</param>
        /// <returns>
        /// A list of XYZ points representing the normal vectors of the element's faces and their origins.
        /// </returns>
        public static List<XYZ> ElectricalDirections_And_Points(Element element)
        {
            List<XYZ> combine = new List<XYZ>();
            List<XYZ> direction_point_P3 = new List<XYZ>();

            Options options = new Options();
            GeometryElement geoElem = element.get_Geometry(options);

            foreach (GeometryObject geoObj in geoElem)
            {
                GeometryInstance geoInst = geoObj as GeometryInstance;
                IEnumerable<GeometryObject> instGeoElem = geoInst != null ? geoInst.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { geoObj };
                foreach (GeometryObject instGeoObj in instGeoElem)
                {
                    if (instGeoObj is Solid)
                    {
                        Solid instConnSol = (Solid)instGeoObj;
                        foreach (Face face in instConnSol.Faces)
                        {
                            BoundingBoxUV bbox = face.GetBoundingBox();
                            UV uvPoint = (bbox.Max + bbox.Min) / 2;
                            XYZ normal = face.ComputeNormal(uvPoint).Normalize();

                            if (Math.Round(face.Area, 12).Equals(Math.Round(LineProps.referanceFaceAreaDirection, 12)))
                            {
                                PlanarFace pface = face as PlanarFace;
                                combine.Add(pface.FaceNormal);
                                direction_point_P3.Add(pface.Origin);
                            }
                        }
                    }
                }
            }

            // Origins are appended after the normals, so with n matching faces the list has 2n
            // entries. Entries 0 to n-1 are normals, and entry n + i is the origin of face i. For
            // example, one match gives [N0, O0].
            for (int j = 0; j < direction_point_P3.Count(); j++)
            {
                combine.Add(direction_point_P3[j]);
            }

            return combine;
        }
        /// <summary>
        /// Determines if the line is going upwards by comparing the Z-coordinates
        /// of the two given points (P1 and P2). If the absolute difference in Z-coordinates
        /// is positive, the line is considered to be going upwards.
        /// </summary>
        /// <param name="P1">The first point in the line.</param>
        /// <param name="P2">The second point in the line.</param>
        /// <returns>True if the line is going upwards, otherwise false.</returns>
        public static bool IsGoingUp(XYZ P1, XYZ P2)
        {
            // Round the difference of Z-coordinates of P1 and P2 to 2 decimal places
            double result = Math.Round(Math.Abs(P1.Z - P2.Z), 2);

            // Check if the rounded difference of Z-coordinates is positive
            if (result > 0)
            {
                // If it is positive, return true
                return true;
            }
            else
                // Otherwise, return false
                return false;
        }
        /// <summary>
        /// Modify the X Y Z point values to change the E-05 values with a 0
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static XYZ ModifyPoint(XYZ point)
        {
            double X = point.X;
            double Y = point.Y;
            double Z = point.Z;

            // The test relies on the default double ToString switching to exponent form for very
            // small magnitudes, such as 1.23456E-05. Those values become 0. Others are only
            // rounded, so 3.14159 becomes 3.14.
            if (X.ToString().Contains("E"))
            {
                X = 0;
            }

            if (Y.ToString().Contains("E"))
            {
                Y = 0;
            }

            if (Z.ToString().Contains("E"))
            {
                Z = 0;
            }

            return new XYZ(Math.Round(X, 2), Math.Round(Y, 2), Math.Round(Z, 2));
        }
        /// <summary>
        /// Determines if the two given points are equal by comparing their
        /// X, Y, and Z coordinates with a precision of 8 decimal places.
        /// </summary>
        /// <param name="P1">The first point.</param>
        /// <param name="P2">The second point.</param>
        /// <returns>True if the points are equal, otherwise false.</returns>
        public static bool DoesPointsEqual(XYZ P1, XYZ P2)
        {
            // Round the X, Y, and Z coordinates of P1 to 8 decimal places
            string P1_X = P1.X.ToString("0.00000000");
            string P1_Y = P1.Y.ToString("0.00000000");
            string P1_Z = P1.Z.ToString("0.00000000");

            // Round the X, Y, and Z coordinates of P2 to 8 decimal places
            string P2_X = P2.X.ToString("0.00000000");
            string P2_Y = P2.Y.ToString("0.00000000");
            string P2_Z = P2.Z.ToString("0.00000000");

            // Concat all of the values
            string P1_Concat = P1_X + P1_Y + P1_Z;
            string P2_Concat = P2_X + P2_Y + P2_Z;

            // Check if this points are equal or not.
            if (P1_Concat.Equals(P2_Concat))
            {
                return true;
            }
            else
                return false;
        }
        private static void AddValues_Edit_Parameters()
        {
            // Add forms into values
            EditFormParameters.Add(LineId.ToString());
            EditFormParameters.Add(EL_NominalCurrentCode.ToString());
            EditFormParameters.Add(EL_BusbarMaterial.ToString());
            EditFormParameters.Add(EL_IPRate.ToString());
            EditFormParameters.Add(EL_NominalCurrent.ToString());
            EditFormParameters.Add(EL_BarCount.ToString());
            EditFormParameters.Add(Line_Name);
        }
        /// <summary>
        /// Rotates an instance to be vertical in relation to the reference direction
        /// </summary>
        /// <param name="document">
        /// The document contains the instance
        /// </param>
        /// <param name="instance">
        /// The instance to rotate
        /// </param>
        /// <param name="Referance_Direction">
        /// Target direction to rotates 
        /// </param>
        public static void RotateVertically(Document document, Element instance, XYZ Referance_Direction)
        {
            // Every failure is swallowed, including an element that is not an Instance. The
            // document is then simply left unchanged.
            try
            {
                var connectors = Helper.GetConnectors(instance);
                var cons = new Connector[2];

                foreach (Connector connector in connectors)
                {
                    if (connector.Id == 1)
                        cons[0] = connector;
                    else
                        cons[1] = connector;
                }

                // The rotation axis passes through the instance origin along BasisX ×
                // Referance_Direction. Rotating by the angle between the two vectors, which is in
                // 0 to π, turns BasisX onto Referance_Direction. When the two are parallel or
                // opposite, the cross product is zero and CreateBound throws. The catch below then
                // leaves the instance unrotated, even for a 180° case.
                var trans = ((Instance)instance).GetTransform();
                var basisx = trans.BasisX;
                var cross = basisx.CrossProduct(Referance_Direction);

                var origin = trans.Origin;

                var line = Line.CreateBound(origin, origin.Add(cross));

                var angle = Referance_Direction.AngleTo(basisx);

                ElementTransformUtils.RotateElement(document, instance.Id, line, angle);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Gets the normal or origin of a face with a specified area of a given element,
        /// as close as possible to the reference connector's position.
        /// </summary>
        /// <param name="element">Target Element</param>
        /// <param name="targetArea_1">First target area</param>
        /// <param name="targetArea_2">Second target area</param>
        /// <param name="referenceConnector">The connector to determine proximity.</param>
        /// <param name="getOriginOfFace">Target point or direction</param>
        /// <returns>Target face direction or point</returns>
        public static XYZ GetFaceDirectionByArea(Element element, double targetArea_1, double? targetArea_2, Connector referenceConnector, bool getOriginOfFace)
        {
            XYZ connectorPoint = referenceConnector.Origin;
            PlanarFace closestFace = null;
            double minDistance = double.MaxValue;

            Options options = new Options { DetailLevel = ViewDetailLevel.Fine };
            GeometryElement geoElem = element.get_Geometry(options);

            if (geoElem == null) return null;

            foreach (GeometryObject geoObj in geoElem)
            {
                // Only geometry nested inside a GeometryInstance is searched. Solids that sit
                // directly in the element geometry are skipped, unlike in the direction methods
                // above.
                if (!(geoObj is GeometryInstance geoInst))
                    continue;

                foreach (GeometryObject instGeoObj in geoInst.GetInstanceGeometry())
                {
                    if (!(instGeoObj is Solid solid) || solid.Faces.IsEmpty)
                        continue;

                    foreach (Face face in solid.Faces)
                    {
                        double area = Math.Round(face.Area, 12);
                        bool areaMatches = false;

                        if (area == Math.Round(targetArea_1, 12))
                        {
                            areaMatches = true;
                        }
                        else if (targetArea_2.HasValue && area == Math.Round(targetArea_2.Value, 12))
                        {
                            areaMatches = true;
                        }

                        if (areaMatches)
                        {
                            if (face is PlanarFace planarFace)
                            {
                                double dist = planarFace.Origin.DistanceTo(connectorPoint);
                                // The comparison is strict, so when two faces are equally close
                                // the first one found is kept. Distance is measured from the
                                // planar face's Origin to the connector origin.
                                if (dist < minDistance)
                                {
                                    minDistance = dist;
                                    closestFace = planarFace;
                                }
                            }
                        }
                    }
                }
            }

            // Returns null when no planar face matches either area or the geometry is null.
            // Callers must check the result before use.
            if (getOriginOfFace)
            {
                return closestFace?.Origin;
            }
            else
            {
                return closestFace?.FaceNormal;
            }
        }
        /// <summary>
        /// Calculates Mid Point of All Connectors in the Target Element
        /// </summary>
        /// <param name="element">Target Element</param>
        /// <returns></returns>
        public static XYZ MidPoint(Element element)
        {
            List<XYZ> points = ElementConnectorPoints(element);

            XYZ midpoint = new XYZ(0, 0, 0);

            for (int i = 0; i < points.Count(); i++)
            {
                midpoint += points[i];
            }

            // This is the average of all connector origins. For example, connectors at (0,0,0) and
            // (2,4,0) give (1,2,0).
            return midpoint / points.Count();
        }
        /// <summary>
        /// Calculates distance between two points.
        /// </summary>
        /// <param name="first">First point</param>
        /// <param name="second">Second point</param>
        /// <returns>Distance</returns>
        public static double Distance(XYZ first, XYZ second)
        {
            return first.DistanceTo(second);
        }
        /// <summary>
        /// Calculates distance between a connector and a point.
        /// </summary>
        /// <param name="first">Element connector</param>
        /// <param name="second">Point</param>
        /// <returns>Distance</returns>
        public static double Distance(Connector first, XYZ second)
        {
            return first.Origin.DistanceTo(second);
        }
        /// <summary>
        /// Determines if the given element is a family instance.
        /// </summary>
        /// <param name="element">The element to check.</param>
        /// <returns>True if the element is a family instance, otherwise false.</returns>
        public static bool ElementIsFamilyInstance(Element element)
        {
            if (element != null)
            {
                // The exact runtime type name is compared, so types derived from FamilyInstance,
                // such as AnnotationSymbol, return false.
                if (element.GetType().Name.Equals("FamilyInstance"))
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Checks t module
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool ElementIsTModule(Element element)
        {
            try
            {
                // Elements that are not FamilyInstances fail the cast and return false. The match
                // is a case-sensitive substring of the family name.
                if (((FamilyInstance)element).Symbol.FamilyName.Contains("Feeder T"))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }
        /// <summary>
        /// Checks transition angle
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool ElementIsTransitionAngle(Element element)
        {
            try
            {
                // Non-FamilyInstances return false. The match is a case-sensitive substring of the
                // family name.
                if (((FamilyInstance)element).Symbol.FamilyName.Contains("TransitionAngle"))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Calculate direction vector from the connected connector of the element to its empty connector.
        /// </summary>
        /// <param name="element">Target element</param>
        /// <returns>Direction vector from the line to the element.</returns>
        public static XYZ Direction(Element element)
        {
            // Get Connectors of element
            List<Connector> connectors = LineProps.ElementConnectors(element);

            // Only two-connector elements are handled. Others return null. The method requires
            // exactly one connector to be connected and one to be free. Otherwise select_connector
            // or empty_connector is null when the line is built.
            if (connectors.Count().Equals(2))
            {
                // Get The first connector that is empty
                Connector empty_connector = LineProps.ElementsEmptyConnectors(element).FirstOrDefault();

                // Selected connector
                Connector select_connector = null;

                // Get The first connector that is not empty
                for (int i = 0; i < connectors.Count(); i++)
                {
                    if (connectors[i].IsConnected.Equals(true))
                    {
                        select_connector = connectors[i];
                        break;
                    }
                }

                // Calculate direction from the two connectors
                return Line.CreateBound(select_connector.Origin, empty_connector.Origin).Direction;
            }
            else
                return null;
        }
        /// <summary>
        /// Connector the two closest non-busy connectors of the first and second elements.
        /// </summary>
        /// <param name="elem1">First Element</param>
        /// <param name="elem2">Second Element</param>
        public static void ConnectElements(Element elem1, Element elem2)
        {
            List<Connector> list1 = LineProps.ElementConnectors(elem1);
            List<Connector> list2 = LineProps.ElementConnectors(elem2);

            Connector firstAvailableConnector = null;
            Connector secondAvailableConnector = null;

            double minDistance = double.MaxValue; // Set a really high min distance value

            // Loop through all the connectors in the first element
            foreach (Connector firstElementConnector in list1)
            {
                // Skip the first connector if it is already connected.
                if (firstElementConnector.IsConnected == true)
                {

                }
                else
                {
                    // Loop through all the connectors in the second element
                    foreach (Connector secondElementConnector in list2)
                    {
                        // Skip the second connector if it is already connected.
                        if (secondElementConnector.IsConnected == true)
                        {

                        }
                        else
                        {
                            // Find the distance between the two connectors
                            XYZ firstElementPoint = firstElementConnector.Origin;
                            XYZ secondElementPoint = secondElementConnector.Origin;

                            double distance = firstElementPoint.DistanceTo(secondElementPoint);

                            if (distance < minDistance)
                            {
                                minDistance = distance;
                                firstAvailableConnector = firstElementConnector;
                                secondAvailableConnector = secondElementConnector;
                            }
                        }
                    }
                }
            }

            if (firstAvailableConnector != null && secondAvailableConnector != null)
            {
                try
                {
                    // A failed ConnectTo is ignored, so callers cannot tell whether the elements
                    // were joined. This changes the document and needs an open transaction.
                    firstAvailableConnector.ConnectTo(secondAvailableConnector);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Collects the Ids of the element and of all elements connected to it, recursively.
        /// </summary>
        /// <param name="element">Current element</param>
        /// <param name="result">Collected element Ids</param>
        /// <param name="visited">Already visited element Ids</param>
        private static void TraverseConnectedElements(Element element, List<ElementId> result, HashSet<ElementId> visited)
        {
            // The id is marked visited before recursing. Closed loops and two-way references
            // therefore terminate, and each element appears once in the result. Results are in
            // depth-first order with the start element first, and recursion depth grows with line
            // length.
            if (visited.Contains(element.Id)) return;

            visited.Add(element.Id);
            result.Add(element.Id);

            ConnectorSet connectors = Helper.GetConnectors(element);
            if (connectors == null) return;

            foreach (Connector connector in connectors)
            {
                if (connector.IsConnected)
                {
                    ConnectorSetIterator csi = connector.AllRefs.ForwardIterator();
                    while (csi.MoveNext())
                    {
                        Connector refConnector = csi.Current as Connector;
                        Element owner = refConnector.Owner;
                        if (owner.Id != element.Id)
                        {
                            TraverseConnectedElements(owner, result, visited);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Collects the element and all elements connected to it, recursively.
        /// </summary>
        /// <param name="element">Current element</param>
        /// <param name="result">Collected elements</param>
        /// <param name="visited">Already visited element Ids</param>
        private static void TraverseConnectedElements(Element element, List<Element> result, HashSet<ElementId> visited)
        {
            // This is the same depth-first walk as the id overload. Elements are stored instead of
            // ids, the start element comes first, and there are no duplicates.
            if (visited.Contains(element.Id)) return;

            visited.Add(element.Id);
            result.Add(element);

            ConnectorSet connectors = Helper.GetConnectors(element);
            if (connectors == null) return;

            foreach (Connector connector in connectors)
            {
                if (connector.IsConnected)
                {
                    ConnectorSetIterator csi = connector.AllRefs.ForwardIterator();
                    while (csi.MoveNext())
                    {
                        Connector refConnector = csi.Current as Connector;
                        Element owner = refConnector.Owner;
                        if (owner.Id != element.Id)
                        {
                            TraverseConnectedElements(owner, result, visited);
                        }
                    }
                }
            }
        }

        private static string LineId = "";
        private static string Line_Name = "";
        private static string EL_NominalCurrent = "";
        private static double EL_BarCount = 0;
        private static string EL_NominalCurrentCode = "";
        public static string Straight = "";
        private static int EL_IPRate = 0;
        private static int EL_BusbarMaterial = 0;
        private static List<string> amperes = new List<string>();
        private static List<string> ampere_codes = new List<string>();
        /// <summary>
        /// This counts how many of the seven cached fields hold a value. GetParameterValues stops
        /// reading once it reaches 7.
        /// </summary>
        private static int CheckParCount = 0;
        /// <summary>
        /// These are the exact face areas used to recognise the neutral and direction faces. They
        /// are compared after rounding to 12 decimals.
        /// </summary>
        private static double referanceFaceAreaNeutral = 0.000845282515275903;
        private static double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        private static double referanceFaceAreaDirection = 0.001217206821997;
        public static List<XYZ> Electrical_Direction_Points = new List<XYZ>();
        public static List<XYZ> Noutral_Direction_Points = new List<XYZ>();
        public static Element Split_First_Element = null;
        public static List<string> EditFormParameters = new List<string>();
    }
}
