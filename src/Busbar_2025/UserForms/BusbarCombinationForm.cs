/*
 * Collects the settings for a busbar line in Revit: product group, material, ampere rating, busbar
 * code, conductor configuration, protection degree and line name. It then hands them to a Revit
 * ExternalEvent that creates or edits the line. The choices come from two sources: rows of
 * ProductStandarts.ProductValues, where index 1 is the group, 2 the material, 3 the amperage, 4
 * the busbar code and 5 a "width-height" pair, and the JSON product-group list, which supplies
 * conductor configurations, conductor codes and protection degrees. Picking a material refills the
 * ampere list, and picking an amperage refills the busbar codes, through SelectedIndexChanged
 * handlers. On the button click the selection is validated, then copied into the static holders
 * ProductFormSelectedValues, CreatedCombinations and Buttons before the form closes and an event
 * is raised.
 */
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Busbar_2025.UserForms;

/// <summary>
/// Dialog with two modes. The create constructor fills the lists for the current product group. The
/// edit constructor also prefills them from an existing line and shows the checkbox for moving that
/// line to another product group.
/// </summary>
public class BusbarCombinationForm : MaterialForm
{
    /// <summary>
    /// Raised after a create, or after an edit that keeps the product group; its handler reads the
    /// static values set in velverenButton1_Click.
    /// </summary>
    private ExternalEvent createLineEvent;

    /// <summary>
    /// Set only by the edit constructor; raised instead of createLineEvent when an edit moves the
    /// line to another product group.
    /// </summary>
    private ExternalEvent changeExternal;

    private UIApplication uiApplication;

    /// <summary>
    /// True while the product-group checkbox is checked; ControlComboBoxes and ControlBusbarCode
    /// then filter rows by mainGroupComboBox instead of ProductStandarts.Main_Group.
    /// </summary>
    private bool changeMainGroup;

    /// <summary>
    /// Edit-mode data for the selected line: [1] busbar code, [2] material flag, [3] protection
    /// degree without the "IP" prefix, [4] amperage, [5] conductor code without its leading zero,
    /// last entry the line name.
    /// </summary>
    private List<string> values;

    private System.ComponentModel.IContainer components;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton velverenButton1;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel productGroupName;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard3;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard2;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox PreviousDesigns;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox materialCombo;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 textBox2;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox degreeCombo;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox conductorCombo;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox busbarCodeCombo;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox amperRateCombo;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialCheckbox changeMainGroupCheckBox;

    private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox mainGroupComboBox;

    private Busbar_2025.UserForms.Components.VELVERENHeader velverenHeader1;

    private System.Windows.Forms.PictureBox pictureBox1;

    /// <summary>
    /// Conductor codes of the loaded product group, parallel to conductorCombo's items: the code at
    /// index i belongs to the configuration at index i.
    /// </summary>
    private List<string> conditorDatas = new List<string>();

