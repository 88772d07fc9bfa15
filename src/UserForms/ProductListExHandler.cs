/*
 * Builds a product quantity list for busbar elements in the active Revit document and fills shared
 * data grids with it when an external event runs. Execute picks the elements: one connected line
 * picked by the user, every qualifying busbar instance, or neither, in which case it opens a line
 * selection form. MainProcess reads each element's parameters through the column settings in
 * ImportantJsons.productListForm and stores one string list per element in
 * ProductListFormItems.ListProducts, with the element's UniqueId last. Rows whose visible values
 * match are merged into one grid row with a count, then regrouped by the first column and ordered
 * by the Position column. The grids and the form live in static state shared with the forms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.Commands;
using Busbar_2025.Forms;
using Newtonsoft.Json.Linq;
using Form = System.Windows.Forms.Form;

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// Revit calls Execute on its API thread after the matching ExternalEvent is raised, so every
    /// model change happens inside the transaction opened there.
    /// </summary>
    public class ProductListExHandler : IExternalEventHandler
    {
        /// <summary>
        /// The document fields are reassigned on each Execute, so helpers that read them rely on
        /// Execute having run first.
        /// </summary>
        UIApplication uiapp;
        Document doc;
        UIDocument uidoc;
        /// <summary>
        /// Unit factor passed to the width and height lookups in MainProcess, so it is only valid
        /// after Execute has set it.
        /// </summary>
        double UnitFactor;
        public void Execute(UIApplication ap)
        {
            uiapp = ap;
            uidoc = ap.ActiveUIDocument;
            doc = uidoc.Document;

            UnitType unittype = new UnitType(doc);
            UnitFactor = unittype.UnitFactor;

            // The transaction opens before the branch and is committed on each path, including the
            // early returns after a warning dialog.
            Transaction transaction = new Transaction(doc, "Schedule List");
            transaction.Start();

            // Case 1 works on a single line: the user picks one element and the line's connected
            // elements are gathered from it.
            if (ProductListFormItems.InsertCase.Equals(1))
            {
                try
                {
                    Reference selectedElementRef = uidoc.Selection.PickObject(ObjectType.Element);
                    Element selectedElement = doc.GetElement(selectedElementRef);

                    // The connected set can hold the same id more than once, so it is deduplicated
                    // before the checks and the row building.
                    List<ElementId> currentSelectedElementIds = LineProps.GetAllConnectedElements(selectedElement, true);
                    List<ElementId> currentSelectedElementIdsWODuplicates = FindElementControl(currentSelectedElementIds);

                    // Any element that is not a FamilyInstance stops the run before rows are
                    // built.
                    if (LineDoesHaveSystemFamily(doc, currentSelectedElementIdsWODuplicates))
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Please Select FamilyInstance!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        transaction.Commit();
                        return;
                    }

                    else if (DoesLineSplitted(doc, currentSelectedElementIdsWODuplicates))
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please check all parameters in selected line !"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        transaction.Commit();
                        return;
                    }

                    // Passing true keeps the rows already listed, so repeated picks add to the
                    // list instead of replacing it.
                    MainProcess(doc, true, null, currentSelectedElementIdsWODuplicates);
                }
                catch (Exception exc)
                {
                    // Any exception here, such as a cancelled pick, is only reported; control
                    // still goes on to support generation and the form.
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), exc.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }

            else if (ProductListFormItems.InsertCase.Equals(2))
            {
                // Case 2 rebuilds the whole list from every busbar instance in the model.
                List<Element> allBusbarElements = GetBusbarElements(doc);
                MainProcess(doc, false, allBusbarElements, null);
            }

            else
            {
                // Any other InsertCase value only opens the line selection form, and the
                // transaction is committed with no changes.
                LineSelectionForm lineSelectionForm = new LineSelectionForm(ExternalEvent.Create(new PlaceSupportsEvent()), uiapp, uidoc, doc, QuantityForm.activeForm, ProductListFormItems.datagridSupport);
                lineSelectionForm.Show();
            }
            if (ProductListFormItems.InsertCase.Equals(1) || ProductListFormItems.InsertCase.Equals(2))
            {
                // Supports are generated from the rows MainProcess has just written, so this must
                // run after MainProcess.
                GenerateDynamicSupport gds = new GenerateDynamicSupport(ProductListFormItems.datagrid.Rows, doc);
                gds.Generate();

                InvokingTheForm();
            }
            transaction.Commit();
        }

        /// <summary>
        /// Shows the quantity form through Invoke, which runs the call on the thread that owns the
        /// form's handle.
        /// </summary>
        private void InvokingTheForm()
        {
            QuantityForm.activeForm.Invoke(new MethodInvoker(() =>
            {
                QuantityForm.activeForm.Show();
            }));
        }

        /// <summary>
        /// Removes repeated ids and keeps the first occurrence in input order; for example [a, b,
        /// a] gives [a, b].
        /// </summary>
        public List<ElementId> FindElementControl(List<ElementId> findElement)
        {
            List<ElementId> allElements = new List<ElementId>();

            foreach (ElementId element in findElement)
            {
                if (!allElements.Contains(element))
                {
                    allElements.Add(element);
                }
            }

            return allElements;
        }

        /// <summary>
        /// caseStatue true takes ids from a picked line and adds to the existing list; false takes
        /// ready elements and clears both grids and the product list first. In both cases every
        /// model-wide TOB element is added to the input.
        /// </summary>
        public void MainProcess(Document doc, bool caseStatue, List<Element> all_instances, List<ElementId> elementIds)
        {
            var genericModels = (ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"]).OrderBy((obj) => (int)obj["columnIndex"]);


            List<Element> allElements = new List<Element>();
            List<Element> allTOBElements;

            if (caseStatue == true)
            {
                foreach (ElementId elementId in elementIds)
                {
                    allElements.Add(doc.GetElement(elementId));
                }

                allTOBElements = GetTOBElements(doc);
            }

            else
            {
                ProductListFormItems.datagrid.Rows.Clear();
                ProductListFormItems.datagrid.Refresh();

                ProductListFormItems.datagridSupport.Rows.Clear();
                ProductListFormItems.datagridSupport.Refresh();

                ProductListFormItems.ListProducts.Clear();

                allElements = all_instances;
                allTOBElements = GetTOBElements(doc);
            }

            allElements.AddRange(allTOBElements);

            try
            {
                // Each element gives one string list: one value per active column in the stored
                // configuration order, then the UniqueId at the end.
                for (int i = 0; i < allElements.Count(); i++)
                {
                    List<string> product = new List<string>();
                    for (int x = 0; x < (ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"]).Count(); x++)
                    {


                        // Only entries whose status is 1 become columns. A status that int.Parse
                        // cannot read throws to the outer catch, and the elements after it are
                        // skipped.
                        int status = int.Parse((ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][x]["status"]).ToString());

                        if (status.Equals(1))
                        {
                            if (ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][x]["parameterName"].ToString() is not null && ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][x]["parameterName"].ToString() != "")
                            {
                                // A parameter that is missing or of the wrong storage type comes
                                // back as an empty string, which PropertiesControl later turns
                                // into "-".
                                product.Add(GetLookupParameterValue(allElements[i], ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][x]["parameterName"].ToString(),
                            ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][x]["parameterUnitType"].ToString()).ToString());

                                // A Material value of "1" or "2" is turned into a material name;
                                // any other value becomes null and later "-".
                                if ((ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][x]["columnName"]).ToString().Equals("Material"))

                                    product[product.Count - 1] = Get_BusbarMaterial(product.Last());

                                // Width and height are replaced with values from the dimension
                                // manager, converted with the UnitFactor set in Execute.
                                if ((ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][x]["columnName"]).ToString().Equals("Busbar_Width"))

                                    product[product.Count - 1] = BusbarElementDimensionManager.FindWidth(doc, allElements[i].Id, UnitFactor);

                                if ((ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][x]["columnName"]).ToString().Equals("Busbar_Height"))

                                    product[product.Count - 1] = BusbarElementDimensionManager.FindHeight(doc, allElements[i].Id, UnitFactor);
                            }
                        }
                    }

                    product.Add(allElements[i].UniqueId);

                    // An element whose UniqueId is already in the list is skipped, so picking the
                    // same line twice does not count it twice.
                    if (!DoesProductListContainsItem(product.Last(), ProductListFormItems.ListProducts))
                    {
                        product = PropertiesControl(product);
                        ProductListFormItems.ListProducts.Add(product);
                    }
                }
            }
            catch (Exception exc)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), exc.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }


            // The grid is rebuilt from the full product list, so rows from earlier runs are
            // re-merged rather than duplicated.
            ProductListFormItems.datagrid.Rows.Clear();

            for (int i = 0; i < ProductListFormItems.ListProducts.Count(); i++)
            {
                // The first call only tests for a row with equal values; the second call
                // increments that row's count and adds this element's id to it.
                if (CheckingAndUpdatingProductInsideDatagridView(ProductListFormItems.ListProducts[i], true, i))
                {
                    CheckingAndUpdatingProductInsideDatagridView(ProductListFormItems.ListProducts[i], false, i);
                }
                else
                {
                    // The array has as many slots as a product list. All values except the
                    // UniqueId are copied, and the UniqueId slot is then set to "1" as the
                    // starting count.
                    object[] products = new object[ProductListFormItems.ListProducts[0].Count()];
                    for (int k = 0; k < ProductListFormItems.ListProducts[i].Count() - 1; k++)
                    {
                        products[k] = ProductListFormItems.ListProducts[i][k];
                    }

                    products[ProductListFormItems.ListProducts[0].Count() - 1] = "1";

                    ProductListFormItems.datagrid.Rows.Add(products);
                    // The grid is assumed to have a column named UnicId; the element's UniqueId is
                    // stored there instead.
                    ProductListFormItems.datagrid.Rows[ProductListFormItems.datagrid.Rows.Count - 1].Cells["UnicId"].Value = ProductListFormItems.ListProducts[i].Last().ToString();
                }
            }

            // Sorting by the first column first puts the line names below in ascending order of
            // first appearance.
            ProductListFormItems.datagrid.Sort(ProductListFormItems.datagrid.Columns[0], ListSortDirection.Ascending);

            // Define the source list
            var sourceList = new List<DataGridViewRow>();
            // Stays 0 when no column header reads Position, so rows would then be ordered by the
            // first column's text parsed as a number.
            int positionNumberCellIndex = 0;

            for (int k = 0; k < ProductListFormItems.datagrid.Columns.Count; k++)
            {
                try
                {
                    if (ProductListFormItems.datagrid.Columns[k].HeaderText != null)
                    {
                        if (ProductListFormItems.datagrid.Columns[k].HeaderText.Equals("Position"))
                        {
                            positionNumberCellIndex = k;
                            break;
                        }
                    }
                }
                catch
                {

                }
            }


            // The rows are copied out first because the grid is cleared before they are added
            // back.
            foreach (DataGridViewRow row in ProductListFormItems.datagrid.Rows)
            {
                sourceList.Add(row);
            }

            // Identify different line names
            List<string> differentLineNames = sourceList
                .Where(row => row.Cells[0].Value != null) // Filter out null cell values                 
                .Select(row => row.Cells[0].Value.ToString()) // Convert to string
                .Distinct()
                .ToList(); // Get the distinct line names

            // Loop through each different line name to sort within groups
            var sortedListWODups = new List<DataGridViewRow>();
            // Rows are grouped by the value in the first column. Rows whose first cell is null are
            // in no group, so they are not added back.
            for (int i = 0; i < differentLineNames.Count(); i++)
                try
                {
                    var filteredList = sourceList
                    .Where(row => row.Cells[0].Value != null && row.Cells[0].Value.ToString().Equals(differentLineNames[i]?.ToString())) // Filter out null cell values and by line name
                    .OrderBy(row =>
                    {
                        // Positions that are not whole numbers parse as 0 and go to the front of
                        // their group; OrderBy is stable, so ties keep their sorted order.
                        int.TryParse(row.Cells[positionNumberCellIndex].Value?.ToString(), out int result);
                        return result;
                    }) // Sort by number
                    .ToList();

                    // Add the sorted group to the final sorted list
                    sortedListWODups.AddRange(filteredList);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.ToString());
                }

            //Clear the datagrid
            ProductListFormItems.datagrid.Rows.Clear();
            // The sorted row objects are added back to the grid that was just cleared.
            ProductListFormItems.datagrid.Refresh();

            // Add rows back to the DataGridView
            ProductListFormItems.datagrid.Rows.AddRange(sortedListWODups.ToArray());

            // Shown through Invoke for the same threading reason as in InvokingTheForm.
            QuantityForm.activeForm.Invoke(new MethodInvoker(() =>
            {
                QuantityForm.activeForm.Show();
            }));
        }

        /// <summary>
        /// Returns a new list in the same order in which each null or empty entry is replaced by
        /// "-", so every grid cell has text.
        /// </summary>
        private List<string> PropertiesControl(List<string> inputs)
        {
            List<string> newProdct = new List<string>();
            foreach (string input in inputs)
            {
                try
                {
                    if (string.IsNullOrEmpty(input))
                    {
                        newProdct.Add("-");
                    }
                    else
                    {
                        newProdct.Add(input);
                    }
                }
                catch
                {
                    newProdct.Add("-");
                }
            }

            return newProdct;
        }

        /// <summary>
        /// Only the exact strings "1" and "2" are mapped; anything else, including an empty string,
        /// returns null.
        /// </summary>
        public string Get_BusbarMaterial(string value)
        {
            if (value.Equals("1"))
            {
                return "Aluminium";
            }
            else if (value.Equals("2"))
            {
                return "Copper";
            }

            return null;
        }

        /// <summary>
        /// Matches the id against every entry of each product, not only the last one that holds the
        /// UniqueId.
        /// </summary>
        public bool DoesProductListContainsItem(string unicId, List<List<string>> products)
        {
            return products.Any(product => product.Contains(unicId));
        }

        /// <summary>
        /// Returns true as soon as one element's runtime type name is not exactly FamilyInstance;
        /// an empty list returns false.
        /// </summary>
        private bool LineDoesHaveSystemFamily(Document doc, List<ElementId> elements)
        {
            bool control = false;

            foreach (ElementId elementId in elements)
            {
                if (!doc.GetElement(elementId).GetType().Name.Equals("FamilyInstance"))
                {
                    control = true;
                    break;
                }
            }

            return control;
        }
        /// <summary>
        /// Returns true when any element has a Straight parameter whose integer value is 0. An
        /// exception ends the scan and returns whatever had been found up to that point.
        /// </summary>
        private bool DoesLineSplitted(Document doc, List<ElementId> elements)
        {
            bool control = false;
            try
            {
                for (int i = 0; i < elements.Count(); i++)
                {

                    bool lineSplitted = false;
                    foreach (Parameter parameter in doc.GetElement(elements[i]).Parameters)
                    {

                        if (parameter.Definition.Name.Equals("Straight"))
                        {
                            if (parameter.AsInteger().Equals(0))
                            {
                                lineSplitted = true;
                                break;
                            }
                        }
                    }
                    if (lineSplitted)
                    {
                        control = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            return control;
        }
        /// <summary>
        /// Returns the first parameter with a matching name whose storage type matches the
        /// requested type name, or an empty string when none matches.
        /// </summary>
        public object GetLookupParameterValue(Element current, string parameterName, string parameterType)
        {
            double num = 9.84251968503937;
            ParameterSet parameters = current.Parameters;
            object obj = null;
            foreach (Parameter item in parameters)
            {
                if (!parameterName.Equals(item.Definition.Name))
                {
                    continue;
                }

                if (parameterType.Equals("string") && item.StorageType == StorageType.String)
                {
                    // Reads through LookupParameter by name rather than the looped parameter, and
                    // empty strings are skipped so a later parameter with the same name can still
                    // match.
                    if (!string.IsNullOrEmpty(current.LookupParameter(parameterName).AsString()))
                    {
                        obj = current.LookupParameter(parameterName).AsString();
                    }
                }
                else if (parameterType.Equals("int") && item.StorageType == StorageType.Integer)
                {
                    // An integer always has non-empty text, so any integer parameter with the name
                    // is accepted.
                    if (current.LookupParameter(parameterName).AsInteger().ToString().Length > 0)
                    {
                        obj = current.LookupParameter(parameterName).AsInteger();
                    }
                }
                else if (parameterType.Equals("double") && item.StorageType == StorageType.Double)
                {
                    double doubleValue = current.LookupParameter(parameterName).AsDouble();
                    if (doubleValue.ToString().Length > 0)
                    {
                        // EL_BarCount is returned as the raw double with no conversion.
                        if (parameterName.Equals("EL_BarCount"))
                        {
                            obj = item.AsDouble();
                        }
                        else if (parameterName.Contains("Angle") && parameterName.Contains("custom"))
                        {
                            // For example, "30,5°" becomes 30.5; Convert.ToInt32 rounds half to
                            // even, so the result is "30°".
                            string angleText = item.AsValueString();
                            if (!string.IsNullOrEmpty(angleText))
                            {
                                try
                                {
                                    obj = Convert.ToInt32(Convert.ToDouble(angleText.Replace("°", "").Replace(",", ".").Trim(), CultureInfo.InvariantCulture)).ToString() + "°";
                                }
                                catch
                                {
                                }
                            }
                        }
                        else if (parameterName.Contains("Angle"))
                        {
                            // Other angles are returned as their supplement, for example "45°"
                            // gives 180 - 45 = "135°". Text that cannot be parsed leaves the value
                            // null.
                            string angleText = item.AsValueString();
                            if (!string.IsNullOrEmpty(angleText))
                            {
                                try
                                {
                                    double angle = Convert.ToDouble(angleText.Replace("°", "").Replace(",", ".").Trim(), CultureInfo.InvariantCulture);
                                    double supplementaryAngle = 180.0 - angle;
                                    obj = supplementaryAngle.ToString() + "°";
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
                                // All other doubles are multiplied by 3000, divided by num and
                                // rounded to two decimals.
                                obj = Math.Round(current.LookupParameter(parameterName).AsDouble() * 3000.0 / num, 2);
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // The loop stops at the first parameter that gave a value; a null result lets a
                // later parameter with the same name be tried.
                if (obj != null)
                {
                    break;
                }
            }

            if (obj == null)
            {
                obj = string.Empty;
            }

            return obj;
        }

        /// <summary>
        /// Concatenates every product value except the UniqueId and compares it with each row's
        /// cells except the last two, for example ["A","1","Cu",id] gives "A1Cu". The comparison
        /// has no separator, so different splits of the same text also match.
        /// </summary>
        public bool CheckingAndUpdatingProductInsideDatagridView(List<string> productProps, bool methodCase, int productIndex)
        {
            bool control = false;
            String productProperties = string.Empty;

            for (int i = 0; i < productProps.Count() - 1; i++)
            {
                productProperties += productProps[i];
            }

            for (int i = 0; i < ProductListFormItems.datagrid.Rows.Count; i++)
            {
                DataGridViewRow row = ProductListFormItems.datagrid.Rows[i];

                String productProperties2 = string.Empty;

                // The last two cells are the count and the id column, which are left out of the
                // comparison.
                for (int k = 0; k < row.Cells.Count - 2; k++)
                {
                    DataGridViewCell cell = row.Cells[k];

                    if (cell.Value == null)
                    {
                        productProperties2 += string.Empty;
                    }
                    else
                    {
                        productProperties2 += cell.Value.ToString();
                    }
                }

                if (productProperties.Equals(productProperties2))
                {
                    // In test mode a match only returns true and changes nothing.
                    if (methodCase)
                    {
                        control = true;
                        break;
                    }
                    int columnIndex = row.Cells.Count - 2;
                    // The count cell must hold integer text, because int.Parse throws on anything
                    // else.
                    row.Cells[columnIndex].Value = (int.Parse(row.Cells[columnIndex].Value.ToString()) + 1).ToString();

                    DataGridViewCell unicId = ProductListFormItems.datagrid.Rows[i].Cells["UnicId"];

                    // The UnicId cell gathers ids joined by "|", for example "id1|id2" after two
                    // merges.
                    unicId.Value = unicId.Value?.ToString() + "|" + ProductListFormItems.ListProducts[productIndex].Last().ToString();
                    break;
                }
            }

            return control;
        }

        /// <summary>
        /// A busbar must have a LineId with a value, Spart equal to "10" and Straight equal to 1. A
        /// missing parameter throws, and the method then returns false.
        /// </summary>
        public bool DoesElementBusbarAndSplitted(Element current)
        {
            try
            {
                if (current.LookupParameter("LineId").HasValue && current.LookupParameter("Spart").AsString() == "10" && current.LookupParameter("Straight").AsInteger() == 1)
                {
                    return true;
                }

                return false;
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only for Generic Model family instances whose family name contains a fixed marker
        /// text; any other element, or an exception, gives false.
        /// </summary>
        public bool isItEAEsFamilyAndTOB(Element selectedElement)
        {
            try
            {
                if (selectedElement.Category is not null && selectedElement is FamilyInstance)
                {
                    if (selectedElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel && ((FamilyInstance)selectedElement).Symbol.FamilyName.Contains("VELVEREN"))
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Checks every FamilyInstance in the document, so the cost grows with model size.
        /// </summary>
        private List<Element> GetBusbarElements(Document doc)
        {
            var lines = new FilteredElementCollector(doc)
            .OfClass(typeof(FamilyInstance))
            .ToList();

            return lines.Where(x => DoesElementBusbarAndSplitted(x)).ToList();
        }

        /// <summary>
        /// These elements are added to both the picked and the model-wide lists in MainProcess, so
        /// every matching element in the document is counted either way.
        /// </summary>
        private List<Element> GetTOBElements(Document doc)
        {
            var lines = new FilteredElementCollector(doc)
            .OfClass(typeof(FamilyInstance))
            .ToList();

            return lines.Where(x => isItEAEsFamilyAndTOB(x)).ToList();
        }

        /// <summary>
        /// Returns the first open form whose Name equals the given text, or null when none does.
        /// </summary>
        public Form IsFormOpen(string formName)
        {
            foreach (Form frm in System.Windows.Forms.Application.OpenForms)
                if (frm.Name.Equals(formName))
                    return frm;
            return null;
        }

        /// <summary>
        /// Revit asks the handler for this name to identify the external event.
        /// </summary>
        public string GetName()
        {
            return "ProductListForm";
        }
    }
}
