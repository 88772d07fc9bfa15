/*
 * Walks a connected run of family instances and rewrites each element's direction parameters so
 * that current and neutral directions agree along the run, optionally tracking a running voltage
 * drop that is written to Comments and shown as a view color override. The public commands open a
 * transaction, scan the line through LineProps to set flags (T-modules, transition angles,
 * transformers, non-family elements) and stop with a message when a flag forbids the edit.
 * Otherwise ElectricalDirectionCorrection orients the start element, SpecialFlow walks outward
 * appending EditorElement snapshots while DirectionCorrecter aligns each new element with the one
 * it came from, and SetCorrectValues writes the snapshots back. The flags, the snapshot lists and
 * the running Dropped_Voltage, R and X are instance fields that no method resets, so each command
 * needs a fresh Editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MaterialSkin;
using Color = Autodesk.Revit.DB.Color;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// One instance carries the state of one command: line flags, the ordered snapshot list, and
    /// the running voltage values that VoltageDrop and AddEditorElementList share.
    /// </summary>
    internal class Editor
    {
        Document doc_Editor;
        /// <summary>
        /// Multiplier from UnitType applied to every EL_NominalCurrent reading before it enters the
        /// ampere lookup or the voltage-drop product.
        /// </summary>
        double unitfactor;
        /// <summary>
        /// Set by SwitchElectricalDirection once its transaction has been rolled back, so the later
        /// checks neither roll back a second time nor go on to commit; nothing sets it back to
        /// false.
        /// </summary>
        bool rollback=false;
        /// <summary>
        /// Start element of the walk; DecideStartPoint may replace it with a transformer, a panel
        /// or the last scanned element.
        /// </summary>
        Element input_element = null;
        /// <summary>
        /// Line flags filled by Control, DecideStartPoint and SystemFamilyControl; they only ever
        /// go from false to true.
        /// </summary>
        bool HasTModule = false;
        bool HasSystemFamily = false;
        bool HasTransiston = false;
        bool HasTransformer = false;
        /// <summary>
        /// Snapshots in visiting order, the start element first; SetCorrectValues writes them back
        /// in this order and uses entry 0 for the final LineProps call.
        /// </summary>
        List<EditorElement> editorElementsList = new List<EditorElement>();
        /// <summary>
        /// T-modules that still have unvisited branches during the second phase of SpecialFlow; an
        /// entry leaves once its UsageCount reaches zero.
        /// </summary>
        List<EditorElement> Tmodules = new List<EditorElement>();
        /// <summary>
        /// Parameter names in the same index order GetSpecialEditionValue uses (0 C, 1 O, 2 AO, 3
        /// AC); the two must stay aligned or flags land on the wrong parameter.
        /// </summary>
        string[] special_params = { "Special edition C", "Special edition O", "Special edition AO", "Special edition AC" };
        /// <summary>
        /// Only when true does SetCorrectValues swap special-edition flags and custom leg lengths;
        /// SwitchNeutralDirection never sets it.
        /// </summary>
        bool speciallegcontrol = false;
        /// <summary>
        /// Voltage-drop mode, switched on only through the four-argument constructor; when false,
        /// VoltageDrop does nothing and SetCorrectValues hands each element to
        /// LineProps.SetElementColor.
        /// </summary>
        bool voltagedrop = false;
        /// <summary>
        /// General_Voltage is the fixed reference for the color scale, while Dropped_Voltage is the
        /// running value that VoltageDrop lowers step by step and that a T-module branch restarts
        /// from the module's stored Voltage.
        /// </summary>
        double General_Voltage = 400;
        double Dropped_Voltage = 400;
        /// <summary>
        /// Three parallel arrays of 14 entries each: GetIndexesforAmpere finds a current in
        /// KX_amperes and copies the R and X at the same index.
        /// </summary>
        int[] KX_amperes = { 550, 650, 800, 1000, 1250, 1350, 1600, 2000, 2500, 3200, 3600, 4000, 5000, 6300 };
        double[] R_values = { 0.162, 0.137, 0.097, 0.071, 0.057, 0.05, 0.044, 0.033, 0.021, 0.019, 0.016, 0.015, 0.01, 0.006 };
        double[] X_values = { 0.044, 0.034, 0.028, 0.023, 0.019, 0.016, 0.015, 0.01, 0.008, 0.007, 0.006, 0.005, 0.004, 0.003 };
        /// <summary>
        /// The starting R and X equal the table entries at index 7 (current 2000), and they stay in
        /// force for any current not found in the table.
        /// </summary>
        double R = 0.033;
        double X = 0.01;
        /// <summary>
        /// Fixed factors in the drop product R·cos_alpha + X·sin_alpha used by both
        /// AddEditorElementList and VoltageDrop.
        /// </summary>
        double cos_alpha = 0.95;
        double sin_alpha = 0.31;
        /// <summary>
        /// Plain mode: voltagedrop stays false, so a walk only corrects directions and leaves
        /// Comments and colors to the values read from the elements.
        /// </summary>
        public Editor(Document doc, Element element)
        {
            doc_Editor = doc;
            UnitType UnitTypes = new UnitType(doc_Editor);
            unitfactor = UnitTypes.UnitFactor;
            input_element = element;
        }
        /// <summary>
        /// Voltage-drop mode: both the reference and the running voltage start at the given value,
        /// and each walk step then lowers the running one.
        /// </summary>
        public Editor(Document doc, Element element,bool forvoltagedrop,double voltage)
        {
            doc_Editor = doc;
            UnitType UnitTypes = new UnitType(doc_Editor);
            unitfactor = UnitTypes.UnitFactor;
            input_element = element;
            voltagedrop = forvoltagedrop;
            General_Voltage = voltage;
            Dropped_Voltage = voltage;
        }                       
        /// <summary>
        /// Runs the full realignment inside one transaction: choose a start, refuse the line if
        /// needed, orient the start element, walk the line and write the results. CheckForErrors
        /// has to follow DecideStartPoint because the flags it reads are set there. When
        /// DecideStartPoint returns early, editorElementsList is empty; the HasSystemFamily error
        /// then ends the method before anything calls First() on that list.
        /// </summary>
        public void OrganiseDirections() 
        {
            using (Transaction transaction = new Transaction(doc_Editor, "Organise Directions"))
            {
                transaction.Start();

                DecideStartPoint();
                string errorMessage = CheckForErrors();
                if (errorMessage != null)
                {
                    ShowMessage(errorMessage);
                    transaction.RollBack();
                    return;
                }

                // Set here, as in SwitchElectricalDirection, so the special-edition flags and leg
                // lengths are swapped by the electrical commands only.
                speciallegcontrol = true;
                ElectricalDirectionCorrection();
                SpecialFlow();
                // SetCorrectValues commits and restarts this same transaction internally, so the
                // Commit below closes the second part of the work.
                SetCorrectValues(transaction);

                transaction.Commit();
            }
        }
        /// <summary>
        /// Returns the text to show, or null when the line may be edited; a non-family element is
        /// reported in preference to a transition angle.
        /// </summary>
        private string CheckForErrors()
        {
            if (HasSystemFamily)
            {
                return Language.Query("Please Select a line which splitted by the VELVEREN Bubar PlugIn!") + Environment.NewLine;
            }
            else if (HasTransiston)
            {
                return "Please check your line, there is a transition angle element on it!";
            }
            return null;
        }
        private void ShowMessage(string message)
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), message, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }
        /// <summary>
        /// Reverses the current direction along the line, starting from the selected element itself
        /// rather than a chosen start, so that element must be a line end with a free connector.
        /// The transaction is opened without a using block, so each exit path below either rolls it
        /// back or commits it.
        /// </summary>
        public void SwitchElectricalDirection()
        {
            Transaction transaction = new Transaction(doc_Editor, "Reorganise Electrical Directions");
            transaction.Start();

            editorElementsList.Clear();

            // pocketlist is a separate snapshot of the same element, used only for the
            // free-connector test, while editorElementsList becomes the list the walk extends.
            List<EditorElement> pocketlist = new List<EditorElement>();
            AddEditorElementList(input_element, pocketlist);
            AddEditorElementList(input_element, editorElementsList);

            // EmptyConnectorCount of zero means every connector of the selection is joined, so the
            // selection sits inside the line and cannot start the walk.
            if (pocketlist.First().EmptyConnectorCount.Equals(0))
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("You must select the first element!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                transaction.RollBack();
                return;
            }

            // Control fills HasTModule, HasTransiston and HasTransformer from the whole line;
            // SpecialFlow later reads HasTModule to choose its walk.
            Control(GetLineElements(doc_Editor.GetElement(pocketlist.First().ElementId)));

            // If the selected element is not itself a transformer while the line contains one, the
            // edit is refused; when the cast to FamilyInstance throws, the empty catch skips this
            // check entirely.
            try
            {
                if (!((FamilyInstance)doc_Editor.GetElement(editorElementsList.First().ElementId)).Symbol.FamilyName.Contains("Transformer"))
                {
                    if (HasTransformer)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Inside your Busbar Line, there is a Transformer Connection so Electrical Current Direction must start there !", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        transaction.RollBack();
                        rollback = true;
                    }
                }
            }
            catch
            {

            }

            // Control returns before setting any other flag when it meets a non-family element, so
            // in a fresh Editor this refusal and the transformer refusal never both fire; the
            // transition check below can follow a transformer refusal, hence its rollback guard.
            if (HasSystemFamily)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select a line which splitted by the VELVEREN Bubar PlugIn!") + Environment.NewLine, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                transaction.RollBack();
                rollback = true;
            }

            if (HasTransiston)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Please cehck your line, there is a transition angle element on it!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                if (!rollback)
                    transaction.RollBack();
                rollback = true;
            }
            else if (!rollback)
            {
                ElectricalDirectionCorrection();
                SpecialFlow();
            }

            // Reached only when no refusal rolled the transaction back, so the writes and the
            // commit run on a live transaction.
            if (!rollback)
            {
                speciallegcontrol = true;
                SetCorrectValues(transaction);
                transaction.Commit();
            }
        }
        /// <summary>
        /// Flips the neutral side of every element on the line independently: no start is chosen,
        /// no walk or DirectionCorrecter runs, and each element's NoutralValue toggles while its
        /// neutral directions are negated.
        /// </summary>
        public void SwitchNeutralDirection()
        {
            Transaction transaction = new Transaction(doc_Editor, "Reorganise Neutral Directions");
            transaction.Start();

            List<ElementId> elementIds = GetLineElements(input_element);

            Control(elementIds);

            // Control returns early on a non-family element without checking transition angles, so
            // that message takes priority.
            if (HasSystemFamily || HasTransiston)
            {
                string message = HasSystemFamily ? "Please Select a line which splitted by the VELVEREN Bubar PlugIn!" : "Please check your line, there is a transition angle element on it!";
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), message, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                transaction.RollBack();

            }
            else
            {                
                foreach (ElementId elementId in elementIds)
                {                     
                    AddEditorElementList(doc_Editor.GetElement(elementId), editorElementsList);
                    // Last() is the snapshot just built only when the id was new, because
                    // AddEditorElementList leaves the list unchanged for an id it already holds.
                    var item = editorElementsList.Last();
                    // Toggle rule: 0 becomes 1 and any other value becomes 0, for example 1 → 0
                    // and 2 → 0.
                    item.NoutralValue = item.NoutralValue == 0 ? 1 : 0;
                    item.Element_Noutral_Directions = item.Element_Noutral_Directions.Select(x => x.Negate()).ToList();
                }

                // speciallegcontrol is still false here, so only the direction, neutral, elbow,
                // comment and color writes take place.
                SetCorrectValues(transaction);
                transaction.Commit();
            }
        }
        /// <summary>
        /// Every connected element of the line, in the order LineProps.GetAllConnectedElements
        /// returns them.
        /// </summary>
        private List<ElementId> GetLineElements(Element element)
        {
            return LineProps.GetAllConnectedElements(element, true);
        }
        /// <summary>
        /// Sets the line flags. The FamilyInstance cast is reached only after SystemFamilyControl
        /// has found every element to be a FamilyInstance; on any other element it returns before
        /// the loop. Only the first transformer and first panel are kept, and HasTransformer
        /// records whether any transformer was found.
        /// </summary>
        private void Control(List<ElementId> elementIds)
        {
            if (SystemFamilyControl(elementIds))
                return;

            Element transformerElement = null;
            Element panelElement = null;

            foreach (ElementId elementId in elementIds)
            {
                Element element = doc_Editor.GetElement(elementId);
                HasTModule |= LineProps.ElementIsTModule(element);
                HasTransiston |= LineProps.ElementIsTransitionAngle(element);

                string familyName = ((FamilyInstance)element).Symbol.FamilyName;
                if (familyName.Contains("Transformer") && transformerElement == null)
                {
                    transformerElement = element;
                    HasTransformer = true;
                }
                else if (familyName.Contains("Panel") && panelElement == null)
                {
                    panelElement = element;
                }
            }
        }
        /// <summary>
        /// Writes every snapshot in editorElementsList back to its element: direction, neutral,
        /// elbow and Comments parameters, the view color override, and in the electrical commands
        /// the special-edition flags and leg lengths. It ends by passing the first element to
        /// LineProps.MoveForwardAndBack.
        /// </summary>
        private void SetCorrectValues(Transaction transaction)
        {
            // Commits the work done so far and reopens the same transaction object, so the
            // parameter writes below form a separate step that the caller then commits.
            transaction.Commit();
            transaction.Start();

            // Each write sits in its own try, so a missing or read-only parameter on one element
            // skips only that write and not the rest of the element or the list.
            for (int i = 0; i < editorElementsList.Count(); i++)
            {
                try
                {
                    var element_ = doc_Editor.GetElement(editorElementsList[i].ElementId);
                    var parameters_ = element_.GetParameters("Electric current direction");
                    foreach (var item in parameters_)
                    {
                        // An int always prints at least one digit, so every parameter found under
                        // this name receives the snapshot value.
                        if (item.AsInteger().ToString().Length > 0)
                        {
                            item.Set(editorElementsList[i].ElectricalVal);
                        }
                    }

                }
                catch (Exception)
                {                    
                }

                try
                {
                    var element = doc_Editor.GetElement(editorElementsList[i].ElementId);
                    var parameters = element.GetParameters("Neutral inside");
                    foreach (var item in parameters)
                    {
                        if (item.AsInteger().ToString().Length > 0)
                        {
                            item.Set(editorElementsList[i].NoutralValue);
                        }
                    }
                }
                catch (Exception)
                {                   
                }

                try
                {
                    var element = doc_Editor.GetElement(editorElementsList[i].ElementId);
                    var parameters = element.GetParameters("Elbow current direction");
                    foreach (var item in parameters)
                    {
                        if (item.AsInteger().ToString().Length > 0)
                        {
                            item.Set(editorElementsList[i].Elbow_ElectricalVal);
                        }
                    }
                }
                catch (Exception)
                {                    
                }

                try
                {
                    var element = doc_Editor.GetElement(editorElementsList[i].ElementId);
                    // In voltage-drop mode this holds the running drop text set by VoltageDrop;
                    // otherwise it is the value read when the snapshot was taken.
                    var parameters = element.GetParameters("Comments");
                    foreach (var item in parameters)
                    {
                        item.Set(editorElementsList[i].Comments);
                    }
                }
                catch
                {
                }

                try
                {
                    // A null Color makes the Equals call throw and the empty catch skips the
                    // override; otherwise the projection line color is overridden in the active
                    // view only.
                    if (!editorElementsList[i].Color.Equals(null))
                    {
                        OverrideGraphicSettings settings = new OverrideGraphicSettings();
                        settings.SetProjectionLineColor(editorElementsList[i].Color);
                        doc_Editor.ActiveView.SetElementOverrides(editorElementsList[i].ElementId, settings);
                    }
                }
                catch
                {
                }

                // Outside voltage-drop mode each element is handed to LineProps.SetElementColor
                // with a null color, after the override step above.
                if (!voltagedrop)
                {
                    LineProps.SetElementColor(doc_Editor, doc_Editor.GetElement(editorElementsList[i].ElementId), null, true);
                }

                // Counts the special-edition flags equal to 1. With exactly one set, the flag
                // moves to its partner (C→O, O→C, AO→AC, AC→AO) and all four values are written
                // back; with one or more set, ChangeLegLengts swaps a pair of custom lengths; with
                // none, the element is left as it is.
                if (speciallegcontrol)
                {
                    List<int> specialEditionValues = new List<int> {
                    editorElementsList[i].Special_Edition_C,
                    editorElementsList[i].Special_Edition_O,
                    editorElementsList[i].Special_Edition_AO,
                    editorElementsList[i].Special_Edition_AC
                    };
                    int specialCount = specialEditionValues.Count(x => x == 1);
                    int index = 0;
                    var scanned_element = doc_Editor.GetElement(editorElementsList[i].ElementId);

                    if (specialCount > 0)
                    {
                        if (specialCount.Equals(1))
                        {
                            for (int j = 0; j < specialEditionValues.Count(); j++)
                            {
                                if (specialEditionValues[j].Equals(1))
                                {
                                    index = j;
                                    break;
                                }
                            }

                            // index is the position of the single set flag in C, O, AO, AC order;
                            // for example Special_Edition_AO = 1 alone gives index 2, which clears
                            // AO and sets AC.
                            if (index.Equals(0))
                            {
                                editorElementsList[i].Special_Edition_C = 0;
                                editorElementsList[i].Special_Edition_O = 1;
                            }
                            else if (index.Equals(1))
                            {
                                editorElementsList[i].Special_Edition_C = 1;
                                editorElementsList[i].Special_Edition_O = 0;
                            }
                            else if (index.Equals(2))
                            {
                                editorElementsList[i].Special_Edition_AC = 1;
                                editorElementsList[i].Special_Edition_AO = 0;
                            }
                            else
                            {
                                editorElementsList[i].Special_Edition_AC = 0;
                                editorElementsList[i].Special_Edition_AO = 1;
                            }

                            try
                            {
                                // k walks special_params and GetSpecialEditionValue returns the
                                // snapshot flag at the same position, so each parameter receives
                                // its own updated flag.
                                for (int k = 0; k < special_params.Count(); k++)
                                {
                                    int specialValue = GetSpecialEditionValue(k, editorElementsList[i]);
                                    var parameters = scanned_element.GetParameters(special_params[k]);
                                    foreach (var item in parameters)
                                    {
                                        item.Set(specialValue);
                                    }
                                }
                            }
                            catch
                            {

                            }


                            ChangeLegLengts(scanned_element);
                        }
                        else
                        {
                            ChangeLegLengts(scanned_element);
                        }
                    }
                }
            }

            // Runs once after the loop, on the first snapshot's element, so the list must not be
            // empty at this point.
            LineProps.MoveForwardAndBack(doc_Editor, doc_Editor.GetElement(editorElementsList[0].ElementId));
        }
        /// <summary>
        /// Swaps one pair of custom lengths: AO with AC when the last parameter found belongs to
        /// the AO/AC pair, otherwise O with C. A missing parameter makes LookupParameter return
        /// null, AsDouble then throws, and 0 is stored in its place; last_find keeps the index of
        /// the last parameter that was read.
        /// </summary>
        private void ChangeLegLengts(Element element)
        {
            string[] param_names = { "O custom", "C custom", "AO custom", "AC custom" };
            List<double> lengs = new List<double>();



            int last_find = 0;

            for (int i = 0; i < 4; i++)
            {
                try
                {
                    double val = element.LookupParameter(param_names[i]).AsDouble();
                    lengs.Add(val);
                    last_find = i;
                }
                catch (Exception)
                {
                    lengs.Add(0);
                }
            }

            Parameter param = null;

            // Example: an element with only O custom and C custom gives last_find 1, so O takes
            // C's old length and C takes O's; an element that has AC custom gives last_find 3 and
            // swaps AO with AC.
            if (last_find > 1)
            {
                param = element.LookupParameter(param_names[2]);
                param.Set(lengs[3]);
                param = element.LookupParameter(param_names[3]);
                param.Set(lengs[2]);
            }
            else
            {
                param = element.LookupParameter(param_names[0]);
                param.Set(lengs[1]);
                param = element.LookupParameter(param_names[1]);
                param.Set(lengs[0]);
            }
        }
        /// <summary>
        /// Maps a special_params index to the matching snapshot flag; any index outside 0–3 gives
        /// 0.
        /// </summary>
        private int GetSpecialEditionValue(int index, EditorElement element)
        {
            switch (index)
            {
                case 0:
                    return element.Special_Edition_C;
                case 1:
                    return element.Special_Edition_O;
                case 2:
                    return element.Special_Edition_AO;
                case 3:
                    return element.Special_Edition_AC;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Chooses where the walk begins: the first transformer on the line, else the first panel,
        /// else the last element in scan order. It also sets HasTModule, HasTransiston and
        /// HasTransformer, and seeds editorElementsList with the chosen start as its first entry.
        /// On a line with a non-family element it returns before any of this, leaving the list
        /// empty.
        /// </summary>
        private void DecideStartPoint()
        {
            List<ElementId> elementIds = GetLineElements(input_element);            

            if (SystemFamilyControl(elementIds))
                return;

            Element transformerElement = null;
            Element panelElement = null;
            Element selectedElement = null;

            for (int i = 0; i < elementIds.Count(); i++)
            {
                Element element = doc_Editor.GetElement(elementIds[i]);

                if (LineProps.ElementIsTModule(element))
                {
                    HasTModule = true;
                }
                if (LineProps.ElementIsTransitionAngle(element))
                {
                    HasTransiston = true;
                }

                if (((FamilyInstance)element).Symbol.FamilyName.Contains("Transformer"))
                {
                    if (transformerElement is null)
                    {
                        transformerElement = element;
                    }
                }

                if (((FamilyInstance)element).Symbol.FamilyName.Contains("Panel"))
                {
                    if (panelElement is null)
                    {
                        panelElement = element;
                    }
                }

                // Overwritten on every pass, so after the loop it holds the last id that
                // GetLineElements returned.
                selectedElement = element;
            }

            if (transformerElement != null)
            {
                input_element = transformerElement;
                HasTransformer = true;
            }
            else
            {
                if (panelElement != null)
                {
                    input_element = panelElement;
                }
                else
                {
                    input_element = selectedElement;
                }
            }

            AddEditorElementList(input_element, editorElementsList);
        }
        /// <summary>
        /// Orients the start element: its connectors are reordered so the first unconnected one
        /// leads, and the vector from that connector to the last one is compared with the element's
        /// stored electrical directions. If none matches, every direction is negated and
        /// ElectricalVal toggles. A transformer start is left unchanged.
        /// </summary>
        private void ElectricalDirectionCorrection()
        {
            var allcons = editorElementsList.First().Connectors;
            List<Connector> optimizedcons = new List<Connector>();

            // Only the first free connector is moved to the front; if no connector is free the
            // order stays as LineProps.ElementConnectors gave it, and the remaining connectors
            // follow in their original order.
            for (int i = 0; i < allcons.Count(); i++)
            {
                if (allcons[i].IsConnected.Equals(false))
                {
                    optimizedcons.Add(allcons[i]);
                    break;
                }
            }


            for (int i = 0; i < allcons.Count(); i++)
            {
                if (!optimizedcons.Contains(allcons[i]))
                {
                    optimizedcons.Add(allcons[i]);
                }
            }

            if (!((FamilyInstance)doc_Editor.GetElement(editorElementsList.First().ElementId)).Symbol.FamilyName.Contains("Transformer"))
            {
                // The match is by ToString of the vectors after LineProps.ModifyPoint, so the two
                // must print identically to count as equal.
                var notpehes = LineProps.ModifyPoint(Line.CreateBound(optimizedcons.First().Origin, optimizedcons.Last().Origin).Direction);
                var electricals = editorElementsList.First().Element_Electrical_Directions;
                bool stop__ = false;

                for (int i = 0; i < electricals.Count(); i++)
                {
                    if (electricals[i].ToString().Equals(notpehes.ToString()))
                    {
                        stop__ = true;
                        break;
                    }
                }



                if (!stop__)
                {

                    for (int i = 0; i < editorElementsList.First().Element_Electrical_Directions.Count(); i++)
                    {
                        editorElementsList.First().Element_Electrical_Directions[i] = editorElementsList.First().Element_Electrical_Directions[i].Negate();
                    }

                    // Same toggle as elsewhere: 0 becomes 1, any other value becomes 0.
                    if (editorElementsList.First().ElectricalVal.Equals(0))
                    {
                        editorElementsList.First().ElectricalVal = 1;
                    }
                    else
                    {
                        editorElementsList.First().ElectricalVal = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Walks the line from the start element, appending each newly reached element to
        /// editorElementsList, aligning it with the element it came from and updating the running
        /// voltage. checking_ serves both as the visited set and as the queue: the for loop reads
        /// checking_[i] while the body appends, so the loop continues as long as each step adds a
        /// new id.
        /// </summary>
        private void SpecialFlow()
        {
            List<ElementId> checking_ = new List<ElementId>();
            LineProps.AddElementToList(checking_, editorElementsList.First().ElementId);

            Element scaned_element = doc_Editor.GetElement(editorElementsList.First().ElementId);

            // The start element gets its voltage entry before any neighbour is reached.
            VoltageDrop(editorElementsList.Last());

            // With T-modules the walk has two phases: a straight walk that stops at the first
            // T-module and copies it into Tmodules, then a pass over Tmodules that follows each of
            // its branches.
            if (HasTModule)
            {
                for (int i = 0; i < checking_.Count(); i++)
                {
                    try
                    {
                        // A T-module reached here was already appended to editorElementsList on
                        // the previous pass (unless it is the start), so it is only copied into
                        // Tmodules before the straight walk ends.
                        if (LineProps.ElementIsTModule(doc_Editor.GetElement(checking_[i])))
                        {
                            AddEditorElementList(doc_Editor.GetElement(checking_[i]), Tmodules);
                            break;
                        }

                        var connecteds = LineProps.ConnectedElements(doc_Editor.GetElement(checking_[i]));

                        for (int j = 0; j < connecteds.Count(); j++)
                        {
                            // The first neighbour not yet in checking_ becomes the next element;
                            // if there is none, scaned_element keeps its previous value.
                            if (connecteds[j].Id != null)
                            {
                                if (!checking_.Contains(connecteds[j].Id))
                                {
                                    scaned_element = connecteds[j];
                                    break;
                                }
                            }
                        }

                        checking_.Add(scaned_element.Id);
                        AddEditorElementList(scaned_element, editorElementsList);

                        // The last two ids in checking_ are the previous element and the new one,
                        // so the new element is aligned with the element it was reached from.
                        DirectionCorrecter(checking_[checking_.Count() - 2], checking_[checking_.Count() - 1]);
                        VoltageDrop(editorElementsList.Last());
                    }
                    catch (Exception ex)
                    {
                        // Any exception is shown to the user in full text and the loop goes on
                        // with the next index.
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }

                // Tmodules grows while this loop runs, and DecrementTModule removes spent entries
                // and steps i back, so the loop keeps visiting modules until all branches are
                // spent. Example: with Tmodules [A, B] and i = 0, A dropping to zero is removed
                // and i becomes -1, so i++ lands on 0, which is now B.
                for (int i = 0; i < Tmodules.Count(); i++)
                {
                    var tmodule = Tmodules[i];
                    var connecteds = LineProps.ConnectedElements(doc_Editor.GetElement(tmodule.ElementId));
                    for (int j = 0; j < connecteds.Count(); j++)
                    {
                        if (!checking_.Contains(connecteds[j].Id))
                        {
                            // A neighbouring T-module joins Tmodules to have its own branches
                            // followed, and costs the current module one use.
                            if (LineProps.ElementIsTModule(doc_Editor.GetElement(connecteds[j].Id)))
                            {
                                DecrementTModule(Tmodules, tmodule, ref i);
                                AddEditorElementList(connecteds[j], Tmodules);
                                AddEditorElementList(connecteds[j], editorElementsList);
                                LineProps.AddElementToList(checking_, connecteds[j].Id);
                                VoltageDrop(editorElementsList.Last());
                            }
                            else
                            {
                                // A neighbour with a free connector ends the branch right there
                                // and costs the module one use.
                                if (LineProps.ElementsEmptyConnectors(doc_Editor.GetElement(connecteds[j].Id)).Count>0)
                                {
                                    DecrementTModule(Tmodules, tmodule, ref i);
                                    LineProps.AddElementToList(checking_, connecteds[j].Id);
                                    AddEditorElementList(connecteds[j], editorElementsList);
                                    VoltageDrop(editorElementsList.Last());
                                }
                                else
                                {
                                    // Any other neighbour starts a branch: it is aligned with the
                                    // T-module, and the running voltage restarts from the
                                    // T-module's stored Voltage so each branch drops from the same
                                    // value.
                                    AddEditorElementList(connecteds[j], editorElementsList);
                                    DirectionCorrecter(tmodule.ElementId, connecteds[j].Id);
                                    LineProps.AddElementToList(checking_, connecteds[j].Id);
                                    Dropped_Voltage = tmodule.Voltage;
                                    VoltageDrop(editorElementsList.Last());
                                    // checkings grows inside this loop with the neighbours of
                                    // elements it reaches, so the inner loop follows the branch
                                    // until it meets a T-module or an element with a free
                                    // connector, then breaks after costing the module one use.
                                    var checkings = LineProps.ConnectedElements(connecteds[j]);
                                    for (int k = 0; k < checkings.Count(); k++)
                                    {
                                        if (!checking_.Contains(checkings[k].Id))
                                        {
                                            if (LineProps.ElementIsTModule(doc_Editor.GetElement(checkings[k].Id)))
                                            {
                                                AddEditorElementList(checkings[k], Tmodules);
                                                AddEditorElementList(checkings[k], editorElementsList);
                                                LineProps.AddElementToList(checking_, checkings[k].Id);
                                                DecrementTModule(Tmodules, tmodule, ref i);
                                                // The last two entries of editorElementsList are the
                                                // element before and the one just added, so each
                                                // branch element is aligned with its predecessor.
                                                DirectionCorrecter(editorElementsList[editorElementsList.Count() - 2].ElementId, editorElementsList[editorElementsList.Count() - 1].ElementId);
                                                VoltageDrop(editorElementsList.Last());
                                                break;
                                            }
                                            else
                                            {
                                                if (LineProps.ElementsEmptyConnectors(doc_Editor.GetElement(checkings[k].Id)).Count > 0)
                                                {
                                                    AddEditorElementList(checkings[k], editorElementsList);
                                                    LineProps.AddElementToList(checking_, checkings[k].Id);
                                                    DecrementTModule(Tmodules, tmodule, ref i);
                                                    DirectionCorrecter(editorElementsList[editorElementsList.Count() - 2].ElementId, editorElementsList[editorElementsList.Count() - 1].ElementId);
                                                    VoltageDrop(editorElementsList.Last());
                                                    break;
                                                }
                                                else
                                                {
                                                    var checking__connected = LineProps.ConnectedElements(checkings[k]);
                                                    for (int d = 0; d < checking__connected.Count(); d++)
                                                    {
                                                        if (!checkings.Contains(checking__connected[d]))
                                                        {
                                                            checkings.Add(checking__connected[d]);
                                                        }
                                                    }

                                                    LineProps.AddElementToList(checking_, doc_Editor.GetElement(checkings[k].Id).Id);
                                                    AddEditorElementList(doc_Editor.GetElement(checkings[k].Id), editorElementsList);
                                                    DirectionCorrecter(editorElementsList[editorElementsList.Count() - 2].ElementId, editorElementsList[editorElementsList.Count() - 1].ElementId);
                                                    VoltageDrop(editorElementsList.Last());
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Without T-modules the walk is a single chain. When no unvisited neighbour
                // exists, scanned stays null, reading its Id throws, the empty catch swallows it,
                // and since checking_ stops growing the loop ends.
                for (int i = 0; i < checking_.Count(); i++)
                {
                    try
                    {
                        var connecteds = LineProps.ConnectedElements(doc_Editor.GetElement(checking_[i]));
                        Element scanned = null;
                        for (int j = 0; j < connecteds.Count(); j++)
                        {
                            if (connecteds[j].Id != null)
                            {
                                if (!checking_.Contains(connecteds[j].Id))
                                {
                                    scanned = connecteds[j];
                                    break;
                                }
                            }
                        }
                        checking_.Add(scanned.Id);
                        AddEditorElementList(scanned, editorElementsList);
                        DirectionCorrecter(checking_[checking_.Count() - 2], checking_[checking_.Count() - 1]);
                        VoltageDrop(editorElementsList.Last());

                    }
                    catch
                    {

                    }
                }
            }
            // Regenerates the document once the walk is finished, before the caller writes the
            // snapshots back.
            doc_Editor.Regenerate();
        }      
        /// <summary>
        /// Index-based form of DecrementTModule working on the Tmodules field: one use is taken off
        /// the module at index, and at zero it is removed and index moves back by one so the
        /// caller's loop does not skip the entry that shifts into its place.
        /// </summary>
        private void UpdateTModuleCount(ref int index)
        {
            var tmodule = Tmodules[index];
            int val = tmodule.UsageCount;
            tmodule.UsageCount = val - 1;
            val = Tmodules[index].UsageCount;
            if (val.Equals(0))
            {
                Tmodules.RemoveAt(index);
                index = index - 1;
            }
        }        
        /// <summary>
        /// Takes one use off module; only when the count reaches exactly zero and Remove actually
        /// found it is index stepped back, which keeps the caller's for loop on the entry that slid
        /// into the freed slot.
        /// </summary>
        private void DecrementTModule(List<EditorElement> modules, EditorElement module, ref int index)
        {
            module.UsageCount = module.UsageCount - 1;
            if (module.UsageCount.Equals(0) && modules.Remove(module))
            {
                index = index - 1;
            }
        }
        /// <summary>
        /// Builds a snapshot of element's parameters, connectors and directions and appends it to
        /// customlist unless an entry with the same ElementId is already there. The element must
        /// have an EL_NominalCurrent parameter, since the Voltage initializer reads it through
        /// LookupParameter with no null check.
        /// </summary>
        private void AddEditorElementList(Element element, List<EditorElement> customlist)
        {
            // Voltage is the running Dropped_Voltage minus this element's own drop, √3 · length ·
            // current · unitfactor · (R·cos_alpha + X·sin_alpha) · 10⁻⁶ rounded to 4 places, using
            // whatever R and X the last GetIndexesforAmpere call left; VoltageDrop uses it for
            // three-connector elements.
            EditorElement editorelement = new EditorElement
            {
                Used = true,
                ElementId = element.Id,
                G_ProductTypeId = LineProps.GetParmeterValue<int>(doc_Editor, element, "G-ProductTypeId"),
                Special_Edition_O = LineProps.GetParmeterValue<int>(doc_Editor, element, "Special edition O"),
                Special_Edition_C = LineProps.GetParmeterValue<int>(doc_Editor, element, "Special edition C"),
                Special_Edition_AO = LineProps.GetParmeterValue<int>(doc_Editor, element, "Special edition AO"),
                Special_Edition_AC = LineProps.GetParmeterValue<int>(doc_Editor, element, "Special edition AC"),
                NoutralValue = LineProps.GetParmeterValue<int>(doc_Editor, element, "Neutral inside"),
                ElectricalVal = LineProps.GetParmeterValue<int>(doc_Editor, element, "Electric current direction"),
                Voltage = Dropped_Voltage - System.Math.Round(System.Math.Sqrt(3)*GetLength(element)*element.LookupParameter("EL_NominalCurrent").AsDouble()*unitfactor*(R*cos_alpha+X*sin_alpha)*(1/System.Math.Pow(10,6)),4),
                Comments = LineProps.GetParmeterValue<string>(doc_Editor,element,"Comments"),
                NominalCurrent = LineProps.GetParmeterValue<double>(doc_Editor,element,"EL_NominalCurrent"),
                Color = LineProps.GetElementColor(doc_Editor,element),
                Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc_Editor,element, "Elbow current direction"),
                ConnectorCount = LineProps.ElementConnectors(element).Count(),
                EmptyConnectorCount = LineProps.ElementsEmptyConnectors(element).Count(),
                UsageCount = LineProps.CustomRound(LineProps.ElementConnectors(element).Count(),2),
                Connectors = LineProps.ElementConnectors(element),
                Element_Noutral_Directions = LineProps.NoutralDirections(element),
                Element_Electrical_Directions = LineProps.ElectricalDirections(element)
            };

            try
            {
                // SingleOrDefault gives null for an id not yet present, and reading ElementId on
                // null throws, so the catch is where a new snapshot gets appended; an id already
                // present leaves the list unchanged.
                if (customlist.SingleOrDefault(p => p.ElementId == editorelement.ElementId).ElementId.ToString().Length > 0)
                {
                }
            }
            catch
            {
                LineProps.AddElementToList(customlist, editorelement);
            }

        }
        /// <summary>
        /// Aligns element2 with element1, which is taken as already correct, so only element2's
        /// snapshot changes; both ids must already be in editorElementsList. Two direction sets
        /// match when any pair of vectors passes LineProps.DoesPointsEqual; with no match, the
        /// matching value toggles (0 to 1, anything else to 0) and every vector in element2's set
        /// is negated.
        /// </summary>
        private void DirectionCorrecter(ElementId element1, ElementId element2)
        {
            bool continue_ = false;
            int index = 0;

            var optimizedelements = new List<EditorElement>() {
                editorElementsList.SingleOrDefault(p => p.ElementId == element1),
                editorElementsList.SingleOrDefault(p => p.ElementId == element2)
            };


            // The first element with exactly three connectors decides the case: index 0 when
            // element1 has them, 1 when only element2 does; with neither, the plain matching at
            // the end applies.
            for (int i = 0; i < optimizedelements.Count(); i++)
            {
                if (optimizedelements[i].ConnectorCount.Equals(3))
                {
                    continue_ = true;
                    index = i;
                    break;
                }
            }

            if (continue_)
            {
                if (index.Equals(0))
                {
                    // Connectors whose Id is not 3 are kept; at least two are needed, because
                    // their midpoint starts the reference vector.
                    List<Connector> baglist = new List<Connector>();

                    for (int i = 0; i < optimizedelements[0].Connectors.Count(); i++)
                    {
                        if (!optimizedelements[0].Connectors[i].Id.Equals(3))
                        {
                            baglist.Add(optimizedelements[0].Connectors[i]);
                        }
                    }


                    // The reference vector runs from that midpoint to LineProps.MidPoint of
                    // element2, so element2's electrical directions are checked against the way
                    // from element1 towards element2 rather than against element1's own
                    // directions.
                    var notnegate = LineProps.ModifyPoint(Line.CreateBound((baglist[0].Origin + baglist[1].Origin) / 2, LineProps.MidPoint(doc_Editor.GetElement(optimizedelements[1].ElementId))).Direction);
                    bool equaled = false;

                    for (int i = 0; i < optimizedelements[1].Element_Electrical_Directions.Count(); i++)
                    {
                        if (LineProps.DoesPointsEqual(notnegate, optimizedelements[1].Element_Electrical_Directions[i]))
                        {
                            equaled = true;
                        }
                    }


                    if (!equaled)
                    {
                        if (optimizedelements[1].ElectricalVal.Equals(0))
                            optimizedelements[1].ElectricalVal = 1;
                        else
                            optimizedelements[1].ElectricalVal = 0;

                        for (int i = 0; i < optimizedelements[1].Element_Electrical_Directions.Count(); i++)
                        {
                            optimizedelements[1].Element_Electrical_Directions[i] = optimizedelements[1].Element_Electrical_Directions[i].Negate();
                        }
                    }

                    // After this case element2 is always marked as having no elbow direction.
                    optimizedelements[1].Elbow_ElectricalVal = 0;

                    // Neutral sides are compared directly between the two elements, independently
                    // of the electrical result above.
                    equaled = false;
                    for (int i = 0; i < optimizedelements[0].Element_Noutral_Directions.Count(); i++)
                    {
                        bool e_ = false;
                        for (int j = 0; j < optimizedelements[1].Element_Noutral_Directions.Count(); j++)
                        {
                            if (LineProps.DoesPointsEqual(optimizedelements[0].Element_Noutral_Directions[i], optimizedelements[1].Element_Noutral_Directions[j]))
                            {
                                e_ = true;
                                equaled = true;
                                break;
                            }
                        }
                        if (e_)
                            break;
                    }

                    if (!equaled)
                    {
                        if (optimizedelements[1].NoutralValue.Equals(0))
                            optimizedelements[1].NoutralValue = 1;
                        else
                            optimizedelements[1].NoutralValue = 0;

                        for (int i = 0; i < optimizedelements[1].Element_Noutral_Directions.Count(); i++)
                        {
                            optimizedelements[1].Element_Noutral_Directions[i] = optimizedelements[1].Element_Noutral_Directions[i].Negate();
                        }
                    }
                }
                else
                {
                    // Closest_Connectors returns connectors of the two elements; only the second
                    // one's Id is tested to pick the branch below.
                    Closest closes = new Closest(doc_Editor, element1, element2);
                    var closests = closes.Closest_Connectors();

                    // When that connector has Id 3, element2's electrical direction is rebuilt
                    // rather than toggled: Elbow_ElectricalVal becomes 1, ElectricalVal 0, and its
                    // directions become unit vectors from the instance origin to each connector
                    // other than Id 3.
                    if (closests[1].Id.Equals(3))
                    {
                        optimizedelements[1].Elbow_ElectricalVal = 1;
                        optimizedelements[1].ElectricalVal = 0;
                        List<XYZ> electricals = new List<XYZ>();
                        Transform transform = ((Instance)doc_Editor.GetElement(optimizedelements[1].ElementId)).GetTransform();



                        for (int i = 0; i < optimizedelements[1].Connectors.Count(); i++)
                        {
                            if (!optimizedelements[1].Connectors[i].Id.Equals(3))
                            {
                                electricals.Add(Line.CreateBound(transform.Origin, optimizedelements[1].Connectors[i].Origin).Direction);
                            }
                        }

                        optimizedelements[1].Element_Electrical_Directions = electricals;
                        bool equaled = false;

                        for (int i = 0; i < optimizedelements[0].Element_Noutral_Directions.Count(); i++)
                        {
                            bool e_ = false;
                            for (int j = 0; j < optimizedelements[1].Element_Noutral_Directions.Count(); j++)
                            {
                                if (LineProps.DoesPointsEqual(optimizedelements[0].Element_Noutral_Directions[i], optimizedelements[1].Element_Noutral_Directions[j]))
                                {
                                    e_ = true;
                                    equaled = true;
                                    break;
                                }
                            }
                            if (e_)
                                break;
                        }

                        if (!equaled)
                        {
                            if (optimizedelements[1].NoutralValue.Equals(0))
                                optimizedelements[1].NoutralValue = 1;
                            else
                                optimizedelements[1].NoutralValue = 0;

                            for (int i = 0; i < optimizedelements[1].Element_Noutral_Directions.Count(); i++)
                            {
                                optimizedelements[1].Element_Noutral_Directions[i] = optimizedelements[1].Element_Noutral_Directions[i].Negate();
                            }
                        }

                    }
                    else
                    {
                        // Otherwise element2 is matched against element1 as in the two-connector
                        // case, and its elbow flag is cleared.
                        bool equaled = false;
                        for (int i = 0; i < optimizedelements[0].Element_Electrical_Directions.Count(); i++)
                        {
                            bool e_ = false;
                            for (int j = 0; j < optimizedelements[1].Element_Electrical_Directions.Count(); j++)
                            {

                                if (LineProps.DoesPointsEqual(optimizedelements[0].Element_Electrical_Directions[i], optimizedelements[1].Element_Electrical_Directions[j]))
                                {
                                    e_ = true;
                                    equaled = true;
                                    break;
                                }
                            }

                            if (e_)
                                break;
                        }

                        if (!equaled)
                        {
                            if (optimizedelements[1].ElectricalVal.Equals(0))
                                optimizedelements[1].ElectricalVal = 1;
                            else
                                optimizedelements[1].ElectricalVal = 0;

                            for (int i = 0; i < optimizedelements[1].Element_Electrical_Directions.Count(); i++)
                            {
                                optimizedelements[1].Element_Electrical_Directions[i] = optimizedelements[1].Element_Electrical_Directions[i].Negate();
                            }
                        }

                        optimizedelements[1].Elbow_ElectricalVal = 0;

                        equaled = false;

                        for (int i = 0; i < optimizedelements[0].Element_Noutral_Directions.Count(); i++)
                        {
                            bool e_ = false;

                            for (int j = 0; j < optimizedelements[1].Element_Noutral_Directions.Count(); j++)
                            {
                                if (LineProps.DoesPointsEqual(optimizedelements[0].Element_Noutral_Directions[i], optimizedelements[1].Element_Noutral_Directions[j]))
                                {
                                    e_ = true;
                                    equaled = true;
                                    break;
                                }
                            }

                            if (e_)
                                break;

                        }

                        if (!equaled)
                        {
                            if (optimizedelements[1].NoutralValue.Equals(0))
                                optimizedelements[1].NoutralValue = 1;
                            else
                                optimizedelements[1].NoutralValue = 0;

                            for (int i = 0; i < optimizedelements[1].Element_Noutral_Directions.Count(); i++)
                            {
                                optimizedelements[1].Element_Noutral_Directions[i] = optimizedelements[1].Element_Noutral_Directions[i].Negate();
                            }
                        }
                    }
                }
            }
            else
            {
                // Neither element has three connectors: electrical and neutral sets are matched
                // independently, and Elbow_ElectricalVal keeps the value read from the element.
                bool equaled = false;

                for (int i = 0; i < optimizedelements[0].Element_Electrical_Directions.Count(); i++)
                {
                    bool e_ = false;

                    for (int j = 0; j < optimizedelements[1].Element_Electrical_Directions.Count(); j++)
                    {
                        if (LineProps.DoesPointsEqual(optimizedelements[0].Element_Electrical_Directions[i], optimizedelements[1].Element_Electrical_Directions[j]))
                        {
                            e_ = true;
                            equaled = true;
                            break;
                        }
                    }

                    if (e_)
                        break;

                }

                // Example: element1 directions {(1,0,0)} and element2 {(-1,0,0)} give no match, so
                // element2's ElectricalVal goes from 0 to 1 and its set becomes {(1,0,0)}.
                if (!equaled)
                {
                    if (optimizedelements[1].ElectricalVal.Equals(0))
                        optimizedelements[1].ElectricalVal = 1;
                    else
                        optimizedelements[1].ElectricalVal = 0;

                    for (int i = 0; i < optimizedelements[1].Element_Electrical_Directions.Count(); i++)
                    {
                        optimizedelements[1].Element_Electrical_Directions[i] = optimizedelements[1].Element_Electrical_Directions[i].Negate();
                    }
                }

                equaled = false;
                for (int i = 0; i < optimizedelements[0].Element_Noutral_Directions.Count(); i++)
                {
                    bool e_ = false;
                    for (int j = 0; j < optimizedelements[1].Element_Noutral_Directions.Count(); j++)
                    {
                        if (LineProps.DoesPointsEqual(optimizedelements[0].Element_Noutral_Directions[i], optimizedelements[1].Element_Noutral_Directions[j]))
                        {
                            e_ = true;
                            equaled = true;
                            break;
                        }
                    }

                    if (e_)
                        break;

                }

                if (!equaled)
                {
                    if (optimizedelements[1].NoutralValue.Equals(0))
                        optimizedelements[1].NoutralValue = 1;
                    else
                        optimizedelements[1].NoutralValue = 0;

                    for (int i = 0; i < optimizedelements[1].Element_Noutral_Directions.Count(); i++)
                    {
                        optimizedelements[1].Element_Noutral_Directions[i] = optimizedelements[1].Element_Noutral_Directions[i].Negate();
                    }
                }
            }
        }       
        /// <summary>
        /// Depth-first walk from startId that fills the list passed in, not the field, with
        /// snapshots in visit order; the start is entered with InvalidElementId as its origin.
        /// </summary>
        public void TraverseNetwork(ElementId startId, List<EditorElement> editorElementsList)
        {
            HashSet<ElementId> visited = new HashSet<ElementId>();
            TraverseRecursive(startId, ElementId.InvalidElementId, visited,editorElementsList);
        }
        private void TraverseRecursive(ElementId currentId, ElementId fromId, HashSet<ElementId> visited,List<EditorElement> editorElementsList)
        {
            visited.Add(currentId);
            Element currentElement = doc_Editor.GetElement(currentId);
            AddEditorElementList(currentElement, editorElementsList);

            // The unvisited neighbours are fixed when this list is built, so an id reached through
            // an earlier sibling's recursion is entered again later; AddEditorElementList keeps
            // that repeat out of the list.
            List<ElementId> connectedIds = LineProps.ConnectedElements(currentElement)
                                                     .Select(e => e.Id)
                                                     .Where(id => !visited.Contains(id))
                                                     .ToList();

            // For a T-module reached from another element, the first neighbour's whole branch is
            // walked before the remaining neighbours.
            if (LineProps.ElementIsTModule(currentElement) && fromId != ElementId.InvalidElementId)
            {
                List<ElementId> firstIds = connectedIds.Take(1).ToList();
                List<ElementId> remainingIds = connectedIds.Skip(1).ToList();

                foreach (var id in firstIds)
                    TraverseRecursive(id, currentId, visited,editorElementsList);

                foreach (var id in remainingIds)
                    TraverseRecursive(id, currentId, visited, editorElementsList);
            }
            else
            {
                foreach (var id in connectedIds)
                    TraverseRecursive(id, currentId, visited, editorElementsList);
            }
        }       
        /// <summary>
        /// Returns the Element objects of a depth-first walk from startElement in visit order; the
        /// walk uses a local list, so the editorElementsList and Tmodules fields are left
        /// untouched.
        /// </summary>
        public List<Element> GetElementsRegardingToFirstElement(Element startElement)
        {
            List<EditorElement> editorElementsList = new List<EditorElement>();
            List<EditorElement> Tmodules = new List<EditorElement>();
            List<ElementId> checking_ = new List<ElementId>() { startElement.Id };
            Element scaned_element = startElement;

            TraverseNetwork(startElement.Id, editorElementsList);

            var mognol = editorElementsList.Select(e => doc_Editor.GetElement(e.ElementId)).ToList();
            

            return mognol;
        }
        /// <summary>
        /// Returns true, and sets HasSystemFamily, at the first element that is not a
        /// FamilyInstance; callers return early on true, so they never cast such an element.
        /// </summary>
        private bool SystemFamilyControl(List<ElementId> elementIds)
        {
            bool skipper = false;

            for (int i = 0; i < elementIds.Count(); i++)
            {
                if (IsSystemFamily(doc_Editor.GetElement(elementIds[i])))
                {
                    HasSystemFamily = true;
                    skipper = true;
                    break;
                }
            }

            return skipper;
        }
        /// <summary>
        /// Updates the running voltage for one snapshot in voltage-drop mode and records it as
        /// Comments text and a color from GetColorForVoltageDrop.
        /// </summary>
        private void VoltageDrop(EditorElement editorElement)
        {
            if (voltagedrop)
            {
                // A three-connector element takes the Voltage precomputed in its snapshot as the
                // new running value; any other element subtracts its own freshly computed drop.
                if (editorElement.ConnectorCount.Equals(3))
                {
                    Dropped_Voltage = editorElement.Voltage;
                    editorElement.Comments = "Voltage Dropped Value For 400 V :"+System.Math.Round(Dropped_Voltage,4).ToString();
                    editorElement.Color = GetColorForVoltageDrop(Dropped_Voltage);
                }
                else
                {
                    GetIndexesforAmpere(editorElement.NominalCurrent*unitfactor);
                    // Example with unitfactor 1: current 1000 selects R 0.071 and X 0.023, giving
                    // 0.07458; a length of 3000 gives √3 · 3000 · 1000 · 0.07458 · 10⁻⁶ ≈ 0.3875,
                    // so 400 drops to 399.6125.
                    double V = System.Math.Round((System.Math.Sqrt(3) * GetLength(doc_Editor.GetElement(editorElement.ElementId)) * (doc_Editor.GetElement(editorElement.ElementId).LookupParameter("EL_NominalCurrent").AsDouble()*unitfactor) * (R * cos_alpha + X * sin_alpha) * (1 / System.Math.Pow(10, 6))), 4);
                    Dropped_Voltage -= V;
                    editorElement.Comments = "Voltage Dropped Value For 400 V :" + System.Math.Round(Dropped_Voltage,4).ToString();
                    editorElement.Color = GetColorForVoltageDrop(Dropped_Voltage);
                }
            }
        }
        /// <summary>
        /// Compares the runtime type name exactly, so only FamilyInstance itself counts as a family
        /// element and every other element type counts as a system family.
        /// </summary>
        private bool IsSystemFamily(Element element)
        {
            if (!element.GetType().Name.Equals("FamilyInstance"))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Maps the fractional drop 1 − Dropped_Voltage / General_Voltage to one of 40 steps of
        /// 1/800 each, from green at index 0 towards red at 39; the result comes from the
        /// Dropped_Voltage field, which is also what every caller passes. Example: 399.6125 of 400
        /// gives 0.00096875 · 800 = 0.775, index 0. A small rise above General_Voltage truncates to
        /// 0 as well, while index 40 or more, or -1 or less, falls to the default.
        /// </summary>
        private Color GetColorForVoltageDrop(double Voltage)
        {
            double normalizedValue = (1.0 - Dropped_Voltage / General_Voltage);
            int index = (int)(normalizedValue / (1.0 / 800));
            switch (index)
            {
                case 0:
                    return new Color(31, 252, 124);
                case 1:
                    return new Color(59, 248, 114);
                case 2:
                    return new Color(77, 244, 103);
                case 3:
                    return new Color(90, 240, 93);
                case 4:
                    return new Color(102, 237, 82);
                case 5:
                    return new Color(112, 233, 72);
                case 6:
                    return new Color(120, 228, 61);
                case 7:
                    return new Color(128, 224, 49);
                case 8:
                    return new Color(136, 220, 35);
                case 9:
                    return new Color(143, 216, 17);
                case 10:
                    return new Color(149, 212, 0);
                case 11:
                    return new Color(155, 207, 0);
                case 12:
                    return new Color(161, 203, 0);
                case 13:
                    return new Color(166, 198, 0);
                case 14:
                    return new Color(171, 194, 0);
                case 15:
                    return new Color(176, 189, 0);
                case 16:
                    return new Color(181, 184, 0);
                case 17:
                    return new Color(186, 180, 0);
                case 18:
                    return new Color(190, 175, 0);
                case 19:
                    return new Color(194, 170, 0);
                case 20:
                    return new Color(198, 165, 0);
                case 21:
                    return new Color(202, 160, 0);
                case 22:
                    return new Color(205, 154, 0);
                case 23:
                    return new Color(209, 149, 0);
                case 24:
                    return new Color(212, 143, 0);
                case 25:
                    return new Color(215, 138, 0);
                case 26:
                    return new Color(218, 132, 0);
                case 27:
                    return new Color(221, 126, 0);
                case 28:
                    return new Color(223, 120, 0);
                case 29:
                    return new Color(225, 114, 0);
                case 30:
                    return new Color(227, 107, 0);
                case 31:
                    return new Color(229, 101, 0);
                case 32:
                    return new Color(231, 94, 0);
                case 33:
                    return new Color(232, 86, 0);
                case 34:
                    return new Color(234, 79, 0);
                case 35:
                    return new Color(234, 70, 0);
                case 36:
                    return new Color(235, 62, 0);
                case 37:
                    return new Color(236, 52, 5);
                case 38:
                    return new Color(236, 40, 16);
                case 39:
                    return new Color(236, 24, 24);
                default:
                    return new Color(236, 30, 30);
            }
        }
        /// <summary>
        /// Matches by text: 2000.0 prints as "2000" and matches, while 2000.5 or a current absent
        /// from the table leaves R and X at their previous values.
        /// </summary>
        private void GetIndexesforAmpere(double Ampere)
        {
            for (int i = 0; i <KX_amperes.Count(); i++)
            {
                if (Ampere.ToString().Equals(KX_amperes[i].ToString()))
                {
                    R = R_values[i];
                    X = X_values[i];
                    break;
                }
                else
                {
                    continue;
                }
            }
        }
        /// <summary>
        /// Sum of the distances from the instance origin to each connector, in millimetres; returns
        /// 0 when the element is not an Instance or any step throws.
        /// </summary>
        private double GetLength(Element selectedElement)
        {
            try
            {
                Transform transform = ((Instance)selectedElement).GetTransform();
                ConnectorSet connectors = Helper.GetConnectors(selectedElement);
                List<Connector> connectorList = new List<Connector>();
                foreach (Connector item in connectors)
                {
                    connectorList.Add(item);
                }

                return CalculateLenght(transform.Origin, connectorList);
            }
            catch (Exception)
            {

            }
            return 0.0;

        }
        /// <summary>
        /// Distances are in the document's internal feet and 304.8 turns them into millimetres; for
        /// example, connectors one foot on either side of the origin give 1 + 1 = 2 feet, which is
        /// 609.6.
        /// </summary>
        private static double CalculateLenght(XYZ Location, List<Connector> connectors)
        {
            double Length = 0.0;

            foreach (Connector con in connectors)
            {
                Length += System.Math.Sqrt(System.Math.Pow(con.Origin.X - Location.X, 2) + System.Math.Pow(con.Origin.Y - Location.Y, 2) + System.Math.Pow(con.Origin.Z - Location.Z, 2));
            }
            return System.Math.Round(Length * 304.8, 2);
        }
    }
}
