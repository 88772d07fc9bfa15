/*
 * Revit dynamic model updater that fills in parameters of elements added to the model, using
 * either the add-in's current form selections or a neighbouring element. Execute returns early
 * during synchronization, drawing or splitting. In Transition mode it hands family instances to
 * the transition helpers. Otherwise it applies panel and trafo special-edition values to each
 * added element, then either fills an element that has no neighbour from the form selections or
 * copies line identity and electrical values from the nearest element. The form selections come
 * from static members of Commands.Buttons, ProductStandarts, PanelConnectionsParameters and
 * TrafoConnectionsParameters. The constructor sets the static updater id, so it must run before
 * Register, Unregister or GetUpdaterId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Parameter = Autodesk.Revit.DB.Parameter;
using UnitType = Busbar_2019_2020_2021.Commands.UnitType;

namespace Busbar_2019_2020_2021.UserForms
{
    /// <summary>
    /// Implements Revit's IUpdater, so Revit calls Execute inside the transaction that added the
    /// elements, and every parameter written here becomes part of that same change.
    /// </summary>
    public class InstanceUpdater : IUpdater
    {
        // The unique ID for this instance of the Updater
        private static AddInId m_appId;
        /// <summary>
        /// Static and assigned only in the constructor, so the static Register and Unregister
        /// depend on an instance having been built first; building a second instance overwrites
        /// both fields.
        /// </summary>
        private static UpdaterId m_updaterId;

        public InstanceUpdater(AddInId id)
        {
            m_appId = id;
            // Pairs the add-in id with a fixed GUID, so Revit sees the same updater identity in
            // every session as long as the add-in id stays the same.
            m_updaterId = new UpdaterId(m_appId, new Guid("39166bc1-4c0c-4833-aa86-8ee7350c8053"));
        }

        #region IUpdater Members

        /// <summary>
        /// Enables the updater with this id in UpdaterRegistry; the id must already be registered
        /// there, and the constructor must have run or m_updaterId is still null.
        /// </summary>
        public static void Register()
        {
            UpdaterRegistry.EnableUpdater(m_updaterId);
        }

        public static void Unregister()
        {
            // Disables the updater but keeps its registration, so a later call to Register can
            // enable it again.
            UpdaterRegistry.DisableUpdater(m_updaterId);
        }

        public void Execute(UpdaterData data)
        {
            // While Flag.isSynchronizing is set, nothing is written to any added element.
            if (Flag.isSynchronizing)
            {
                return;
            }

            Document doc = data.GetDocument();
            // Values entered in the forms are divided by UnitFactor before Parameter.Set stores
            // them, and CheckValues multiplies values read with AsDouble by it, so the factor
            // converts between form units and stored values.
            UnitType unitType = new UnitType(doc);

            // Both branches below run only when neither App.drawing nor Split.SplitUsingNow is
            // true; elements added during those operations are left untouched.
            if (!App.drawing && !Commands.App.UI.Split.SplitUsingNow)
            {
                // The Transition branch runs when a clicked button's name contains "Transition".
                // It handles only family instances, and none of the panel, trafo or neighbour
                // logic below applies to them.
                if (Busbar_2019_2020_2021.Commands.App.UI.InterfaceItems.ClickedButtonsName.Contains("Transition"))
                {
                    foreach (ElementId addedElementId in data.GetAddedElementIds())
                    {
                        // Each element has its own try block, so one failing element does not stop
                        // the rest of the added set; failures are dropped without a message.
                        try
                        {
                            Element element = doc.GetElement(addedElementId);
                            if (element is null)
                            {
                                continue;
                            }

                            if (element is FamilyInstance familyInstance)
                            {
                                // Order: ParameterSetter runs first and is the only step that
                                // receives the unit factor; a ParameterController built for the
                                // same instance and document then runs ControlParameters.
                                TransitionModuleHelper.ParameterSetter(doc, familyInstance, unitType.UnitFactor);
                                ParameterController parameterController = new ParameterController(familyInstance, doc);
                                parameterController.ControlParameters();
                            }
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                }
                else
                {
                    foreach (ElementId addedElementId in data.GetAddedElementIds())
                    {
                        // Same per-element try as the Transition branch: an exception skips only
                        // the current element.
                        try
                        {
                            Element element = doc.GetElement(addedElementId);
                            if (element is null)
                            {
                                continue;
                            }

                            // Both neighbour lookups run before any parameter is written. Their
                            // results decide below whether the element is filled from the form
                            // selections or copied from a neighbour.
                            Element nearInstance = Commands.Helper.NearInstance(element);
                            Element nearElement = Commands.Helper.NearElement(element);

                            // Panel values are applied before trafo values, and both dictionaries
                            // contain "Leg Length". When both sources are nonzero, the trafo value
                            // is the one left in the "Leg Length" parameter.
                            SetPanelConnections(element, unitType.UnitFactor);
                            SetTrafoConnections(element, unitType.UnitFactor);

                            // With no neighbour of either kind, InstanceValues fills the element
                            // from the current form selections, and that includes a freshly
                            // generated LineId.
                            if (nearInstance is null && nearElement is null)
                            {
                                InstanceValues(element, unitType);
                            }
                            else
                            {
                                // If nearInstance is null while nearElement is not, GetType throws
                                // and this inner catch only skips rotation, so the parameter copy
                                // below still runs.
                                try
                                {
                                    // Compares the runtime type name, so rotation happens only for
                                    // an exact FamilyInstance and not for a subclass of it.
                                    if (nearInstance.GetType().Name.Equals("FamilyInstance"))
                                    {
                                        Commands.Helper.RotateIfNecessary(element, nearInstance, doc);
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                // Copies line identity and electrical values from the nearest
                                // element, so a piece placed next to an existing line takes that
                                // line's LineId and Line Name instead of new ones.
                                ChangeParameters(element, Commands.Helper.NearElement(element));
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Writes the trafo connection overrides held in TrafoConnectionsParameters. The current
        /// trafo type picks the set of names: TR71Special uses the A-B to D-E segments, and any
        /// other type uses the L1-N to PE-L3 phases plus axis and throat lengths. The unitType
        /// argument is the numeric factor, not a UnitType.
        /// </summary>
        private void SetTrafoConnections(Element element, double unitType)
        {
            TrafoConnectionsParameters.TrafoTypes cur = TrafoConnectionsParameters.CurrentTrafoType;
            if (cur == TrafoConnectionsParameters.TrafoTypes.TR71Special)
            {
                Dictionary<string, double> trafoConnectionTR71Values = new Dictionary<string, double>();
                trafoConnectionTR71Values.Add("Start custom", TrafoConnectionsParameters.StartCustom); // Start custom
                trafoConnectionTR71Values.Add("A-B custom", TrafoConnectionsParameters.AB); // AB custom
                trafoConnectionTR71Values.Add("B-C custom", TrafoConnectionsParameters.BC); // BC custom
                trafoConnectionTR71Values.Add("C-D custom", TrafoConnectionsParameters.CD); // CD custom
                trafoConnectionTR71Values.Add("D-E custom", TrafoConnectionsParameters.DE); // DE custom
                trafoConnectionTR71Values.Add("Finish custom", TrafoConnectionsParameters.FinishCustom); // Finish custom
                trafoConnectionTR71Values.Add("Leg Length", TrafoConnectionsParameters.LegLength);

                foreach (KeyValuePair<string, double> trafo in trafoConnectionTR71Values)
                {
                    // A zero value means "not customized": the pair is skipped, so neither its
                    // flag nor its value parameter is touched, and whatever the family already
                    // holds stays.
                    if (trafo.Value == 0)
                    {
                        continue;
                    }

                    // Each case first sets its special-edition flag to 1 and then writes the value
                    // under the key itself, so the key also serves as the family parameter name.
                    // For example, StartCustom 600 with a factor of 300 sets "Start Special
                    // Edition" to 1 and "Start custom" to 2.
                    switch (trafo.Key)
                    {
                        case "Start custom":
                            LineProps.SetParameterValue(element, "Start Special Edition", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "A-B custom":
                            LineProps.SetParameterValue(element, "Special edition A-B", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "B-C custom":
                            LineProps.SetParameterValue(element, "Special edition B-C", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "C-D custom":
                            LineProps.SetParameterValue(element, "Special edition C-D", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "D-E custom":
                            LineProps.SetParameterValue(element, "Special edition D-E", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "Finish custom":
                            LineProps.SetParameterValue(element, "Finish Special Edition", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "Leg Length":
                            LineProps.SetParameterValue(element, "Special Edition Leg Length", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                    }
                }
            }
            else
            {
                // Every other trafo type follows the same flag-then-value pattern, with nine keys
                // instead of seven.
                Dictionary<string, double> trafoAbstandsTrafoValues = new Dictionary<string, double>();
                trafoAbstandsTrafoValues.Add("Start custom", TrafoConnectionsParameters.StartCustom); // Start Special Edition
                trafoAbstandsTrafoValues.Add("L1-N custom", TrafoConnectionsParameters.L1N);
                trafoAbstandsTrafoValues.Add("L2-L1 custom", TrafoConnectionsParameters.L2L1);
                trafoAbstandsTrafoValues.Add("L3-L2 custom", TrafoConnectionsParameters.L3L2);
                trafoAbstandsTrafoValues.Add("PE-L3 custom", TrafoConnectionsParameters.PEL3);
                trafoAbstandsTrafoValues.Add("Finish custom", TrafoConnectionsParameters.FinishCustom); // Finish Special Edition
                trafoAbstandsTrafoValues.Add("Leg Length", TrafoConnectionsParameters.LegLength);
                trafoAbstandsTrafoValues.Add("Axis Dimension custom", TrafoConnectionsParameters.AxisLength); // Special Edition Axis Dimension
                trafoAbstandsTrafoValues.Add("Throat Length custom", TrafoConnectionsParameters.ThroatLength); // Special Edition Throat Length

                foreach (KeyValuePair<string, double> trafo in trafoAbstandsTrafoValues)
                {
                    // Same zero rule as the TR71Special set.
                    if (trafo.Value == 0)
                    {
                        continue;
                    }

                    switch (trafo.Key)
                    {
                        case "Start custom":
                            LineProps.SetParameterValue(element, "Start Special Edition", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "L1-N custom":
                            LineProps.SetParameterValue(element, "Special edition L1-N", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "L2-L1 custom":
                            LineProps.SetParameterValue(element, "Special edition L2-L1", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "L3-L2 custom":
                            LineProps.SetParameterValue(element, "Special edition L3-L2", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "PE-L3 custom":
                            LineProps.SetParameterValue(element, "Special edition PE-L3", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "Finish custom":
                            LineProps.SetParameterValue(element, "Finish Special Edition", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "Leg Length":
                            LineProps.SetParameterValue(element, "Special Edition Leg Length", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "Axis Dimension custom":
                            LineProps.SetParameterValue(element, "Special Edition Axis Dimension", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                        case "Throat Length custom":
                            LineProps.SetParameterValue(element, "Special Edition Throat Length", 1);
                            LineProps.SetParameterValue(element, trafo.Key, trafo.Value / unitType);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the panel connection overrides from PanelConnectionsParameters. As in the trafo
        /// method, a zero value skips its key, and a nonzero value sets a special-edition flag to 1
        /// and writes value / unitType. Unlike the trafo method, several keys here write to
        /// parameters with other names.
        /// </summary>
        private void SetPanelConnections(Element element, double unitType)
        {
            #region Values

            Dictionary<string, double> panelConnectionValues = new Dictionary<string, double>();
            panelConnectionValues.Add("Flange Height", PanelConnectionsParameters.FlangeHeight);
            panelConnectionValues.Add("Flange Width", PanelConnectionsParameters.FlangeWidth);
            panelConnectionValues.Add("Leg Between", PanelConnectionsParameters.LegBetween);
            panelConnectionValues.Add("Leg Length", PanelConnectionsParameters.LegLength);
            panelConnectionValues.Add("Flag", PanelConnectionsParameters.Flag);
            panelConnectionValues.Add("Round", PanelConnectionsParameters.Round);
            panelConnectionValues.Add("Cresent", PanelConnectionsParameters.Cresent);
            panelConnectionValues.Add("Length", PanelConnectionsParameters.Length);

            #endregion

            foreach (KeyValuePair<string, double> panelCon in panelConnectionValues)
            {
                if (panelCon.Value == 0)
                {
                    continue;
                }

                switch (panelCon.Key)
                {
                    // "Length" is written to the "A custom" parameter under the "Special Edition
                    // A" flag, not under its own key.
                    case "Length":
                        LineProps.SetParameterValue(element, "Special Edition A", 1);
                        LineProps.SetParameterValue(element, "A custom", panelCon.Value / unitType);
                        break;
                    case "Flange Height":
                        LineProps.SetParameterValue(element, "Special Edition Flange Height", 1);
                        LineProps.SetParameterValue(element, panelCon.Key, panelCon.Value / unitType);
                        break;
                    case "Flange Width":
                        LineProps.SetParameterValue(element, "Special Edition Flange Width", 1);
                        LineProps.SetParameterValue(element, panelCon.Key, panelCon.Value / unitType);
                        break;
                    case "Leg Between":
                        LineProps.SetParameterValue(element, "Special Edition Leg Between Length", 1);
                        LineProps.SetParameterValue(element, panelCon.Key, panelCon.Value / unitType);
                        break;
                    case "Leg Length":
                        LineProps.SetParameterValue(element, "Special Edition Leg Length", 1);
                        LineProps.SetParameterValue(element, panelCon.Key, panelCon.Value / unitType);
                        break;
                    // Flag writes through SetRoundParameters, targeting "AC custom" when the panel
                    // type is Yuvarlak and "AO custom" otherwise; it leaves "Electric current
                    // direction" unchanged.
                    case "Flag":
                        if (PanelConnectionsParameters.pType == ElementEditForm_ForPanelCons.PanelTypes.Yuvarlak)
                            SetRoundParameters(element, panelCon, "AC custom", unitType);
                        else
                            SetRoundParameters(element, panelCon, "AO custom", unitType);
                        break;
                    // Round and Cresent also set "Electric current direction": 0 for Round with
                    // the AO pair and 1 for Cresent with the AC pair. If Flag and one of these are
                    // both nonzero, they write the same custom parameter and whichever is
                    // processed last wins.
                    case "Round":
                        LineProps.SetParameterValue(element, "Electric current direction", 0);
                        LineProps.SetParameterValue(element, "Special edition AO", 1);
                        LineProps.SetParameterValue(element, "AO custom", panelCon.Value / unitType);
                        break;
                    case "Cresent":
                        LineProps.SetParameterValue(element, "Electric current direction", 1);
                        LineProps.SetParameterValue(element, "Special edition AC", 1);
                        LineProps.SetParameterValue(element, "AC custom", panelCon.Value / unitType);
                        break;
                    // Every key added above has its own case, so this branch runs only for a key
                    // added to the dictionary without one; it writes the value under the key's own
                    // name and sets no flag.
                    default:
                        LineProps.SetParameterValue(element, panelCon.Key, panelCon.Value / unitType);
                        break;
                }
            }
        }


        /// <summary>
        /// Builds the flag name by prefixing the parameter name: name "AO custom" gives the flag
        /// "Special edition AO custom", and param.Value / unitType goes to "AO custom".
        /// </summary>
        private void SetRoundParameters(Element element, KeyValuePair<string, double> param, string name, double unitType)
        {
            LineProps.SetParameterValue(element, "Special edition " + name, 1);
            LineProps.SetParameterValue(element, name, param.Value / unitType);
        }

        /// <summary>
        /// Fills a newly placed element from the form selections, but only if it is a
        /// FamilyInstance whose product group matches the selected main group; other elements are
        /// left as they are.
        /// </summary>
        private void InstanceValues(Element element, UnitType unitType)
        {
            FamilyInstance familyInstance = null; // FamilyInstance you want to access :D Pretty Obvious

            try
            {
                // The as cast gives null instead of throwing for elements that are not instances,
                // so the null check below is what filters them out.
                familyInstance = element as FamilyInstance;
            }
            catch (Exception)
            {
            }

            if (familyInstance != null)
            {
                if (IsInstanceOurs(familyInstance))
                {
                    SetTextBoxParameters(familyInstance, unitType);
                }
            }
        }

        /// <summary>
        /// Decides whether the instance belongs to the currently selected product group by reading
        /// its "G_ProductGroup" parameters.
        /// </summary>
        private bool IsInstanceOurs(FamilyInstance familyInstance)
        {
            string s = string.Empty;
            try
            {
                IList<Parameter> parameterList = familyInstance.GetParameters("G_ProductGroup");
                foreach (Parameter parameter in parameterList)
                {
                    try
                    {
                        // A parameter whose AsString is null throws here. The error is shown in a
                        // dialog, and the loop moves on to the next parameter with the same name.
                        if (parameter.AsString().Length > 0)
                        {
                            // The first non-empty value wins; parameters with the same name after
                            // it are not read.
                            s = parameter.AsString();
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            if (s.Length > 0)
            {
                // Exact, case-sensitive comparison with Buttons.MaingGroupName; an empty or
                // missing product group gives false.
                if (s.Equals(Commands.Buttons.MaingGroupName))
                {
                    return true;
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Writes the form width and height to D_Width and D_Height, using their ratio to the
        /// current D_Width to decide whether to keep or swap them. Both parameters must exist on
        /// the element, or LookupParameter gives null and the uncaught exception reaches the
        /// caller.
        /// </summary>
        private void SetParamsAgain(UnitType unitType, Element element)
        {
            bool zero = true;
            // The form width is divided by the unit factor so it is compared in stored units. For
            // example, ProductWidth 300 with factor 100, over a D_Width of 2, gives div 1.5.
            double div = ProductFormSelectedValues.ProductWidth / unitType.UnitFactor / element.LookupParameter("D_Width").AsDouble();

            // A ratio from 1 to 2 inclusive keeps the width as width. Any other ratio, including
            // infinity or NaN from a D_Width of zero, swaps width and height.
            if (1 <= div && div <= 2)
            {
                zero = true;
            }
            else
            {
                zero = false;
            }

            Parameter parameter = null;
            if (zero)
            {
                parameter = element.LookupParameter("D_Width");
                // SetValueString with an "mm" suffix lets Revit parse the number as millimetres,
                // so no unit factor is applied on this path.
                parameter.SetValueString(ProductFormSelectedValues.ProductWidth + "mm");
                parameter = element.LookupParameter("D_Height");
                parameter.SetValueString(ProductFormSelectedValues.ProductHeight + "mm");
            }
            else
            {
                parameter = element.LookupParameter("D_Width");
                parameter.SetValueString(ProductFormSelectedValues.ProductHeight + "mm");
                parameter = element.LookupParameter("D_Height");
                parameter.SetValueString(ProductFormSelectedValues.ProductWidth + "mm");
            }
        }

        /// <summary>
        /// Checks whether the element's current size appears in the standards table for the
        /// selected main group. Returns 1 when the table lists it as height-width, 2 when it lists
        /// it as width-height, and 0 when no row matches.
        /// </summary>
        private int CheckValues(UnitType unitType, Document doc, Element element, string w, string h)
        {
            double d1 = element.LookupParameter(w).AsDouble() * unitType.UnitFactor;
            double d2 = element.LookupParameter(h).AsDouble() * unitType.UnitFactor;

            // With a scaled width of 100 and height of 50, s1 is "50-100" and s2 is "100-50".
            // ToString uses the current culture, so fractional sizes must be written the same way
            // in column 5 to match.
            string s1 = d2.ToString() + "-" + d1.ToString();
            string s2 = d1.ToString() + "-" + d2.ToString();

            foreach (List<string> list in ProductStandarts.ProductValues)
            {
                // Within each row s1 is tested before s2, so a square size returns 1.
                if (ProductStandarts.Main_Group == list[1] && s1 == list[5])
                {
                    return 1;
                }

                if (ProductStandarts.Main_Group == list[1] && s2 == list[5])
                {
                    return 2;
                }
            }

            return 0;
        }

        /// <summary>
        /// Copies from the reference element in three groups, chosen by the status passed to
        /// SetParams: 0 reads integers, 1 reads doubles and 2 reads strings. The string pair
        /// carries the line identity, so the new element shares LineId and Line Name with its
        /// neighbour.
        /// </summary>
        private static void ChangeParameters(Element item, Element refElement)
        {
            SetParams(item, refElement, 0, "EL_IPRate");
            SetParams(item, refElement, 0, "EL_NominalCurrentCode");
            SetParams(item, refElement, 0, "EL_BusbarMaterial");
            SetParams(item, refElement, 1, "EL_BarCount");
            SetParams(item, refElement, 1, "EL_NominalCurrent");
            SetParams(item, refElement, 2, "LineId");
            SetParams(item, refElement, 2, "Line Name");
        }

        /// <summary>
        /// Keeps only the digit characters: "IP55" gives "55". A value with no digits gives an
        /// empty string, which int.Parse in the caller rejects, and the caller's catch shows that
        /// error.
        /// </summary>
        private static string IpRateParse(string value)
        {
            string s1 = string.Empty;
            for (int i = 0; i < value.Length; i++)
            {
                if (char.IsDigit(value[i]))
                {
                    s1 += value[i].ToString();
                }
            }

            return s1;
        }

        /// <summary>
        /// Exact, case-sensitive match: only "Aluminium" maps to "1", and every other name,
        /// including another spelling, maps to "2".
        /// </summary>
        private string Material(string material_name)
        {
            if (material_name.ToString().Equals("Aluminium"))
            {
                return "1";
            }
            return "2";
        }

        /// <summary>
        /// Walks every parameter of the element once and writes each one whose name matches a form
        /// field. Each field has its own try, so a bad entry shows only its own dialog and the
        /// other fields are still written. Nothing is written while a split is in use.
        /// </summary>
        private void SetTextBoxParameters(Element element, UnitType unitType)
        {
            if (!Commands.App.UI.Split.SplitUsingNow)
            {
                foreach (Parameter item in element.Parameters)
                {
                    try
                    {
                        if (item.Definition.Name.Equals("EL_IPRate"))
                        {
                            item.Set(int.Parse(IpRateParse(Commands.Buttons.ProductIPRate)));
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (item.Definition.Name.Equals("EL_NominalCurrentCode"))
                        {
                            item.Set(int.Parse(Commands.Buttons.ProductCode));
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (item.Definition.Name.Equals("EL_BusbarMaterial"))
                        {
                            item.Set(int.Parse(Material(Commands.Buttons.ProductMaterial)));
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (item.Definition.Name.Equals("EL_BarCount"))
                        {
                            item.Set(int.Parse(Commands.Buttons.ProductConductor));
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (item.Definition.Name.Equals("EL_NominalCurrent"))
                        {
                            // The ampere text is parsed as a double and divided by the same unit
                            // factor before it is stored.
                            item.Set(double.Parse(Commands.Buttons.ProductAmpere) / unitType.UnitFactor);
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (item.Definition.Name.Equals("Line Name"))
                        {
                            // An empty form line name generates "Line" followed by App.count and
                            // then increments the count: with count 3 this instance gets "Line3"
                            // and the next unnamed one gets "Line4".
                            if (string.IsNullOrEmpty(Commands.Buttons.ProductLineName))
                            {
                                item.Set("Line" + App.count);
                                App.count++;
                            }
                            else
                            {
                                item.Set(Commands.Buttons.ProductLineName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (item.Definition.Name.Equals("LineId"))
                        {
                            // Each element filled here gets a new GUID, which starts a new line
                            // identity; elements later placed next to it copy this value through
                            // ChangeParameters instead.
                            string id = Guid.NewGuid().ToString();
                            item.Set(id);
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    // Width and height from the standards table; both stay 0 when no row matches
                    // the current selections.
                    double[] value = GetDWidthDHeight();

                    try
                    {
                        if (item.Definition.Name.Equals("D_Width"))
                        {
                            try
                            {
                                item.Set(value[0] / unitType.UnitFactor);
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        // A height found in the conductor specifications takes precedence over the
                        // table height; value[1] is used only when none is found.
                        string height = FindHeightByConductor(Commands.Buttons.MaingGroupName, Commands.Buttons.ProductConductor);


                        if (string.IsNullOrEmpty(height)) {
                            if (item.Definition.Name.Equals("D_Height")) {
                                try {
                                    item.Set(value[1] / unitType.UnitFactor);
                                }
                                catch { }
                            }
                        }

                        else //height found directly
                        {
                            if (item.Definition.Name.Equals("D_Height")) {
                                try {
                                    item.Set(Convert.ToDouble(height) / unitType.UnitFactor);
                                }
                                catch { }
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), @ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the busbar height text of the first conductor specification that matches both
        /// the product group and the conductor, or an empty string when none matches.
        /// </summary>
        private string FindHeightByConductor(string productGroupName, string conductorType)
        {
            string height = string.Empty;

            // A leading zero is added only when the text contains no '0' at all: "4" becomes "04",
            // while "10" and "04" stay as they are.
            if (!conductorType.Contains("0"))
            {
                conductorType = "0" + conductorType;
            }

            foreach (var item in App.busbarProductsConductorSpesifications)
            {
                if (item.productGroupName == productGroupName && item.conductor == conductorType)
                {
                    height = item.busbarHeight;
                    break;
                }

            }

            return height;
        }

        /// <summary>
        /// Finds the first standards row whose columns 1 to 4 equal the selected main group,
        /// material, ampere and code, then splits column 5 on '-' into width and height: "100-50"
        /// gives {100, 50}. Columns are compared as text, so "250" does not match "250.0".
        /// </summary>
        private double[] GetDWidthDHeight()
        {
            double[] value = new double[2];

            foreach (List<string> item in ProductStandarts.ProductValues)
            {
                if (item[1].Equals(Commands.Buttons.MaingGroupName)&& Commands.Buttons.ProductMaterial.Equals(item[2]) && item[3].Equals(Commands.Buttons.ProductAmpere) && item[4].Equals(Commands.Buttons.ProductCode))
                {
                    string[] parsed = item[5].Split('-');

                    value[0] = Convert.ToDouble(parsed[0]);
                    value[1] = Convert.ToDouble(parsed[1]);
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// Copies the same kind of values as the two-argument overload, but with direct lookups and
        /// no try blocks, so a missing parameter on either element throws to the caller;
        /// EL_BarCount is read as an integer here.
        /// </summary>
        private static void ChangeParameters(Element item, Element refElement, bool old)
        {
            Parameter element = null;
            element = item.LookupParameter("LineId");
            element.Set(refElement.LookupParameter("LineId").AsString());
            element = item.LookupParameter("Line Name");
            element.Set(refElement.LookupParameter("Line Name").AsString());
            element = item.LookupParameter("EL_NominalCurrent");
            element.Set(refElement.LookupParameter("EL_NominalCurrent").AsDouble());
            element = item.LookupParameter("EL_BarCount");
            element.Set(refElement.LookupParameter("EL_BarCount").AsInteger());
            element = item.LookupParameter("EL_BusbarMaterial");
            element.Set(refElement.LookupParameter("EL_BusbarMaterial").AsInteger());
            element = item.LookupParameter("EL_IPRate");
            element.Set(refElement.LookupParameter("EL_IPRate").AsInteger());
            element = item.LookupParameter("EL_NominalCurrentCode");
            element.Set(refElement.LookupParameter("EL_NominalCurrentCode").AsInteger());
        }

        /// <summary>
        /// For each parameter on item named LookupParameter_name (GetParameters can return more
        /// than one), stores the reference element's value read as integer (statu 0), double (1) or
        /// string (2); any other statu does nothing. Errors, such as the reference lacking the
        /// parameter, are swallowed parameter by parameter.
        /// </summary>
        private static void SetParams(Element item, Element refElement, int statu, string LookupParameter_name)
        {
            if (statu.Equals(0))
            {
                foreach (Parameter parameter in item.GetParameters(LookupParameter_name))
                {
                    // Under status 0, a parameter named "Straight" is set to 0 instead of being
                    // copied.
                    if (LookupParameter_name.Equals("Straight"))
                    {
                        parameter.Set(0);
                    }
                    else
                    {
                        try
                        {
                            parameter.Set(refElement.LookupParameter(LookupParameter_name).AsInteger());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            if (statu.Equals(1))
            {
                foreach (Parameter parameter in item.GetParameters(LookupParameter_name))
                {
                    try
                    {
                        parameter.Set(refElement.LookupParameter(LookupParameter_name).AsDouble());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (statu.Equals(2))
            {
                foreach (Parameter parameter in item.GetParameters(LookupParameter_name))
                {
                    try
                    {
                        parameter.Set(refElement.LookupParameter(LookupParameter_name).AsString());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns the static id set by the constructor, which must be the same id the updater was
        /// registered with.
        /// </summary>
        public UpdaterId GetUpdaterId()
        {
            return m_updaterId;
        }

        public ChangePriority GetChangePriority()
        {
            // Revit uses this priority group to order this updater against other updaters that
            // react to the same change.
            return ChangePriority.FloorsRoofsStructuralWalls;
        }

        public string GetUpdaterName()
        {
            // This name and the description below are the strings Revit shows to identify this
            // updater.
            return "Wall Type Updater";
        }

        public string GetAdditionalInformation()
        {
            return "Wall type updater example: updates all newly created walls to a special wall";
        }
        #endregion
    }
}
