using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles.Controls;
using Newtonsoft.Json.Linq;

namespace Busbar_2025.UserForms
{
    /// <summary>Generic insert form: the selected product group's products; a panel or transformer connection unit opens
    /// its design form, any other product is inserted as it is (ExHandler5).</summary>
    public class ElementInsertForm : MaterialForm
    {
        public static ExternalCommandData _externalCommandData;
        public static JToken selectedProduct;

        private readonly ExternalEvent insertEvent, panelEvent, trafoEvent;
        private readonly UIApplication uiApplication;
        private readonly ListBox productList = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Text" };
        private readonly MaterialButton insertButton = new MaterialButton { Dock = DockStyle.Bottom, Text = "Insert" };

        public ElementInsertForm(string itemsName, ExternalCommandData data, ExternalEvent insertEvent, ExternalEvent panelEvent, ExternalEvent trafoEvent, UIApplication uiApplication)
        {
            Name = itemsName;
            Text = Language.Query("Insert Element");
            Size = new Size(400, 500);
            _externalCommandData = data;
            this.insertEvent = insertEvent;
            this.panelEvent = panelEvent;
            this.trafoEvent = trafoEvent;
            this.uiApplication = uiApplication;
            Controls.Add(productList);
            Controls.Add(insertButton);
            insertButton.Click += (sender, e) => Insert();

            string groupId = ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"]
                .FirstOrDefault(g => g["product_group_name"].ToString().Equals(App.selectedproduct))?["id"]?.ToString();
            foreach (JToken product in ImportantJsons.busbar_products["Busbar_PlugIn_Products"]
                .Where(p => p["products_group_id"].ToString() == groupId && p["status"].ToString() == "1"))
                productList.Items.Add(new { Text = product["product_name"].ToString(), Product = product });
        }

        /// <summary>Inserts the chosen product, or opens the design form of a connection unit.</summary>
        public void Insert()
        {
            if (productList.SelectedItem == null)
                return;
            JToken product = (JToken)productList.SelectedItem.GetType().GetProperty("Product").GetValue(productList.SelectedItem);
            string name = product["product_name"].ToString();
            if (name.Contains("Panel Connection"))
                new ElementEditForm_ForPanelCons(_externalCommandData, panelEvent, uiApplication, product).Show();
            else if (name.Contains("Transformer Connection"))
                new ElementEditForm_ForTrafoCons(_externalCommandData, trafoEvent, uiApplication, product).Show();
            else
            {
                selectedProduct = product;
                insertEvent.Raise();
            }
            Close();
        }
    }

    /// <summary>Inserts the product chosen in the generic insert form.</summary>
    public class ExHandler5 : IExternalEventHandler
    {
        public void Execute(UIApplication ap)
        {
            try
            {
                Helper.InsertElement(ElementInsertForm._externalCommandData, ElementInsertForm.selectedProduct["product_name"].ToString(), ElementInsertForm.selectedProduct["product_symbol_name"].ToString(), true);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2025 All Rights Reserved by VELVEREN Inc."));
            }
        }

        public string GetName()
        {
            return "GenericElementInsert";
        }
    }
}
