/*
 * Dialog for choosing a busbar line combination (material, ampere rating, busbar code, conductor
 * configuration, protection degree and line name) within a product group, used both to create a
 * line and to edit an existing one. Choices come from the static ProductStandarts.ProductValues
 * rows and the product-group JSON in ImportantJsons. Filling them cascades: selecting a material
 * refills the ampere ratings, and selecting a rating refills the busbar codes. On the button click
 * the selection is validated and written into static ProductFormSelectedValues fields, and usually
 * also into CreatedCombinations and Buttons. The form then closes and raises a Revit ExternalEvent
 * whose handler reads those statics. The edit constructor also lets the user move the line to
 * another active product group, which raises a separate external event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using MaterialSkin;
using MaterialSkin.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Busbar_2019_2020_2021.Properties;
using Busbar_2019_2020_2021.UserForms.Components;
using System.Linq.Expressions;

namespace Busbar_2019_2020_2021.UserForms
{
    /// <summary>
    /// All combo boxes are DropDownList style, so setting Text selects the matching item and fires
    /// SelectedIndexChanged; the value-restoring code below depends on that cascade.
    /// </summary>
    public class BusbarCombinationForm : MaterialSkin.Controls.MaterialForm
    {
        #region Gerekli Sınıf Değişkenleri
        /// <summary>
        /// External event raised after a create, or after an edit that keeps the product group.
        /// </summary>
        ExternalEvent x;
        /// <summary>
        /// External event raised instead of x when an edit moves the line to another product group;
        /// only the edit constructor assigns it.
        /// </summary>
        ExternalEvent changeExternal;
        UIApplication u;
        /// <summary>
        /// Conductor codes of the group, in the same order as the configuration names added to
        /// conductorCombo, so a position in one list addresses the other.
        /// </summary>
        List<string> conditorDatas = new List<string>();
        /// <summary>
        /// Mirrors changeMainGroupCheckBox; when true, ControlComboBoxes, ControlBusbarCode and the
        /// click handler filter by mainGroupComboBox.Text instead of ProductStandarts.Main_Group.
        /// </summary>
        bool changeMainGroup = false;
        /// <summary>
        /// Existing line values passed to the edit constructor: index 1 is the busbar code, 2 a
        /// material flag, 3 the degree without its IP prefix, 4 the ampere rating, 5 the conductor
        /// code without its leading zero, and the last item the line name. Null in create mode.
        /// </summary>
        List<string> values = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Create mode: configurations and protection degrees come from the JSON entry whose
        /// product_group_name equals Main_Group, and the first of each is preselected.
        /// </summary>
        public BusbarCombinationForm(ExternalEvent e,UIApplication a)
        {
            x = e;
            u = a;
            InitializeComponent();
            //Harici metodlar
            this.GetBusbarMaterial();
            this.MaterialSkinInitialize();
            //Combobox toplama işlemleri
            foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                // Only the first matching group is read; break stops the scan.
                if (token["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
                {
                    conditorDatas.AddRange(token["conductor_codes"].ToString().Split(','));
                    conductorCombo.Items.AddRange(token["configurations"].ToString().Split(','));
                    conductorCombo.SelectedIndex = 0;

                    degreeCombo.Items.AddRange(token["protection_degree"].ToString().Split(','));
                    degreeCombo.SelectedIndex = 0;
                    break;
                }
            }
            // Switching product group is offered only when editing.
            changeMainGroupCheckBox.Visible = false;
            mainGroupComboBox.Visible = false;          
            productGroupName.Text = ProductStandarts.Main_Group;
        }
        /// <summary>
        /// Edit mode: same population as create, then the controls are set from values so the
        /// dialog opens on the existing line. Here MaterialSkinInitialize refreshes Main_Group
        /// before GetBusbarMaterial filters by it.
        /// </summary>
        public BusbarCombinationForm(ExternalEvent e,ExternalEvent changeMainGroupWidthEdit,UIApplication a,List<string> values,Autodesk.Revit.DB.Element selected_element)
        {
            x = e;
            u = a;
            changeExternal = changeMainGroupWidthEdit;
            this.values = values;
            EditMethod.Selected = selected_element;
            InitializeComponent();
            this.MaterialSkinInitialize();
            // The last element of values is the line name.
            textBox2.Text = values.Last();
            this.GetBusbarMaterial();


            foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (token["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
                {
                    conditorDatas.AddRange(token["conductor_codes"].ToString().Split(','));
                    conductorCombo.Items.AddRange(token["configurations"].ToString().Split(','));
                    conductorCombo.SelectedIndex = 0;

                    degreeCombo.Items.AddRange(token["protection_degree"].ToString().Split(','));
                    degreeCombo.SelectedIndex = 0;
                    break;
                }
            }

            // Flag "1" selects the first material and any other value the second, so in that case
            // the group must offer at least two materials. This matches the click handler, which
            // stores the material as list position plus one.
            if (values[2].Equals("1"))
            {
                materialCombo.SelectedIndex = 0;
            }
            else
            {
                materialCombo.SelectedIndex = 1;
            }

            // Order matters: selecting the material above refilled amperRateCombo, and setting the
            // rating here selects that item and refills busbarCodeCombo, so the busbar code can
            // only be chosen after this line.
            amperRateCombo.Text = values[4];
            // Degree items carry the IP prefix but stored values do not; for example "55" becomes
            // "IP55".
            degreeCombo.Text = "IP" + values[3];
            //Conductor configuration
            this.conductoritemselection(values[5]);
            // Set last, after the ampere rating has refilled the code list.
            busbarCodeCombo.Text = values[1];

            // The click handler compares ClickedButtonsName with the localized Edit caption to
            // choose its branch.
            velverenButton1.Text = Language.Query("EDIT");
            this.velverenHeader1.FormHeaderName = "Edit of Busbar Line";

            changeMainGroupCheckBox.Visible = true;
            mainGroupComboBox.Visible = false;
            productGroupName.Text = ProductStandarts.Main_Group;
        }
        #endregion

        #region Form Design Metodları

        /// <summary>
        /// Passes the 800x670 size, which equals the designer ClientSize, along with the header's
        /// theme switch and label to MaterialSkinInitializer, then picks the preview image for the
        /// resulting theme.
        /// </summary>
        void MaterialSkinInitialize()
        {
            //Material initializer
            MaterialSkinInitializer materialSkinManager = new MaterialSkinInitializer(this, this.velverenHeader1.materialSwitch, this.velverenHeader1.materialLabel, new Size(800, 670), this.pictureBox1);
            materialSkinManager.Initialize();
            this.DecideGifImage(materialSkinManager);
        }

        /// <summary>
        /// Refreshes ProductStandarts.Main_Group from Helper.GetSelectedProductName, then shows one
        /// of three light/dark image pairs chosen by group name and current theme. The image is
        /// cleared first, so a group name not listed here leaves the picture empty.
        /// </summary>
        void DecideGifImage(MaterialSkinInitializer materialSkinManager)
        {
            ProductStandarts.Main_Group = Helper.GetSelectedProductName();
            this.pictureBox1.Image = null;
            if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX"))
            {
                this.pictureBox1.Image = Resources.kxForWhite;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX"))
            {
                this.pictureBox1.Image = Resources.kxForBlack;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX-II"))
            {
                this.pictureBox1.Image = Resources.kxForWhite;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX-II"))
            {
                this.pictureBox1.Image = Resources.kxForBlack;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX-III"))
            {
                this.pictureBox1.Image = Resources.kxForWhite;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX-III"))
            {
                this.pictureBox1.Image = Resources.kxForBlack;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE CCR"))
            {
                this.pictureBox1.Image = Resources.ccrForWhite;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE CCR"))
            {
                this.pictureBox1.Image = Resources.ccrForBlack;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE CCR-II"))
            {
                this.pictureBox1.Image = Resources.ccrForWhite;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE CCR-II"))
            {
                this.pictureBox1.Image = Resources.ccrForBlack;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KD"))
            {
                this.pictureBox1.Image = Resources.kd_gif_white;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KD"))
            {
                this.pictureBox1.Image = Resources.kd_gif_black;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KD-III"))
            {
                this.pictureBox1.Image = Resources.kd_gif_white;
            }
            else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KD-III"))
            {
                this.pictureBox1.Image = Resources.kd_gif_black;
            }
            pictureBox1.Refresh();
        }
        #endregion

        #region Form Gerekli Validation ve Query Metodları
        /// <summary>
        /// Liste toplama ve listeden veri çekme işlemi
        /// </summary>
        bool ControlCreatedCombination()
        {
            // Four checks run in turn and stop at the first failure, each showing its own
            // three-second snack bar. The material must exist for the active group in
            // ProductValues, and the ampere rating must exist for that group and material. The
            // busbar code and configuration texts must each be items of their combo boxes. Returns
            // true only if all four pass; an empty ProductValues or empty item list also yields
            // false.
            bool value = false;
            foreach (List<string> token in ProductStandarts.ProductValues)
            {
                // An empty material text ends the scan at the first row with false.
                if (!string.IsNullOrEmpty(materialCombo.Text))
                {
                    // The group tested is mainGroupComboBox.Text when the checkbox is ticked,
                    // otherwise Main_Group.
                    if (token[1].Equals(changeMainGroupCheckBox.Checked ? mainGroupComboBox.Text : ProductStandarts.Main_Group) && materialCombo.Text.Equals(token[2]))
                    {
                        value = true;
                        break;
                    }
                }
                else
                {
                    value = false;
                    break;
                }
            }

            if (value)
            {
                value = false;
                foreach (List<string> data in ProductStandarts.ProductValues)
                {
                    if (!string.IsNullOrEmpty(amperRateCombo.Text))
                    {
                        if (changeMainGroupCheckBox.Checked)
                        {
                            if (data[1].Equals(mainGroupComboBox.Text) && materialCombo.Text.Equals(data[2]) && amperRateCombo.Text.Equals(data[3]))
                            {
                                value = true;
                                break;
                            }
                        }
                        else
                        {
                            if (data[1].Equals(ProductStandarts.Main_Group) && materialCombo.Text.Equals(data[2]) && amperRateCombo.Text.Equals(data[3]))
                            {
                                value = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        value = false;
                        break;
                    }
                }


                if (value)
                {
                    value = false;
                    // Items are compared with Equals against the text, so only string items can
                    // match; busbar codes are added as strings by ControlBusbarCode.
                    foreach (var temp in busbarCodeCombo.Items)
                    {
                        if (!string.IsNullOrEmpty(busbarCodeCombo.Text))
                        {
                            if (temp.Equals(busbarCodeCombo.Text))
                            {
                                value = true;
                                break;
                            }
                        }
                        else
                        {
                            value = false;
                            break;
                        }
                    }

                    if (value)
                    {
                        value = false;
                        foreach (var temp in conductorCombo.Items)
                        {
                            if (!string.IsNullOrEmpty(conductorCombo.Text))
                            {
                                if (temp.Equals(conductorCombo.Text))
                                {
                                    if (!string.IsNullOrEmpty(conductorCombo.Text))
                                    {
                                        value = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                value = false;
                                break;
                            }
                        }

                        if (value)
                        {
                            value = true;
                        }
                        else
                        {
                            MaterialSnackBar snackBarMessage = new MaterialSnackBar("Please select conductor configuration!", 3000);
                            snackBarMessage.Show(this);
                        }
                    }
                    else
                    {
                        MaterialSnackBar snackBarMessage = new MaterialSnackBar("Please select correct conductor code!", 3000);
                        snackBarMessage.Show(this);
                    }
                }
                else
                {
                    MaterialSnackBar snackBarMessage = new MaterialSnackBar("Please select correct amper rate!", 3000);
                    snackBarMessage.Show(this);
                }
            }
            else
            {
                MaterialSnackBar snackBarMessage = new MaterialSnackBar("Please select correct material!", 3000);
                snackBarMessage.Show(this);
            }
            return value;
        }


        /// <summary>
        /// Collects the distinct materials of Main_Group in first-seen ProductValues order. Setting
        /// SelectedIndex to 0 fires materialCombo_SelectedIndexChanged, which refills the ampere
        /// ratings and, through them, the busbar codes. At least one row must match, or index 0 is
        /// out of range.
        /// </summary>
        public void GetBusbarMaterial()
        {
            List<string> temp = new List<string>();
            for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
            {
                if (ProductStandarts.Main_Group.Equals(ProductStandarts.ProductValues[i][1]))
                {
                    if (!temp.Any(x => x.Equals(ProductStandarts.ProductValues[i][2])))
                    {
                        temp.Add(ProductStandarts.ProductValues[i][2]);
                    }
                }
            }

            this.materialCombo.Items.Clear();
            foreach (string token in temp)
            {
                this.materialCombo.Items.Add(token);
            }
            materialCombo.SelectedIndex = 0;
            this.materialCombo.Refresh();
        }

        /// <summary>
        /// Maps a stored conductor code to a configuration: the code is prefixed with "0" and
        /// looked up in conditorDatas, and that position is selected in conductorCombo. For
        /// example, with codes "03,04" the value "4" gives index 1. A code not found gives -1,
        /// which clears the selection.
        /// </summary>
        public void conductoritemselection(string value)
        {
            int index = this.conditorDatas.IndexOf("0" + value);
            conductorCombo.SelectedIndex = index;
        }

        /// <summary>
        /// Fills ampere ratings for the active group and selected material. Ratings are parsed to
        /// int, de-duplicated and sorted numerically, so 250 comes before 1000 rather than after it
        /// as in a string sort. A rating that is not an integer string makes Convert.ToInt32 throw.
        /// Selecting index 0 fires amperRateCombo_SelectedIndexChanged and so refills the busbar
        /// codes.
        /// </summary>
        public void ControlComboBoxes()
        {
            List<int> temp = new List<int>();
            string group = string.Empty;

            if (changeMainGroup)
            {
                group = mainGroupComboBox.Text;
            }
            else
            {
                group = ProductStandarts.Main_Group;
            }

            foreach (List<string> item in ProductStandarts.ProductValues)
            {
                if (item[1].Equals(group) && materialCombo.Text.Equals(item[2]))
                {
                    if (!temp.Any(x => x.Equals(Convert.ToInt32(item[3]))))
                    {
                        temp.Add(Convert.ToInt32(item[3]));
                    }
                }
            }

            temp.Sort();

            foreach (int dat in temp)
            {
                this.amperRateCombo.Items.Add(dat);
            }
            amperRateCombo.SelectedIndex = 0;
            this.amperRateCombo.Refresh();
        }

        /// <summary>
        /// Lists the busbar codes of rows matching group, material and the selected ampere text.
        /// They are sorted as strings, so "10" comes before "9", and duplicates are kept. At least
        /// one row must match for index 0 to exist.
        /// </summary>
        public void ControlBusbarCode()
        {
            List<string> temp = new List<string>();
            string group = string.Empty;

            if (changeMainGroup)
            {
                group = mainGroupComboBox.Text;
            }
            else
            {
                group = ProductStandarts.Main_Group;
            }

            foreach (List<string> item in ProductStandarts.ProductValues)
            {
                if (item[1].Equals(group) && materialCombo.Text.Equals(item[2]) && amperRateCombo.Text.Equals(item[3]))
                {
                    temp.Add(item[4]);
                }
            }

            temp.Sort();

            foreach (string data in temp)
            {
                this.busbarCodeCombo.Items.Add(data);
            }
            busbarCodeCombo.SelectedIndex = 0;
            this.busbarCodeCombo.Refresh();
        }

        /// <summary>
        /// Empties the line name, history and every selection list except the product group list;
        /// callers repopulate afterwards.
        /// </summary>
        public void ClearControlValues()
        {
            this.textBox2.Text = string.Empty;
            this.PreviousDesigns.Items.Clear();
            this.materialCombo.Items.Clear();
            this.amperRateCombo.Items.Clear();
            this.busbarCodeCombo.Items.Clear();
            this.conductorCombo.Items.Clear();
            this.degreeCombo.Items.Clear();
        }
        #endregion

        #region Controls EventHandlers
        /// <summary>
        /// When ticked, lists every other JSON group whose status is "1" and selects the first,
        /// which fires mainGroupComboBox_SelectedIndexChanged to load that group; at least one such
        /// group must exist. When unticked, rebuilds the controls for Main_Group and restores the
        /// stored line values in the same order the edit constructor uses. values is set only by
        /// the edit constructor, which is also the only constructor that shows this checkbox.
        /// </summary>
        private void changeMainGroupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (changeMainGroupCheckBox.Checked.Equals(true))
            {
                // Set before a group is selected, so the cascade it starts filters by
                // mainGroupComboBox.Text.
                changeMainGroup = true;
                mainGroupComboBox.Visible = true;
                mainGroupComboBox.Items.Clear();
                ClearControlValues();
                foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                {
                    if (!token["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
                    {
                        if (token["status"].ToString().Equals("1"))
                        {
                            mainGroupComboBox.Items.Add(token["product_group_name"].ToString());
                        }
                    }
                }
                mainGroupComboBox.SelectedIndex = 0;
            }
            else
            {
                changeMainGroup = false;
                //Control Alanları Refresh edilecek
                ClearControlValues();

                // Restores the stored line name before the lists are rebuilt.
                this.textBox2.Text = values.Last();
                this.GetBusbarMaterial();


                foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                {
                    if (token["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
                    {
                        conditorDatas.AddRange(token["conductor_codes"].ToString().Split(','));
                        conductorCombo.Items.AddRange(token["configurations"].ToString().Split(','));
                        conductorCombo.SelectedIndex = 0;

                        degreeCombo.Items.AddRange(token["protection_degree"].ToString().Split(','));
                        degreeCombo.SelectedIndex = 0;
                        break;
                    }
                }

                if (values[2].Equals("1"))
                {
                    materialCombo.SelectedIndex = 0;
                }
                else
                {
                    materialCombo.SelectedIndex = 1;
                }

                amperRateCombo.Text = values[4];
                degreeCombo.Text = "IP" + values[3];
                //Conductor configuration
                this.conductoritemselection(values[5]);
                busbarCodeCombo.Text = values[1];


                changeMainGroupCheckBox.Visible = true;
                mainGroupComboBox.Visible = false;
            }
        }

        /// <summary>
        /// Loads the newly chosen group: its configurations, degrees and distinct materials replace
        /// the cleared lists. Selecting the first material starts the ampere and busbar code
        /// cascade for that group. PreviousDesigns stays empty while another group is chosen.
        /// </summary>
        private void mainGroupComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ClearControlValues();

            //Combobox toplama işlemleri
            foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (token["product_group_name"].ToString().Equals(mainGroupComboBox.Text))
                {
                    conditorDatas.AddRange(token["conductor_codes"].ToString().Split(','));
                    conductorCombo.Items.AddRange(token["configurations"].ToString().Split(','));
                    conductorCombo.SelectedIndex = 0;

                    degreeCombo.Items.AddRange(token["protection_degree"].ToString().Split(','));
                    degreeCombo.SelectedIndex = 0;
                    break;
                }
            }

            // Same distinct-material collection as GetBusbarMaterial, but for the group chosen in
            // mainGroupComboBox.
            List<string> temp = new List<string>();
            for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
            {
                if (mainGroupComboBox.Text.Equals(ProductStandarts.ProductValues[i][1]))
                {
                    if (!temp.Any(x => x.Equals(ProductStandarts.ProductValues[i][2])))
                    {
                        temp.Add(ProductStandarts.ProductValues[i][2]);
                    }
                }
            }

            foreach (string item in temp)
            {
                this.materialCombo.Items.Add(item);
            }
            // Starts the cascade; the chosen group must have at least one material row.
            materialCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills PreviousDesigns from CreatedCombinations.combinations when the form loads. Each
        /// stored row is code, material, degree, ampere, configuration, name and is shown name
        /// first, joined with '|'. A row too short to index up to 5 throws and is skipped by the
        /// empty catch.
        /// </summary>
        private void BusbarCombinationForm_Load(object sender, EventArgs e)
        {
           
            foreach (List<string> item in CreatedCombinations.combinations)
            {
                try
                {

                    this.PreviousDesigns.Items.Add(item[5].ToString() + "|" + item[0].ToString() + "|" + item[1].ToString() + "|" + item[2].ToString() + "|" + item[3].ToString() + "|" + item[4].ToString());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Splitting on '|' recovers the fields in display order: 0 name, 1 code, 2 material, 3
        /// degree, 4 ampere, 5 configuration. Material is set before ampere, and ampere before
        /// code, so each refill happens before the next value is selected. Ignored while another
        /// product group is chosen.
        /// </summary>
        private void PreviousDesigns_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!changeMainGroup)
            {
                List<string> data = PreviousDesigns.SelectedItem.ToString().Split('|').ToList();
                this.textBox2.Text = data[0].ToString();
                this.materialCombo.Text = data[2].ToString();
                this.degreeCombo.Text = data[3].ToString();
                this.amperRateCombo.Text = data[4].ToString();
                this.busbarCodeCombo.Text = data[1].ToString();
                this.conductorCombo.Text = data[5].ToString();
            }
        }

        /// <summary>
        /// Clears the dependent lists before refilling, so old ratings and codes are not kept
        /// beside the new ones.
        /// </summary>
        private void materialCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.amperRateCombo.Items.Clear();
            this.busbarCodeCombo.Items.Clear();
            this.ControlComboBoxes();
        }

        /// <summary>
        /// Clears old codes before ControlBusbarCode adds those for the new rating.
        /// </summary>
        private void amperRateCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.busbarCodeCombo.Items.Clear();
            this.ControlBusbarCode();
        }

        /// <summary>
        /// Does nothing unless ControlCreatedCombination passes. Both branches fill the static
        /// ProductFormSelectedValues: material as list index plus one, ampere and busbar code
        /// parsed from the combo text, configuration as the numeric conductor code, width and
        /// height from the matching ProductValues row, and degree without its IP prefix.
        /// </summary>
        private void velverenButton1_Click(object sender, EventArgs e)
        {
            
            if (ControlCreatedCombination())
            {
                if (App.UI.InterfaceItems.ClickedButtonsName.Equals(Language.Query("Edit")))
                {
                    string group = string.Empty;

                    if (changeMainGroup)
                    {
                        group = mainGroupComboBox.Text;
                        ProductFormSelectedValues.NewProductGroupName = group;
                    }
                    else
                    {
                        group = ProductStandarts.Main_Group;
                    }

                    ProductFormSelectedValues.ProductMaterial = materialCombo.SelectedIndex + 1;
                    ProductFormSelectedValues.ProductAmper = Convert.ToDouble(amperRateCombo.Text);
                    ProductFormSelectedValues.ProductBusbarCode = Convert.ToInt32(busbarCodeCombo.Text);

                    foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                    {
                        if (item["product_group_name"].ToString().Equals(group))
                        {
                            // conductor_codes and configurations are parallel lists, so the
                            // selected configuration's index picks its code; for example, codes
                            // "03,04" with the second configuration selected give 4.
                            ProductFormSelectedValues.ProductConfuguration = Convert.ToInt32(item["conductor_codes"].ToString().Split(',')[conductorCombo.SelectedIndex]);
                            break;
                        }
                    }

                    // Element 5 holds the dimensions as width-height; for example, "100-50" sets
                    // width 100 and height 50. If no row matches, width and height keep their
                    // previous values.
                    foreach (List<string> item in ProductStandarts.ProductValues)
                    {
                        if (item[1].Equals(group) && materialCombo.Text.Equals(item[2]) &&
                            item[3].Equals(amperRateCombo.SelectedItem.ToString()) &&
                            item[4].Equals(busbarCodeCombo.SelectedItem.ToString()))
                        {
                            string[] temp = item[5].Split('-');
                            ProductFormSelectedValues.ProductWidth = Convert.ToDouble(temp[0]);
                            ProductFormSelectedValues.ProductHeight = Convert.ToDouble(temp[1]);
                            break;
                        }
                    }
                    // Strips the prefix and parses the rest, so "IP55" becomes 55.
                    ProductFormSelectedValues.ProductDegree = Convert.ToInt32(degreeCombo.Text.Replace("IP", ""));
                    ProductFormSelectedValues.LineName = textBox2.Text;

                    //Mevcut olmadığı için tekrar eklenilmek zorunda.
                    List<string> createdCombination = new List<string>
                    {
                        busbarCodeCombo.SelectedItem.ToString(),
                        materialCombo.SelectedItem.ToString(),
                        degreeCombo.SelectedItem.ToString(),
                        amperRateCombo.SelectedItem.ToString(),
                        conductorCombo.SelectedItem.ToString(),
                        textBox2.Text.ToString()
                    };

                    // The history row order (code, material, degree, ampere, configuration text,
                    // name) is what BusbarCombinationForm_Load reads back. CurrentCombination
                    // starts with App.selectedproduct and carries the numeric configuration code
                    // instead of the configuration text.
                    if (!changeMainGroup)
                    {
                        CreatedCombinations.combinations.Add(createdCombination);
                        Buttons.CurrentCombination = App.selectedproduct + "|" + busbarCodeCombo.SelectedItem.ToString() + "|" +
                                     materialCombo.SelectedItem.ToString() + "|" + degreeCombo.SelectedItem.ToString() + "|" +
                                     amperRateCombo.SelectedItem.ToString() + "|" + ProductFormSelectedValues.ProductConfuguration.ToString()
                                     +"|" + ProductFormSelectedValues.LineName;
                        Buttons.RefreshTextBoxes();
                        // The form closes before Raise. Raise only signals the event, and Revit
                        // runs its handler later in API context, where it reads the statics set
                        // above.
                        this.Close();
                        x.Raise();
                    }
                    else
                    {
                        //Zeminden Çalıştır.
                        this.Close();
                        // A group change records nothing in CreatedCombinations or Buttons; only
                        // the statics set above, including NewProductGroupName, are left for this
                        // event's handler.
                        changeExternal.Raise();
                    }
                }
                else
                {
                    // Create branch: the same value extraction as the edit branch, always against
                    // Main_Group, and the combination is always recorded.
                    ProductFormSelectedValues.ProductMaterial = materialCombo.SelectedIndex + 1;
                    ProductFormSelectedValues.ProductAmper = Convert.ToDouble(amperRateCombo.Text);
                    ProductFormSelectedValues.ProductBusbarCode = Convert.ToInt32(busbarCodeCombo.Text);

                    foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                    {
                        if (item["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
                        {
                            ProductFormSelectedValues.ProductConfuguration = Convert.ToInt32(item["conductor_codes"].ToString().Split(',')[conductorCombo.SelectedIndex]);
                            break;
                        }
                    }

                    foreach (List<string> item in ProductStandarts.ProductValues)
                    {
                        if (item[1].Equals(ProductStandarts.Main_Group) && materialCombo.Text.Equals(item[2]) &&
                            item[3].Equals(amperRateCombo.SelectedItem.ToString()) &&
                            item[4].Equals(busbarCodeCombo.SelectedItem.ToString()))
                        {
                            string[] temp = item[5].Split('-');
                            ProductFormSelectedValues.ProductWidth = Convert.ToDouble(temp[0]);
                            ProductFormSelectedValues.ProductHeight = Convert.ToDouble(temp[1]);
                            break;
                        }
                    }
                    ProductFormSelectedValues.ProductDegree = Convert.ToInt32(degreeCombo.Text.Replace("IP", ""));
                    ProductFormSelectedValues.LineName = textBox2.Text;
                    List<string> createdCombination = new List<string>
                    {
                        busbarCodeCombo.SelectedItem.ToString(),
                        materialCombo.SelectedItem.ToString(),
                        degreeCombo.SelectedItem.ToString(),
                        amperRateCombo.SelectedItem.ToString(),
                        conductorCombo.SelectedItem.ToString(),
                        textBox2.Text.ToString()
                    };
                    CreatedCombinations.combinations.Add(createdCombination);


                    // Same format as in the edit branch: product, code, material, degree, ampere,
                    // numeric configuration code, then name.
                    Buttons.CurrentCombination = App.selectedproduct + "|" + busbarCodeCombo.SelectedItem.ToString() + "|" +
                                     materialCombo.SelectedItem.ToString() + "|" + degreeCombo.SelectedItem.ToString() + "|" +
                                     amperRateCombo.SelectedItem.ToString() + "|" + ProductFormSelectedValues.ProductConfuguration.ToString()
                                     + "|" + ProductFormSelectedValues.LineName;
                    Buttons.RefreshTextBoxes();
                    this.Close();
                    x.Raise();
                }
            }
        }
        #endregion

        /// <summary>
        /// Calls CenterToScreen once the form is displayed, in addition to the CenterScreen start
        /// position.
        /// </summary>
        private void BusbarCombinationForm_Shown(object sender, EventArgs e)
        {
            this.CenterToScreen();
        }

        /// <summary>
        /// Blocks typing '&amp;', '%' and '|' in the line name. '|' is the field separator of
        /// PreviousDesigns items and CurrentCombination, so a name containing it would shift the
        /// split fields.
        /// </summary>
        private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '&' || e.KeyChar == '%' || e.KeyChar == '|' )
            {
                e.Handled = true;
            }
        }



        #region Designer code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer disposal of the components container, followed by the base form's disposal.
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
        /// Designer-generated layout. It wires the handlers this form depends on:
        /// SelectedIndexChanged on the material, ampere rating and product group combos,
        /// SelectionChangeCommitted on PreviousDesigns, the checkbox, the button, the name box
        /// KeyPress, and the form's Load and Shown. The busbar code, conductor and degree combos
        /// get no handler, so choosing in them triggers no refill.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BusbarCombinationForm));
            this.velverenButton1 = new MaterialSkin.Controls.MaterialButton();
            this.productGroupName = new MaterialSkin.Controls.MaterialLabel();
            this.materialCard3 = new MaterialSkin.Controls.MaterialCard();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.materialCard2 = new MaterialSkin.Controls.MaterialCard();
            this.mainGroupComboBox = new MaterialSkin.Controls.MaterialComboBox();
            this.changeMainGroupCheckBox = new MaterialSkin.Controls.MaterialCheckbox();
            this.degreeCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.conductorCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.busbarCodeCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.amperRateCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.materialCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.textBox2 = new MaterialSkin.Controls.MaterialTextBox2();
            this.PreviousDesigns = new MaterialSkin.Controls.MaterialComboBox();
            this.velverenHeader1 = new Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader();
            this.materialCard3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.materialCard2.SuspendLayout();
            this.SuspendLayout();
            // 
            // velverenButton1
            // 
            this.velverenButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.velverenButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.velverenButton1.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.velverenButton1.Depth = 0;
            this.velverenButton1.HighEmphasis = true;
            this.velverenButton1.Icon = null;
            this.velverenButton1.Location = new System.Drawing.Point(339, 483);
            this.velverenButton1.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.velverenButton1.MouseState = MaterialSkin.MouseState.HOVER;
            this.velverenButton1.Name = "velverenButton1";
            this.velverenButton1.NoAccentTextColor = System.Drawing.Color.Empty;
            this.velverenButton1.Size = new System.Drawing.Size(76, 36);
            this.velverenButton1.TabIndex = 2;
            this.velverenButton1.Text = "Create";
            this.velverenButton1.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.velverenButton1.UseAccentColor = false;
            this.velverenButton1.UseVisualStyleBackColor = true;
            this.velverenButton1.Click += new System.EventHandler(this.velverenButton1_Click);
            // 
            // productGroupName
            // 
            this.productGroupName.AutoSize = true;
            this.productGroupName.BackColor = System.Drawing.Color.Transparent;
            this.productGroupName.Depth = 0;
            this.productGroupName.Font = new System.Drawing.Font("Roboto", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.productGroupName.FontType = MaterialSkin.MaterialSkinManager.fontType.H5;
            this.productGroupName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.productGroupName.Location = new System.Drawing.Point(17, 14);
            this.productGroupName.MouseState = MaterialSkin.MouseState.HOVER;
            this.productGroupName.Name = "productGroupName";
            this.productGroupName.Size = new System.Drawing.Size(109, 29);
            this.productGroupName.TabIndex = 4;
            this.productGroupName.Text = "E-LINE KX";
            // 
            // materialCard3
            // 
            this.materialCard3.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard3.Controls.Add(this.pictureBox1);
            this.materialCard3.Controls.Add(this.velverenButton1);
            this.materialCard3.Controls.Add(this.productGroupName);
            this.materialCard3.Depth = 0;
            this.materialCard3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCard3.Location = new System.Drawing.Point(368, 133);
            this.materialCard3.Margin = new System.Windows.Forms.Padding(14);
            this.materialCard3.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard3.Name = "materialCard3";
            this.materialCard3.Padding = new System.Windows.Forms.Padding(14);
            this.materialCard3.Size = new System.Drawing.Size(429, 530);
            this.materialCard3.TabIndex = 2;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Image = Resources.kxForWhite;
            this.pictureBox1.Location = new System.Drawing.Point(17, 58);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(401, 416);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // materialCard2
            // 
            this.materialCard2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard2.Controls.Add(this.mainGroupComboBox);
            this.materialCard2.Controls.Add(this.changeMainGroupCheckBox);
            this.materialCard2.Controls.Add(this.degreeCombo);
            this.materialCard2.Controls.Add(this.conductorCombo);
            this.materialCard2.Controls.Add(this.busbarCodeCombo);
            this.materialCard2.Controls.Add(this.amperRateCombo);
            this.materialCard2.Controls.Add(this.materialCombo);
            this.materialCard2.Controls.Add(this.textBox2);
            this.materialCard2.Controls.Add(this.PreviousDesigns);
            this.materialCard2.Depth = 0;
            this.materialCard2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCard2.Location = new System.Drawing.Point(3, 133);
            this.materialCard2.Margin = new System.Windows.Forms.Padding(14);
            this.materialCard2.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard2.Name = "materialCard2";
            this.materialCard2.Padding = new System.Windows.Forms.Padding(14);
            this.materialCard2.Size = new System.Drawing.Size(358, 530);
            this.materialCard2.TabIndex = 3;
            // 
            // mainGroupComboBox
            // 
            this.mainGroupComboBox.AutoResize = false;
            this.mainGroupComboBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.mainGroupComboBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mainGroupComboBox.Depth = 0;
            this.mainGroupComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.mainGroupComboBox.DropDownHeight = 174;
            this.mainGroupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mainGroupComboBox.DropDownWidth = 121;
            this.mainGroupComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.mainGroupComboBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.mainGroupComboBox.FormattingEnabled = true;
            this.mainGroupComboBox.Hint = "New Product Group";
            this.mainGroupComboBox.IntegralHeight = false;
            this.mainGroupComboBox.ItemHeight = 43;
            this.mainGroupComboBox.Location = new System.Drawing.Point(17, 442);
            this.mainGroupComboBox.MaxDropDownItems = 4;
            this.mainGroupComboBox.MouseState = MaterialSkin.MouseState.OUT;
            this.mainGroupComboBox.Name = "mainGroupComboBox";
            this.mainGroupComboBox.Size = new System.Drawing.Size(321, 49);
            this.mainGroupComboBox.StartIndex = 0;
            this.mainGroupComboBox.TabIndex = 13;
            this.mainGroupComboBox.SelectedIndexChanged += new System.EventHandler(this.mainGroupComboBox_SelectedIndexChanged);
            // 
            // changeMainGroupCheckBox
            // 
            this.changeMainGroupCheckBox.AutoSize = true;
            this.changeMainGroupCheckBox.Depth = 0;
            this.changeMainGroupCheckBox.Location = new System.Drawing.Point(20, 402);
            this.changeMainGroupCheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.changeMainGroupCheckBox.MouseLocation = new System.Drawing.Point(-1, -1);
            this.changeMainGroupCheckBox.MouseState = MaterialSkin.MouseState.HOVER;
            this.changeMainGroupCheckBox.Name = "changeMainGroupCheckBox";
            this.changeMainGroupCheckBox.ReadOnly = false;
            this.changeMainGroupCheckBox.Ripple = true;
            this.changeMainGroupCheckBox.Size = new System.Drawing.Size(240, 37);
            this.changeMainGroupCheckBox.TabIndex = 12;
            this.changeMainGroupCheckBox.Text = "Change Line\'s Product Group";
            this.changeMainGroupCheckBox.UseVisualStyleBackColor = true;
            this.changeMainGroupCheckBox.CheckedChanged += new System.EventHandler(this.changeMainGroupCheckBox_CheckedChanged);
            // 
            // degreeCombo
            // 
            this.degreeCombo.AutoResize = false;
            this.degreeCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.degreeCombo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.degreeCombo.Depth = 0;
            this.degreeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.degreeCombo.DropDownHeight = 174;
            this.degreeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.degreeCombo.DropDownWidth = 121;
            this.degreeCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.degreeCombo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.degreeCombo.FormattingEnabled = true;
            this.degreeCombo.Hint = "Protection Degree";
            this.degreeCombo.IntegralHeight = false;
            this.degreeCombo.ItemHeight = 43;
            this.degreeCombo.Location = new System.Drawing.Point(20, 350);
            this.degreeCombo.MaxDropDownItems = 4;
            this.degreeCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.degreeCombo.Name = "degreeCombo";
            this.degreeCombo.Size = new System.Drawing.Size(321, 49);
            this.degreeCombo.StartIndex = 0;
            this.degreeCombo.TabIndex = 11;
            // 
            // conductorCombo
            // 
            this.conductorCombo.AutoResize = false;
            this.conductorCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.conductorCombo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.conductorCombo.Depth = 0;
            this.conductorCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.conductorCombo.DropDownHeight = 174;
            this.conductorCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.conductorCombo.DropDownWidth = 121;
            this.conductorCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.conductorCombo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.conductorCombo.FormattingEnabled = true;
            this.conductorCombo.Hint = "Conductor Configuration";
            this.conductorCombo.IntegralHeight = false;
            this.conductorCombo.ItemHeight = 43;
            this.conductorCombo.Location = new System.Drawing.Point(20, 295);
            this.conductorCombo.MaxDropDownItems = 4;
            this.conductorCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.conductorCombo.Name = "conductorCombo";
            this.conductorCombo.Size = new System.Drawing.Size(321, 49);
            this.conductorCombo.StartIndex = 0;
            this.conductorCombo.TabIndex = 10;
            // 
            // busbarCodeCombo
            // 
            this.busbarCodeCombo.AutoResize = false;
            this.busbarCodeCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.busbarCodeCombo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.busbarCodeCombo.Depth = 0;
            this.busbarCodeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.busbarCodeCombo.DropDownHeight = 174;
            this.busbarCodeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.busbarCodeCombo.DropDownWidth = 121;
            this.busbarCodeCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.busbarCodeCombo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.busbarCodeCombo.FormattingEnabled = true;
            this.busbarCodeCombo.Hint = "Busbar Code";
            this.busbarCodeCombo.IntegralHeight = false;
            this.busbarCodeCombo.ItemHeight = 43;
            this.busbarCodeCombo.Location = new System.Drawing.Point(20, 240);
            this.busbarCodeCombo.MaxDropDownItems = 4;
            this.busbarCodeCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.busbarCodeCombo.Name = "busbarCodeCombo";
            this.busbarCodeCombo.Size = new System.Drawing.Size(321, 49);
            this.busbarCodeCombo.StartIndex = 0;
            this.busbarCodeCombo.TabIndex = 9;
            // 
            // amperRateCombo
            // 
            this.amperRateCombo.AutoResize = false;
            this.amperRateCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.amperRateCombo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.amperRateCombo.Depth = 0;
            this.amperRateCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.amperRateCombo.DropDownHeight = 174;
            this.amperRateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.amperRateCombo.DropDownWidth = 121;
            this.amperRateCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.amperRateCombo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.amperRateCombo.FormattingEnabled = true;
            this.amperRateCombo.Hint = "Amper Rate";
            this.amperRateCombo.IntegralHeight = false;
            this.amperRateCombo.ItemHeight = 43;
            this.amperRateCombo.Location = new System.Drawing.Point(20, 185);
            this.amperRateCombo.MaxDropDownItems = 4;
            this.amperRateCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.amperRateCombo.Name = "amperRateCombo";
            this.amperRateCombo.Size = new System.Drawing.Size(321, 49);
            this.amperRateCombo.StartIndex = 0;
            this.amperRateCombo.TabIndex = 8;
            this.amperRateCombo.SelectedIndexChanged += new System.EventHandler(this.amperRateCombo_SelectedIndexChanged);
            // 
            // materialCombo
            // 
            this.materialCombo.AutoResize = false;
            this.materialCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCombo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.materialCombo.Depth = 0;
            this.materialCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.materialCombo.DropDownHeight = 174;
            this.materialCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.materialCombo.DropDownWidth = 121;
            this.materialCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.materialCombo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCombo.FormattingEnabled = true;
            this.materialCombo.Hint = "Material";
            this.materialCombo.IntegralHeight = false;
            this.materialCombo.ItemHeight = 43;
            this.materialCombo.Location = new System.Drawing.Point(20, 130);
            this.materialCombo.MaxDropDownItems = 4;
            this.materialCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.materialCombo.Name = "materialCombo";
            this.materialCombo.Size = new System.Drawing.Size(321, 49);
            this.materialCombo.StartIndex = 0;
            this.materialCombo.TabIndex = 7;
            this.materialCombo.SelectedIndexChanged += new System.EventHandler(this.materialCombo_SelectedIndexChanged);
            // 
            // textBox2
            // 
            this.textBox2.AnimateReadOnly = false;
            this.textBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.textBox2.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.textBox2.Depth = 0;
            this.textBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.textBox2.HideSelection = true;
            this.textBox2.Hint = "Name of Busbar Line";
            this.textBox2.LeadingIcon = null;
            this.textBox2.Location = new System.Drawing.Point(20, 76);
            this.textBox2.MaxLength = 32767;
            this.textBox2.MouseState = MaterialSkin.MouseState.OUT;
            this.textBox2.Name = "textBox2";
            this.textBox2.PasswordChar = '\0';
            this.textBox2.PrefixSuffixText = null;
            this.textBox2.ReadOnly = false;
            this.textBox2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox2.SelectedText = "";
            this.textBox2.SelectionLength = 0;
            this.textBox2.SelectionStart = 0;
            this.textBox2.ShortcutsEnabled = true;
            this.textBox2.Size = new System.Drawing.Size(321, 48);
            this.textBox2.TabIndex = 6;
            this.textBox2.TabStop = false;
            this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.textBox2.TrailingIcon = null;
            this.textBox2.UseSystemPasswordChar = false;
            this.textBox2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox2_KeyPress);
            // 
            // PreviousDesigns
            // 
            this.PreviousDesigns.AutoResize = false;
            this.PreviousDesigns.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.PreviousDesigns.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PreviousDesigns.Depth = 0;
            this.PreviousDesigns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.PreviousDesigns.DropDownHeight = 174;
            this.PreviousDesigns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PreviousDesigns.DropDownWidth = 121;
            this.PreviousDesigns.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.PreviousDesigns.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.PreviousDesigns.FormattingEnabled = true;
            this.PreviousDesigns.Hint = "Previous Combinations";
            this.PreviousDesigns.IntegralHeight = false;
            this.PreviousDesigns.ItemHeight = 43;
            this.PreviousDesigns.Location = new System.Drawing.Point(20, 21);
            this.PreviousDesigns.MaxDropDownItems = 4;
            this.PreviousDesigns.MouseState = MaterialSkin.MouseState.OUT;
            this.PreviousDesigns.Name = "PreviousDesigns";
            this.PreviousDesigns.Size = new System.Drawing.Size(321, 49);
            this.PreviousDesigns.StartIndex = 0;
            this.PreviousDesigns.TabIndex = 5;
            this.PreviousDesigns.SelectionChangeCommitted += new System.EventHandler(this.PreviousDesigns_SelectionChangeCommitted);
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Creation of Busbar Line";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 24);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(794, 110);
            this.velverenHeader1.TabIndex = 4;
            this.velverenHeader1.WebPage = "https://www.busbar-plugin.example/";
            // 
            // BusbarCombinationForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(800, 670);
            this.Controls.Add(this.velverenHeader1);
            this.Controls.Add(this.materialCard2);
            this.Controls.Add(this.materialCard3);
            this.FormStyle = MaterialSkin.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BusbarCombinationForm";
            this.Padding = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Creation of Busbar Line";
            this.Load += new System.EventHandler(this.BusbarCombinationForm_Load);
            this.Shown += new System.EventHandler(this.BusbarCombinationForm_Shown);
            this.materialCard3.ResumeLayout(false);
            this.materialCard3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.materialCard2.ResumeLayout(false);
            this.materialCard2.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer-created controls: pictureBox1 shows the preview chosen in DecideGifImage, and
        /// textBox2 holds the line name.
        /// </summary>
        private MaterialSkin.Controls.MaterialButton velverenButton1;
        private MaterialSkin.Controls.MaterialLabel productGroupName;
        private MaterialSkin.Controls.MaterialCard materialCard3;
        private MaterialSkin.Controls.MaterialCard materialCard2;
        private MaterialSkin.Controls.MaterialComboBox PreviousDesigns;
        private MaterialSkin.Controls.MaterialComboBox materialCombo;
        private MaterialSkin.Controls.MaterialTextBox2 textBox2;
        private MaterialSkin.Controls.MaterialComboBox degreeCombo;
        private MaterialSkin.Controls.MaterialComboBox conductorCombo;
        private MaterialSkin.Controls.MaterialComboBox busbarCodeCombo;
        private MaterialSkin.Controls.MaterialComboBox amperRateCombo;
        private MaterialSkin.Controls.MaterialCheckbox changeMainGroupCheckBox;
        private MaterialSkin.Controls.MaterialComboBox mainGroupComboBox;
        private Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader velverenHeader1;
        private System.Windows.Forms.PictureBox pictureBox1;
        #endregion








    }
}
