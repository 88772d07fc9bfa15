/*
 * Builds a support schedule in a Windows Forms grid from the product rows of another grid and the
 * open Revit document. Generate reads each product row that has all its required cells, looks up
 * the Revit elements listed in its UnicId cell, and measures each element that has at least two
 * connectors. It then sums those lengths per line name, width and height. Each grouped line
 * becomes a grid row with a recommended support type chosen by product group and width, combo
 * boxes for support type and distance, a SAP code and a support count. The grid is reached through
 * static ProductListFormItems properties, so it must be assigned before Generate runs; editing
 * handlers recompute the SAP code and count when a combo selection changes.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.MaterialSkinFiles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using static Busbar_2025.Commands.LineProps;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.ComponentModel;
using Color = System.Drawing.Color;

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// Static holder for form controls and shared product data; every GenerateDynamicSupport method
    /// reads and writes the support grid through datagridSupport here without a null check.
    /// </summary>
    public class ProductListFormItems
    {
        public static List<List<string>> ListProducts = new List<List<string>>();

        public static MaterialLabel label1 { get; set; }
        public static MaterialLabel label2 { get; set; }
        public static MaterialLabel label3 { get; set; }
        public static MaterialLabel label4 { get; set; }
        public static MaterialLabel label5 { get; set; }
        public static MaterialLabel label6 { get; set; }
        public static PictureBox pictureofSelectedProduct { get; set; }
        public static int InsertCase { get; set; }
        /// <summary>
        /// Declared nullable, but datagridSupport below is dereferenced directly throughout
        /// GenerateDynamicSupport.
        /// </summary>
        public static DataGridView? datagrid { get; set; }
        public static DataGridView? datagridSupport { get; set; }
        public static MaterialButton? PlaceSupportBtn { get; set; }
    }

    public class GenerateDynamicSupport
    {
        /// <summary>
        /// Only stores the product rows and document; nothing is read or measured until Generate is
        /// called.
        /// </summary>
        public GenerateDynamicSupport(System.Windows.Forms.DataGridViewRowCollection dataGridViewRowCollection, Document document)
        {
            productRows = dataGridViewRowCollection;
            this.document = document;
        }

        private DataGridViewRowCollection productRows;
        private Document document;
        /// <summary>
        /// One entry per measured element, rebuilt at the start of every Generate call before
        /// grouping.
        /// </summary>
        private List<SupportLineReferanceElement> VELVERENSupportLines;
        /// <summary>
        /// Grouped lines, one per distinct line name, width and height combination; each becomes
        /// one support grid row.
        /// </summary>
        private List<VELVERENSupportLine> SupportRows;
        private string heightOfRate;
        /// <summary>
        /// Created from the document in Generate; its UnitFactor converts connector distances in
        /// ElementLegLength.
        /// </summary>
        private UnitType unitType;
        /// <summary>
        /// Loaded from JSON in Generate and reused by the recommendation, the combo cells and the
        /// change handlers.
        /// </summary>
        private List<SupportType> supportTypes;
        /// <summary>
        /// Fixed 100 to 2500 step list that feeds every support distance combo cell.
        /// </summary>
        private List<int> SupportDistances;
        /// <summary>
        /// Order matters: supportTypes and SupportDistances must be filled before rows are built,
        /// because the combo cells and the recommendation read them.
        /// </summary>
        public void Generate()
        {
            // Create the element list and datagridview row list
            VELVERENSupportLines = new List<SupportLineReferanceElement>();
            SupportRows = new List<VELVERENSupportLine>();
            unitType = new UnitType(document);

            // Get all support type and push to list
            supportTypes = GetSupportTypes();

            // Create support distance list
            SupportDistances = GetSupportDistanceList();

            // Refresh the datagridview 
            RefreshDataGridView();

            // Set readOnly to columns
            SetReadOnlyToColumns();

            // Each call attaches a new set of lambdas to the shared grid; the -=/+= pairs inside
            // them still keep each combo handler attached once per editing control.
            CreateRowComboBoxFunctions();

            // Create elementlisbox array
            foreach (DataGridViewRow productRow in productRows)
            {
                // Per-row try, so a failing product row shows a message box and the loop moves on
                // to the next row.
                try
                {
                    // Rows missing any of the five required cells are skipped entirely.
                    if (ControlForUsingTheRow(productRow))
                    {
                        List<string> elementIds = null;
                        // A null UnicId Value makes ToString throw here; the outer catch then
                        // reports it and skips the row.
                        if (productRow.Cells["UnicId"].Value.ToString() != null)
                        {
                            // Ids are pipe-separated; "a|b|" splits into "a", "b" and an empty
                            // string, and the empty entry is skipped below.
                            elementIds = productRow.Cells["UnicId"].Value.ToString().Split('|').ToList();
                        }


                        foreach (var id in elementIds)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(id))
                                {
                                    Element element = document.GetElement(id);
                                    // Elements with fewer than two connectors are dropped silently
                                    // and add no length.
                                    if (ElementHasAtLeast2Connectors(element))
                                    {
                                        // Width and height come from the product row, not from the
                                        // element; only the product group is read from the
                                        // element's G_ProductGroup parameter.
                                        SupportLineReferanceElement supportLine = new SupportLineReferanceElement
                                        {
                                            LineName = productRow.Cells["LineName"].Value.ToString(),
                                            Element_Height = Convert.ToDouble(productRow.Cells["Busbar_Height"].Value.ToString()),
                                            Element_Width = Convert.ToDouble(productRow.Cells["Busbar_Width"].Value.ToString()),
                                            Product_Group = LineProps.GetParmeterValue<string>(document, element, "G_ProductGroup")
                                        };
                                        supportLine.Element_Length = ElementLegLength(element);
                                        VELVERENSupportLines.Add(supportLine);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Per-element try, so one bad id does not stop the remaining ids
                                // of the same row.
                                MessageBox.Show(ex.ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }


            // Group the list and add values to the element datagridview row list
            foreach (var supportLine in VELVERENSupportLines)
            {
                // Grouping key is line name plus width plus height; the first element's product
                // group is kept for the group. Two "L1" elements 800 wide and 100 high with
                // lengths 1500 and 2000 give one row of length 3500.
                var existingRow = SupportRows.FirstOrDefault(x => x.LineName == supportLine.LineName && x.Line_Width == supportLine.Element_Width && x.Line_Height == supportLine.Element_Height);
                if (existingRow != null)
                {
                    existingRow.Line_Length += supportLine.Element_Length;
                }
                else
                {
                    SupportRows.Add(new VELVERENSupportLine
                    {
                        Product_Group = supportLine.Product_Group,
                        LineName = supportLine.LineName,
                        Line_Height = supportLine.Element_Height,
                        Line_Width = supportLine.Element_Width,
                        Line_Length = supportLine.Element_Length
                    });
                }
            }

            // Clears earlier rows so a repeated Generate replaces the schedule instead of
            // appending to it.
            ProductListFormItems.datagridSupport.Rows.Clear();
            ProductListFormItems.datagridSupport.Refresh();

            // Create datagridview row list
            List<DataGridViewRow> dataGridViewRows = new List<DataGridViewRow>();
            foreach (var row in SupportRows)
            {
                try
                {
                    DataGridViewRow datagridviewrow = new DataGridViewRow();
                    // CreateCells makes one cell per grid column, so the column-name index lookups
                    // below address the right cells.
                    datagridviewrow.CreateCells(ProductListFormItems.datagridSupport);
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["ctLineName"].Index].Value = row.LineName; // Line Name
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["ctWidth"].Index].Value = row.Line_Width.ToString(); // Width
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["lineLength"].Index].Value = row.Line_Length.ToString(); // Length

                    // Find the Best Support Type for width
                    SupportType bestSupport = GetBestSupportType(row.Line_Width.ToString(), row.Product_Group);
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["recommendedSupport"].Index].Value = bestSupport.name; // recommended type
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["recommendedSupport"].Index].Style.ForeColor = Color.Green;
                    // Create Suport Type datagridview cell as a Combobox
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["supportType"].Index] = SupportTypeComboBoxCell(row.Product_Group);
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["supportType"].Index].Value = bestSupport.name; // recommended type as default

                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["sapCode"].Index].Value = bestSupport.sap_code;
                    // Create Suport Distance datagridview cell as a Combobox
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["supportDistance"].Index] = SupportDistancesComboBoxCell();

                    // Calculate Suport Count 
                    string supportDistance = datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["supportDistance"].Index].Value?.ToString();
                    // Example: length 3500 with distance 1000 gives 3.5, truncated to a count of
                    // 3.
                    datagridviewrow.Cells[ProductListFormItems.datagridSupport.Columns["count"].Index].Value = CalculateSupportCount(supportDistance, row.Line_Length.ToString());


                    dataGridViewRows.Add(datagridviewrow);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

            // Sorted by line name text before the rows are added in one AddRange call.
            dataGridViewRows = dataGridViewRows.OrderBy(r => r.Cells[ProductListFormItems.datagridSupport.Columns["ctLineName"].Index].Value.ToString()).ToList();

            ProductListFormItems.datagridSupport.Rows.AddRange(dataGridViewRows.ToArray());
            RefreshDataGridView();
        }

        /// <summary>
        /// Walks types in JSON order. A type is usable when its comma-separated usuableProductGroup
        /// contains an exact match for the group. Groups containing "KD" only accept the type with
        /// the fixed ceiling-support name. Other groups take the first type whose [min, max) range
        /// holds width + 100. Example: width 800 gives 900, which matches min 900 max 1200 but not
        /// min 600 max 900.
        /// </summary>
        private SupportType GetBestSupportType(string busbarWidth, string productGroup)
        {
            // The 100 margin makes the range test use the busbar width plus 100, not the bare
            // width.
            int lowWidth = int.Parse(busbarWidth) + 100;

            foreach (var sptype in supportTypes)
            {
                // Split does not trim, so "A, B" yields " B", and a group "B" does not match it.
                List<string> elements = sptype.usuableProductGroup.Split(',').ToList();
                bool isUsable = false;
                foreach (var element in elements)
                {
                    if (element.Equals(productGroup))
                    {
                        isUsable = true;
                        break;
                    }
                }
                if (isUsable)
                {
                    // A substring test, so any group name containing KD takes this branch and
                    // never reaches the width check.
                    if (productGroup.Contains("KD"))
                    {
                        if (sptype.name.Equals("TMP Ceiling Support with Snap-In Fixing Unit"))
                        {
                            return sptype;
                        }
                        continue;
                    }
                    int minLength, maxLength;
                    // Types whose limits are not integers are never chosen by width; they can only
                    // be chosen by the fallback.
                    if (Int32.TryParse(sptype.min_length, out minLength) && Int32.TryParse(sptype.max_length, out maxLength))
                    {
                        if (lowWidth >= minLength && lowWidth < maxLength)
                        {
                            return sptype;
                        }
                    }

                }
            }

            // Fallback is the first usable type, otherwise the first type of all; First throws if
            // no types were loaded, and the row's catch reports it.
            return supportTypes.FirstOrDefault(t => t.usuableProductGroup.Split(',').Contains(productGroup)) ?? supportTypes.First();
        }

        /// <summary>
        /// Marks the computed columns read-only; supportType and supportDistance are not listed and
        /// stay editable.
        /// </summary>
        private void SetReadOnlyToColumns()
        {
            var readonlycolumns = new string[] { "sapCode", "ctLineName", "ctWidth", "lineLength", "recommendedSupport", "count" };
            foreach (var column in readonlycolumns)
            {
                ProductListFormItems.datagridSupport.Columns[column].ReadOnly = true;
            }
            ProductListFormItems.datagridSupport.Refresh();
        }

        /// <summary>
        /// Forces black text on white for the grid and its default cell style, and repaints before
        /// and after.
        /// </summary>
        private void RefreshDataGridView()
        {
            ProductListFormItems.datagridSupport.Refresh();
            ProductListFormItems.datagridSupport.ForeColor = Color.Black;
            ProductListFormItems.datagridSupport.BackgroundColor = Color.White;
            ProductListFormItems.datagridSupport.DefaultCellStyle.BackColor = Color.White;
            ProductListFormItems.datagridSupport.DefaultCellStyle.ForeColor = Color.Black;
            ProductListFormItems.datagridSupport.Refresh();
        }

        private DataGridViewCheckBoxCell CreateDataGridViewCheckBoxCell(bool defaultValue)
        {
            return new DataGridViewCheckBoxCell
            {
                Value = defaultValue
            };
        }

        /// <summary>
        /// Returns the count truncated toward zero, and 0 when either text fails to parse or the
        /// distance is not positive, e.g. "Undefined".
        /// </summary>
        private int CalculateSupportCount(string supportDistance, string lineLength)
        {
            double distance, length;
            if (double.TryParse(supportDistance, out distance) && double.TryParse(lineLength, out length) && distance > 0)
            {
                return (int)(length / distance);
            }
            return 0;
        }

        /// <summary>
        /// Items are the names of usable types in JSON order. If none match, only the first type's
        /// name is added. With no types loaded, the single item "Undefined" is used.
        /// </summary>
        private DataGridViewComboBoxCell SupportTypeComboBoxCell(string productGroup)
        {
            DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
            if (supportTypes.Count > 0)
            {
                foreach (var type in supportTypes)
                {
                    List<string> elements = type.usuableProductGroup.Split(',').ToList();
                    bool isUsable = false;
                    foreach (var element in elements)
                    {
                        if (element.Equals(productGroup))
                        {
                            isUsable = true;
                            break;
                        }
                    }
                    if (isUsable)
                    {
                        comboBoxCell.Items.Add(type.name);
                    }
                }
                if (comboBoxCell.Items.Count == 0)
                {
                    comboBoxCell.Items.Add(supportTypes.First().name);
                }
                // Default is the first item; Generate overwrites it with the recommended name.
                comboBoxCell.Value = comboBoxCell.Items[0];
            }
            else
            {
                comboBoxCell.Items.Add("Undefined");
                comboBoxCell.Value = "Undefined";
            }
            return comboBoxCell;
        }

        /// <summary>
        /// With the standard list, 1000 sits at index 9 and becomes the default; index 0 is used
        /// only if 1000 is absent.
        /// </summary>
        private DataGridViewComboBoxCell SupportDistancesComboBoxCell()
        {
            DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();

            if (SupportDistances.Count > 0)
            {
                foreach (var item in SupportDistances)
                {
                    comboBoxCell.Items.Add(item.ToString());
                }
                int index = SupportDistances.IndexOf(1000);
        if (index == -1)
                {
                    index = 0;
                }
                comboBoxCell.Value = comboBoxCell.Items[index]; // Default to 1000, otherwise the first item
            }
            else
            {
                comboBoxCell.Items.Add("Undefined");
                comboBoxCell.Value = "Undefined";
            }


            return comboBoxCell;
        }

        /// <summary>
        /// Returns 25 values: 100, 200 and so on up to 2500.
        /// </summary>
        private List<int> GetSupportDistanceList()
        {
            List<int> intValues = new List<int>();
            for (int i = 100; i <= 2500; i += 100)
            {
                intValues.Add(i);
            }

            return intValues;
        }

        private List<SupportType> GetSupportTypes()
        {

            // Called before the JSON property is read; its result is what
            // busbar_plugin_supportTypes holds afterwards.
            ImportantJsons.GetInformations();
            List<SupportType> supportTypes = new List<SupportType>();

            // A missing key makes the JToken indexer return null and ToString throw; Generate
            // calls this outside any try, so the exception leaves Generate.
            foreach (var element in ImportantJsons.busbar_plugin_supportTypes["Busbar_CableTray_SupportTypes"])
            {
                supportTypes.Add(new SupportType
                {
                    id = element["id"].ToString(),
                    sap_code = element["sap_code"].ToString(),
                    name = element["name"].ToString(),
                    min_length = element["minLength"].ToString(),
                    max_length = element["maxLength"].ToString(),
                    capacity = element["capacity"].ToString(),
                    pictureUrl = element["picture_Url"].ToString(),
                    usuableProductGroup = element["usuableProductGroup"].ToString()
                });
            }

            return supportTypes;
        }

        /// <summary>
        /// Adds the distance from the element's midpoint to each connector origin. If the midpoint
        /// lies halfway between two end connectors, the sum equals the end-to-end length. The total
        /// is converted by UnitFactor and rounded to a whole number using Math.Round's default
        /// to-even rule.
        /// </summary>
        private double ElementLegLength(Element element)
        {
            double totalLength = 0;
            var Connectors = ElementConnectors(element);
            var MidPoint = LineProps.MidPoint(element);
            foreach (var connector in Connectors)
            {
                totalLength += MidPoint.DistanceTo(connector.Origin);

            }
            return Math.Round(totalLength * unitType.UnitFactor);
        }

        /// <summary>
        /// Any exception while reading connectors counts as false, so the element is skipped rather
        /// than aborting the row.
        /// </summary>
        private bool ElementHasAtLeast2Connectors(Element element)
        {
            bool isTrue = false;
            try
            {
                var connectors = ElementConnectors(element);
                if (connectors != null && connectors.Count() >= 2)
                {
                    isTrue = true;
                }
            }
            catch
            {
                isTrue = false;
            }
            return isTrue;
        }

        /// <summary>
        /// A missing column name throws inside Cells and yields false, the same as an empty cell.
        /// </summary>
        private bool ControlForUsingTheRow(DataGridViewRow row)
        {
            try
            {
                var Fields = new string[]
                {
                    "LineName",
                    "ProductGroup",
                    "ProductName",
                    "Busbar_Width",
                    "Busbar_Height",
                };
                return Fields.All(field => CellHasValue(row.Cells[field]));
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// A null Value throws on ToString and an empty string fails the check; both return false.
        /// </summary>
        private bool CellHasValue(DataGridViewCell dataGridViewCell)
        {
            try
            {
                if (string.IsNullOrEmpty(dataGridViewCell.Value.ToString()))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }

        }


        private void CreateRowComboBoxFunctions()
        {
            // DataGridView reuses editing controls, so the handler is removed before being added
            // to keep one subscription per combo instance.
            ProductListFormItems.datagridSupport.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler((s, e) =>
            {
                if (ProductListFormItems.datagridSupport.CurrentCell != null && ProductListFormItems.datagridSupport.CurrentCell.ColumnIndex == ProductListFormItems.datagridSupport.Columns["supportDistance"].Index)
                {
                    if (e.Control is DataGridViewComboBoxEditingControl combo)
                    {
                        combo.SelectedIndexChanged -= SupportDistance_Changed;
                        combo.SelectedIndexChanged += SupportDistance_Changed;
                    }
                }
            });

            // Same reuse pattern for the support type column; this attaches the handler that
            // refreshes SAP code and count.
            ProductListFormItems.datagridSupport.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler((s, e) =>
            {
                if (ProductListFormItems.datagridSupport.CurrentCell != null && ProductListFormItems.datagridSupport.CurrentCell.ColumnIndex == ProductListFormItems.datagridSupport.Columns["supportType"].Index)
                {
                    if (e.Control is DataGridViewComboBoxEditingControl combo)
                    {
                        combo.SelectedIndexChanged -= SupportName_Changed;
                        combo.SelectedIndexChanged += SupportName_Changed;
                    }
                }
            });

            // Applies to every combo editor in the grid; owner drawing lets ComboBox_DrawItemFix
            // paint item colors explicitly.
            ProductListFormItems.datagridSupport.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler((s, e) =>
            {
                if (e.Control is DataGridViewComboBoxEditingControl combo)
                {
                    combo.DrawMode = DrawMode.OwnerDrawFixed;
                    combo.DrawItem -= ComboBox_DrawItemFix; // Önce eski olanı temizle
                    combo.DrawItem += ComboBox_DrawItemFix; // Yeni olanı ekle
                }
            });

            ProductListFormItems.datagridSupport.SelectionChanged += new EventHandler((s, e) =>
            {
                ChoosedSupportInformation(s, e);
            });
        }

        /// <summary>
        /// Index is negative when there is no item to draw, so nothing is painted in that case.
        /// </summary>
        private void ComboBox_DrawItemFix(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            var cb = sender as DataGridViewComboBoxEditingControl;
            string itemText = ((ComboBox)cb).Items[e.Index].ToString();

            bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

            // Burada renkleri eziyoruz: Seçiliyken mavi, değilken beyaz/siyah
            Brush backBrush = isSelected ? Brushes.Blue : Brushes.White;
            Brush textBrush = isSelected ? Brushes.White : Brushes.Black;

            e.Graphics.FillRectangle(backBrush, e.Bounds);
            e.Graphics.DrawString(itemText, e.Font, textBrush, e.Bounds);
            // Draws the focus rectangle after the text so keyboard focus stays visible on the
            // custom-painted item.
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Runs on every grid selection change; it looks up the support type named in the current
        /// row's supportType cell.
        /// </summary>
        private void ChoosedSupportInformation(object sender, EventArgs e)
        {
            if (ProductListFormItems.datagridSupport.CurrentRow != null)
            {
                string supportType = ProductListFormItems.datagridSupport.CurrentRow.Cells[ProductListFormItems.datagridSupport.Columns["supportType"].Index].Value?.ToString();
                if (!string.IsNullOrEmpty(supportType))
                {
                    foreach (var support in supportTypes)
                    {
                        if (support.name.Equals(supportType))
                        {
                            break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Reads the distance from the combo's SelectedItem because the cell value is not committed
        /// yet while the editor is open.
        /// </summary>
        private void SupportDistance_Changed(object sender, EventArgs e)
        {
            if (ProductListFormItems.datagridSupport.CurrentCell == null) return;

            if (sender is DataGridViewComboBoxEditingControl combo)
            {
                var dataGridView = ProductListFormItems.datagridSupport;
                int rowIndex = dataGridView.CurrentCell.RowIndex;

                string supportDistance = combo.SelectedItem?.ToString();
                // The length is read from the current row's committed lineLength cell, which is
                // read-only and set by Generate.
                string lineLength = dataGridView.Rows[rowIndex].Cells["lineLength"].Value?.ToString();

                if (!string.IsNullOrEmpty(supportDistance) && !string.IsNullOrEmpty(lineLength))
                {
                    // The count is written only when both values are present;
                    // CalculateSupportCount still returns 0 if either fails to parse.
                    dataGridView.Rows[rowIndex].Cells["count"].Value = CalculateSupportCount(supportDistance, lineLength);
                }
            }
        }

        /// <summary>
        /// The new type comes from the open combo, while the distance is read from the row's
        /// committed cell value.
        /// </summary>
        private void SupportName_Changed(object sender, EventArgs e)
        {
            if (ProductListFormItems.datagridSupport.CurrentCell == null) return;

            var dataGridView = ProductListFormItems.datagridSupport;
            int rowIndex = dataGridView.CurrentCell.RowIndex;
            DataGridViewRow row = dataGridView.Rows[rowIndex];

            string supportDistance = row.Cells[ProductListFormItems.datagridSupport.Columns["supportDistance"].Index].Value?.ToString();
            string lineLength = row.Cells[ProductListFormItems.datagridSupport.Columns["lineLength"].Index].Value?.ToString();

            if (sender is DataGridViewComboBoxEditingControl combo)
            {
                string supportType = combo.SelectedItem?.ToString();
                string sapCode = string.Empty;
                foreach (var type in supportTypes)
                {
                    if (supportType != null && supportType.Equals(type.name))
                    {

                        sapCode = type.sap_code;
                        break;
                    }
                }

                // The SAP code is overwritten only when the selected name matches a loaded type;
                // otherwise the previous code stays.
                if (!string.IsNullOrEmpty(supportType) && !string.IsNullOrEmpty(sapCode))
                {
                    row.Cells[ProductListFormItems.datagridSupport.Columns["sapCode"].Index].Value = sapCode;
                }

                if (!string.IsNullOrEmpty(supportDistance) && !string.IsNullOrEmpty(lineLength))
                {
                    row.Cells[ProductListFormItems.datagridSupport.Columns["count"].Index].Value = CalculateSupportCount(supportDistance, lineLength);
                }
            }

        }

    }

    /// <summary>
    /// One support type as read from JSON; every field is kept as text, and min_length and
    /// max_length are parsed only in GetBestSupportType.
    /// </summary>
    public class SupportType
    {
        public string id { get; set; }
        public string sap_code { get; set; }
        public string name { get; set; }
        public string min_length { get; set; }
        public string max_length { get; set; }
        public string capacity { get; set; }
        public string pictureUrl { get; set; }
        public string usuableProductGroup { get; set; }
    }

    /// <summary>
    /// One grouped support grid row; Line_Length accumulates the lengths of all elements that share
    /// its name, width and height.
    /// </summary>
    public class VELVERENSupportLine
    {
        public string Product_Group { get; set; }
        public string LineName { get; set; }
        public double Line_Width { get; set; }
        public double Line_Height { get; set; }
        public double Line_Length { get; set; }
    }

    /// <summary>
    /// One measured element; width and height come from its product row, and length comes from
    /// ElementLegLength.
    /// </summary>
    public class SupportLineReferanceElement
    {
        public string Product_Group { get; set; }
        public string LineName { get; set; }
        public double Element_Width { get; set; }
        public double Element_Height { get; set; }
        public double Element_Length { get; set; }
    }
}
