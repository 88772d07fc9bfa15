/*
 * Applies the product options chosen on the form to every busbar element connected to the selected
 * one, inside one Revit transaction. Edit removes transitions, records and breaks each element's
 * connector links, writes the form values and a fresh line id into parameters, and snaps width and
 * height to a standard size through CheckValues, FindHeightByConductor and SetPatemeters. It then
 * rejoins the recorded connector pairs, removes transitions again, commits, and runs a parameter
 * check on each unique family instance of the line. The static Selected element must be set before
 * Edit is called, and the conductor-height lookup is cached in instance fields across all elements
 * of one Edit.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static Autodesk.Revit.DB.SpecTypeId;
using static Busbar_2019_2020_2021.Commands.LineProps;
using Transform = Autodesk.Revit.DB.Transform;

namespace Busbar_2019_2020_2021.Commands
{
    /// Edit Functionality for Busbar

    public class EditMethod
    {
        /// <summary>
        /// Static, so it is shared by all instances; Edit and the calls it makes start from this
        /// element, so a caller must assign it first.
        /// </summary>
        public static Element Selected;
        Document doc = null;
        UIDocument uidoc = null;
        /// <summary>
        /// Set to a new GUID on each Edit call, so every element edited in one run gets the same
        /// LineId value.
        /// </summary>
        string Line_Id = string.Empty;
        /// <summary>
        /// Supplies UnitFactor for converting between Revit internal values and displayed units:
        /// values read from the model are multiplied by it and values written back are divided by
        /// it.
        /// </summary>
        UnitType unitType;

        /// <summary>
        /// Cache for the conductor height used by CheckValues: once a non-empty height is found it
        /// is kept for the rest of this instance's life and not looked up again; while it is empty,
        /// each checked element triggers a new lookup.
        /// </summary>
        bool heightValueFounded = false;
        string heightOfRate = null;
        public EditMethod(Document _doc, UIDocument _uidoc)
        {
            this.doc = _doc;
            this.uidoc = _uidoc;
            unitType = new UnitType(doc);
        }
        public void Edit()
        {
            // Declared outside the try so the catch can roll it back if it is still open.
            Transaction transaction = null;
            try
            {
                transaction = new Transaction(doc, Language.Query("Edit"));
                transaction.Start();

                // Trnsitionları sil
                TransitionAngleController transitionAngleControllerBefore = new TransitionAngleController(doc, uidoc, Selected, true);
                // Transitions are removed before the connected elements are gathered, so the
                // collected list is built after the removal.
                transitionAngleControllerBefore.RemoveTransitions();

                // Regenerate so the model reflects the deletions before connectivity is walked.
                doc.Regenerate();
                List<Element> _until_AngleConnector_CnnnectedConnectors = GetAllConnectedElements(Selected);

                List<ElementConnectorProps> elemets_with_Angle_ConnectorProps = new List<ElementConnectorProps>();

                Line_Id = Guid.NewGuid().ToString();

                // Each element's connector links are captured and broken here; the recorded pairs
                // are used after the parameter changes to rejoin them.
                foreach (Element _element in _until_AngleConnector_CnnnectedConnectors)
                {
                    ElementConnectorProps elementConnectorProps = new ElementConnectorProps();

                    elementConnectorProps.CurrentElement = _element;

                    List<Connector> elementConnectors = ElementConnectors(_element);

                    foreach (Connector connector in elementConnectors)
                    {
                        ConnectedConnectorProps connectedConnectorProps = new ConnectedConnectorProps();

                        connectedConnectorProps.Connector = connector;
                        connectedConnectorProps.Id = connector.Id;

                        // When the connector is free, ConnectedConnector stays null and
                        // ConnectedId keeps its default 0, so the entry is skipped during
                        // reconnection.
                        Connector _connected = GetConnectedConnector(connector);

                        if (_connected != null)
                        {
                            connectedConnectorProps.ConnectedConnector = _connected;
                            connectedConnectorProps.ConnectedId = _connected.Id;
                        }
                        elementConnectorProps.connectedConnectorProps.Add(connectedConnectorProps);

                        // Disconnect only after the pair is recorded; regenerating after each one
                        // keeps the model current before the next connector is read.
                        DisconnectConnector(connector);

                        doc.Regenerate();
                    }
                    elemets_with_Angle_ConnectorProps.Add(elementConnectorProps);

                    // The current is divided by UnitFactor, the reverse of the multiplication
                    // CheckValues applies when reading sizes. Each SetParams call writes every
                    // parameter with that name and silently skips any that reject the value.
                    SetParams(_element, ProductFormSelectedValues.ProductAmper / unitType.UnitFactor, "EL_NominalCurrent");
                    SetParams(_element, ProductFormSelectedValues.ProductConfuguration, "EL_BarCount");
                    SetParams(_element, ProductFormSelectedValues.ProductMaterial, "EL_BusbarMaterial");
                    SetParams(_element, ProductFormSelectedValues.ProductDegree, "EL_IPRate");
                    SetParams(_element, ProductFormSelectedValues.ProductBusbarCode, "EL_NominalCurrentCode");
                    SetParams(_element, ProductFormSelectedValues.LineName, "Line Name");
                    SetParams(_element, Line_Id, "LineId");
                    // Family instances keep their sizes in D_Width/D_Height, other elements in the
                    // common width and height parameters; any failure here leaves the element's
                    // size unchanged and moves on to the next element.
                    try
                    {
                        if (!LineProps.ElementIsFamilyInstance(_element))
                        {
                            CheckValues(_element, CommonParameters.Width, CommonParameters.Height);
                        }
                        else
                        {
                            CheckValues(_element, "D_Width", "D_Height");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Rejoin only pairs where both ends were recorded and are not already joined; the
                // same link is recorded from both sides, so the second attempt is skipped by the
                // IsConnectedTo test. A failed ConnectTo is ignored so the remaining links are
                // still restored.
                foreach (ElementConnectorProps element in elemets_with_Angle_ConnectorProps)
                {
                    foreach (ConnectedConnectorProps connectedConnectorProps in element.connectedConnectorProps)
                    {
                        if ((connectedConnectorProps.Connector != null) && (connectedConnectorProps.ConnectedConnector != null))
                        {
                            try
                            {
                                if (!connectedConnectorProps.Connector.IsConnectedTo(connectedConnectorProps.ConnectedConnector))
                                {
                                    connectedConnectorProps.Connector.ConnectTo(connectedConnectorProps.ConnectedConnector);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    doc.Regenerate();
                }

                // Trnsitionları sil
                TransitionAngleController transitionAngleController = new TransitionAngleController(doc, uidoc, Selected, true);
                transitionAngleController.RemoveTransitions();

                doc.Regenerate();
                // Runs over the same collected list, then regenerates and commits all changes as
                // one undo step.
                LineProps.MoveForwardAndBack(doc, _until_AngleConnector_CnnnectedConnectors);
                doc.Regenerate();
                transaction.Commit();

                // Runs after the commit, outside any transaction; an exception here only shows a
                // dialog and does not undo the committed edit.
                List<Element> unic_elements = LineProps.GetUnicInstancesOfLine(Selected);

                try
                {
                    foreach (Element element in unic_elements)
                    {
                        // Only family instances get the parameter check; other element kinds in
                        // the list are skipped.
                        if (element is FamilyInstance instance)
                        {
                            ParameterController parameterController = new ParameterController(instance, doc);
                            parameterController.ControlParameters();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(
                                    TaskDialogIcon.TaskDialogIconInformation,
                            Language.Query("Information"),
                            ex.ToString(),
                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")
                            );
                }
            }
            catch (Exception ex)
            {
                // Roll back only while the transaction is still open; if the failure comes after
                // Commit, the committed changes stay.
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                LineProps.TaskDialog(
                                TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        ex.ToString(),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")
                        );
            }

        }

        /// <summary>
        /// Snaps one element's width and height to a standard product size. If either named
        /// parameter has a value, both are converted with UnitFactor and rounded to one decimal,
        /// away from zero. When a conductor height is known, whichever dimension is closer to it is
        /// replaced by it, ties going to width. The resulting height-width and width-height strings
        /// are compared with the sixth entry of each standard row whose second entry equals the
        /// main group name; the first match writes the form's sizes and stops. Any exception shows
        /// a retry dialog.
        /// </summary>
        void CheckValues(Element element, string w, string h)
        {
            try
            {
                // True when either the width or the height parameter of that name has a non-empty
                // display string; otherwise nothing is changed.
                bool hasValue = element.GetParameters(w).Any(param => !string.IsNullOrEmpty(param.AsValueString()))
                    || element.GetParameters(h).Any(param => !string.IsNullOrEmpty(param.AsValueString()));

                if (hasValue)
                {
                    if (!heightValueFounded)
                    {
                        heightOfRate = FindHeightByConductor(
                                Buttons.MaingGroupName,
                                Buttons.ProductConductor);

                        if (!string.IsNullOrEmpty(heightOfRate))
                        {
                            heightValueFounded = true;
                        }
                    }

                    double _width = Math.Round(element.LookupParameter(w).AsDouble() * unitType.UnitFactor, 1, MidpointRounding.AwayFromZero);

                    double _height = Math.Round(element.LookupParameter(h).AsDouble() * unitType.UnitFactor, 1, MidpointRounding.AwayFromZero);


                    // Example: width 120.0, height 40.3 and conductor height 40 give differences
                    // 80 and 0.3, so index 1 wins and the height becomes 40.
                    if (heightValueFounded)
                    {
                        List<double> valuesRate = new List<double>();

                        double heightVal = Convert.ToDouble(heightOfRate);

                        valuesRate.Add(Math.Abs(_width - heightVal));
                        valuesRate.Add(Math.Abs(_height - heightVal));

                        int rate_Index = valuesRate.IndexOf(valuesRate.Min());
                        double ratevalue = valuesRate[rate_Index];

                        if (rate_Index == 0)
                        {
                            _width = heightVal;
                        }
                        if (rate_Index == 1)
                        {
                            _height = heightVal;
                        }
                    }

                    // With width 120 and height 40, value is "40-120" and value2 is "120-40"; both
                    // orders are tried so the element can match in either orientation.
                    string value = _height.ToString() + "-" + _width.ToString();
                    string value2 = _width.ToString() + "-" + _height.ToString();

                    foreach (List<string> st in ProductStandarts.ProductValues)
                    {
                        string standartValue = st[5];

                        // With a known conductor height, only the part before the first '-' is
                        // kept from the standard entry and the conductor height is appended, so
                        // "120-50" with height 40 becomes "120-40".
                        if (heightValueFounded)
                        {
                            standartValue = standartValue.Split('-').First() + "-" + heightOfRate;
                        }
                        if (Buttons.MaingGroupName == st[1])
                        {
                            // A height-first match passes the form's height as the width argument
                            // and its width as the height argument; a width-first match passes
                            // them the other way round.
                            if (value == standartValue)
                            {
                                SetPatemeters(element, ProductFormSelectedValues.ProductHeight, ProductFormSelectedValues.ProductWidth);
                                return;
                            }
                            else if (value2 == standartValue)
                            {
                                SetPatemeters(element, ProductFormSelectedValues.ProductWidth, ProductFormSelectedValues.ProductHeight);
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                LineProps.TaskDialog(
                                TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information"),
                        Language.Query("Please try again"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")
                        );
            }
        }
        /// <summary>
        /// Returns the busbar height of the first App specification entry matching both the product
        /// group and the conductor, or an empty string when none matches. A conductor value with no
        /// '0' anywhere in it is prefixed with one, so "4" is searched as "04".
        /// </summary>
        private string FindHeightByConductor(string productGroupName, string conductorType)
        {
            string height = string.Empty;
            
            if (!conductorType.Contains("0"))
            {
                conductorType = "0" + conductorType;
            }

            foreach(
                Busbar_PlugIn_Product_Heights_By_Conductors item in 
                    App.busbarProductsConductorSpesifications
                )
            
            {
                if(item.productGroupName == productGroupName && 
                    item.conductor == conductorType)
                {
                    height = item.busbarHeight;
                    break;
                }
            }
            return height;
        }
        /// <summary>
        /// Writes the given width and height back in internal units by dividing by UnitFactor.
        /// Family instances whose family name contains "Transition" are left alone; other family
        /// instances use D_Width/D_Height, every other element the common width and height
        /// parameters. The type test compares the exact runtime type name. If the width write
        /// throws, the height write is skipped and the error is ignored.
        /// </summary>
        void SetPatemeters(Element item, double width, double height)
        {
            Parameter p = null;

            try
            {
                if (item.GetType().Name == "FamilyInstance")
                {
                    if (!((FamilyInstance)item).Symbol.FamilyName.Contains("Transition"))
                    {
                        p = item.LookupParameter("D_Width"); p.Set(width / unitType.UnitFactor);

                        p = item.LookupParameter("D_Height"); p.Set(height / unitType.UnitFactor);
                    }
                }
                else
                {
                    p = item.LookupParameter(CommonParameters.Width); p.Set(width / unitType.UnitFactor);

                    p = item.LookupParameter(CommonParameters.Height); p.Set(height / unitType.UnitFactor);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The three overloads differ only in value type, which picks the matching Parameter.Set
        /// overload; each parameter sharing the name is tried separately so one rejection does not
        /// stop the others.
        /// </summary>
        void SetParams(Element item, int value, string LookupParameter_name)
        {
            foreach (Parameter p in item.GetParameters(LookupParameter_name))
            {
                try
                {
                    p.Set(value);
                }
                catch (Exception)
                {

                }
            }
        }

        void SetParams(Element item, double value, string LookupParameter_name)
        {
            foreach (Parameter p in item.GetParameters(LookupParameter_name))
            {
                try
                {
                    p.Set(value);
                }
                catch (Exception)
                {

                }
            }

        }

        void SetParams(Element item, string value, string LookupParameter_name)
        {
            foreach (Parameter p in item.GetParameters(LookupParameter_name))
            {
                try
                {
                    p.Set(value);
                }
                catch (Exception)
                {

                }
            }
        }


    }
    /// <summary>
    /// Snapshot of one element and the connector links it had before Edit disconnected it.
    /// </summary>
    public class ElementConnectorProps
    {
        public Element CurrentElement { get; set; }
        public List<ConnectedConnectorProps> connectedConnectorProps = new List<ConnectedConnectorProps>();
    }
    /// <summary>
    /// One connector and, if it was joined, the connector it was joined to at snapshot time.
    /// </summary>
    public class ConnectedConnectorProps
    {
        public int Id { get; set; }
        public int ConnectedId { get; set; }
        public Connector Connector { get; set; }
        public Connector ConnectedConnector { get; set; }
    }
}
