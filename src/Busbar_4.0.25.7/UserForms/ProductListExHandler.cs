/*
 * Builds a product list from Revit elements and runs as a Revit external event handler. A shared
 * insert-case flag picks the mode: collect the connected elements of one picked line, collect
 * every qualifying busbar family instance in the document, or open a line selection form for
 * supports. Collected elements, plus instances from a second filter, become string rows whose
 * columns come from a JSON column configuration. Rows are deduplicated by unique id and merged
 * into a shared grid, where identical rows raise a quantity cell and gather their ids. The grid is
 * then regrouped by its first column and ordered by a position column, all inside the one
 * transaction opened in Execute.
 */
#region

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Busbar_2019_2020_2021.UserForms
{
    public class ProductListExHandler : IExternalEventHandler
    {
        /// <summary>
        /// These three fields are overwritten at the start of every Execute call from the
        /// UIApplication Revit passes in, so they only hold values from the latest run.
        /// </summary>
        UIApplication uiapp;
        Document doc;
        UIDocument uidoc;

        /// <summary>
        /// Set from UnitType on each run and passed to the width and height lookups in MainProcess;
        /// GetLookupParameterValue uses its own local factor instead.
        /// </summary>
        double UnitFactor = 0;
        /// <summary>
        /// Dispatches on ProductListFormItems.InsertCase: 1 works on one picked line, 2 scans the
        /// whole document, and any other value only opens LineSelectionForm and skips grid and
        /// support generation. The transaction is started before branching and committed on every
        /// path, including the early returns.
        /// </summary>
        public void Execute(UIApplication ap)
        {
            uiapp = ap;
            uidoc = ap.ActiveUIDocument;
            doc = uidoc.Document;

            Busbar_2019_2020_2021.Commands.UnitType UT = new Busbar_2019_2020_2021.Commands.UnitType(doc);
            UnitFactor = UT.UnitFactor;

            Transaction t = new Transaction(doc);
            t.Start("Schedule List");

            // The picked element's connected elements are gathered and de-duplicated, then the
            // line is rejected if any member is not a FamilyInstance or if any member has Straight
            // set to 0.
            if (ProductListFormItems.InsertCase.Equals(1))
            {
                try
                {
                    // PickObject throws if the user cancels; the catch below shows the exception
                    // text, and execution still falls through to support generation and the final
                    // commit.
                    Reference reference = uidoc.Selection.PickObject(ObjectType.Element);
                    Element element = doc.GetElement(reference);
                    List<ElementId> allLinkedElementsToLine = LineProps.GetAllConnectedElements(element, true);
                    List<ElementId> fnc = FindElementControl(allLinkedElementsToLine);
                    if (LineDoesHaveSystemFamily(doc, fnc))
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), $"Please Select FamilyInstance!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        // Committing here closes the transaction started above before the early
                        // return.
                        t.Commit();
                        return;
                    }
                    else
                    {
                        if (DoesLineSplitted(doc, fnc))
                        {
                            Busbar_2019_2020_2021.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Busbar_2019_2020_2021.Commands.Language.Query("Information"), Busbar_2019_2020_2021.Commands.Language.Query("Please check all parameters in selected line !"), Busbar_2019_2020_2021.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            t.Commit();
                            return;
                        }
                    }
                    MainProcess(doc, true, null, fnc);
                }
                catch (Exception exception)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), $"{exception}", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            else if (ProductListFormItems.InsertCase.Equals(2))
            {
                // With caseStatue false, MainProcess clears the grids and the shared product list
                // first, so this mode rebuilds everything from scratch.
                MainProcess(doc, false, GetBusbarElements(doc), null);
            }
            else
            {
                // The form gets a fresh external event for support placement; no product rows are
                // built in this branch.
                LineSelectionForm lineSelectionForm = new LineSelectionForm(ExternalEvent.Create(new PlaceSupportsEvent()), uiapp, uidoc, doc, QuantityForm.activeForm, ProductListFormItems.datagridSupport);
                lineSelectionForm.Show();
            }

            if (ProductListFormItems.InsertCase.Equals(1) || ProductListFormItems.InsertCase.Equals(2))
            {
                // Supports are generated from the product grid rows that MainProcess has just
                // filled.
                GenerateDynamicSupport GDS = new GenerateDynamicSupport(ProductListFormItems.datagrid.Rows, doc);
                GDS.Generate();
                InvokingTheForm();
            }

            t.Commit();
        }

        private void InvokingTheForm()
        {
            // Invoke runs Show on the thread that owns the form's window handle, because Execute
            // runs inside Revit's API call.
            QuantityForm.activeForm.Invoke((MethodInvoker)delegate
            {
                QuantityForm.activeForm.Show();
            });
        }

        /// <summary>
        /// Keeps the first occurrence of each id in the original order, for example [5, 7, 5]
        /// becomes [5, 7].
        /// </summary>
        public List<ElementId> FindElementControl(List<ElementId> findElement)
        {
            List<ElementId> result = new List<ElementId>();
            foreach (ElementId elementId in findElement)
            {
                if (result.Contains(elementId) == false)
                {
                    result.Add(elementId);
                }
            }
            return result;
        }

        /// <summary>
        /// With caseStatue true, elements come from elementIds and are appended to the existing
        /// product list; with false, the grids and list are cleared and all_instances is used. Only
        /// one of the two list arguments is read, depending on caseStatue.
        /// </summary>
        public void MainProcess(Document doc, bool caseStatue, List<Element> all_instances, List<ElementId> elementIds)
        {
            var props = ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"].OrderBy(obj => (int)obj["columnIndex"]);

            List<Element> elements = new List<Element>();

            if (caseStatue)
            {
                foreach (ElementId elementId in elementIds)
                {
                    elements.Add(doc.GetElement(elementId));
                }
            }
            else
            {
                ProductListFormItems.datagrid.Rows.Clear();
                ProductListFormItems.datagrid.Refresh();
                ProductListFormItems.datagridSupport.Rows.Clear();
                ProductListFormItems.datagridSupport.Refresh();
                ProductListFormItems.ListProducts.Clear();
                elements = all_instances;
            }

            // In the false case elements refers to the caller's list, so AddRange extends that
            // list itself. The filtered family instances are added in both cases; duplicates are
            // dropped later by the unique id check.
            elements.AddRange(GetTOBElements(doc));

            try
            {
                for (int i = 0; i < elements.Count(); i++)
                {

                    List<string> datas = new List<string>();
                    // Columns are visited in JSON array order. Each column whose status is 1 and
                    // whose parameterName is not empty adds exactly one cell, so every row has one
                    // cell per active column plus the unique id.
                    for (int k = 0; k < ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"].Count(); k++)
                    {
                        int status = int.Parse(ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][k]["status"].ToString());
                        if (status.Equals(1) && ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][k]["parameterName"].ToString() != null && ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][k]["parameterName"].ToString() != "")
                        {
                            datas.Add(GetLookupParameterValue(elements[i], ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][k]["parameterName"].ToString(), ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][k]["parameterUnitType"].ToString()).ToString());

                            // These three column names overwrite the value just read. Material
                            // maps a code to a name, and width and height are recomputed by
                            // BusbarElementDimensionManager using UnitFactor.
                            if (ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][k]["columnName"].ToString().Equals("Material"))
                            {
                                datas[datas.Count - 1] = Get_BusbarMaterial(datas.Last());
                            }
                            if (ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][k]["columnName"].ToString().Equals("Busbar_Width"))
                            {
                                datas[datas.Count - 1] = BusbarElementDimensionManager.FindWidth(doc, elements[i].Id, UnitFactor);
                            }
                            if (ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][k]["columnName"].ToString().Equals("Busbar_Height"))
                            {
                                datas[datas.Count - 1] = BusbarElementDimensionManager.FindHeight(doc, elements[i].Id, UnitFactor);
                            }
                        }
                    }
                    // The unique id must stay the last item: later code reads it with Last() and
                    // leaves it out of row comparisons.
                    datas.Add(elements[i].UniqueId);

                    // Contains checks every cell of every stored row, so a match in any cell
                    // counts as already listed.
                    if (DoesProductListContainsItem(datas.Last(), ProductListFormItems.ListProducts) == false)
                    {
                        // Null or empty cells become "-", for example a material code "3" yields
                        // null from Get_BusbarMaterial and then "-".
                        datas = PropertiesControl(datas);

                        ProductListFormItems.ListProducts.Add(datas);
                    }
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), $"{ex}", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            // The grid is rebuilt from the whole ListProducts. In case 1, rows from earlier picks
            // are therefore merged again together with the new ones.
            ProductListFormItems.datagrid.Rows.Clear();

            for (int p = 0; p < ProductListFormItems.ListProducts.Count(); p++)
            {
                // The call with true only tests whether a row with the same concatenated values
                // exists; the call with false then raises that row's quantity and appends this
                // product's id.
                if (CheckingAndUpdatingProductInsideDatagridView(ProductListFormItems.ListProducts[p], true, p))
                {
                    CheckingAndUpdatingProductInsideDatagridView(ProductListFormItems.ListProducts[p], false, p);
                }
                else
                {
                    // The array is sized from the first product's cell count. The loop copies
                    // every cell but the trailing id, and the final slot gets "1" as the starting
                    // quantity, which matches the Cells.Count - 2 quantity index used when rows
                    // are merged.
                    object[] obj = new object[ProductListFormItems.ListProducts[0].Count()];

                    for (int j = 0; j < ProductListFormItems.ListProducts[p].Count() - 1; j++)
                    {
                        obj[j] = ProductListFormItems.ListProducts[p][j];
                    }

                    obj[ProductListFormItems.ListProducts[0].Count() - 1] = "1";
                    ProductListFormItems.datagrid.Rows.Add(obj);

                    ProductListFormItems.datagrid.Rows[ProductListFormItems.datagrid.Rows.Count - 1].Cells["UnicId"].Value = ProductListFormItems.ListProducts[p].Last().ToString();
                }
            }

            // This sort puts equal first-column values next to each other, so the grouping below
            // meets them in ascending order.
            ProductListFormItems.datagrid.Sort(ProductListFormItems.datagrid.Columns[0], System.ComponentModel.ListSortDirection.Ascending);

            // Find Position Column location
            int positionNumberCellIndex = 0;
            // If no header reads "Position", the index stays 0 and rows are ordered by their first
            // column.
            for (int x = 0; x < ProductListFormItems.datagrid.Columns.Count; x++)
            {
                try
                {
                    if (ProductListFormItems.datagrid.Columns[x].HeaderText != null && ProductListFormItems.datagrid.Columns[x].HeaderText.Equals("Position"))
                    {
                        positionNumberCellIndex = x;
                        break;
                    }
                }
                catch
                {

                }
            }

            // Copy DataGridViewRows to a list
            List<DataGridViewRow> allRows = new List<DataGridViewRow>();
            // Rows are copied out before Rows.Clear so the same row objects can be added back in
            // the new order.
            foreach (DataGridViewRow row in ProductListFormItems.datagrid.Rows)
            {
                allRows.Add(row);
            }

            // Get different values from columns 0
            List<string> differentLineNames = allRows.Where(row => row.Cells[0].Value != null)
                                                             .Select(row => row.Cells[0].Value.ToString())
                                                             .Distinct().ToList();

            // Separate rows based on item names
            List<DataGridViewRow> orderedRows = new List<DataGridViewRow>();
            // Each distinct first-column value forms one group, and each group is ordered by the
            // Position cell read as an integer. Rows whose first cell is null match no group and
            // are not added back.
            for (int i = 0; i < differentLineNames.Count(); i++)
            {
                try
                {
                    List<DataGridViewRow> orderedSubset = allRows.Where(row => row.Cells[0].Value != null && row.Cells[0].Value.ToString().Equals(differentLineNames[i]))
                                                                 .OrderBy(row =>
                                                                 {
                                                                     int value;
                                                                     // A failed parse leaves value at 0, so Position
                                                                     // values "12", "3" and "x" order as x, 3, 12.
                                                                     int.TryParse(row.Cells[positionNumberCellIndex].Value?.ToString(), out value);
                                                                     return value;
                                                                 })
                                                                 .ToList();

                    orderedRows.AddRange(orderedSubset);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

            // Clean the existing rows in the DataGridView.
            ProductListFormItems.datagrid.Rows.Clear();
            ProductListFormItems.datagrid.Refresh();

            // Add new rows to the DataGridView.
            ProductListFormItems.datagrid.Rows.AddRange(orderedRows.ToArray());
            // MainProcess also shows the form itself; in modes 1 and 2 Execute shows it once more
            // after support generation.
            QuantityForm.activeForm.Invoke((MethodInvoker)delegate
            {
                QuantityForm.activeForm.Show();
            });
        }

        /// <summary>
        /// Keeps the input's count and order and replaces each null or empty entry with "-".
        /// </summary>
        private List<string> PropertiesControl(List<string> inputs)
        {
            List<string> result = new List<string>();

            foreach (String input in inputs)
            {
                try
                {
                    if (string.IsNullOrEmpty(input) == true)
                    {
                        result.Add("-");
                    }
                    else
                    {
                        result.Add(input);
                    }

                }
                catch
                {
                    result.Add("-");
                }
            }

            return result;
        }

        /// <summary>
        /// Only the codes "1" and "2" are mapped; any other value returns null, which
        /// PropertiesControl later turns into "-".
        /// </summary>
        public string Get_BusbarMaterial(string value)
        {
            if (value.Equals("1")) { return "Aluminium"; }
            else if (value.Equals("2")) { return "Copper"; }
            else { return null; }
        }

        /// <summary>
        /// True when any cell of any stored product equals unicId, not only the trailing id cell.
        /// </summary>
        public bool DoesProductListContainsItem(string unicId, List<List<string>> products)
        {
            return products.Any(product => product.Contains(unicId));
        }


        /// <summary>
        /// Compares the runtime type name, so the result is true as soon as any element is not
        /// exactly a FamilyInstance; an empty list gives false.
        /// </summary>
        private bool LineDoesHaveSystemFamily(Document doc, List<ElementId> elements)
        {
            bool decision = false;
            foreach (ElementId el in elements)
            {
                if (!(doc.GetElement(el).GetType().Name.Equals("FamilyInstance")))
                {
                    decision = true;
                    break;
                }
            }
            return decision;
        }

        /// <summary>
        /// True as soon as any element has a parameter named Straight whose integer value is 0.
        /// Elements without that parameter do not count, and any exception makes the method return
        /// false.
        /// </summary>
        private bool DoesLineSplitted(Document doc, List<ElementId> elements)
        {
            bool result = false;

            try
            {
                for (int i = 0; i < elements.Count(); i++)
                {
                    bool decision = false;
                    Element e = doc.GetElement(elements[i]);
                    ParameterSet parameterSet = e.Parameters;
                    foreach (Parameter parameter in parameterSet)
                    {
                        if (parameter.Definition.Name.Equals("Straight"))
                        {
                            if (parameter.AsInteger().Equals(0))
                            {
                                decision = true;
                                break;
                            }
                        }
                    }
                    if (decision) { result = true; break; }
                }
            }
            catch (Exception exc) { }

            return result;
        }

        /// <summary>
        /// Searches the element's parameters by definition name, and the requested type text must
        /// match the parameter's storage type. The result is a string, an int, a double or a degree
        /// string; if nothing matches, it is an empty string. Example for a plain double: AsDouble
        /// 1.0 gives 1.0 * 3000 / 9.84251968503937 = 304.8.
        /// </summary>
        public object GetLookupParameterValue(Element current, string parameterName, string parameterType)
        {
            double unitFactor = 9.84251968503937;

            ParameterSet parameterSet = current.Parameters;
            object decision = null;

            foreach (Parameter parameter in parameterSet)
            {
                if (parameterName.Equals(parameter.Definition.Name))
                {
                    if (parameterType.Equals("string") && parameter.StorageType == StorageType.String)
                    {
                        if (!string.IsNullOrEmpty(current.LookupParameter(parameterName).AsString()))
                        {
                            decision = current.LookupParameter(parameterName).AsString();
                        }
                    }
                    else if (parameterType.Equals("int") && parameter.StorageType == StorageType.Integer)
                    {
                        if (current.LookupParameter(parameterName).AsInteger().ToString().Length > 0)
                        {
                            decision = current.LookupParameter(parameterName).AsInteger();
                        }
                    }
                    else if (parameterType.Equals("double") && parameter.StorageType == StorageType.Double)
                    {
                        if (current.LookupParameter(parameterName).AsDouble().ToString().Length > 0)
                        {
                            // EL_BarCount is returned as the raw stored double, with no scaling or
                            // rounding.
                            if (parameterName.Equals("EL_BarCount"))
                            {
                                decision = parameter.AsDouble();
                            }
                            else
                            {
                                if (parameterName.Contains("Angle") && parameterName.Contains("custom"))
                                {
                                    // AsValueString gives the display text. The degree sign is
                                    // stripped, a comma becomes a dot, and the number is parsed
                                    // with invariant culture and rounded to an int, so "45,6°"
                                    // gives "46°".
                                    string angle = parameter.AsValueString();
                                    if (!string.IsNullOrEmpty(angle))
                                    {
                                        try
                                        {
                                            decision = Convert.ToInt32(Convert.ToDouble(angle.Replace("°", "").Replace(",", ".").Trim(), System.Globalization.CultureInfo.InvariantCulture)).ToString() + "°";
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                                else if (parameterName.Contains("Angle"))
                                {
                                    // Other angles are returned as their supplement, for example
                                    // "30°" becomes "150°".
                                    string angle = parameter.AsValueString();
                                    if (!string.IsNullOrEmpty(angle))
                                    {
                                        try
                                        {
                                            double orginalAngle = Convert.ToDouble(angle.Replace("°", "").Replace(",", ".").Trim(), System.Globalization.CultureInfo.InvariantCulture);
                                            decision = ((180 - orginalAngle).ToString()) + "°";

                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        decision = Math.Round(((current.LookupParameter(parameterName).AsDouble()) * 3000 / unitFactor), 2);
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                        }
                    }
                    // The search stops at the first parameter with this name that produced a
                    // value; a same-named parameter that yields nothing lets the search go on.
                    if (decision != null) { break; }
                }
            }
            if (decision == null) { decision = string.Empty; }
            return decision;
        }

        /// <summary>
        /// Concatenates every product value except the trailing id, for example ["A", "B", "id"]
        /// gives "AB". It compares that text with each grid row's cells except the last two
        /// (quantity and UnicId). methodCase true only reports whether a match exists; false
        /// updates the first matching row and always returns false.
        /// </summary>
        public bool CheckingAndUpdatingProductInsideDatagridView(List<string> productProps, bool methodCase, int productIndex)
        {
            bool decision = false;

            string compareText = string.Empty;

            for (int i = 0; i < productProps.Count() - 1; i++)
            {
                compareText += productProps[i];
            }

            for (int i = 0; i < ProductListFormItems.datagrid.Rows.Count; i++)
            {
                DataGridViewRow row = ProductListFormItems.datagrid.Rows[i];
                string innerRow = string.Empty;

                for (int j = 0; j < row.Cells.Count - 2; j++)
                {
                    DataGridViewCell cell = row.Cells[j];

                    if (cell.Value == null)
                    {
                        innerRow += string.Empty;
                    }
                    else
                    {
                        innerRow += cell.Value.ToString();
                    }
                }

                if (compareText.Equals(innerRow))
                {
                    if (methodCase)
                    {
                        decision = true;
                        break;
                    }
                    else
                    {
                        int valueCellIndex = row.Cells.Count - 2;
                        // The quantity cell is parsed and stored back as text, so "1" becomes "2".
                        row.Cells[valueCellIndex].Value = (int.Parse(row.Cells[valueCellIndex].Value.ToString()) + 1).ToString();

                        DataGridViewCell cell = ProductListFormItems.datagrid.Rows[i].Cells["UnicId"];
                        // Ids are joined with "|", so a row merged from two products holds "a|b".
                        cell.Value = cell.Value?.ToString() + "|" + ProductListFormItems.ListProducts[productIndex].Last().ToString(); ;
                        break;
                    }
                }
            }

            return decision;
        }

        /// <summary>
        /// True only when LineId has a value, Spart is the string "10" and Straight is 1. A missing
        /// parameter throws on the null lookup, and the catch then returns false.
        /// </summary>
        public bool DoesElementBusbarAndSplitted(Element current)
        {
            try
            {
                if (current.LookupParameter("LineId").HasValue && current.LookupParameter("Spart").AsString().Equals("10") && current.LookupParameter("Straight").AsInteger() == 1)
                {
                    return true;
                }
                else { return false; }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only for a FamilyInstance whose category id equals the fixed value below and whose
        /// family name contains a fixed marker string; every other element, and any exception,
        /// gives false.
        /// </summary>
        public bool isItEAEsFamilyAndTOB(Element selectedElement)
        {
            try
            {
                if (selectedElement.Category != null)
                {
                    if (selectedElement is FamilyInstance)
                    {
                        var elem = (FamilyInstance)selectedElement;
                        if (selectedElement.Category.Id.IntegerValue == -2001040 && ((ElementType)elem.Symbol).FamilyName.Contains("VELVEREN"))
                        {
                            return true;
                        }
                        else { return false; }
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Scans all family instances in the document and keeps those that pass
        /// DoesElementBusbarAndSplitted.
        /// </summary>
        private List<Element> GetBusbarElements(Document doc)
        {
            List<Element> all_instances = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Where(x => DoesElementBusbarAndSplitted(x)).ToList();
            return all_instances;
        }

        /// <summary>
        /// Scans all family instances and keeps those that pass isItEAEsFamilyAndTOB; MainProcess
        /// adds these in both modes.
        /// </summary>
        private List<Element> GetTOBElements(Document doc)
        {
            List<Element> all_instances = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Where(x => isItEAEsFamilyAndTOB(x)).ToList();
            return all_instances;
        }
        /// <summary>
        /// Returns the first open form whose Name equals formName, or null if none does.
        /// </summary>
        public System.Windows.Forms.Form IsFormOpen(string formName)
        {
            foreach (System.Windows.Forms.Form f in Application.OpenForms)
                if (f.Name.Equals(formName))
                    return f;
            return null;
        }

        /// <summary>
        /// Get Event name
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            // Revit reads this name through IExternalEventHandler to identify the handler.
            return "ProductListForm";
        }
    }


}
