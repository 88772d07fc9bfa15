using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Forms;
using Busbar_2025.MaterialSkinFiles.Controls;
using Newtonsoft.Json.Linq;
using Color = System.Drawing.Color;

namespace Busbar_2025.UserForms
{
    /// <summary>Product list (bill of quantities): the rows ProductListExHandler lists, one column per active row of
    /// busbar_plugin_product_list_form.php, then the quantity and the elements' ids; below, the support rows of
    /// GenerateDynamicSupport. Its buttons raise the handler (1 a picked line, 2 all lines, 3 place supports) and the DWG export.</summary>
    public class QuantityForm : MaterialForm
    {
        public static QuantityForm activeForm;

        private readonly ExternalEvent productList;
        private readonly ExternalEvent chartExport;
        private readonly DataGridView productGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true };
        private readonly DataGridView supportGrid = new DataGridView { Dock = DockStyle.Bottom, Height = 180, AllowUserToAddRows = false };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 44 };
        private readonly MaterialButton selectedLineButton = new MaterialButton { Text = "List Selected Line", AutoSize = true };
        private readonly MaterialButton allLinesButton = new MaterialButton { Text = "List All Lines", AutoSize = true };
        private readonly MaterialButton placeSupportsButton = new MaterialButton { Text = "Place Supports", AutoSize = true };
        private readonly MaterialButton exportDwgButton = new MaterialButton { Text = "Export DWG", AutoSize = true };

        public QuantityForm(ExternalEvent productList, ExternalEvent chartExport, UIApplication uiapp, UIDocument uidoc, Document doc)
        {
            this.productList = productList;
            this.chartExport = chartExport;
            Name = nameof(QuantityForm);
            Text = Language.Query("Product List");
            Size = new Size(1000, 600);

            foreach (JToken column in ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"].OrderBy(c => (int)c["columnIndex"]))
                if (int.Parse(column["status"].ToString()) == 1 && column["parameterName"].ToString() != "")
                    productGrid.Columns.Add(column["columnName"].ToString(), Language.Query(column["columnName"].ToString()));
            productGrid.Columns.Add("Quantity", Language.Query("Quantity"));
            productGrid.Columns.Add("UnicId", "UnicId");
            productGrid.Columns["UnicId"].Visible = false;

            // the order PlaceSupports reads a chosen row in (LineSelectionForm joins the cells with '|')
            foreach (string column in new[] { "sapCode", "ctLineName", "ctWidth", "lineLength", "recommendedSupport", "supportType", "supportDistance", "count" })
                supportGrid.Columns.Add(column, Language.Query(column));

            // a new list: the products behind the rows start empty with the grids
            ProductListFormItems.ListProducts.Clear();
            ProductListFormItems.datagrid = productGrid;
            ProductListFormItems.datagridSupport = supportGrid;
            ProductListFormItems.PlaceSupportBtn = placeSupportsButton;

            buttons.Controls.AddRange(new Control[] { selectedLineButton, allLinesButton, placeSupportsButton, exportDwgButton });
            Controls.Add(productGrid);
            Controls.Add(supportGrid);
            Controls.Add(buttons);

            selectedLineButton.Click += (sender, e) => List(1);
            allLinesButton.Click += (sender, e) => List(2);
            placeSupportsButton.Click += async (sender, e) =>
            {
                await SupportFamilyLoader.LoadFamiliesAsync();
                List(3);
            };
            exportDwgButton.Click += (sender, e) => this.chartExport.Raise();
            FormClosed += (sender, e) => activeForm = null;
            activeForm = this;
        }

        private void List(int insertCase)
        {
            ProductListFormItems.InsertCase = insertCase;
            productList.Raise();
        }

        /// <summary>Gives the lists back their dark text on white (a message shown over the form leaves them in its colours).</summary>
        public static void ChageColorOFDataGridViewText()
        {
            foreach (DataGridView grid in new[] { ProductListFormItems.datagrid, ProductListFormItems.datagridSupport }.Where(g => g != null))
            {
                grid.DefaultCellStyle.ForeColor = Color.Black;
                grid.DefaultCellStyle.BackColor = Color.White;
                grid.Refresh();
            }
        }
    }
}
