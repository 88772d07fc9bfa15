/*
 * Walks a connected busbar run in a Revit document and toggles each element's "Electric current
 * direction", "Elbow current direction" and "Neutral inside" parameters so that the face
 * directions at every joined connector pair agree, then numbers the parts. ChangeDirection drives
 * it in order: GeneralPreperations collects and checks the run and snapshots parameters and
 * per-connector face directions into LineElementInformations; a starter element is then chosen
 * automatically or picked by the user; StartChanges corrects the starter and spreads outward
 * neighbour by neighbour inside one transaction; SettingParametersIntoLine writes part and
 * reference numbers in a second one. The shared stopProcess flag lets any step end the chain, and
 * the DirectionModifyWorkingFor mode selects electrical, neutral or both corrections. The three
 * log methods draw temporary pipes and show message boxes so directions can be inspected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using TaskDialogIcon = Autodesk.Revit.UI.TaskDialogIcon;



namespace Busbar_2025.Commands
{
    /// <summary>
    /// Holds the state of one run: the info list and both counters are filled and advanced but
    /// never reset, so a fresh instance is needed for each ChangeDirection call.
    /// </summary>
    public class BusbarDirectionManager
    {
        private Document doc;
        private UIDocument uidoc;
        /// <summary>
        /// In Both mode this is supplied by the constructor and only seeds the run collection; the
        /// starter selection methods later overwrite it with the element the traversal starts from.
        /// </summary>
        private Element StarterElement;
        /// <summary>
        /// Every element reachable from the picked or supplied element, as returned by
        /// LineProps.GetAllConnectedElements; reassigned on each GeneralPreperations call.
        /// </summary>
        private List<Element> LineElements = new List<Element>();
        /// <summary>
        /// One bag per element of LineElements, built in GetInformations; StartChanges marks,
        /// numbers and refreshes these bags in place, and SettingParametersIntoLine re-sorts the
        /// list by part number.
        /// </summary>
        private List<BusbarDirectionInfoBag> LineElementInformations = new();
        /// <summary>
        /// Decides which parameters get corrected: Electrical_Direction touches the current and
        /// elbow values, Neutral_Direction only "Neutral inside", Both does all of them.
        /// </summary>
        private DirectionModifyWorkingFor DirectionModifyWorkingFor;
        /// <summary>
        /// Next part number to hand out; the starter takes 1 and every element reached afterwards
        /// takes the following value, so part numbers record traversal order.
        /// </summary>
        int PartNumberCount = 1;
        /// <summary>
        /// Next reference number; it advances only when SettingParametersIntoLine meets a parameter
        /// combination it has not seen before in this run.
        /// </summary>
        int ReferenceNumberCount = 1;



        /// <summary>
        /// Set by any step that fails or is cancelled; later steps test it and return early so no
        /// transaction starts on a rejected run.
        /// </summary>
        private bool stopProcess = false;
        /// <summary>
        /// Used when the user is to pick the run; with this constructor StarterElement stays null,
        /// so in Both mode GeneralPreperations finds no element and stops.
        /// </summary>
        public BusbarDirectionManager(Document document,UIDocument uIDocument,DirectionModifyWorkingFor directionModifyWorkingFor)
        {
            doc = document;
            uidoc = uIDocument;
            DirectionModifyWorkingFor = directionModifyWorkingFor;
        }
        /// <summary>
        /// Lets the caller hand in the element to start from; in Both mode GeneralPreperations uses
        /// it instead of prompting for a pick.
        /// </summary>
        public BusbarDirectionManager(Document document, UIDocument uIDocument, DirectionModifyWorkingFor directionModifyWorkingFor,Element StarterElement)
        {
            doc = document;
            uidoc = uIDocument;
            DirectionModifyWorkingFor = directionModifyWorkingFor;
            this.StarterElement = StarterElement;
        }
        /// <summary>
        /// Runs the whole correction; the steps must happen in this order because starter selection
        /// reads LineElements and StartChanges reads the info bags that GeneralPreperations builds.
        /// </summary>
        public void ChangeDirection()
        {
            GeneralPreperations();
            // A cancelled pick, a foreign element or a rejected run ends everything before any
            // starter is searched for.
            if (stopProcess) return;

            // Neutral and Both modes choose the starter from family names and open ends;
            // Electrical mode asks the user and validates the choice.
            if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Neutral_Direction)
                DetermineStarterElement();
            else if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction)
                SetUserDefinedElectricalStarter();
            else if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Both)
                DetermineStarterElement();

            // StartChanges returns on its own when no starter was set, which covers a cancelled or
            // rejected electrical pick.
            StartChanges();
        }
        /// <summary>
        /// Picks the starter by priority: the first element whose family name contains
        /// "Transformer", else the first containing "Panel", else the first element with an
        /// unconnected connector; family name tests are case-sensitive.
        /// </summary>
        private void DetermineStarterElement()
        {
            if (stopProcess)
                return;

            // With an empty run there is nothing to choose, and StarterElement keeps whatever
            // value it already had.
            if (LineElements == null || LineElements.Count == 0)
                return;
            Element Transformer = null;
            Element PanelStarter = null;
            Element NoConnectedUnit = null;

            // The loop breaks at the first transformer because that choice can no longer be
            // beaten; the other two candidates only record their first match.
            foreach (Element element in LineElements)
            {
                if (element is FamilyInstance fi)
                {
                    string familyName = fi.Symbol.FamilyName;
                    if (familyName.Contains("Transformer"))
                    {
                        Transformer = element;
                        break;
                    }
                    else if (familyName.Contains("Panel") && PanelStarter == null)
                    {
                        PanelStarter = element;
                    }
                }
                // Checked for every element, including ones that are not family instances, so any
                // element with at least one empty connector can serve as the fallback open end.
                if (NoConnectedUnit == null)
                {
                    if (LineProps.ElementsEmptyConnectors(element).Count > 0)
                    {
                        NoConnectedUnit = element;
                    }
                }
            }


            // Example: a run with panel, straight, straight and an open straight end takes the
            // panel; adding any transformer-named element would take that instead.
            if (Transformer != null)
            {
                StarterElement = Transformer;
            }
            else if(PanelStarter != null)
            {
                StarterElement = PanelStarter;
            }
            else
            {
                // Stays null when the run has no transformer, no panel and no empty connector, for
                // instance a closed loop; StartChanges then does nothing.
                StarterElement = NoConnectedUnit;
            }

        }
        /// <summary>
        /// Electrical mode only: prompts the user to pick the starter and accepts it only if it
        /// lies in the collected run and is either a transformer, panel or B10/B11 family, or an
        /// open end with an accepted Ref in a run without a transformer.
        /// </summary>
        private void SetUserDefinedElectricalStarter()
        {
            if (stopProcess) return;

            // Unlike DetermineStarterElement this treats an empty run as a failure and stops the
            // whole command.
            if (LineElements == null || LineElements.Count == 0)
            {
                stopProcess = true;
                return;
            }


            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                 Language.Query("Information"),
                                 Language.Query("Please select the Starter Element for Current Direction."),
                                 Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));

            Element userSelectedElement = null;
            // PickObject throws when the user cancels with Escape, so the catch turns a cancelled
            // pick into a stopped run without a message.
            try
            {
                Reference r = uidoc.Selection.PickObject(ObjectType.Element, "Please select the Starter Element for Current Direction.");
                userSelectedElement = doc.GetElement(r);
            }
            catch
            {
                stopProcess = true;
                return;
            }


            // Compared by ElementId because the picked element is a fresh object from
            // doc.GetElement, not one of the instances held in LineElements.
            bool isSelectedElementInLine = LineElements.Any(e => e.Id == userSelectedElement.Id);
            if (!isSelectedElementInLine)
            {
                System.Windows.Forms.MessageBox.Show("The selected element does not belong to the processed Busbar line!", "Invalid Selection");
                stopProcess = true;
                return;
            }
            

            // Computed over the whole run, not the pick, so an open-ended module is refused
            // whenever any element of the line carries a transformer-named family.
            bool hasTransformer = LineElements.Any(e => e is FamilyInstance fItem && fItem.Symbol.FamilyName.Contains("Transformer"));
            FamilyInstance selectedFi = userSelectedElement as FamilyInstance;
            // A pick that is not a family instance gets an empty name, which fails all three name
            // tests and falls through to the open-end check.
            string familyName = selectedFi != null ? selectedFi.Symbol.FamilyName : "";

            bool isTransformer = familyName.Contains("Transformer");
            bool isPanel = familyName.Contains("Panel");
            bool isB10B11 = familyName.Contains("B10") || familyName.Contains("B11");
            var emptyConnectors = LineProps.ElementsEmptyConnectors(userSelectedElement);
            // Open-ended means at least one connector of the picked element is not joined to
            // anything.
            bool isOpenEnded = emptyConnectors != null && emptyConnectors.Count > 0;
            // A missing Ref parameter yields an empty string, which matches none of the accepted
            // values.
            string refValue = LineProps.GetParmeterValue<string>(doc, userSelectedElement, "Ref") ?? string.Empty;
            // The Ref value is upper-cased first, so "std10" or "ux" are accepted as well as their
            // upper-case forms.
            bool isValidRef = new[] {"X", "STD", "UX", "STD10" }.Contains(refValue.ToUpper());
            // Transformer, panel and B10/B11 families are accepted wherever they sit in the run,
            // even without an empty connector.
            if (isTransformer || isPanel || isB10B11)
            {
                StarterElement = userSelectedElement;
            }
            else if (isOpenEnded)
            {
                // Example: an open end with Ref "Std" in a run without a transformer becomes the
                // starter; the same element with Ref "ABC" or in a run with a transformer is
                // refused with one of the warnings below.
                if (isValidRef && !hasTransformer)
                {
                    StarterElement = userSelectedElement;
                    return;
                }
                else if (hasTransformer)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Warning"), Language.Query("This line contains a Transformer connection. You cannot set an open-ended standard module as the starter. Please select the Transformer."), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
                }
                else if (!isValidRef)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Warning"), Language.Query("The selected open-ended element has an invalid 'Ref' value (" + refValue + "). Valid values to start are: X, STD, UX, STD10."), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
                }
                // Both refusal branches end here, so a wrong open-ended pick stops the command
                // instead of falling back to automatic selection.
                stopProcess = true;
            }
            else
            {
                // An element with all connectors joined sits inside the run and cannot define
                // where current enters, so the pick is refused.
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                     Language.Query("Information"),
                                     Language.Query("The selected element is located in the middle of the line (no empty connectors).\nPlease select a module with an open end, a Transformer, or a Panel."),
                                     Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
                stopProcess = true;
                return;
            }
        }





        /// <summary>
        /// Collects the run from one element, checks that every element belongs to the plug-in and
        /// is usable, and snapshots its data; each failure sets stopProcess and returns.
        /// </summary>
        private void GeneralPreperations()
        {
            // This local shadows the field of the same name; the field is not changed here and is
            // set later by the starter selection methods.
            Element StarterElement = null;


            // In Both mode the constructor's element is used directly; the other modes ask the
            // user to pick any element of the run.
            if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Both)
            {
                StarterElement = this.StarterElement;
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                    Language.Query("Information"),
                                    Language.Query("Please Select Busbar Line!"),
                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                Reference r = null;
                try
                {
                    // Cancelling throws, which the catch turns into a stop without a message.
                    r = uidoc.Selection.PickObject(ObjectType.Element, "Please Select the Element for Current Direction Method");
                    StarterElement = doc.GetElement(r);
                }
                catch
                {
                    stopProcess = true;
                    return;
                }
            }

            if (StarterElement == null)
            {
                stopProcess = true;
                return;
            }

            // The picked element only seeds the search; the whole connected run is what gets
            // corrected.
            LineElements = LineProps.GetAllConnectedElements(StarterElement);
           

            if(LineElements == null || LineElements.Count == 0)
            {
                stopProcess = true;
                return;
            }

            // Only a stop raised by this check shows the foreign-element warning below, so the
            // warning text always refers to an element that failed the ownership test.
            ControlingAllElements();
            if (stopProcess)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning,
                                    Language.Query("Warning"),
                                    Language.Query("Inside your busbar routing there is an element which wasn't created from VELVEREN Busbar Plug-In!"),
                                    Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
                return;
            }
                
            // Runs after the ownership check, so its family-instance and transition-angle messages
            // only appear for runs made of plug-in elements.
            ProcessController(LineElements);
            // Snapshots are taken only for a run that passed every check, so GetInformations can
            // cast each element to FamilyInstance.
            if(!stopProcess)
                GetInformations();
        }
        /// <summary>
        /// Sets stopProcess on the first element that Helper.ElementControl selects but that is not
        /// recognised: family instances go through Helper.IsElementOurs with the element itself,
        /// ducts through the duct's Name, and anything else fails at once.
        /// </summary>
        private void ControlingAllElements()
        {
            foreach (var element in LineElements)
            {
                // Elements for which Helper.ElementControl returns false are skipped and never
                // fail this check.
                if (Helper.ElementControl(element) == true)
                {
                    try
                    {
                        // Family instances are decided here alone; the continue keeps them away
                        // from the duct test and the catch-all failure below.
                        if (LineProps.ElementIsFamilyInstance(element))
                        {
                            if (!Helper.IsElementOurs(element, true))
                            {
                                stopProcess = true;
                                return;
                            }
                            continue;
                        }
                        // A non-duct leaves the name empty and drops through to the failure at the
                        // end of the loop body.
                        string StructureTypeName = string.Empty;
                        if (element is Duct duct)
                        {
                            StructureTypeName = duct.Name;
                        }
                        if (!string.IsNullOrEmpty(StructureTypeName))
                        {
                            if (!Helper.IsElementOurs(StructureTypeName))
                            {
                                stopProcess = true;
                                return;

                            }
                            continue;
                        }
                        // Reached by any selected element that is neither a family instance nor a
                        // named duct.
                        stopProcess = true;
                        return;

                    }
                    catch (Exception ex)
                    {
                        // An exception is only shown; the loop goes on with the next element and
                        // stopProcess stays as it was.
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Builds one BusbarDirectionInfoBag per run element from its current parameter values
        /// plus, for each connector, the face directions and face origins of the electrical and
        /// neutral marker areas found near that connector.
        /// </summary>
        private void GetInformations()
        {
            if (stopProcess)
                return;

            foreach (var ele in LineElements)
            {
                var busbarElementConnectors = LineProps.ElementConnectors(ele);
                // The direct cast to FamilyInstance relies on ProcessController having rejected
                // every element that is not one.
                BusbarDirectionInfoBag busbarIEI = new BusbarDirectionInfoBag()
                {
                    Element = ele,
                    ElementId = ele.Id,
                    FamilySymbolName = (ele as FamilyInstance).Symbol.FamilyName,
                    DirectionWasCorrected = false,
                    Ref = LineProps.GetParmeterValue<string>(doc, ele, "Ref"),
                    G_ProductTypeId = LineProps.GetParmeterValue<int>(doc, ele, "G-ProductTypeId"),

                    Special_Edition_O = LineProps.GetParmeterValue<int>(doc, ele, "Special edition O"),
                    Special_Edition_C = LineProps.GetParmeterValue<int>(doc, ele, "Special edition C"),
                    Special_Edition_AO = LineProps.GetParmeterValue<int>(doc, ele, "Special edition AO"),
                    Special_Edition_AC = LineProps.GetParmeterValue<int>(doc, ele, "Special edition AC"),



                    NoutralValue = LineProps.GetParmeterValue<int>(doc, ele, "Neutral inside"),
                    FirstElectricalValue = LineProps.GetParmeterValue<int>(doc, ele, "Electric current direction"),
                    ElectricalVal = LineProps.GetParmeterValue<int>(doc, ele, "Electric current direction"),
                    Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc, ele, "Elbow current direction"),
                    ConnectorCount = LineProps.ElementConnectors(ele).Count(),
                    EmptyConnectorCount = LineProps.ElementsEmptyConnectors(ele).Count(),
                    UsageCount = UsageCount(LineProps.ElementConnectors(ele).Count()),

                    O_Custom = LineProps.GetParmeterValue<double>(doc, ele, "O custom"),
                    C_Custom = LineProps.GetParmeterValue<double>(doc, ele, "C custom"),
                    AO_Custom = LineProps.GetParmeterValue<double>(doc, ele, "AO custom"),
                    AC_Custom = LineProps.GetParmeterValue<double>(doc, ele, "AC custom"),
                    A = LineProps.GetParmeterValue<double>(doc, ele, "A"),
                    A1 = LineProps.GetParmeterValue<double>(doc, ele, "A1"),
                    B = LineProps.GetParmeterValue<double>(doc, ele, "B"),
                    B1 = LineProps.GetParmeterValue<double>(doc, ele, "B1"),
                    C = LineProps.GetParmeterValue<double>(doc, ele, "C"),
                    H = LineProps.GetParmeterValue<double>(doc, ele, "H"),
                    O_Dimen = LineProps.GetParmeterValue<double>(doc, ele, "O_Dimen"),
                    C_Dimen = LineProps.GetParmeterValue<double>(doc, ele, "C_Dimen"),
                    D_RotationAngle = LineProps.GetParmeterValue<double>(doc, ele, "D_RotationAngle"),
                    G_Mark = LineProps.GetParmeterValue<string>(doc, ele, "G_Mark"),
                    AC = LineProps.GetParmeterValue<double>(doc, ele, "AC"),
                    AO = LineProps.GetParmeterValue<double>(doc, ele, "AO"),
                    Angle1_Custom = LineProps.GetParmeterValue<double>(doc, ele, "Angle 1_custom"),
                    Angle2_Custom = LineProps.GetParmeterValue<double>(doc, ele, "Angle 2_custom"),
                    O_Dim = LineProps.GetParmeterValue<double>(doc, ele, "O_Dim"),
                    C_Dim = LineProps.GetParmeterValue<double>(doc, ele, "C_Dim"),
                };

                // Each connector gets its own lookup because LineProps.GetFaceDirectionByArea
                // takes the connector as reference; the neutral lookup takes two area kinds, the
                // normal and the blend area.
                foreach (var connector in busbarElementConnectors)
                {
                    // The same area is queried twice, once for the face direction and once with
                    // getOriginOfFace for the face origin used by the log drawing.
                    var ElectricalDirection = LineProps.GetFaceDirectionByArea(ele, BusbarDirectionAreas.Electrical_Direction,referenceConnector: connector);
                    var ElectricalDirectionPoint = LineProps.GetFaceDirectionByArea(ele, BusbarDirectionAreas.Electrical_Direction,referenceConnector: connector,getOriginOfFace: true);
                    var NeutralDirection = LineProps.GetFaceDirectionByArea(ele, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend,connector);
                    var NeutralDirectionPoint = LineProps.GetFaceDirectionByArea(ele, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector,true);

                    BusbarConnectorInfo busbarConnectorInformations = new BusbarConnectorInfo()
                    {
                        Id = connector.Id,
                        Connector = connector,
                        ClosestElectricalDirection = ElectricalDirection,
                        ClosestElectricalDirectionPoint = ElectricalDirectionPoint,
                        ClosestNeutralDirection = NeutralDirection,
                        ClosestNeutralDirectionPoint = NeutralDirectionPoint,
                    };


                    busbarIEI.BusbarConnectorInfos.Add(busbarConnectorInformations);
                }
                // Bags are added in LineElements order; numbering does not depend on it because
                // SettingParametersIntoLine later sorts by part number.
                LineElementInformations.Add(busbarIEI);
            }
            // Sets how many times the traversal may arrive at an element: 2 for three or more
            // connectors, else 1. Example: a straight with 2 connectors gets 1 and is done after
            // one visit; a tee with 3 gets 2, so after its first visit it stays available as a
            // branch point.
            int UsageCount(int connectorCount)
            {
                if (connectorCount > 2)
                    return 2;
                return 1;
            }
        }



        /// <summary>
        /// Stops at the first element that is not a family instance or that LineProps flags as a
        /// transition angle, showing a message for that case; these messages are passed through as
        /// plain text rather than through Language.Query.
        /// </summary>
        private void ProcessController(List<Element> elements)
        {
            for (int i = 0; i < elements.Count(); i++)
            {
                if (!LineProps.ElementIsFamilyInstance(elements[i]))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                    Language.Query("Information"),
                                    "Invalid selection. Please select a line split by the VELVEREN Busbar Plugin.",
                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    stopProcess = true;
                    return;
                }
                if (LineProps.ElementIsTransitionAngle(elements[i]))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                    Language.Query("Information"),
                                    "Transition Angle element detected. Please remove it before proceeding.",
                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    stopProcess = true;
                    return;
                }
            }
        }


        /// <summary>
        /// After a neighbour's electrical direction was corrected, swaps its special leg parameters
        /// when its live "Electric current direction" differs from the value read at snapshot time,
        /// so the custom legs follow the reversed orientation.
        /// </summary>
        private void SpecialLegController(BusbarDirectionInfoBag busbarDirectionInfo)
        {
            // Swaps at most one pair: the O/C legs are checked first and win over AO/AC when both
            // are flagged.
            void SpecialLegChanger(BusbarDirectionInfoBag elementInfo)
            {
                // 1. Check O / C family
                if (elementInfo.Special_Edition_O == 1 || elementInfo.Special_Edition_C == 1)
                {
                    DoSwap(elementInfo, "O", "C");
                    return;
                }
                
                // Check AO / AC family
                if (elementInfo.Special_Edition_AO == 1 || elementInfo.Special_Edition_AC == 1)
                {
                     DoSwap(elementInfo, "AO", "AC");
                     return;
                }
            }

            // True when any of the four special edition flags equals exactly 1.
            bool DoesFamilyHasSpecialLeg(BusbarDirectionInfoBag busbarDirectionInfoBag)
            {
                if(busbarDirectionInfoBag.Special_Edition_O  ==  1 || busbarDirectionInfoBag.Special_Edition_C  == 1||
                   busbarDirectionInfoBag.Special_Edition_AC == 1 || busbarDirectionInfoBag.Special_Edition_AO == 1 )
                     return true;

                return false;
            }

            // Reads the leg values from the bag by property name and writes them crossed onto the
            // element. Example: leg1 "O", leg2 "C" puts O_Custom into "C custom", C_Custom into "O
            // custom", Special_Edition_O into "Special edition C" and Special_Edition_C into
            // "Special edition O".
            void DoSwap(BusbarDirectionInfoBag info, string leg1, string leg2)
            {
                // 1. Custom Param Swap
                var type = typeof(BusbarDirectionInfoBag);
                // The bag property names use an underscore while the Revit parameter names use a
                // space, hence the two naming patterns; a missing property yields null through the
                // conditional access.
                var val1 = type.GetProperty(leg1 + "_Custom")?.GetValue(info);
                var val2 = type.GetProperty(leg2 + "_Custom")?.GetValue(info);
                var spec1 = type.GetProperty("Special_Edition_" + leg1)?.GetValue(info);
                var spec2 = type.GetProperty("Special_Edition_" + leg2)?.GetValue(info);

                LineProps.SetParameterValue(info.Element, leg2 + " custom", val1);
                LineProps.SetParameterValue(info.Element, leg1 + " custom", val2);
                LineProps.SetParameterValue(info.Element, "Special edition " + leg2, spec1);
                LineProps.SetParameterValue(info.Element, "Special edition " + leg1, spec2);
                // Regenerates so later geometry reads on this element see the swapped leg sizes.
                doc.Regenerate();
            }



            if (DoesFamilyHasSpecialLeg(busbarDirectionInfo))
            {
                bool shouldSwitch = false;

                // Reads the live parameter rather than the bag because the bag's ElectricalVal may
                // lag behind the toggles just applied.
                var currentDirParam = busbarDirectionInfo.Element.LookupParameter("Electric current direction");
                if (currentDirParam != null)
                {
                    int currentVal = currentDirParam.AsInteger();
                    // Example: snapshot 0, live value 1 means the run reversed the element and its
                    // legs are swapped; toggled twice back to 0, nothing happens.
                    if (busbarDirectionInfo.FirstElectricalValue != currentVal)
                    {
                        shouldSwitch = true;
                    }
                }

                if (shouldSwitch)
                {
                    SpecialLegChanger(busbarDirectionInfo);
                
                }
            }


        }
        /// <summary>
        /// Re-reads an element after its parameters changed: regenerates, reloads the three
        /// direction values and rebuilds every connector info, because the marker faces move when
        /// those parameters flip.
        /// </summary>
        private void RefreshSingleElementInfo(BusbarDirectionInfoBag infoBag)
        {

            // 1. Burada değiştirilen özellikleri tuttuğumuz objeleri başa sardık.
            doc.Regenerate();
            infoBag.ElectricalVal = LineProps.GetParmeterValue<int>(doc, infoBag.Element, "Electric current direction");
            infoBag.Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc, infoBag.Element, "Elbow current direction");
            infoBag.NoutralValue = LineProps.GetParmeterValue<int>(doc, infoBag.Element, "Neutral inside");

            // Clearing replaces the old BusbarConnectorInfo objects, so any reference to them held
            // by a caller no longer belongs to this bag and must be looked up again.
            infoBag.BusbarConnectorInfos.Clear();
            foreach (var conn in LineProps.ElementConnectors(infoBag.Element))
            {
                var ElectricalDirection = LineProps.GetFaceDirectionByArea(infoBag.Element, BusbarDirectionAreas.Electrical_Direction, referenceConnector: conn);
                var ElectricalDirectionPoint = LineProps.GetFaceDirectionByArea(infoBag.Element, BusbarDirectionAreas.Electrical_Direction, referenceConnector: conn, getOriginOfFace: true);
                var NeutralDirection = LineProps.GetFaceDirectionByArea(infoBag.Element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, conn);
                var NeutralDirectionPoint = LineProps.GetFaceDirectionByArea(infoBag.Element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, conn, true);

                BusbarConnectorInfo busbarConnectorInformations = new BusbarConnectorInfo()
                {
                    Id = conn.Id,
                    Connector = conn,
                    ClosestElectricalDirection = ElectricalDirection,
                    ClosestElectricalDirectionPoint = ElectricalDirectionPoint,
                    ClosestNeutralDirection = NeutralDirection,
                    ClosestNeutralDirectionPoint = NeutralDirectionPoint,
                };
                infoBag.BusbarConnectorInfos.Add(busbarConnectorInformations);
            }
        }


        /// <summary>
        /// Starts the given transaction, sorts the bags by part number, refreshes leg data in the
        /// modes that may have swapped legs, then writes part number, reference number and position
        /// onto each element.
        /// </summary>
        private void SettingParametersIntoLine(Transaction transaction)
        {
            transaction.Start();
            doc.Regenerate();
            List<BusbarDirectionInfoBag> AllReadyAddedBusbarInfos = new List<BusbarDirectionInfoBag>();
            // Int32.Parse needs every bag to hold a numeric Part_Number from StartChanges; the
            // sort is numeric, so "10" comes after "9".
            LineElementInformations = LineElementInformations.OrderBy(x => Int32.Parse(x.Part_Number)).ToList();



            // Electrical and Both modes may have swapped special legs, so the bag values are
            // reloaded before they are compared for reference numbers.
            if (DirectionModifyWorkingFor != DirectionModifyWorkingFor.Neutral_Direction)
            {
                foreach (var busbarElement in LineElementInformations)
                {
                    busbarElement.Ref = LineProps.GetParmeterValue<string>(doc, busbarElement.Element, "Ref");
                    busbarElement.Special_Edition_O = LineProps.GetParmeterValue<int>(doc, busbarElement.Element, "Special edition O");
                    busbarElement.Special_Edition_C = LineProps.GetParmeterValue<int>(doc, busbarElement.Element, "Special edition C");
                    busbarElement.Special_Edition_AO = LineProps.GetParmeterValue<int>(doc, busbarElement.Element, "Special edition AO");
                    busbarElement.Special_Edition_AC = LineProps.GetParmeterValue<int>(doc, busbarElement.Element, "Special edition AC");

                    busbarElement.O_Custom = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "O custom");
                    busbarElement.C_Custom = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "C custom");
                    busbarElement.AO_Custom = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "AO custom");
                    busbarElement.AC_Custom = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "AC custom");
                    busbarElement.A = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "A");
                    busbarElement.A1 = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "A1");
                    busbarElement.B = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "B");
                    busbarElement.B1 = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "B1");
                    busbarElement.C = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "C");
                    busbarElement.H = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "H");
                    busbarElement.O_Dimen = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "O_Dimen");
                    busbarElement.C_Dimen = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "C_Dimen");
                    busbarElement.D_RotationAngle = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "D_RotationAngle");
                    busbarElement.G_Mark = LineProps.GetParmeterValue<string>(doc, busbarElement.Element, "G_Mark");
                    busbarElement.AC = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "AC");
                    busbarElement.AO = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "AO");
                    busbarElement.Angle1_Custom = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "Angle 1_custom");
                    busbarElement.Angle2_Custom = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "Angle 2_custom");
                    busbarElement.O_Dim = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "O_Dim");
                    busbarElement.C_Dim = LineProps.GetParmeterValue<double>(doc, busbarElement.Element, "C_Dim");
                }
            }
            doc.Regenerate();
            foreach (var busbarElement in LineElementInformations)
            {
                // Two elements share a reference number only when Ref, G_Mark and all nine listed
                // dimensions match exactly; the doubles are compared with Equals, with no
                // tolerance.
                var pastElement = AllReadyAddedBusbarInfos.FirstOrDefault(p => string.Equals(p.Ref, busbarElement.Ref) &&//if all custom parameters are same then two family should be same
                                                                              string.Equals(p.G_Mark, busbarElement.G_Mark) &&
                                                                              p.A.Equals(busbarElement.A) &&
                                                                              p.B.Equals(busbarElement.B) &&
                                                                              p.C.Equals(busbarElement.C) &&
                                                                              p.A1.Equals(busbarElement.A1) &&
                                                                              p.B1.Equals(busbarElement.B1) &&
                                                                              p.H.Equals(busbarElement.H) &&
                                                                              p.O_Dimen.Equals(busbarElement.O_Dimen) &&
                                                                              p.C_Dimen.Equals(busbarElement.C_Dimen) &&
                                                                              p.D_RotationAngle.Equals(busbarElement.D_RotationAngle));


                // Example: in part order 1, 2, 3 where part 3 matches part 1 in every compared
                // value, the reference numbers become 1, 2, 1.
                if (pastElement != null)
                {
                    busbarElement.RefereneceNumber = pastElement.RefereneceNumber;
                }
                else
                {

                    busbarElement.RefereneceNumber = ReferenceNumberCount;
                    AllReadyAddedBusbarInfos.Add(busbarElement);
                    // Only a new combination advances the counter, so reference numbers stay
                    // dense, from 1 up to the number of distinct combinations.
                    ReferenceNumberCount++;
                }

                // Part and reference numbers are written as strings; "Position" repeats the
                // reference number.
                LineProps.SetParameterValue(busbarElement.Element, "VELVEREN_PCN", busbarElement.Part_Number);
                LineProps.SetParameterValue(busbarElement.Element, "Reference Number", busbarElement.RefereneceNumber.ToString());
                LineProps.SetParameterValue(busbarElement.Element, "Position", busbarElement.RefereneceNumber.ToString());
            }
            doc.Regenerate();
            transaction.Commit();

        }

        /// <summary>
        /// Corrects the starter against its own connector, then walks the run one neighbour at a
        /// time, toggling each neighbour's parameters until its faces match at the joint, all
        /// inside one transaction before numbering.
        /// </summary>
        private void StartChanges()
        {
            if (StarterElement == null)
                return;

            // Looked up by ElementId because the starter may be a different object instance from
            // the one stored in the bag.
            BusbarDirectionInfoBag? startElement = LineElementInformations.FirstOrDefault(x => x.ElementId == StarterElement.Id);
            if (startElement != null)
            {
                Transaction transaction = new Transaction(doc, "Make Directional Changes");
                transaction.Start();
                var startElementConnector = startElement.BusbarConnectorInfos.Select(ed => ed.Connector).ToList();
                // The starter always receives the first part number of the run.
                startElement.Part_Number = PartNumberCount.ToString();
                PartNumberCount++;

                // Which correction the starter gets depends on its connector count: 2 and 3 are
                // handled, other counts leave its parameters as they are and only start the
                // traversal.
                int bitisleriSaymaca = startElementConnector.Count();
                if (bitisleriSaymaca.Equals(2))
                {
                    // Takes the first joined connector; an element with both connectors joined is
                    // still corrected against the first one.
                    var connectedConnector = startElementConnector.FirstOrDefault(x => x.IsConnected);
                    if (connectedConnector != null)
                    {
                        if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Both)
                        {
                            // The connector's BasisZ is compared with the electrical face
                            // direction found for that connector, both passed through
                            // LineProps.ModifyPoint before the almost-equal test.
                            var connectedConnectorBasisZ = connectedConnector.CoordinateSystem.BasisZ;
                            var modelCurveConnector = startElement.BusbarConnectorInfos.FirstOrDefault(x => x.Connector.Id == connectedConnector.Id);
                            // Only a mismatch toggles the parameter, so an already correct starter
                            // stays as it is.
                            if (modelCurveConnector != null && !LineProps.ModifyPoint(connectedConnectorBasisZ).IsAlmostEqualTo(LineProps.ModifyPoint(modelCurveConnector.ClosestElectricalDirection)))
                            {
                                //Eğer 2 connectorun birisi tamamen bağlı diğeri bağlı değil ise
                                //caz bir şekilde yönleri tersleyeceğiz
                                //dolayısıyla connecteri bilenin Basis Z'si olmak zorundadır(
                                modelCurveConnector.ClosestElectricalDirection = -modelCurveConnector.ClosestElectricalDirection;
                                //FAZA DEĞERİ DEĞİŞTİRMEDE ETKİLİ
                                Parameter directionParameter = startElement.Element.LookupParameter("Electric current direction");
                                if (directionParameter != null && directionParameter.StorageType == StorageType.Integer)
                                {
                                    int currentValue = directionParameter.AsInteger();
                                    // The parameter is treated as a 0/1 switch: 0 becomes 1 and
                                    // any other value becomes 0.
                                    directionParameter.Set(currentValue == 0 ? 1 : 0);
                                }
                                // The stored vector is negated instead of recomputed, so the first
                                // neighbour comparison sees the corrected direction without a
                                // regenerate.
                                startElement.DirectionWasCorrected = true;
                            }
                        }
                        else if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Neutral_Direction)
                        {

                            // In neutral mode the starter's neutral switch is toggled without any
                            // direction comparison, and its stored neutral vector is negated to
                            // match.
                            var modelCurveConnector = startElement.BusbarConnectorInfos.FirstOrDefault(x => x.Connector.Id == connectedConnector.Id);
                            //FAZA DEĞERİ DEĞİŞTİRMEDE ETKİLİ
                            Parameter directionParameter1 = startElement.Element.LookupParameter("Neutral inside");
                            if (directionParameter1 != null && directionParameter1.StorageType == StorageType.Integer)
                            {
                                int currentValue = directionParameter1.AsInteger();
                                directionParameter1.Set(currentValue == 0 ? 1 : 0);
                            }
                            modelCurveConnector.ClosestNeutralDirection = -modelCurveConnector.ClosestNeutralDirection;
                            startElement.DirectionWasCorrected = true;
                        }

                    }


                }
                else
                {
                    // Recounted here although the value is unchanged, so the three-connector test
                    // reads the same list as above.
                    bitisleriSaymaca = startElementConnector.Count();

                    if (bitisleriSaymaca.Equals(3))
                    {
                        var connectedConnector = startElementConnector.FirstOrDefault(x => x.IsConnected);

                        // Elektrik ve Nötr yönü değiştirilecekse
                        if ((DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Both))
                        {
                            var modelCurveConnector = startElement.BusbarConnectorInfos.FirstOrDefault(x => x.Connector.Id == connectedConnector.Id);
                            // Joined at connector 3, the starter gets both electrical switches set
                            // to 0; joined at connector 1 or 2, electrical 0 and elbow 1. Neither
                            // case looks at the previous values.
                            if (modelCurveConnector.Id == 3)
                            {
                                Parameter paramElectricCurrentDirection = startElement.Element.LookupParameter("Electric current direction");
                                if (paramElectricCurrentDirection != null && paramElectricCurrentDirection.StorageType == StorageType.Integer)
                                {
                                    int currentValue = paramElectricCurrentDirection.AsInteger();
                                    paramElectricCurrentDirection.Set(0);
                                }

                                paramElectricCurrentDirection = startElement.Element.LookupParameter("Elbow current direction");
                                if (paramElectricCurrentDirection != null && paramElectricCurrentDirection.StorageType == StorageType.Integer)
                                {
                                    paramElectricCurrentDirection.Set(0);
                                }
                                // Negated so the neighbour comparison starts from the direction
                                // implied by the values just set.
                                modelCurveConnector.ClosestElectricalDirection= -modelCurveConnector.ClosestElectricalDirection;
                                startElement.DirectionWasCorrected = true;
                            }
                            else if (modelCurveConnector.Id == 2 || modelCurveConnector.Id == 1)
                            {
                                Parameter paramElectricCurrentDirection = startElement.Element.LookupParameter("Electric current direction");
                                if (paramElectricCurrentDirection != null && paramElectricCurrentDirection.StorageType == StorageType.Integer)
                                {
                                    paramElectricCurrentDirection.Set(0);
                                }
                                paramElectricCurrentDirection = startElement.Element.LookupParameter("Elbow current direction");
                                if (paramElectricCurrentDirection != null && paramElectricCurrentDirection.StorageType == StorageType.Integer)
                                {
                                    paramElectricCurrentDirection.Set(1);
                                }

                                modelCurveConnector.ClosestElectricalDirection = -modelCurveConnector.ClosestElectricalDirection;
                                startElement.DirectionWasCorrected = true;
                            }
                        }
                        // Sadece Nötr yönü değiştirilecekse
                        else if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Neutral_Direction)
                        {
                            // As with two connectors, the neutral switch is toggled
                            // unconditionally and the stored neutral vector negated.
                            var modelCurveConnector = startElement.BusbarConnectorInfos.FirstOrDefault(x => x.Connector.Id == connectedConnector.Id);
                            Parameter directionParameter = startElement.Element.LookupParameter("Neutral inside");
                            if (directionParameter != null && directionParameter.StorageType == StorageType.Integer)
                            {
                                int currentValue = directionParameter.AsInteger();
                                directionParameter.Set(currentValue == 0 ? 1 : 0);
                            }
                            modelCurveConnector.ClosestNeutralDirection = -modelCurveConnector.ClosestNeutralDirection;
                            startElement.DirectionWasCorrected = true;
                        }

                    }
                }
                // Marks the starter as done so the traversal never enters it again; it also
                // becomes the first element whose neighbours are searched.
                BusbarDirectionInfoBag? element = LineElementInformations.FirstOrDefault(x => x.ElementId == StarterElement.Id);
                if (element != null)
                {
                    element.DirectionWasCorrected = true;
                }

                // Each pass either moves into one uncorrected neighbour of the current element or
                // jumps to another branch point; the loop ends when no corrected element with
                // remaining usage still borders an uncorrected one.
                while (element != null)
                {
                    // Neighbours outside the run are skipped below because they have no bag in
                    // LineElementInformations.
                    var neighbors = LineProps.ConnectedElements(element.Element);
                    BusbarDirectionInfoBag? nextElement = null;

                    foreach (var ele in neighbors)
                    {

                        var neighbor = LineElementInformations.FirstOrDefault(x => x.ElementId == ele.Id);

                        // The first uncorrected neighbour is taken; a tee's other branch is
                        // reached later through the jump in the else branch.
                        if (neighbor != null && !neighbor.DirectionWasCorrected)
                        {
                            nextElement = neighbor;
                            break;
                        }
                    }
                    if (nextElement != null)
                    {
                        var a = element.BusbarConnectorInfos;
                        var b = nextElement.BusbarConnectorInfos;
                        BusbarConnectorInfo connectorInfo1 = null;
                        BusbarConnectorInfo connectorInfo = null;
                        // Finds the joined pair: connectorInfo1 belongs to the current element and
                        // connectorInfo to the neighbour; both stay null when no joined pair is
                        // found, and the comparison is then skipped.
                        foreach (var item in b)
                        {
                            bool flag = false;
                            foreach (var item1 in a)
                            {
                                if (item1.Connector.IsConnectedTo(item.Connector))
                                {
                                    connectorInfo1 = item1;
                                    connectorInfo = item;
                                    flag = true;
                                    break;
                                }
                            }
                            if (flag)
                                break;
                        }
                        if (connectorInfo != null)
                        {
                            try
                            {
                                // Pre-normalises three-connector neighbours that arrive with both
                                // switches at 1: entry through connector 1 or 2 clears the elbow
                                // switch, entry through connector 3 clears the electrical one.
                                if (nextElement.ConnectorCount == 3)
                                {
                                    if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Both)
                                    {
                                        if (connectorInfo.Id == 1 || connectorInfo.Id == 2)
                                        {
                                            Parameter elbowParameter = nextElement.Element.LookupParameter("Elbow current direction");
                                            Parameter directParameter = nextElement.Element.LookupParameter("Electric current direction");
                                            int elbowVal = elbowParameter.AsInteger();
                                            int directVal = directParameter.AsInteger();
                                            if (elbowVal == 1 && directVal == 1)
                                            {
                                                elbowParameter.Set(0); // Elbow'u 0 yapar
                                                doc.Regenerate();
                                                // Refreshing right after the change keeps the
                                                // neighbour's connector infos consistent with the
                                                // regenerated geometry before the direction test
                                                // below.
                                                RefreshSingleElementInfo(nextElement);
                                            }
                                        }
                                        else {
                                            Parameter elbowParameter = nextElement.Element.LookupParameter("Elbow current direction");
                                            Parameter directParameter = nextElement.Element.LookupParameter("Electric current direction");
                                            int elbowVal = elbowParameter.AsInteger();
                                            int directVal = directParameter.AsInteger();
                                            if (elbowVal == 1 && directVal == 1)
                                            {
                                                directParameter.Set(0);
                                                doc.Regenerate();
                                                RefreshSingleElementInfo(nextElement);
                                            }
                                        }
                                    }
                                }


                                // BASİT YÖNTEM TÜME UYGULAMALI
                                if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Both)
                                {
                                    // Entering through connector 1 or 2 means the straight path; a
                                    // mismatch toggles the electrical switch, and the elbow switch
                                    // is always reset to 0.
                                    if (connectorInfo.Id == 1 || connectorInfo.Id == 2)
                                    {
                                        // Elektrik yönü aynı değilse Electric current direction değerini 1 veya 0 yapılır.
                                        if (!LineProps.ModifyPoint(connectorInfo1.ClosestElectricalDirection).IsAlmostEqualTo(LineProps.ModifyPoint(connectorInfo.ClosestElectricalDirection)))
                                        {
                                            Parameter directParameter = nextElement.Element.LookupParameter("Electric current direction");
                                            if (directParameter != null)
                                            {
                                                int currentValue = directParameter.AsInteger();
                                                directParameter.Set(currentValue == 0 ? 1 : 0);
                                            }
                                        }
                                        // Elbow evvela set edilmiş olursa 1 der. Eğer doğru olursa elbow değeri 0 olarak set edilir.
                                        Parameter elbowParameter = nextElement.Element.LookupParameter("Elbow current direction");
                                        if (elbowParameter != null)
                                        {
                                            elbowParameter.Set(0);
                                        }
                                    }
                                    else if (connectorInfo.Id == 3)
                                    {
                                        // Entering through connector 3 means the branch; on a
                                        // mismatch the elbow switch is set to 1 and the electrical
                                        // switch to 0.
                                        if (!LineProps.ModifyPoint(connectorInfo1.ClosestElectricalDirection).IsAlmostEqualTo(LineProps.ModifyPoint(connectorInfo.ClosestElectricalDirection)))
                                        {
                                            Parameter directParameter = nextElement.Element.LookupParameter("Elbow current direction");
                                            if (directParameter != null)
                                            {
                                                directParameter.Set(1);
                                            }

                                            Parameter directParameter1 = nextElement.Element.LookupParameter("Electric current direction");
                                            if (directParameter1 != null)
                                            {
                                                directParameter1.Set(0);
                                            }
                                        }

                                    }
                                    // The refresh replaced the neighbour's connector infos, so the
                                    // joined pair is searched again before the second check.
                                    RefreshSingleElementInfo(nextElement);
                                    a = element.BusbarConnectorInfos;
                                    b = nextElement.BusbarConnectorInfos;
                                    connectorInfo1 = null;
                                    connectorInfo = null;
                                    foreach (var item in b)
                                    {
                                        bool flag = false;
                                        foreach (var item1 in a)
                                        {
                                            if (item1.Connector.IsConnectedTo(item.Connector))
                                            {
                                                connectorInfo1 = item1;
                                                connectorInfo = item;
                                                flag = true;
                                                break;
                                            }
                                        }
                                        if (flag)
                                            break;
                                    }
                                    // Aynı yönde değilse Electric current direction'u 1 veya 0 yapılır. Buradaki 1 veya 0 nedeni yukarıdaki if bloklarındaki filtreyi geçip buraya geldiyse muhtemelen bir sorun vardır. ve onu düzeltmek için 1 veya 0 yapılır.
                                    // Doğru kod bloğuna gelebilsek bile Burada değer yanlış olarak set edilir ve düzeltildiği için tekrardan değiştirilerek set edilir.

                                    if (!LineProps.ModifyPoint(connectorInfo1.ClosestElectricalDirection).IsAlmostEqualTo(LineProps.ModifyPoint(connectorInfo.ClosestElectricalDirection)))
                                    {
                                        // Second pass: if the refreshed faces still disagree, the
                                        // electrical switch is toggled once more.
                                        Parameter directParameter = nextElement.Element.LookupParameter("Electric current direction");
                                        if (directParameter != null)
                                        {
                                            int currentValue = directParameter.AsInteger();
                                            directParameter.Set(currentValue == 0 ? 1 : 0);
                                        }
                                    }
                                    // Runs after the electrical switches are final, so the leg
                                    // swap compares against the neighbour's last electrical value.
                                    SpecialLegController(nextElement);
                                }

                                // Nötr Yönü Aynı değilse Neutral inside'ı değiştir
                                if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Neutral_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Both)
                                {
                                    // The neutral comparison uses the same joined pair and toggles
                                    // "Neutral inside" on a mismatch; it runs in Neutral and Both
                                    // modes.
                                    if (!LineProps.ModifyPoint(connectorInfo1.ClosestNeutralDirection).IsAlmostEqualTo(LineProps.ModifyPoint(connectorInfo.ClosestNeutralDirection)))
                                    {
                                        Parameter directParameter = nextElement.Element.LookupParameter("Neutral inside");
                                        if (directParameter != null)
                                        {
                                            int currentValue = directParameter.AsInteger();
                                            directParameter.Set(currentValue == 0 ? 1 : 0);
                                        }
                                    }
                                    // The refresh and re-search repeat the electrical pattern so
                                    // the second neutral check uses current faces.
                                    RefreshSingleElementInfo(nextElement);
                                    a = element.BusbarConnectorInfos;
                                    b = nextElement.BusbarConnectorInfos;
                                    connectorInfo1 = null;
                                    connectorInfo = null;
                                    foreach (var item in b)
                                    {
                                        bool flag = false;
                                        foreach (var item1 in a)
                                        {
                                            if (item1.Connector.IsConnectedTo(item.Connector))
                                            {
                                                connectorInfo1 = item1;
                                                connectorInfo = item;
                                                flag = true;
                                                break;
                                            }
                                        }
                                        if (flag)
                                            break;
                                    }
                                    // Aynı yönde değilse Neutral inside'u 1 veya 0 yapılır. Buradaki 1 veya 0 nedeni yukarıdaki if bloklarındaki filtreyi geçip buraya geldiyse muhtemelen bir sorun vardır. ve onu düzeltmek için 1 veya 0 yapılır.
                                    // Doğru kod bloğuna gelebilsek bile Burada değer yanlış olarak set edilir ve düzeltildiği için tekrardan değiştirilerek set edilir.
                                    if (!LineProps.ModifyPoint(connectorInfo1.ClosestNeutralDirection).IsAlmostEqualTo(LineProps.ModifyPoint(connectorInfo.ClosestNeutralDirection)))
                                    {
                                        // Second neutral pass: toggled again only if the
                                        // regenerated faces still disagree.
                                        Parameter directParameter = nextElement.Element.LookupParameter("Neutral inside");
                                        if (directParameter != null)
                                        {
                                            int currentValue = directParameter.AsInteger();
                                            directParameter.Set(currentValue == 0 ? 1 : 0);
                                        }
                                    }
                                }
                                // Redraws the view so the change is visible while the walk
                                // continues.
                                uidoc.RefreshActiveView();
                                RefreshSingleElementInfo(nextElement);
                            }
                            catch (Exception ex)
                            {
                                // An error is shown and the walk goes on: the neighbour is still
                                // marked corrected and numbered below.
                                MessageBox.Show(ex.ToString());
                            }

                        }
                        // Example: a straight enters with UsageCount 1, drops to 0 and becomes the
                        // current element; a tee enters with 2, drops to 1 and is not stepped
                        // into, but the else branch can later resume from it.
                        nextElement.UsageCount--;
                        nextElement.DirectionWasCorrected = true;
                        if (nextElement.UsageCount == 0)
                        {
                            element = nextElement;
                        }

                        // Each element is entered once, so it gets the next part number on its
                        // first and only visit, in walk order.
                        if (nextElement.Part_Number == null)
                        {
                            nextElement.Part_Number = PartNumberCount.ToString();
                            PartNumberCount++;
                        }
                    }
                    else
                    {
                        // Dead end: resume from any corrected element with usage left that still
                        // borders an uncorrected run element; the starter qualifies because its
                        // UsageCount is never decremented. When none is found element becomes null
                        // and the loop ends.
                        element = LineElementInformations.FirstOrDefault(info =>
                        info.DirectionWasCorrected && info.UsageCount > 0 &&
                        LineProps.ConnectedElements(info.Element).
                        Any(neighbor =>
                        LineElementInformations.
                        Any(li => li.ElementId == neighbor.Id && !li.DirectionWasCorrected)));
                    }


                }
                // Direction changes are committed before numbering, and the same Transaction
                // object is handed to SettingParametersIntoLine, which starts it again.
                transaction.Commit();
                SettingParametersIntoLine(transaction);
            }


        }



        /// <summary>
        /// Visual check of a list of elements: for each, draws a pipe from the model origin to the
        /// element's midpoint, shows a message box, then deletes it; all of this happens in one
        /// transaction.
        /// </summary>
        private void Logger(List<Element> elements)
        {
            Transaction transaction = new Transaction(doc, "Log Test");
            transaction.Start();
            foreach (var item in elements)
            {
                // Regenerating before the message box makes the temporary pipe visible while the
                // dialog is open.
                var a = LineProps.CreatePipe(doc, new XYZ(0, 0, 0), LineProps.MidPoint(item));

                doc.Regenerate();
                MessageBox.Show("Log...");
                doc.Delete(a.Id);
            }
            transaction.Commit();
        }
        /// <summary>
        /// For each info bag, lists every connector's electrical and neutral face origins in a
        /// message and draws temporary pipes from the connector origin to those points, deleting
        /// them once the message is closed.
        /// </summary>
        private void LogConnectorInformations()
        {
            // 1. Sıkıntı: XYZ null ise ([null] yazar) onu yakala.
            string PointToString(XYZ point)
            {
                // Missing points print as "null"; coordinates are shown with two decimals, for
                // example (1.25, -0.50, 3.00).
                if (point == null) return "null";
                return $"({point.X:F2}, {point.Y:F2}, {point.Z:F2})";
            }

            Transaction transaction = new Transaction(doc, "Log Detailed Connector Info");
            transaction.Start();

            try
            {
                // Listeyi manuel olarak dolaşalım
                foreach (var info in LineElementInformations)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine($"Element ID: {info.ElementId}");
                    sb.AppendLine("--------------------------------------------------");

                    List<ElementId> createdLogPipes = new List<ElementId>();


                    // Connector Loop
                    foreach (var c in info.BusbarConnectorInfos)
                    {
                        sb.AppendLine($"Connector ID: {c.Id}");

                        var connectorPoint = c.Connector.Origin;
                        if (c.ClosestElectricalDirectionPoint != null)
                        {
                            sb.AppendLine($"  [Electrical Point]: {PointToString(c.ClosestElectricalDirectionPoint)}");
                            var pipe = LineProps.CreatePipe(doc, connectorPoint, c.ClosestElectricalDirectionPoint);
                            // A null result from CreatePipe is tolerated; only pipes actually
                            // created are collected for deletion.
                            if (pipe != null)
                                createdLogPipes.Add(pipe.Id);
                        }
                        else
                        {
                            sb.AppendLine("  [Electrical Point]: NULL (Bulunamadı)");
                        }


                        if (c.ClosestNeutralDirectionPoint != null)
                        {
                            sb.AppendLine($"  [Neutral Point]   : {PointToString(c.ClosestNeutralDirectionPoint)}");
                            var pipe = LineProps.CreatePipe(doc, connectorPoint, c.ClosestNeutralDirectionPoint);
                            if (pipe != null)
                                createdLogPipes.Add(pipe.Id);
                        }
                        else
                        {
                            sb.AppendLine("  [Neutral Point]   : NULL (Bulunamadı)");
                        }

                        sb.AppendLine("-");
                    }


                    doc.Regenerate();
                    uidoc.RefreshActiveView();
                    System.Windows.Forms.MessageBox.Show(sb.ToString(), "Connector Info Details");

                    if (createdLogPipes.Count > 0)
                    {
                        // Deletion happens per element after its message, so only one element's
                        // pipes are drawn at a time.
                        doc.Delete(createdLogPipes);
                    }
                }
            }
            catch (Exception ex)
            {
                // An error ends the logging for the remaining elements, but the transaction is
                // still committed below.
                System.Windows.Forms.MessageBox.Show("Loglama sırasında hata: " + ex.Message);
            }
            transaction.Commit();
        }
        /// <summary>
        /// Draws a pipe from the model origin to the starter's midpoint, shows a message box, then
        /// deletes it; StarterElement must already be set.
        /// </summary>
        private void LogOfStarterElement()
        {
            Transaction transaction = new Transaction(doc, "Log Of Starter Element");
            transaction.Start();
            var a = LineProps.CreatePipe(doc, new XYZ(0, 0, 0), LineProps.MidPoint(StarterElement));

            doc.Regenerate();
            MessageBox.Show("Starter Element", "Starter Info Details");

            doc.Delete(a.Id);
            transaction.Commit();
        }
    }
}