    /// <summary>
    /// Create mode. Material selection sets off the ampere and busbar-code cascade; the checkbox
    /// and group combo stay hidden, so the unchecked branch of
    /// changeMainGroupCheckBox_CheckedChanged, which reads values, cannot run here.
    /// </summary>
    public BusbarCombinationForm(ExternalEvent e, UIApplication a)
    {
        createLineEvent = e;
        uiApplication = a;
        InitializeComponent();
        GetBusbarMaterial();
        MaterialSkinInitialize();
        // Finds the JSON entry for the current group and loads its comma-separated configurations
        // and degrees, keeping the matching code list in conditorDatas.
        foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
        {
            if (item["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
            {
                conditorDatas.AddRange(item["conductor_codes"].ToString().Split(','));
                conductorCombo.Items.AddRange(item["configurations"].ToString().Split(','));
                conductorCombo.SelectedIndex = 0;
                degreeCombo.Items.AddRange(item["protection_degree"].ToString().Split(','));
                degreeCombo.SelectedIndex = 0;
                break;
            }
        }
        changeMainGroupCheckBox.Visible = false;
        mainGroupComboBox.Visible = false;
        productGroupName.Text = ProductStandarts.Main_Group;
    }

    /// <summary>
    /// Edit mode. MaterialSkinInitialize runs before GetBusbarMaterial, so
    /// ProductStandarts.Main_Group is refreshed from Helper before the material list is built.
    /// </summary>
    public BusbarCombinationForm(ExternalEvent e, ExternalEvent changeMainGroupWidthEdit, UIApplication a, List<string> values, Autodesk.Revit.DB.Element selected_element)
    {
        createLineEvent = e;
        uiApplication = a;
        changeExternal = changeMainGroupWidthEdit;
        this.values = values;
        // Stored in a static holder so code run by the ExternalEvent handlers can reach the
        // element being edited.
        EditMethod.Selected = selected_element;
        InitializeComponent();
        MaterialSkinInitialize();
        textBox2.Text = values.Last();
        GetBusbarMaterial();
        foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
        {
            if (item["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
            {
                conditorDatas.AddRange(item["conductor_codes"].ToString().Split(','));
                conductorCombo.Items.AddRange(item["configurations"].ToString().Split(','));
                conductorCombo.SelectedIndex = 0;
                degreeCombo.Items.AddRange(item["protection_degree"].ToString().Split(','));
                degreeCombo.SelectedIndex = 0;
                break;
            }
        }
        // Material flag "1" maps to the first material entry and any other value to the second;
        // velverenButton1_Click writes SelectedIndex + 1 back, so index 0 becomes 1 again.
        if (values[2].Equals("1"))
        {
            materialCombo.SelectedIndex = 0;
        }
        else
        {
            materialCombo.SelectedIndex = 1;
        }
        // Order matters. Selecting the material refills the amperages, and setting the amperage
        // refills the busbar codes; the busbar code must come last or its items would not exist
        // yet.
        amperRateCombo.Text = values[4];
        degreeCombo.Text = "IP" + values[3];
        // Conductor codes are stored with a leading zero, so a value such as "4" is looked up as
        // "04" in conditorDatas.
        conductoritemselection(values[5]);
        busbarCodeCombo.Text = values[1];
        velverenButton1.Text = Language.Query("EDIT");
        velverenHeader1.FormHeaderName = "Edit of Busbar Line";
        changeMainGroupCheckBox.Visible = true;
        mainGroupComboBox.Visible = false;
        productGroupName.Text = ProductStandarts.Main_Group;
    }

    /// <summary>
    /// Applies the form's theme through the header's switch and label, then picks the preview image
    /// that matches that theme.
    /// </summary>
    private void MaterialSkinInitialize()
    {
        MaterialSkinInitializer materialSkinManager = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new System.Drawing.Size(800, 670), pictureBox1);
        materialSkinManager.Initialize();
        DecideGifImage(materialSkinManager);
    }

    private void DecideGifImage(MaterialSkinInitializer materialSkinManager)
    {
        // Refreshes the shared Main_Group from the current product selection; the constructors and
        // the button handler use this value afterwards.
        ProductStandarts.Main_Group = Helper.GetSelectedProductName();
        pictureBox1.Image = null;
        // Each group name falls into one of three image families, each with a light and a dark
        // variant. A group that matches none of the names leaves the picture empty, because it was
        // set to null above.
        if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX"))
        {
            pictureBox1.Image = Resources.kxForWhite;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX"))
        {
            pictureBox1.Image = Resources.kxForBlack;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX-II"))
        {
            pictureBox1.Image = Resources.kxForWhite;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX-II"))
        {
            pictureBox1.Image = Resources.kxForBlack;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX-III"))
        {
            pictureBox1.Image = Resources.kxForWhite;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX-III"))
        {
            pictureBox1.Image = Resources.kxForBlack;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE CCR"))
        {
            pictureBox1.Image = Resources.ccrForWhite;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE CCR"))
        {
            pictureBox1.Image = Resources.ccrForBlack;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE CCR-II"))
        {
            pictureBox1.Image = Resources.ccrForWhite;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE CCR-II"))
        {
            pictureBox1.Image = Resources.ccrForBlack;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KD"))
        {
            pictureBox1.Image = Resources.kd_gif_white;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KD"))
        {
            pictureBox1.Image = Resources.kd_gif_black;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KD-III"))
        {
            pictureBox1.Image = Resources.kd_gif_white;
        }
        else if (materialSkinManager.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KD-III"))
        {
            pictureBox1.Image = Resources.kd_gif_black;
        }
        // Repaints so a swapped or cleared image shows at once.
        pictureBox1.Refresh();
    }

    /// <summary>
    /// Validates the selection in stages (material, amperage, busbar code, conductor configuration)
    /// and stops at the first failure, showing a snack bar for three seconds. Returns true only
    /// when all four stages pass.
    /// </summary>
    private bool ControlCreatedCombination()
    {
        bool flag = false;
        // An empty material text ends the loop on the first row with flag false; an empty
        // ProductValues list also leaves flag false, so either case reports the material message.
        foreach (List<string> productValue in ProductStandarts.ProductValues)
        {
            if (!string.IsNullOrEmpty(materialCombo.Text))
            {
                // The group compared against is the one chosen in mainGroupComboBox while the
                // checkbox is checked, otherwise the current main group.
                if (!productValue[1].Equals(changeMainGroupCheckBox.Checked ? mainGroupComboBox.Text : ProductStandarts.Main_Group) || !materialCombo.Text.Equals(productValue[2]))
                {
                    continue;
                }
                flag = true;
                break;
            }
            flag = false;
            break;
        }
        if (flag)
        {
            flag = false;
            // Passes only if some row matches group, material and amperage together. For example,
            // group G, material M and amperage "630" must all sit in a single row.
            foreach (List<string> productValue2 in ProductStandarts.ProductValues)
            {
                if (!string.IsNullOrEmpty(amperRateCombo.Text))
                {
                    if (changeMainGroupCheckBox.Checked)
                    {
                        if (!productValue2[1].Equals(mainGroupComboBox.Text) || !materialCombo.Text.Equals(productValue2[2]) || !amperRateCombo.Text.Equals(productValue2[3]))
                        {
                            continue;
                        }
                        flag = true;
                        break;
                    }
                    if (!productValue2[1].Equals(ProductStandarts.Main_Group) || !materialCombo.Text.Equals(productValue2[2]) || !amperRateCombo.Text.Equals(productValue2[3]))
                    {
                        continue;
                    }
                    flag = true;
                    break;
                }
                flag = false;
                break;
            }
            if (flag)
            {
                flag = false;
                // The typed busbar code must equal one of the combo's current items, which
                // ControlBusbarCode built for the chosen amperage.
                foreach (object item in busbarCodeCombo.Items)
                {
                    if (!string.IsNullOrEmpty(busbarCodeCombo.Text))
                    {
                        if (!item.Equals(busbarCodeCombo.Text))
                        {
                            continue;
                        }
                        flag = true;
                        break;
                    }
                    flag = false;
                    break;
                }
                if (flag)
                {
                    flag = false;
                    foreach (object item2 in conductorCombo.Items)
                    {
                        if (!string.IsNullOrEmpty(conductorCombo.Text))
                        {
                            if (!item2.Equals(conductorCombo.Text) || string.IsNullOrEmpty(conductorCombo.Text))
                            {
                                continue;
                            }
                            flag = true;
                            break;
                        }
                        flag = false;
                        break;
                    }
                    if (flag)
                    {
                        flag = true;
                    }
                    else
                    {
                        new MaterialSnackBar("Please select conductor configuration!", 3000).Show(this);
                    }
                }
                else
                {
                    new MaterialSnackBar("Please select correct conductor code!", 3000).Show(this);
                }
            }
            else
            {
                new MaterialSnackBar("Please select correct amper rate!", 3000).Show(this);
            }
        }
        else
        {
            new MaterialSnackBar("Please select correct material!", 3000).Show(this);
        }
        return flag;
    }

    /// <summary>
    /// Rebuilds the material list from the distinct materials of the current group's rows, in
    /// first-seen order. Selecting index 0 fires materialCombo_SelectedIndexChanged, which refills
    /// amperages and busbar codes.
    /// </summary>
    public void GetBusbarMaterial()
    {
        List<string> list = new List<string>();
        for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
        {
            if (ProductStandarts.Main_Group.Equals(ProductStandarts.ProductValues[i][1]) && !list.Any((string x) => x.Equals(ProductStandarts.ProductValues[i][2])))
            {
                list.Add(ProductStandarts.ProductValues[i][2]);
            }
        }
        materialCombo.Items.Clear();
        foreach (string item in list)
        {
            materialCombo.Items.Add(item);
        }
        materialCombo.SelectedIndex = 0;
        materialCombo.Refresh();
    }

    /// <summary>
    /// Picks the configuration whose conductor code equals "0" + value. If no code matches, IndexOf
    /// gives -1 and the combo is left with no selection.
    /// </summary>
    public void conductoritemselection(string value)
    {
        conductorCombo.SelectedIndex = conditorDatas.IndexOf("0" + value);
    }

    /// <summary>
    /// Fills the ampere list with the distinct amperages for the active group and the current
    /// material. Callers clear the list first, because this method only appends.
    /// </summary>
    public void ControlComboBoxes()
    {
        List<int> list = new List<int>();
        string text = string.Empty;
        if (changeMainGroup)
        {
            text = mainGroupComboBox.Text;
        }
        else
        {
            text = ProductStandarts.Main_Group;
        }
        foreach (List<string> productValue in ProductStandarts.ProductValues)
        {
            // Values are converted to int so that sorting is numeric. For example, "1000", "630"
            // and "800" become 630, 800, 1000, whereas string order would put "1000" first.
            if (productValue[1].Equals(text) && materialCombo.Text.Equals(productValue[2]) && !list.Any((int x) => x.Equals(Convert.ToInt32(productValue[3]))))
            {
                list.Add(Convert.ToInt32(productValue[3]));
            }
        }
        list.Sort();
        foreach (int item in list)
        {
            amperRateCombo.Items.Add(item);
        }
        // Selecting the first amperage fires amperRateCombo_SelectedIndexChanged, which fills the
        // busbar codes.
        amperRateCombo.SelectedIndex = 0;
        amperRateCombo.Refresh();
    }

    /// <summary>
    /// Lists the busbar codes of every row matching group, material and amperage, sorted as
    /// strings. For example, "12" sorts before "9". Duplicates are not removed here.
    /// </summary>
    public void ControlBusbarCode()
    {
        List<string> list = new List<string>();
        string text = string.Empty;
        if (changeMainGroup)
        {
            text = mainGroupComboBox.Text;
        }
        else
        {
            text = ProductStandarts.Main_Group;
        }
        foreach (List<string> productValue in ProductStandarts.ProductValues)
        {
            if (productValue[1].Equals(text) && materialCombo.Text.Equals(productValue[2]) && amperRateCombo.Text.Equals(productValue[3]))
            {
                list.Add(productValue[4]);
            }
        }
        list.Sort();
        foreach (string item in list)
        {
            busbarCodeCombo.Items.Add(item);
        }
        busbarCodeCombo.SelectedIndex = 0;
        busbarCodeCombo.Refresh();
    }

    /// <summary>
    /// Empties the line name and every selector list, including previous designs. It leaves
    /// conditorDatas and mainGroupComboBox untouched.
    /// </summary>
    public void ClearControlValues()
    {
        textBox2.Text = string.Empty;
        PreviousDesigns.Items.Clear();
        materialCombo.Items.Clear();
        amperRateCombo.Items.Clear();
        busbarCodeCombo.Items.Clear();
        conductorCombo.Items.Clear();
        degreeCombo.Items.Clear();
    }

    /// <summary>
    /// Only reachable in edit mode, where the checkbox is visible. Checking it lists the other
    /// active groups. Unchecking it restores the line's original values the same way the edit
    /// constructor does.
    /// </summary>
    private void changeMainGroupCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        bool? flag = changeMainGroupCheckBox.Checked;
        if (flag.Equals(true))
        {
            changeMainGroup = true;
            mainGroupComboBox.Visible = true;
            mainGroupComboBox.Items.Clear();
            ClearControlValues();
            {
                foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                {
                    // Excludes the current group, since moving to it would change nothing, and
                    // groups whose status is not "1".
                    if (!item["product_group_name"].ToString().Equals(ProductStandarts.Main_Group) && item["status"].ToString().Equals("1"))
                    {
                        mainGroupComboBox.Items.Add(item["product_group_name"].ToString());
                    }
                }
                // Selecting the first group fires mainGroupComboBox_SelectedIndexChanged, which
                // loads that group's options.
                mainGroupComboBox.SelectedIndex = 0;
                return;
            }
        }
        changeMainGroup = false;
        ClearControlValues();
        // values is read here; it is set only by the edit constructor, which is why this branch
        // belongs to edit mode.
        textBox2.Text = values.Last();
        GetBusbarMaterial();
        foreach (JToken item2 in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
        {
            if (item2["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
            {
                conditorDatas.AddRange(item2["conductor_codes"].ToString().Split(','));
                conductorCombo.Items.AddRange(item2["configurations"].ToString().Split(','));
                conductorCombo.SelectedIndex = 0;
                degreeCombo.Items.AddRange(item2["protection_degree"].ToString().Split(','));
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
        conductoritemselection(values[5]);
        busbarCodeCombo.Text = values[1];
        changeMainGroupCheckBox.Visible = true;
        mainGroupComboBox.Visible = false;
    }

    /// <summary>
    /// Loads the options of the newly chosen group: its conductor configurations and degrees from
    /// the JSON, and its distinct materials from ProductValues. Selecting the first material then
    /// starts the ampere and busbar-code cascade.
    /// </summary>
    private void mainGroupComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        ClearControlValues();
        foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
        {
            if (item["product_group_name"].ToString().Equals(mainGroupComboBox.Text))
            {
                conditorDatas.AddRange(item["conductor_codes"].ToString().Split(','));
                conductorCombo.Items.AddRange(item["configurations"].ToString().Split(','));
                conductorCombo.SelectedIndex = 0;
                degreeCombo.Items.AddRange(item["protection_degree"].ToString().Split(','));
                degreeCombo.SelectedIndex = 0;
                break;
            }
        }
        List<string> list = new List<string>();
        for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
        {
            if (mainGroupComboBox.Text.Equals(ProductStandarts.ProductValues[i][1]) && !list.Any((string x) => x.Equals(ProductStandarts.ProductValues[i][2])))
            {
                list.Add(ProductStandarts.ProductValues[i][2]);
            }
        }
        foreach (string item2 in list)
        {
            materialCombo.Items.Add(item2);
        }
        materialCombo.SelectedIndex = 0;
    }

    /// <summary>
    /// Shows each stored combination as name|code|material|degree|amp|configuration. Stored lists
    /// hold code, material, degree, amp, configuration, name, so element 5 moves to the front.
    /// Entries that cannot be formatted are skipped.
    /// </summary>
    private void BusbarCombinationForm_Load(object sender, EventArgs e)
    {
        foreach (List<string> combination in CreatedCombinations.combinations)
        {
            try
            {
                PreviousDesigns.Items.Add(combination[5].ToString() + "|" + combination[0].ToString() + "|" + combination[1].ToString() + "|" + combination[2].ToString() + "|" + combination[3].ToString() + "|" + combination[4].ToString());
            }
            catch
            {
            }
        }
        StartPosition = FormStartPosition.CenterScreen;
    }

    private void PreviousDesigns_SelectionChangeCommitted(object sender, EventArgs e)
    {
        // Ignored while a group change is active, because the stored combinations belong to the
        // current group.
        if (!changeMainGroup)
        {
            // Splits the display string built in BusbarCombinationForm_Load. Material is applied
            // before amperage, and amperage before busbar code, so each list is refilled before
            // its value is set.
            List<string> list = PreviousDesigns.SelectedItem.ToString().Split('|').ToList();
            textBox2.Text = list[0].ToString();
            materialCombo.Text = list[2].ToString();
            degreeCombo.Text = list[3].ToString();
            amperRateCombo.Text = list[4].ToString();
            busbarCodeCombo.Text = list[1].ToString();
            conductorCombo.Text = list[5].ToString();
        }
    }

    /// <summary>
    /// Clears the dependent lists first, because ControlComboBoxes and ControlBusbarCode only
    /// append.
    /// </summary>
    private void materialCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
        amperRateCombo.Items.Clear();
        busbarCodeCombo.Items.Clear();
        ControlComboBoxes();
    }

    private void amperRateCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
        busbarCodeCombo.Items.Clear();
        ControlBusbarCode();
    }

    /// <summary>
    /// Runs only after ControlCreatedCombination passes. The edit path is taken when the ribbon's
    /// last clicked button name matches the localized "Edit" text; otherwise a new line is created
    /// from the current main group.
    /// </summary>
    private void velverenButton1_Click(object sender, EventArgs e)
    {
        if (!ControlCreatedCombination())
        {
            return;
        }
        if (Busbar_2025.Commands.App.UI.InterfaceItems.ClickedButtonsName.Equals(Language.Query("Edit")))
        {
            string newProductGroupName = string.Empty;
            if (changeMainGroup)
            {
                newProductGroupName = mainGroupComboBox.Text;
                // Handlers of changeExternal read the target group from here.
                ProductFormSelectedValues.NewProductGroupName = newProductGroupName;
            }
            else
            {
                newProductGroupName = ProductStandarts.Main_Group;
            }
            ProductFormSelectedValues.ProductMaterial = materialCombo.SelectedIndex + 1;
            ProductFormSelectedValues.ProductAmper = Convert.ToDouble(amperRateCombo.Text);
            ProductFormSelectedValues.ProductBusbarCode = Convert.ToInt32(busbarCodeCombo.Text);
            foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString().Equals(newProductGroupName))
                {
                    // The configuration number is the conductor code at the combo's selected
                    // index. For example, codes "04,05" with index 1 give 5.
                    ProductFormSelectedValues.ProductConfuguration = Convert.ToInt32(item["conductor_codes"].ToString().Split(',')[conductorCombo.SelectedIndex]);
                    break;
                }
            }
            foreach (List<string> productValue in ProductStandarts.ProductValues)
            {
                if (productValue[1].Equals(newProductGroupName) && materialCombo.Text.Equals(productValue[2]) && productValue[3].Equals(amperRateCombo.SelectedItem.ToString()) && productValue[4].Equals(busbarCodeCombo.SelectedItem.ToString()))
                {
                    // The row's size field has the form "width-height". For example, "120-60"
                    // gives width 120 and height 60.
                    string[] widthHeight = productValue[5].Split('-');
                    ProductFormSelectedValues.ProductWidth = Convert.ToDouble(widthHeight[0]);
                    ProductFormSelectedValues.ProductHeight = Convert.ToDouble(widthHeight[1]);
                    break;
                }
            }
            // Turns the displayed degree such as "IP55" into 55.
            ProductFormSelectedValues.ProductDegree = Convert.ToInt32(degreeCombo.Text.Replace("IP", ""));
            ProductFormSelectedValues.LineName = textBox2.Text;
            List<string> editedCombination = new List<string> { busbarCodeCombo.SelectedItem.ToString(), materialCombo.SelectedItem.ToString(), degreeCombo.SelectedItem.ToString(), amperRateCombo.SelectedItem.ToString(), conductorCombo.SelectedItem.ToString(), textBox2.Text.ToString() };
            // A group change closes the form and raises changeExternal without recording the
            // combination or updating the current-combination text.
            if (changeMainGroup)
            {
                Close();
                changeExternal.Raise();
                return;
            }
            CreatedCombinations.combinations.Add(editedCombination);
            // Pipe-separated summary: selected product, busbar code, material, degree, amperage,
            // configuration number and line name.
            Buttons.CurrentCombination = App.selectedproduct + "|" + busbarCodeCombo.SelectedItem.ToString() + "|" + materialCombo.SelectedItem.ToString() + "|" + degreeCombo.SelectedItem.ToString() + "|" + amperRateCombo.SelectedItem.ToString() + "|" + ProductFormSelectedValues.ProductConfuguration.ToString() + "|" + ProductFormSelectedValues.LineName;
            Buttons.RefreshTextBoxes();
            // The form closes before the event is raised; Raise only queues the handler, which
            // Revit runs once it is ready to process external requests.
            Close();
            createLineEvent.Raise();
            return;
        }
        // Create path: the same values as the edit path, always resolved against the current main
        // group.
        ProductFormSelectedValues.ProductMaterial = materialCombo.SelectedIndex + 1;
        ProductFormSelectedValues.ProductAmper = Convert.ToDouble(amperRateCombo.Text);
        ProductFormSelectedValues.ProductBusbarCode = Convert.ToInt32(busbarCodeCombo.Text);
        foreach (JToken item3 in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
        {
            if (item3["product_group_name"].ToString().Equals(ProductStandarts.Main_Group))
            {
                ProductFormSelectedValues.ProductConfuguration = Convert.ToInt32(item3["conductor_codes"].ToString().Split(',')[conductorCombo.SelectedIndex]);
                break;
            }
        }
        foreach (List<string> productValue2 in ProductStandarts.ProductValues)
        {
            if (productValue2[1].Equals(ProductStandarts.Main_Group) && materialCombo.Text.Equals(productValue2[2]) && productValue2[3].Equals(amperRateCombo.SelectedItem.ToString()) && productValue2[4].Equals(busbarCodeCombo.SelectedItem.ToString()))
            {
                string[] widthHeight = productValue2[5].Split('-');
                ProductFormSelectedValues.ProductWidth = Convert.ToDouble(widthHeight[0]);
                ProductFormSelectedValues.ProductHeight = Convert.ToDouble(widthHeight[1]);
                break;
            }
        }
        ProductFormSelectedValues.ProductDegree = Convert.ToInt32(degreeCombo.Text.Replace("IP", ""));
        ProductFormSelectedValues.LineName = textBox2.Text;
        List<string> newCombination = new List<string> { busbarCodeCombo.SelectedItem.ToString(), materialCombo.SelectedItem.ToString(), degreeCombo.SelectedItem.ToString(), amperRateCombo.SelectedItem.ToString(), conductorCombo.SelectedItem.ToString(), textBox2.Text.ToString() };
        CreatedCombinations.combinations.Add(newCombination);
        Buttons.CurrentCombination = App.selectedproduct + "|" + busbarCodeCombo.SelectedItem.ToString() + "|" + materialCombo.SelectedItem.ToString() + "|" + degreeCombo.SelectedItem.ToString() + "|" + amperRateCombo.SelectedItem.ToString() + "|" + ProductFormSelectedValues.ProductConfuguration.ToString() + "|" + ProductFormSelectedValues.LineName;
        Buttons.RefreshTextBoxes();
        Close();
        createLineEvent.Raise();
    }

    /// <summary>
    /// Recentres the form once it is shown, in addition to the CenterScreen start position.
    /// </summary>
    private void BusbarCombinationForm_Shown(object sender, EventArgs e)
    {
        CenterToScreen();
    }

    /// <summary>
    /// Blocks '|' because line names are joined with '|' in the previous-design and
    /// current-combination strings, where an extra '|' would shift every later field when split.
    /// '&amp;' and '%' are blocked as well.
    /// </summary>
    private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == '&' || e.KeyChar == '%' || e.KeyChar == '|')
        {
            e.Handled = true;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the left card with the selectors, stacked top to bottom, and the right card with the
    /// preview picture and the action button. It wires the handlers: Load, Shown, the button click,
    /// the key filter, and selection events for previous designs, material, amperage, group
    /// checkbox and group combo. Degree, conductor and busbar-code combos get no handler, so
    /// changing them refills nothing.
    /// </summary>
    private void InitializeComponent()
    {
        velverenButton1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
        productGroupName = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
        materialCard3 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
        pictureBox1 = new System.Windows.Forms.PictureBox();
        materialCard2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
        mainGroupComboBox = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
        changeMainGroupCheckBox = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCheckbox();
        degreeCombo = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
        conductorCombo = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
        busbarCodeCombo = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
        amperRateCombo = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
        materialCombo = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
        textBox2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
        PreviousDesigns = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
        velverenHeader1 = new Busbar_2025.UserForms.Components.VELVERENHeader();
        materialCard3.SuspendLayout();

        ((System.ComponentModel.ISupportInitialize) pictureBox1).BeginInit();
        materialCard2.SuspendLayout();

        SuspendLayout();

        velverenButton1.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
        velverenButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        velverenButton1.Cursor = System.Windows.Forms.Cursors.Hand;
        velverenButton1.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
        velverenButton1.Depth = 0;
        velverenButton1.HighEmphasis = true;
        velverenButton1.Icon = null;
        velverenButton1.Location = new System.Drawing.Point(336, 456);
        velverenButton1.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
        velverenButton1.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
        velverenButton1.Name = "velverenButton1";
        velverenButton1.NoAccentTextColor = System.Drawing.Color.Empty;
        velverenButton1.Size = new System.Drawing.Size(76, 36);
        velverenButton1.TabIndex = 2;
        velverenButton1.Text = "Create";
        velverenButton1.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
        velverenButton1.UseAccentColor = false;
        velverenButton1.UseVisualStyleBackColor = true;
        velverenButton1.Click += new System.EventHandler(velverenButton1_Click);

        productGroupName.AutoSize = true;
        productGroupName.BackColor = System.Drawing.Color.Transparent;
        productGroupName.Depth = 0;
        productGroupName.Font = new System.Drawing.Font("Roboto", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        productGroupName.FontType = Busbar_2025.MaterialSkinFiles.MaterialSkinManager.fontType.H5;
        productGroupName.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        productGroupName.Location = new System.Drawing.Point(20, 16);
        productGroupName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        productGroupName.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
        productGroupName.Name = "productGroupName";
        productGroupName.Size = new System.Drawing.Size(109, 29);
        productGroupName.TabIndex = 4;
        productGroupName.Text = "E-LINE KX";

        materialCard3.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        materialCard3.Controls.Add(pictureBox1);
        materialCard3.Controls.Add(velverenButton1);
        materialCard3.Controls.Add(productGroupName);
        materialCard3.Depth = 0;
        materialCard3.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        materialCard3.Location = new System.Drawing.Point(368, 136);
        materialCard3.Margin = new System.Windows.Forms.Padding(16);
        materialCard3.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
        materialCard3.Name = "materialCard3";
        materialCard3.Padding = new System.Windows.Forms.Padding(16);
        materialCard3.Size = new System.Drawing.Size(429, 508);
        materialCard3.TabIndex = 2;

        pictureBox1.BackColor = System.Drawing.Color.Transparent;
        pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
        pictureBox1.Image = Properties.Resources.kxForWhite;
        pictureBox1.Location = new System.Drawing.Point(20, 59);
        pictureBox1.Name = "pictureBox1";
        pictureBox1.Size = new System.Drawing.Size(390, 387);
        pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        pictureBox1.TabIndex = 5;
        pictureBox1.TabStop = false;

        materialCard2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        materialCard2.Controls.Add(mainGroupComboBox);
        materialCard2.Controls.Add(changeMainGroupCheckBox);
        materialCard2.Controls.Add(degreeCombo);
        materialCard2.Controls.Add(conductorCombo);
        materialCard2.Controls.Add(busbarCodeCombo);
        materialCard2.Controls.Add(amperRateCombo);
        materialCard2.Controls.Add(materialCombo);
        materialCard2.Controls.Add(textBox2);
        materialCard2.Controls.Add(PreviousDesigns);
        materialCard2.Depth = 0;
        materialCard2.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        materialCard2.Location = new System.Drawing.Point(4, 137);
        materialCard2.Margin = new System.Windows.Forms.Padding(16);
        materialCard2.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
        materialCard2.Name = "materialCard2";
        materialCard2.Padding = new System.Windows.Forms.Padding(16);
        materialCard2.Size = new System.Drawing.Size(358, 508);
        materialCard2.TabIndex = 3;

        mainGroupComboBox.AutoResize = false;
        mainGroupComboBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        mainGroupComboBox.Cursor = System.Windows.Forms.Cursors.Hand;
        mainGroupComboBox.Depth = 0;
        mainGroupComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        mainGroupComboBox.DropDownHeight = 174;
        mainGroupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        mainGroupComboBox.DropDownWidth = 121;
        mainGroupComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        mainGroupComboBox.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        mainGroupComboBox.FormattingEnabled = true;
        mainGroupComboBox.Hint = "New Product Group";
        mainGroupComboBox.IntegralHeight = false;
        mainGroupComboBox.ItemHeight = 43;
        mainGroupComboBox.Location = new System.Drawing.Point(23, 437);
        mainGroupComboBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        mainGroupComboBox.MaxDropDownItems = 4;
        mainGroupComboBox.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
        mainGroupComboBox.Name = "mainGroupComboBox";
        mainGroupComboBox.Size = new System.Drawing.Size(314, 49);
        mainGroupComboBox.StartIndex = 0;
        mainGroupComboBox.TabIndex = 13;
        mainGroupComboBox.SelectedIndexChanged += new System.EventHandler(mainGroupComboBox_SelectedIndexChanged);

        changeMainGroupCheckBox.AutoSize = true;
        changeMainGroupCheckBox.Depth = 0;
        changeMainGroupCheckBox.Location = new System.Drawing.Point(23, 397);
        changeMainGroupCheckBox.Margin = new System.Windows.Forms.Padding(0);
        changeMainGroupCheckBox.MouseLocation = new System.Drawing.Point(-1, -1);
        changeMainGroupCheckBox.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
        changeMainGroupCheckBox.Name = "changeMainGroupCheckBox";
        changeMainGroupCheckBox.ReadOnly = false;
        changeMainGroupCheckBox.Ripple = true;
        changeMainGroupCheckBox.Size = new System.Drawing.Size(240, 37);
        changeMainGroupCheckBox.TabIndex = 12;
        changeMainGroupCheckBox.Text = "Change Line's Product Group";
        changeMainGroupCheckBox.UseVisualStyleBackColor = true;
        changeMainGroupCheckBox.CheckedChanged += new System.EventHandler(changeMainGroupCheckBox_CheckedChanged);

        degreeCombo.AutoResize = false;
        degreeCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        degreeCombo.Cursor = System.Windows.Forms.Cursors.Hand;
        degreeCombo.Depth = 0;
        degreeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        degreeCombo.DropDownHeight = 174;
        degreeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        degreeCombo.DropDownWidth = 121;
        degreeCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        degreeCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        degreeCombo.FormattingEnabled = true;
        degreeCombo.Hint = "Protection Degree";
        degreeCombo.IntegralHeight = false;
        degreeCombo.ItemHeight = 43;
        degreeCombo.Location = new System.Drawing.Point(23, 345);
        degreeCombo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        degreeCombo.MaxDropDownItems = 4;
        degreeCombo.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
        degreeCombo.Name = "degreeCombo";
        degreeCombo.Size = new System.Drawing.Size(314, 49);
        degreeCombo.StartIndex = 0;
        degreeCombo.TabIndex = 11;

        conductorCombo.AutoResize = false;
        conductorCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        conductorCombo.Cursor = System.Windows.Forms.Cursors.Hand;
        conductorCombo.Depth = 0;
        conductorCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        conductorCombo.DropDownHeight = 174;
        conductorCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        conductorCombo.DropDownWidth = 121;
        conductorCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        conductorCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        conductorCombo.FormattingEnabled = true;
        conductorCombo.Hint = "Conductor Configuration";
        conductorCombo.IntegralHeight = false;
        conductorCombo.ItemHeight = 43;
        conductorCombo.Location = new System.Drawing.Point(23, 290);
        conductorCombo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        conductorCombo.MaxDropDownItems = 4;
        conductorCombo.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
        conductorCombo.Name = "conductorCombo";
        conductorCombo.Size = new System.Drawing.Size(314, 49);
        conductorCombo.StartIndex = 0;
        conductorCombo.TabIndex = 10;

        busbarCodeCombo.AutoResize = false;
        busbarCodeCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        busbarCodeCombo.Cursor = System.Windows.Forms.Cursors.Hand;
        busbarCodeCombo.Depth = 0;
        busbarCodeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        busbarCodeCombo.DropDownHeight = 174;
        busbarCodeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        busbarCodeCombo.DropDownWidth = 121;
        busbarCodeCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        busbarCodeCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        busbarCodeCombo.FormattingEnabled = true;
        busbarCodeCombo.Hint = "Busbar Code";
        busbarCodeCombo.IntegralHeight = false;
        busbarCodeCombo.ItemHeight = 43;
        busbarCodeCombo.Location = new System.Drawing.Point(23, 235);
        busbarCodeCombo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        busbarCodeCombo.MaxDropDownItems = 4;
        busbarCodeCombo.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
        busbarCodeCombo.Name = "busbarCodeCombo";
        busbarCodeCombo.Size = new System.Drawing.Size(314, 49);
        busbarCodeCombo.StartIndex = 0;
        busbarCodeCombo.TabIndex = 9;

        amperRateCombo.AutoResize = false;
        amperRateCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        amperRateCombo.Cursor = System.Windows.Forms.Cursors.Hand;
        amperRateCombo.Depth = 0;
        amperRateCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        amperRateCombo.DropDownHeight = 174;
        amperRateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        amperRateCombo.DropDownWidth = 121;
        amperRateCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        amperRateCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        amperRateCombo.FormattingEnabled = true;
        amperRateCombo.Hint = "Amper Rate";
        amperRateCombo.IntegralHeight = false;
        amperRateCombo.ItemHeight = 43;
        amperRateCombo.Location = new System.Drawing.Point(23, 180);
        amperRateCombo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        amperRateCombo.MaxDropDownItems = 4;
        amperRateCombo.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
        amperRateCombo.Name = "amperRateCombo";
        amperRateCombo.Size = new System.Drawing.Size(314, 49);
        amperRateCombo.StartIndex = 0;
        amperRateCombo.TabIndex = 8;
        amperRateCombo.SelectedIndexChanged += new System.EventHandler(amperRateCombo_SelectedIndexChanged);

        materialCombo.AutoResize = false;
        materialCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        materialCombo.Cursor = System.Windows.Forms.Cursors.Hand;
        materialCombo.Depth = 0;
        materialCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        materialCombo.DropDownHeight = 174;
        materialCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        materialCombo.DropDownWidth = 121;
        materialCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        materialCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        materialCombo.FormattingEnabled = true;
        materialCombo.Hint = "Material";
        materialCombo.IntegralHeight = false;
        materialCombo.ItemHeight = 43;
        materialCombo.Location = new System.Drawing.Point(23, 125);
        materialCombo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        materialCombo.MaxDropDownItems = 4;
        materialCombo.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
        materialCombo.Name = "materialCombo";
        materialCombo.Size = new System.Drawing.Size(314, 49);
        materialCombo.StartIndex = 0;
        materialCombo.TabIndex = 7;
        materialCombo.SelectedIndexChanged += new System.EventHandler(materialCombo_SelectedIndexChanged);

        textBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        textBox2.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
        textBox2.Depth = 0;
        textBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        textBox2.HideSelection = true;
        textBox2.Hint = "Name of Busbar Line";
        textBox2.LeadingIcon = null;
        textBox2.Location = new System.Drawing.Point(23, 71);
        textBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        textBox2.MaxLength = 32767;
        textBox2.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
        textBox2.Name = "textBox2";
        textBox2.PasswordChar = '\0';
        textBox2.PrefixSuffixText = null;
        textBox2.ReadOnly = false;
        textBox2.RightToLeft = System.Windows.Forms.RightToLeft.No;
        textBox2.SelectedText = "";
        textBox2.SelectionLength = 0;
        textBox2.SelectionStart = 0;
        textBox2.ShortcutsEnabled = true;
        textBox2.Size = new System.Drawing.Size(314, 48);
        textBox2.TabIndex = 6;
        textBox2.TabStop = false;
        textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
        textBox2.TrailingIcon = null;
        textBox2.UseSystemPasswordChar = false;
        textBox2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBox2_KeyPress);

        PreviousDesigns.AutoResize = false;
        PreviousDesigns.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        PreviousDesigns.Cursor = System.Windows.Forms.Cursors.Hand;
        PreviousDesigns.Depth = 0;
        PreviousDesigns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        PreviousDesigns.DropDownHeight = 174;
        PreviousDesigns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        PreviousDesigns.DropDownWidth = 121;
        PreviousDesigns.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        PreviousDesigns.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
        PreviousDesigns.FormattingEnabled = true;
        PreviousDesigns.Hint = "Previous Combinations";
        PreviousDesigns.IntegralHeight = false;
        PreviousDesigns.ItemHeight = 43;
        PreviousDesigns.Location = new System.Drawing.Point(23, 16);
        PreviousDesigns.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        PreviousDesigns.MaxDropDownItems = 4;
        PreviousDesigns.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
        PreviousDesigns.Name = "PreviousDesigns";
        PreviousDesigns.Size = new System.Drawing.Size(314, 49);
        PreviousDesigns.StartIndex = 0;
        PreviousDesigns.TabIndex = 5;
        PreviousDesigns.SelectionChangeCommitted += new System.EventHandler(PreviousDesigns_SelectionChangeCommitted);

        velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
        velverenHeader1.FormHeaderName = "Creation of Busbar Line";
        velverenHeader1.Location = new System.Drawing.Point(4, 28);
        velverenHeader1.Name = "velverenHeader1";
        velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
        velverenHeader1.Size = new System.Drawing.Size(848, 100);
        velverenHeader1.TabIndex = 4;
        velverenHeader1.WebPage = "https://www.busbar-vendor.example/";

        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.White;
        ClientSize = new System.Drawing.Size(856, 706);
        Controls.Add(velverenHeader1);
        Controls.Add(materialCard2);
        Controls.Add(materialCard3);
        FormStyle = Busbar_2025.MaterialSkinFiles.Controls.MaterialForm.FormStyles.ActionBar_None;
        Location = new System.Drawing.Point(0, 0);
        Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        Name = "BusbarCombinationForm";
        Padding = new System.Windows.Forms.Padding(4, 28, 4, 3);
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "Creation of Busbar Line";
        Load += new System.EventHandler(BusbarCombinationForm_Load);
        Shown += new System.EventHandler(BusbarCombinationForm_Shown);
        materialCard3.ResumeLayout(false);
        materialCard3.PerformLayout();

        ((System.ComponentModel.ISupportInitialize) pictureBox1).EndInit();
        materialCard2.ResumeLayout(false);
        materialCard2.PerformLayout();

        ResumeLayout(false);
    }
}
