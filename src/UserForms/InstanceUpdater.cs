/*
 * Fills in parameters on elements that have just been added to a Revit document, driven by
 * selections held in static fields of other classes. Revit calls Execute once per batch of added
 * elements. It does nothing while a synchronization, a drawing or a split is in progress. In
 * transition mode each added family instance goes to the transition helpers. Otherwise each
 * element first gets the panel and transformer connection overrides, then either receives values
 * from the current product selection (no neighbour found) or copies line parameters from a nearby
 * element. A small form raises an external event as soon as it loads, and CombData holds the
 * command data shared with that path.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.UserForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using View = Autodesk.Revit.DB.View;

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// Revit updater whose identity lives in static fields, so Register, Unregister and
    /// GetUpdaterId act on the id set by the most recent constructor call. Calling Register or
    /// Unregister before any instance exists passes a null id.
    /// </summary>
    public class InstanceUpdater : IUpdater
    {
        /// <summary>
        /// Static, so every instance shares it, and each new constructor call overwrites it.
        /// </summary>
        static AddInId m_appId;
        static UpdaterId m_updaterId;

        public InstanceUpdater(AddInId id)
        {
            m_appId = id;
            // A fixed GUID combined with the add-in id gives the same updater identity each time
            // the add-in loads, which Revit needs in order to match its triggers to this updater.
            m_updaterId = new UpdaterId(m_appId, new Guid("39166bc1-4c0c-4833-aa86-8ee7350c8053"));
        }

        /// <summary>
        /// Only switches an updater on through UpdaterRegistry.EnableUpdater; the updater must
        /// already be registered with the registry for this to have an effect.
        /// </summary>
        public static void Register()
        {
            UpdaterRegistry.EnableUpdater(m_updaterId);
        }

        public static void Unregister()
        {
            // While disabled, Revit does not call Execute, so added elements keep whatever values
            // they were created with.
            UpdaterRegistry.DisableUpdater(m_updaterId);
        }

        /// <summary>
        /// Entry point Revit calls for each batch of triggered changes. Only added element ids are
        /// read; modified and deleted ids in the same batch are ignored. Every branch either
        /// returns early or processes each added element inside its own try block, so one failing
        /// element does not stop the others.
        /// </summary>
        public void Execute(UpdaterData data)
        {
            // While Flag.isSynchronizing is set, every added element is left as it is.
            if (Flag.isSynchronizing)
            {
                return;
            }

            Document doc = data.GetDocument();
            // Built once per batch and shared by every element in it. Its UnitFactor is the
            // divisor used throughout to turn the static selection values into the numbers written
            // to parameters.
            UnitType unitType = new UnitType(doc);

            // When App.drawing is true the whole body is skipped, so elements placed during a
            // drawing operation get none of the values below.
            if (!App.drawing)
            {
                // Check for the "Split" command
                if (Busbar_2025.Commands.App.UI.Split.SplitUsingNow)
                {
                    // Elements created by a split keep the values the split gave them.
                    return;
                }

                // Transition mode is chosen from the name of the last clicked button; in that mode
                // neither the connection overrides nor the neighbour logic below run.
                if (Busbar_2025.Commands.App.UI.InterfaceItems.ClickedButtonsName.Contains("Transition"))
                {
                    // Each added element is handled on its own; an exception for one is swallowed
                    // and the loop goes on with the next id.
                    foreach (ElementId elementId in data.GetAddedElementIds())
                    {
                        try
                        {
                            Element element = doc.GetElement(elementId);
                            if (element != null)
                            {
                                // Anything that is not a family instance is skipped, because both
                                // helpers take a FamilyInstance.
                                if (element is Autodesk.Revit.DB.FamilyInstance)
                                {
                                    // The transition parameters are written first, and
                                    // ParameterController then runs over the instance that already
                                    // carries them.
                                    TransitionModuleHelper.ParameterSetter(doc, element as FamilyInstance, unitType.UnitFactor);

                                    // A fresh controller per element; nothing carries over between
                                    // elements in the same batch.
                                    ParameterController parameterController = new ParameterController(element as FamilyInstance, doc);
                                    parameterController.ControlParameters();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                else
                {
                    // Default path for every added element when transition mode is not active.
                    foreach (ElementId ad in data.GetAddedElementIds())
                    {
                        Autodesk.Revit.DB.Element element = null;
                        Autodesk.Revit.DB.Element nearElement = null;
                        Autodesk.Revit.DB.Element new_nearElement = null;

                        try
                        {
                            element = doc.GetElement(ad);
                            if (element != null)
                            {
                                // Two separate neighbour lookups: new_nearElement is used only for
                                // rotation, while the presence of either one decides between
                                // seeding values and copying them. SetPanelConnections and
                                // SetTrafoConnections run right after, on every element, before
                                // that decision is made.
                                new_nearElement = Busbar_2025.Commands.Helper.NearInstance(element);
                                nearElement = Busbar_2025.Commands.Helper.NearElement(element);

                                /*Machine Part*/
                                SetPanelConnections(element, unitType.UnitFactor);
                                /*TR_71 Part*/
                                SetTrafoConnections(element, unitType.UnitFactor);

                                // With no neighbour at all the element starts a line of its own
                                // and takes its values from the current product selection.
                                if (new_nearElement == null && nearElement == null)
                                {
                                    InstanceValues(element, unitType);
                                }
                                else
                                {
                                    // When only nearElement was found, new_nearElement is null,
                                    // GetType throws and this catch skips rotation, so the
                                    // parameters are still copied on the next step.
                                    try
                                    {
                                        // Compares the runtime type name exactly, so only a
                                        // FamilyInstance itself triggers rotation.
                                        if (new_nearElement.GetType().Name.Equals("FamilyInstance"))
                                        {
                                            Busbar_2025.Commands.Helper.RotateIfNecessary(element, new_nearElement, doc);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                    }

                                    // NearElement is called again here rather than reusing the
                                    // nearElement fetched above. The copy joins the new element to
                                    // the neighbour's line: same LineId, line name and electrical
                                    // values.
                                    ChangeParameters(element, Busbar_2025.Commands.Helper.NearElement(element));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the transformer connection overrides held in TrafoConnectionsParameters onto the
        /// element. unitType is the divisor applied to each length. For example, if the factor is
        /// 304.8, a stored value of 600 is written as about 1.969.
        /// </summary>
        private void SetTrafoConnections(Autodesk.Revit.DB.Element element, double unitType)
        {
            // TR71Special uses the A-B to D-E segment set. Every other trafo type uses the L1-N to
            // PE-L3 set plus the axis and throat lengths.
            if (TrafoConnectionsParameters.CurrentTrafoType == TrafoConnectionsParameters.TrafoTypes.TR71Special)
            {
                // Rebuilt on each call from the current static values. The keys only select a
                // switch case and are not themselves parameter names, except where a case writes a
                // parameter with the same name.
                Dictionary<string, double> trafoParameters = new Dictionary<string, double>
                {
                    { "Start custom", TrafoConnectionsParameters.StartCustom },
                    { "A-B custom", TrafoConnectionsParameters.AB },
                    { "B-C custom", TrafoConnectionsParameters.BC },
                    { "C-D custom", TrafoConnectionsParameters.CD },
                    { "D-E custom", TrafoConnectionsParameters.DE },
                    { "Finish custom", TrafoConnectionsParameters.FinishCustom },
                    { "Leg Length", TrafoConnectionsParameters.LegLength },
                };

                foreach (KeyValuePair<string, double> paramPair in trafoParameters)
                {
                    // A zero value means no override was given, so the element keeps its family
                    // default for that parameter and its special-edition switch is left alone.
                    if (paramPair.Value != 0)
                    {
                        switch (paramPair.Key)
                        {
                            case "Start custom":
                                // Each case writes two parameters: it turns on the segment's
                                // special-edition switch (1), then writes the custom length. The
                                // switch names do not follow one pattern ("Start Special Edition"
                                // and "Special edition A-B"), so each case names them by hand.
                                LineProps.SetParameterValue(element, "Start Special Edition", 1);
                                LineProps.SetParameterValue(element, "Start custom", paramPair.Value / unitType);
                                break;
                            case "A-B custom":
                                LineProps.SetParameterValue(element, "Special edition A-B", 1);
                                LineProps.SetParameterValue(element, "A-B custom", paramPair.Value / unitType);
                                break;
                            case "B-C custom":
                                LineProps.SetParameterValue(element, "Special edition B-C", 1);
                                LineProps.SetParameterValue(element, "B-C custom", paramPair.Value / unitType);
                                break;
                            case "C-D custom":
                                LineProps.SetParameterValue(element, "Special edition C-D", 1);
                                LineProps.SetParameterValue(element, "C-D custom", paramPair.Value / unitType);
                                break;
                            case "D-E custom":
                                LineProps.SetParameterValue(element, "Special edition D-E", 1);
                                LineProps.SetParameterValue(element, "D-E custom", paramPair.Value / unitType);
                                break;
                            case "Finish custom":
                                LineProps.SetParameterValue(element, "Finish Special Edition", 1);
                                LineProps.SetParameterValue(element, "Finish custom", paramPair.Value / unitType);
                                break;
                            // SetPanelConnections writes this same "Leg Length" parameter and runs
                            // first in Execute. When both settings are nonzero, the transformer
                            // value overwrites the panel value.
                            case "Leg Length":
                                LineProps.SetParameterValue(element, "Special Edition Leg Length", 1);
                                LineProps.SetParameterValue(element, "Leg Length", paramPair.Value / unitType);
                                break;
                        }
                    }
                }

            }
            else
            {
                // Also covers any trafo type other than TR71Special, so a non-special setting with
                // all values at zero writes nothing.
                Dictionary<string, double> trafoParameters = new Dictionary<string, double>
                {
                    { "Start custom", TrafoConnectionsParameters.StartCustom },
                    { "L1-N custom", TrafoConnectionsParameters.L1N },
                    { "L2-L1 custom", TrafoConnectionsParameters.L2L1 },
                    { "L3-L2 custom",TrafoConnectionsParameters.L3L2 },
                    { "PE-L3 custom", TrafoConnectionsParameters.PEL3 },
                    { "Finish custom", TrafoConnectionsParameters.FinishCustom },
                    { "Leg Length", TrafoConnectionsParameters.LegLength },
                    { "Axis Dimension custom", TrafoConnectionsParameters.AxisLength },
                    { "Throat Length custom", TrafoConnectionsParameters.ThroatLength },
                };

                foreach (KeyValuePair<string, double> paramPair in trafoParameters)
                {
                    if (paramPair.Value != 0)
                    {
                        switch (paramPair.Key)
                        {
                            case "Start custom":
                                LineProps.SetParameterValue(element, "Start Special Edition", 1);
                                LineProps.SetParameterValue(element, "Start custom", paramPair.Value / unitType);
                                break;
                            case "L1-N custom":
                                LineProps.SetParameterValue(element, "Special edition L1-N", 1);
                                LineProps.SetParameterValue(element, "L1-N custom", paramPair.Value / unitType);
                                break;
                            case "L2-L1 custom":
                                LineProps.SetParameterValue(element, "Special edition L2-L1", 1);
                                LineProps.SetParameterValue(element, "L2-L1 custom", paramPair.Value / unitType);
                                break;
                            case "L3-L2 custom":
                                LineProps.SetParameterValue(element, "Special edition L3-L2", 1);
                                LineProps.SetParameterValue(element, "L3-L2 custom", paramPair.Value / unitType);
                                break;
                            case "PE-L3 custom":
                                LineProps.SetParameterValue(element, "Special edition PE-L3", 1);
                                LineProps.SetParameterValue(element, "PE-L3 custom", paramPair.Value / unitType);
                                break;
                            case "Finish custom":
                                LineProps.SetParameterValue(element, "Finish Special Edition", 1);
                                LineProps.SetParameterValue(element, "Finish custom", paramPair.Value / unitType);
                                break;
                            case "Leg Length":
                                LineProps.SetParameterValue(element, "Special Edition Leg Length", 1);
                                LineProps.SetParameterValue(element, "Leg Length", paramPair.Value / unitType);
                                break;

                            // The axis dimension and throat length overrides exist only in this
                            // branch; a TR71Special setting never writes them.
                            case "Axis Dimension custom":
                                LineProps.SetParameterValue(element, "Special Edition Axis Dimension", 1);
                                LineProps.SetParameterValue(element, "Axis Dimension custom", paramPair.Value / unitType);
                                break;
                            case "Throat Length custom":
                                LineProps.SetParameterValue(element, "Special Edition Throat Length", 1);
                                LineProps.SetParameterValue(element, "Throat Length custom", paramPair.Value / unitType);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the panel connection overrides held in PanelConnectionsParameters, following the
        /// same rule as the transformer method: nonzero values turn on a special-edition switch and
        /// write the value divided by unitType. Flag, Round and Cresent also pick which of the AO
        /// and AC parameters receives the value.
        /// </summary>
        private void SetPanelConnections(Autodesk.Revit.DB.Element element, double unitType)
        {
            // The "Length" key is stored on the element as "A custom", not under its own name.
            Dictionary<string, double> panelParameters = new Dictionary<string, double>
            {
                { "Flange Height", PanelConnectionsParameters.FlangeHeight },
                { "Flange Width", PanelConnectionsParameters.FlangeWidth },
                { "Leg Between", PanelConnectionsParameters.LegBetween },
                { "Leg Length", PanelConnectionsParameters. LegLength },
                { "Flag", PanelConnectionsParameters.Flag},
                { "Round", PanelConnectionsParameters.Round},
                { "Cresent", PanelConnectionsParameters.Cresent},
                { "Length", PanelConnectionsParameters.Length}
            };

            foreach (KeyValuePair<string, double> paramPair in panelParameters)
            {
                if (paramPair.Value != 0)
                {
                    switch (paramPair.Key)
                    {
                        // A nonzero Length turns on "Special Edition A" and writes the length to
                        // "A custom".
                        case "Length":
                            LineProps.SetParameterValue(element, "Special Edition A", 1);
                            LineProps.SetParameterValue(element, "A custom", paramPair.Value / unitType);
                            break;

                        case "Flange Height":
                            LineProps.SetParameterValue(element, "Special Edition Flange Height", 1);
                            LineProps.SetParameterValue(element, "Flange Height", paramPair.Value / unitType);
                            break;

                        case "Flange Width":
                            LineProps.SetParameterValue(element, "Special Edition Flange Width", 1);
                            LineProps.SetParameterValue(element, "Flange Width", paramPair.Value / unitType);
                            break;

                        case "Leg Between":
                            LineProps.SetParameterValue(element, "Special Edition Leg Between Length", 1);
                            LineProps.SetParameterValue(element, "Leg Between", paramPair.Value / unitType);
                            break;

                        // The same "Leg Length" parameter is written again by SetTrafoConnections
                        // afterwards, so a nonzero transformer leg length takes precedence.
                        case "Leg Length":
                            LineProps.SetParameterValue(element, "Special Edition Leg Length", 1);
                            LineProps.SetParameterValue(element, "Leg Length", paramPair.Value / unitType);
                            break;

                        // When pType is Yuvarlak the Flag value goes to "AC custom", otherwise to
                        // "AO custom". The switch name is built by SetRoundParameters.
                        case "Flag":
                            if (PanelConnectionsParameters.pType == ElementEditForm_ForPanelCons.PanelTypes.Yuvarlak)
                            {
                                SetRoundParameters(element, paramPair, "AC custom", unitType);
                            }
                            else
                            {
                                SetRoundParameters(element, paramPair, "AO custom", unitType);
                            }
                            break;

                        // Round sets the current direction to 0 and writes AO; Cresent sets it to
                        // 1 and writes AC. Flag, Round and Cresent can all target the AO or AC
                        // parameters, so when more than one is nonzero, whichever is handled last
                        // leaves its value.
                        case "Round":
                            LineProps.SetParameterValue(element, "Electric current direction", 0);
                            LineProps.SetParameterValue(element, "Special edition AO", 1);
                            LineProps.SetParameterValue(element, "AO custom", paramPair.Value / unitType);
                            break;

                        case "Cresent":
                            LineProps.SetParameterValue(element, "Electric current direction", 1);
                            LineProps.SetParameterValue(element, "Special edition AC", 1);
                            LineProps.SetParameterValue(element, "AC custom", paramPair.Value / unitType);
                            break;

                        default:
                            LineProps.SetParameterValue(element, paramPair.Key, paramPair.Value / unitType);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the switch name by prefixing the value parameter's name. For example, "AO custom"
        /// turns on "Special edition AO custom" and then receives param.Value divided by unitType.
        /// </summary>
        private void SetRoundParameters(Autodesk.Revit.DB.Element element, KeyValuePair<string, double> param, string name, double unitType)
        {
            LineProps.SetParameterValue(element, "Special edition " + name, 1);
            LineProps.SetParameterValue(element, name, param.Value / unitType);
        }

        /// <summary>
        /// Applies the current product selection to a standalone element. Exceptions are swallowed
        /// here, so a failure only skips that element's values.
        /// </summary>
        private void InstanceValues(Autodesk.Revit.DB.Element element, UnitType unitType)
        {
            Autodesk.Revit.DB.FamilyInstance familyInstance = null;
            try
            {
                // The as-cast gives null for any element that is not a family instance.
                familyInstance = element as Autodesk.Revit.DB.FamilyInstance;

                // Only instances whose product group matches the selected main group receive the
                // selection values.
                if (!familyInstance.Equals(null) && IsInstanceOurs(familyInstance))
                {
                    SetTextBoxParameters(familyInstance, unitType);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the first non-empty "G_ProductGroup" value on the instance and returns true only
        /// when it equals Buttons.MaingGroupName exactly, with case-sensitive ordinal comparison. A
        /// missing or empty product group gives false.
        /// </summary>
        private bool IsInstanceOurs(Autodesk.Revit.DB.FamilyInstance familyInstance)
        {
            string productGroup = string.Empty;

            try
            {
                // GetParameters can return several parameters with the same name, so each is tried
                // in turn until one holds text.
                IList<Autodesk.Revit.DB.Parameter> parameters = familyInstance.GetParameters("G_ProductGroup");

                foreach (Autodesk.Revit.DB.Parameter par in parameters)
                {
                    try
                    {
                        // A parameter whose AsString returns null throws here. The exception text
                        // is shown in a dialog and the loop moves on to the next parameter.
                        if (par.AsString().Length > 0)
                        {
                            productGroup = par.AsString();
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            // An empty productGroup means no parameter held text, which always gives false.
            if (productGroup.Length > 0)
            {
                if (productGroup.Equals(Busbar_2025.Commands.Buttons.MaingGroupName))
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

        private void SetParamsAgain(UnitType unitType, Autodesk.Revit.DB.Element element)
        {
            bool isTrue = true;

            double val = Busbar_2025.Commands.ProductFormSelectedValues.ProductWidth / unitType.UnitFactor;
            if (val / element.LookupParameter("D_Width").AsDouble() >= 1 && 2 >= val / element.LookupParameter("D_Width").AsDouble())
            {
                isTrue = true;
            }
            else
            {
                isTrue = false;
            }

            if (isTrue)
            {
                element.LookupParameter("D_Width").SetValueString(Busbar_2025.Commands.ProductFormSelectedValues.ProductWidth.ToString() + "mm");
                element.LookupParameter("D_Height").SetValueString(Busbar_2025.Commands.ProductFormSelectedValues.ProductHeight.ToString() + "mm");
            }
            else
            {
                element.LookupParameter("D_Width").SetValueString(Busbar_2025.Commands.ProductFormSelectedValues.ProductHeight.ToString() + "mm");
                element.LookupParameter("D_Height").SetValueString(Busbar_2025.Commands.ProductFormSelectedValues.ProductWidth.ToString() + "mm");
            }
        }

        private int CheckValues(UnitType unitType, Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Element element, string w, string h)
        {
            double x = (element.LookupParameter(w).AsDouble()) * unitType.UnitFactor; // actual value mm
            double y = (element.LookupParameter(h).AsDouble()) * unitType.UnitFactor; // actual value mm

            string p1_p2 = y.ToString() + "-" + x.ToString();
            string p2_p1 = x.ToString() + "-" + y.ToString();

            foreach (List<string> item in ProductStandarts.ProductValues)
            {
                if (ProductStandarts.Main_Group == item[1] && p1_p2 == item[5])
                {
                    return 1;
                }
                else if (ProductStandarts.Main_Group == item[1] && p2_p1 == item[5])
                {
                    return 2;
                }
            }

            return default;
        }

        /// <summary>
        /// Copies line data from refElement onto item: three integer codes, two doubles and two
        /// strings. The second argument of each SetParams call picks how the value is read and
        /// written. Because LineId is copied rather than newly generated, the added element joins
        /// the neighbour's line.
        /// </summary>
        private static void ChangeParameters(Autodesk.Revit.DB.Element item, Autodesk.Revit.DB.Element refElement)
        {
            SetParams(item, refElement, 0, "EL_IPRate"); // int
            SetParams(item, refElement, 0, "EL_NominalCurrentCode"); // int
            SetParams(item, refElement, 0, "EL_BusbarMaterial"); // int

            SetParams(item, refElement, 1, "EL_BarCount"); // double
            SetParams(item, refElement, 1, "EL_NominalCurrent"); // double

            SetParams(item, refElement, 2, "LineId"); // string
            SetParams(item, refElement, 2, "Line Name"); // string
        }

        /// <summary>
        /// Extracts digits from a string
        /// </summary>
        /// <param name="value"> Value is being passed</param>
        /// <returns> Returns string value</returns>
        private static string IpRateParse(string value)
        {
            string datas = string.Empty;

            // Keeps only digit characters in their original order, so "IP54" becomes "54". A value
            // with no digits returns "", and int.Parse on that at the EL_IPRate step throws and is
            // reported in a dialog.
            for (int i = 0; i < value.Length; i++)
            {
                if (char.IsDigit(value[i]))
                {
                    datas += value[i];
                }
            }

            return datas;
        }

        /// <summary>
        /// Метод получает название типа материала и возвращает его значение
        /// </summary>
        /// <param name="material_name">Тип материала</param>
        /// <returns>Возвращает тип материала из параметра Материал</returns>
        private string Material(string material_name)
        {
            // Matching is exact and case-sensitive: only "Aluminium" gives "1", and every other
            // name, including other spellings, gives "2".
            string mat = material_name.ToString();
            string value = string.Empty;

            if (mat.Equals("Aluminium"))
            {
                value = "1";
            }
            else
            {
                value = "2";
            }

            return value;
        }

        /// <summary>
        /// Walks every parameter on the element and sets the ones whose names match the current
        /// product selection. Each parameter name has its own try block, so a bad value for one
        /// field shows a dialog with the exception text but does not stop the others from being
        /// set.
        /// </summary>
        private void SetTextBoxParameters(Autodesk.Revit.DB.Element element, UnitType unitType)
        {
            // Same guard as in Execute: nothing is written while a split is in progress.
            if (!Busbar_2025.Commands.App.UI.Split.SplitUsingNow)
            {
                foreach (Parameter parameter in element.Parameters)
                {
                    #region Try Catch Region

                    try
                    {
                        if (parameter.Definition.Name.Equals("EL_IPRate"))
                        {
                            // The stored IP rate text is reduced to its digits before parsing, so
                            // a value like "IP65" is written as the integer 65.
                            parameter.Set(int.Parse(IpRateParse(Busbar_2025.Commands.Buttons.ProductIPRate)));
                        }
                    } 
                    
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (parameter.Definition.Name.Equals("EL_NominalCurrentCode"))
                        {
                            // ProductCode must be a plain integer string; anything else throws and
                            // is reported.
                            parameter.Set(int.Parse(Busbar_2025.Commands.Buttons.ProductCode));
                        }
                    }
                    
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (parameter.Definition.Name.Equals("EL_BusbarMaterial"))
                        {
                            // The material name becomes integer code 1 or 2 through Material.
                            parameter.Set(int.Parse(Material(Busbar_2025.Commands.Buttons.ProductMaterial)));
                        }
                    }
                    
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                    
                    try
                    {
                        if (parameter.Definition.Name.Equals("EL_BarCount"))
                        {
                            // EL_BarCount is written as an integer parsed from the conductor
                            // selection. The same text is passed to FindHeightByConductor below.
                            parameter.Set(int.Parse(Busbar_2025.Commands.Buttons.ProductConductor));
                        }
                    }
                    
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (parameter.Definition.Name.Equals("EL_NominalCurrent"))
                        {
                            // Unlike the integer fields, the nominal current is divided by
                            // UnitFactor before it is written.
                            parameter.Set(double.Parse(Busbar_2025.Commands.Buttons.ProductAmpere) / unitType.UnitFactor);
                        }
                    }
                    
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        if (parameter.Definition.Name.Equals("Line Name"))
                        {
                            // Without a chosen line name the element gets "Line" plus the running
                            // App.count, and the counter is advanced. For example, with count at 3
                            // this element gets "Line3" and the next unnamed one gets "Line4".
                            if (string.IsNullOrEmpty(Busbar_2025.Commands.Buttons.ProductLineName))
                            {
                                parameter.Set("Line" + App.count.ToString());
                                ++App.count;
                            }
                            else
                            {
                                parameter.Set(Busbar_2025.Commands.Buttons.ProductLineName);
                            }
                        }
                    }
                    
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                    
                    try
                    {
                        if (parameter.Definition.Name.Equals("LineId"))
                        {
                            // A fresh GUID per standalone element, so each one starts its own
                            // line. Elements placed near an existing one copy its LineId through
                            // ChangeParameters instead.
                            string uniqueID = Guid.NewGuid().ToString();
                            parameter.Set(uniqueID);
                        }
                    }
                    
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    // Both entries stay 0 when no product row matches, and D_Width and D_Height
                    // are then written as 0.
                    double[] values = GetDWidthDHeight();

                    try
                    {
                        if (parameter.Definition.Name.Equals("D_Width"))
                        {
                            try
                            {
                                // The inner catch is silent, so a failed width write shows no
                                // dialog, unlike the other fields.
                                parameter.Set(values[0] / unitType.UnitFactor);
                            }
                            catch
                            {
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    try
                    {
                        // A height from the conductor table takes precedence. The product table
                        // height in values[1] is used only when no conductor row matches.
                        string result = FindHeightByConductor(Busbar_2025.Commands.Buttons.MaingGroupName, Busbar_2025.Commands.Buttons.ProductConductor);
                        if (string.IsNullOrEmpty(result))
                        {
                            if (parameter.Definition.Name.Equals("D_Height"))
                            {
                                try
                                {
                                    parameter.Set(values[1] / unitType.UnitFactor);
                                }
                                catch
                                {
                                }
                            }
                        }
                        else
                        {
                            if (parameter.Definition.Name.Equals("D_Height"))
                            {
                                try
                                {
                                    parameter.Set(Convert.ToDouble(result) / unitType.UnitFactor);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Finds height for selected product model.
        /// </summary>
        /// <param name="productGroupName">Selected busbar</param>
        /// <param name="conductorType">Selected Conductor Type</param>
        /// <returns>Returns specified heights for selected product.</returns>
        private string FindHeightByConductor(string productGroupName, string conductorType)
        {
            // Returns the first busbarHeight whose group name and conductor both match exactly, or
            // "" when none does. The caller treats "" as a signal to fall back to the product
            // table height.
            string height = string.Empty;

            // Adds a leading "0" only when the text has no '0' anywhere. So "4" becomes "04",
            // while "10" stays "10" because it already contains one.
            if (!conductorType.Contains("0"))
            {
                conductorType = "0" + conductorType;
            }

            foreach (Busbar_PlugIn_Product_Heights_By_Conductors item in App.busbarProductsConductorSpesifications)
            {
                // Stops at the first matching entry, so the order of
                // App.busbarProductsConductorSpesifications decides between duplicate entries.
                if (item.productGroupName == productGroupName && item.conductor == conductorType)
                {
                    height = item.busbarHeight;
                    break;
                }
            }

            return height;
        }

        /// <summary>
        /// Gets D_Width and D_Height properties respect to their model selections 
        /// </summary>
        /// <returns>Returns array values of d_width and d_height</returns>
        private double[] GetDWidthDHeight()
        {
            // Scans ProductStandarts.ProductValues for the row whose columns 1 to 4 equal the
            // selected group, material, ampere and code, then splits column 5 on '-' into width
            // and height. For example, "120-60" gives [120, 60]. Without a match both stay 0.
            double[] array = new double[2];

            foreach (List<string> item in ProductStandarts.ProductValues)
            {
                if (item[1].Equals(Busbar_2025.Commands.Buttons.MaingGroupName) && Busbar_2025.Commands.Buttons.ProductMaterial.Equals(item[2]) && item[3].Equals(Busbar_2025.Commands.Buttons.ProductAmpere) && item[4].Equals(Busbar_2025.Commands.Buttons.ProductCode))
                {
                    string[] splt = item[5].Split('-');
                    array[0] = Convert.ToDouble(splt[0]);
                    array[1] = Convert.ToDouble(splt[1]);
                    // Only the first matching row is used.
                    break;
                }
            }

            return array;
        }

        /// <summary>
        /// Инициализирует параметры  конкретного элемента с параметрами другого элемента
        /// </summary>
        /// <param name="item">Элемент, параметры которого будут изменены</param>
        /// <param name="refElement">Элемент-источник параметров</param>
        /// <param name="old">Используется для изменения параметров переджазных шин</param>
        private static void ChangeParameters(Autodesk.Revit.DB.Element item, Autodesk.Revit.DB.Element refElement, bool old)
        {
            item.LookupParameter("LineId").Set(refElement.LookupParameter("LineId").AsString());
            item.LookupParameter("Line Name").Set(refElement.LookupParameter("Line Name").AsString());
            item.LookupParameter("EL_NominalCurrent").Set(refElement.LookupParameter("EL_NominalCurrent").AsDouble());
            item.LookupParameter("EL_BarCount").Set(refElement.LookupParameter("EL_BarCount").AsInteger());
            item.LookupParameter("EL_BusbarMaterial").Set(refElement.LookupParameter("EL_BusbarMaterial").AsInteger());
            item.LookupParameter("EL_IPRate").Set(refElement.LookupParameter("EL_IPRate").AsInteger());
            item.LookupParameter("EL_NominalCurrentCode").Set(refElement.LookupParameter("EL_NominalCurrentCode").AsInteger());
        }

        /// <summary>
        /// Универсальный метод для установки параметра тестового элемента, на основе параметра элемента-источника.
        /// </summary>
        /// <param name="item">Тестовый элемент</param>
        /// <param name="refElement">Элемент-источник</param>
        /// <param name="statu">Указывает на тип параметра. 0 - int, 1 - double, 2 - string</param>
        /// <param name="LookupParameter_name">Имя параметра, который необходимо установить</param>
        private static void SetParams(Autodesk.Revit.DB.Element item, Autodesk.Revit.DB.Element refElement, int statu, string LookupParameter_name)
        {
            #region Если элемент-источник имеет тип Integer
            // Status 0 reads the source value as an integer, 1 as a double and 2 as a string.
            // Every parameter on item with the given name is set from the first parameter of that
            // name on refElement.
            if (statu.Equals(0))
            {
                // GetParameters may return several same-named parameters; each one gets the same
                // source value.
                foreach (Parameter item_par in item.GetParameters(LookupParameter_name))
                {
                    if (LookupParameter_name.Equals("Straight"))
                    {
                        item_par.Set(0);
                    }
                    else
                    {
                        try
                        {
                            // Failures here are swallowed silently, for example a null refElement
                            // or a source without this parameter, so the target keeps its current
                            // value.
                            item_par.Set(refElement.LookupParameter(LookupParameter_name).AsInteger());
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            #endregion
            #region Если параметр имеет тип Double
            if (statu.Equals(1))
            {
                foreach (Parameter item_par in item.GetParameters(LookupParameter_name))
                {
                    try
                    {
                        // Copies the stored double directly, with no unit conversion, because both
                        // elements hold the value in the same internal units.
                        item_par.Set(refElement.LookupParameter(LookupParameter_name).AsDouble());
                            
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            #endregion

            #region Если параметр имеет тип Строка
            if (statu.Equals(2))
            {
                foreach (Parameter item_par in item.GetParameters(LookupParameter_name))
                {
                    try
                    {
                        // The string copy carries LineId and "Line Name" across unchanged, which
                        // ties the new element to the neighbour's line.
                        item_par.Set(refElement.LookupParameter(LookupParameter_name).AsString());
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the shared static id, which is set by the most recent constructor call.
        /// </summary>
        public UpdaterId GetUpdaterId()
        {
            return m_updaterId;
        }

        /// <summary>
        /// Revit uses this priority to decide when this updater runs relative to other updaters in
        /// the same transaction.
        /// </summary>
        public ChangePriority GetChangePriority()
        {
            return ChangePriority.FloorsRoofsStructuralWalls;
        }

        /// <summary>
        /// Revit shows this name and the text below to identify the updater in its own messages
        /// about it.
        /// </summary>
        public string GetUpdaterName()
        {
            return "Wall Type Updater";
        }

        public string GetAdditionalInformation()
        {
            return "Wall type updater example: updates all newly created walls to a special wall";
        }
    }
    /// <summary>
    /// Form that does no work of its own: it closes as soon as it loads and raises the stored
    /// external event. Its only job is to trigger the event handler from a form call.
    /// </summary>
    public class empty_form : System.Windows.Forms.Form
    {
        private Autodesk.Revit.UI.ExternalEvent x;
        private Autodesk.Revit.UI.UIApplication u;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Besides keeping the event, the constructor publishes commandData through the static
        /// CombData.commandData_2, where other code can read it after this form has closed.
        /// </summary>
        public empty_form(Autodesk.Revit.UI.ExternalEvent e, UIApplication a, Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            x = e;
            u = a;
            CombData.commandData_2 = commandData;
            InitializeComponent();
        }

        /// <summary>
        /// Runs once, when the form first loads. Closing first and then raising is harmless,
        /// because Raise only queues the request and Revit runs the handler later, when it can
        /// accept API calls.
        /// </summary>
        private void empty_form_Load(object sender, EventArgs e)
        {
            this.Close();
            x.Raise();
        }

        /// <summary>
        /// Standard form disposal: the designer container is released only on an explicit dispose,
        /// then the base form cleans up its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: the form's icon is loaded from its resources, and the Load event
        /// is wired to the handler that closes the form and raises the event.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(empty_form));
            this.SuspendLayout();
            // 
            // empty_form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(227, 124);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "empty_form";
            this.Text = "empty_form";
            this.Load += new System.EventHandler(this.empty_form_Load);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Static holder shared across the add-in. Its values last for the whole session and are
    /// overwritten by each new writer.
    /// </summary>
    public class CombData
    {
        public static int WhichOne;
        /// <summary>
        /// Set by each empty_form constructor, so it always holds the command data from the most
        /// recent one.
        /// </summary>
        public static Autodesk.Revit.UI.ExternalCommandData commandData_2;
    }
}
