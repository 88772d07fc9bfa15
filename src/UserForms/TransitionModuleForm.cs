/*
 * Lets the user choose a transition module's input product group, material, amper rate, busbar
 * code and conductor configuration. It works out the matching output values from the
 * ImportantJsons tables and the ProductStandarts.ProductValues rows. On Create it copies all nine
 * choices into the static TransitionModuleParamaterStructure and raises the Revit ExternalEvent
 * passed to the constructor. Filling starts on Shown and runs as a cascade: each handler clears
 * and refills the next combo box, then selects index 0, which raises that box's
 * SelectedIndexChanged handler in turn. inputProductGroupName and inputMaterialName carry the
 * current input choices between handlers. convertStatus is rewritten by several handlers, the last
 * one winning, and together with the field check it decides whether Create goes ahead.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Properties;
using MaterialSkin.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.UserForms
{
    public partial class TransitionModuleForm : MaterialForm
    {
        /// <summary>
        /// Event raised on Create; Raise only queues it, so its handler runs later in Revit's API
        /// context and reads the static structure filled just before.
        /// </summary>
        ExternalEvent changeExternal;
        List<string> conditorDatas = new List<string>();

        /// <summary>
        /// Input group and material names cached by the input handlers; the lookups read these
        /// instead of the combo boxes, so they keep their last value when a refill finds nothing.
        /// </summary>
        string inputProductGroupName = string.Empty;
        string inputMaterialName = string.Empty;

        /// <summary>
        /// True only while the current input has a usable output, as last decided by
        /// Show_WarningLabel, OutPutAreaMaterialTrigger or conductorCombo_SelectedIndexChanged;
        /// Create refuses while it is false.
        /// </summary>
        bool convertStatus = false;

        /// <summary>
        /// InitializeComponent must run first because MaterialSkinInitialize reads the header's
        /// switch and label, which it creates.
        /// </summary>
        public TransitionModuleForm(ExternalEvent e)
        {
            changeExternal = e;
            InitializeComponent();
            // Runs before the form is shown, so it comes before the Shown handler starts reading
            // the ImportantJsons tables.
            ImportantJsons.GetInformations();

            MaterialSkinInitialize();
            FormItemProperties();
        }

        /// <summary>
        /// Keeps the warning hidden until a busbar code or conductor check decides to show it.
        /// </summary>
        private void FormItemProperties()
        {
            warningLabel.Visible = false;
            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Switches every output combo box and the Create button together; the input side stays
        /// enabled so the user can pick another combination, which re-runs the checks.
        /// </summary>
        private void StatusOfOutPutButtons(bool close_Or_open)
        {
            outProductGroupCmbBox.Enabled = close_Or_open;
            materialCombo2.Enabled = close_Or_open;
            amperRateCombo2.Enabled = close_Or_open;
            busbarCodeCombo2.Enabled = close_Or_open;
            conductorCombo2.Enabled = close_Or_open;
            materialButton1.Enabled = close_Or_open;
            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Filling starts here, so the whole SelectedIndexChanged cascade runs once, with all
        /// controls already created.
        /// </summary>
        private void TransitionModuleForm_Shown(object sender, EventArgs e)
        {
            this.CenterToScreen();
            GenerateInputProductGroups();
            warningLabel.ForeColor = System.Drawing.Color.Red;
        }
        private void MaterialSkinInitialize()
        {
            // The fixed 900 x 600 size matches the ClientSize set in the designer.
            MaterialSkinInitializer m = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new System.Drawing.Size(900, 600));
            m.Initialize();
        }

        /// <summary>
        /// Linear search of the product group list that maps an id to its name; returns the first
        /// match, or an empty string when no entry has that id.
        /// </summary>
        private string FindInputProductGroupName(string id)
        {
            string returnData = string.Empty;

            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["id"].ToString().Equals(id))
                {
                    returnData = item["product_group_name"].ToString();
                    break;
                }
            }
            warningLabel.ForeColor = System.Drawing.Color.Red;
            return returnData;
        }

        /// <summary>
        /// Reverse of FindInputProductGroupName: maps a group name to its id and returns the first
        /// match, or an empty string.
        /// </summary>
        private string FindProductGroupId(string name)
        {
            string returnData = string.Empty;

            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString().Equals(name))
                {
                    returnData = item["id"].ToString();
                    break;
                }
            }

            warningLabel.ForeColor = System.Drawing.Color.Red;
            return returnData;
        }

        /// <summary>
        /// Clears the four input lists below the product group so the refill does not append to
        /// stale entries.
        /// </summary>
        private void Clear_Input_ComBoBoxes()
        {
            materialCombo.Items.Clear();
            amperRateCombo.Items.Clear();
            busbarCodeCombo.Items.Clear();
            conductorCombo.Items.Clear();
        }

        /// <summary>
        /// Collects the distinct names of the product groups that appear in the transition module
        /// group table, kept in first-seen order, with no status filter. Each id is turned into a
        /// name through the product group list.
        /// </summary>
        private void GenerateInputProductGroups()
        {
            string name = string.Empty;
            foreach (var item in ImportantJsons.busbar_plugin_tansitionModule_BusbarGroups["Busbar_PlugIn_TransitionModule_BusbarGroups"])
            {
                var data = FindInputProductGroupName(item["product_group_id"].ToString());

                if (!inputProductGroupCombBox.Items.Contains(data))
                {
                    inputProductGroupCombBox.Items.Add(data);

                    if (string.IsNullOrEmpty(name))
                    {
                        name = data;
                    }
                }
            }

            // Set before selection so the name is already current if the handler's own text check
            // finds the combo box empty.
            inputProductGroupName = name;
            this.inputProductGroupCombBox.Refresh();

            // Selecting index 0 raises inputProductGroupCombBox_SelectedIndexChanged, which starts
            // the rest of the cascade; with no groups the assignment throws and is ignored,
            // leaving the form empty.
            try
            {
                inputProductGroupCombBox.SelectedIndex = 0;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Fills the input amper rates from ProductValues rows whose column 1 is the input group
        /// and column 2 the chosen material. Column 3 is read as the amper rate.
        /// </summary>
        public void ControlComboBoxesOf_Inputs()
        {
            List<int> values = new List<int>();

            string ProductGroupName = inputProductGroupName;

            foreach (List<string> item in ProductStandarts.ProductValues)
            {
                if (item[1].Equals(ProductGroupName))
                {
                    if (materialCombo.Text.Equals(item[2]))
                    {
                        // Column 3 must parse as an integer; Convert.ToInt32 throws otherwise.
                        if (!values.Any(x => x.Equals(Convert.ToInt32(item[3]))))
                        {
                            values.Add(Convert.ToInt32(item[3]));
                        }
                    }
                }
            }

            // Sorting as integers gives numeric order: rates "1000", "250" and "630" become 250,
            // 630, 1000, where a string sort would put 1000 first.
            values.Sort();
            foreach (var item in values)
            {
                amperRateCombo.Items.Add(item);
            }

            // Index 0 is set without a count check, so this needs at least one matching row. The
            // assignment raises amperRateCombo_SelectedIndexChanged, which fills the busbar codes.
            amperRateCombo.SelectedIndex = 0;
            amperRateCombo.Refresh();
        }

        /// <summary>
        /// Clears the amper rate and busbar code lists before ControlComboBoxesOf_Inputs refills
        /// them. It also caches the material name that later lookups and GetMaterialTypeId use.
        /// </summary>
        private void materialCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            amperRateCombo.Items.Clear();
            busbarCodeCombo.Items.Clear();

            MaterialComboBox comboBox = sender as MaterialComboBox;
            comboBox.Refresh();
            inputMaterialName = comboBox.Text;

            inputMaterialName = comboBox.Text;
            warningLabel.ForeColor = System.Drawing.Color.Red;

            ControlComboBoxesOf_Inputs();
        }

        /// <summary>
        /// Fills the input busbar codes from ProductValues rows matching the input group, the
        /// material and the selected amper rate, reading column 4 as the code.
        /// </summary>
        public void ControlBusbarCodeForInput()
        {
            List<string> BusbarCodes = new List<string>();

            string ProductGroupName = inputProductGroupName;

            foreach (List<string> item in ProductStandarts.ProductValues)
            {
                if (item[1].Equals(ProductGroupName))
                {
                    if (materialCombo.Text.Equals(item[2]))
                    {
                        // The amper rate combo box holds integers, so its Text is compared against
                        // the raw column 3 string; "630" matches, but a padded form such as "0630"
                        // would not.
                        if (amperRateCombo.Text.Equals(item[3]))
                        {
                            BusbarCodes.Add(item[4]);
                        }
                    }
                }
            }

            // Codes are strings, so this sort is alphabetical rather than numeric.
            BusbarCodes.Sort();
            foreach (var item in BusbarCodes)
            {
                busbarCodeCombo.Items.Add(item);
            }

            // As with the amper rates, index 0 is set unguarded. The assignment raises
            // busbarCodeCombo_SelectedIndexChanged, which checks convertibility and rebuilds the
            // output side.
            busbarCodeCombo.SelectedIndex = 0;
            busbarCodeCombo.Refresh();
        }

        /// <summary>
        /// Empties the busbar code list before ControlBusbarCodeForInput refills it for the new
        /// rate.
        /// </summary>
        private void amperRateCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            busbarCodeCombo.Items.Clear();
            try
            {
                amperRateCombo.Refresh();

                // Resetting the output rate to its first entry raises
                // amperRateCombo2_SelectedIndexChanged when the index actually changes.
                if (amperRateCombo2.Items.Count > 0)
                {
                    amperRateCombo2.SelectedIndex = 0;
                }

                amperRateCombo.Refresh();
            }
            catch
            {

            }

            warningLabel.ForeColor = System.Drawing.Color.Red;
            ControlBusbarCodeForInput();
        }

        /// <summary>
        /// Main step of the cascade for a new input group. It refills the materials, which cascades
        /// through amper rates, busbar codes and the output side, then refills the conductor
        /// configurations and the output product groups.
        /// </summary>
        private void inputProductGroupCombBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            MaterialComboBox comboBox = sender as MaterialComboBox;
            comboBox.Refresh();

            Clear_Input_ComBoBoxes();

            try
            {
                // A DropDownList combo box's Text is empty when nothing is selected; in that case
                // the previous group name is kept.
                if (!string.IsNullOrEmpty(comboBox.Text))
                {
                    inputProductGroupName = comboBox.Text;
                }
            }
            catch
            {

            }

            // Distinct materials (column 2) of all ProductValues rows in the chosen group, in row
            // order.
            List<string> materials = new List<string>();
            for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
            {
                if (inputProductGroupName.Equals(ProductStandarts.ProductValues[i][1]))
                {
                    if (!materials.Any(x => x.Equals(ProductStandarts.ProductValues[i][2])))
                    {
                        materials.Add(ProductStandarts.ProductValues[i][2]);
                    }
                }
            }

            materialCombo.Items.Clear();
            foreach (var item in materials)
            {
                materialCombo.Items.Add(item);
            }

            if (materialCombo.Items.Count > 0)
            {
                // This selection runs materialCombo_SelectedIndexChanged and everything after it,
                // and so sets inputMaterialName. GetMaterialTypeId below depends on it, so this
                // must come before the output groups are built.
                materialCombo.SelectedIndex = 0;
                materialCombo.Refresh();
            }



            // Both conductor lists get the same comma-separated configuration names of the first
            // product group with this name. Split does not trim, so the names keep any spaces
            // stored in the data.
            conductorCombo.Items.Clear();
            conductorCombo2.Items.Clear();
            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString().Equals(inputProductGroupName))
                {
                    conditorDatas.AddRange(item["conductor_codes"].ToString().Split(','));
                    conductorCombo.Items.AddRange(item["configurations"].ToString().Split(','));
                    conductorCombo2.Items.AddRange(item["configurations"].ToString().Split(','));

                    // Raises conductorCombo_SelectedIndexChanged, which replaces conductorCombo2's
                    // items with the output configurations it derives.
                    conductorCombo.SelectedIndex = 0;
                    if (conductorCombo2.Items.Count > 0)
                    {
                        conductorCombo2.SelectedIndex = 0;
                    }
                    break;
                }
            }


            // Output groups are rebuilt only after the input cascade above has run. Until then
            // OutPutAreaMaterialTrigger worked with the previous output group text.
            outProductGroupCmbBox.Items.Clear();
            string inputMaterialCode = GetMaterialTypeId(inputMaterialName);

            foreach (var item in ImportantJsons.busbar_plugin_tansitionModule_BusbarGroups["Busbar_PlugIn_TransitionModule_BusbarGroups"])
            {
                // Keeps only active rows (status "1") whose product group resolves to the input
                // group name and whose material id matches the chosen material. Each distinct
                // converted group name is kept once.
                if (item["status"].ToString().Equals("1"))
                {
                    var data = FindInputProductGroupName(item["product_group_id"].ToString());

                    if (data.Equals(inputProductGroupName))
                    {
                        if (inputMaterialCode.Equals(item["material_id"].ToString()))
                        {
                            if (!outProductGroupCmbBox.Items.Contains(item["converted_product_group_name"].ToString()))
                            {
                                outProductGroupCmbBox.Items.Add(item["converted_product_group_name"].ToString());
                            }
                        }
                    }
                }
            }


            // With no matching output group the assignment throws and its message is shown.
            // Otherwise the output handler chain rebuilds the output side for the new group.
            try
            {
                outProductGroupCmbBox.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Maps a material name to its id, using only active (status "1") material types; returns
        /// an empty string when none matches.
        /// </summary>
        private string GetMaterialTypeId(string materialName)
        {
            string returnData = string.Empty;
            foreach (var item in ImportantJsons.busbar_plugin_material_types["Busbar_PlugIn_Material_Types"])
            {
                if (item["status"].ToString().Equals("1"))
                {
                    if (materialName.Equals(item["name"].ToString()))
                    {
                        returnData = item["id"].ToString();
                        break;
                    }
                }
            }
            return returnData;
        }

        /// <summary>
        /// The output material always mirrors the input material as its single entry. Selecting it
        /// raises materialCombo2_SelectedIndexChanged, which rebuilds the output amper rates.
        /// </summary>
        private void outProductGroupCmbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            materialCombo2.Items.Clear();
            materialCombo2.Items.Add(materialCombo.Text);
            materialCombo2.SelectedIndex = 0;
            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        private void materialCombo2_SelectedIndexChanged(object sender, EventArgs e)
        {
            OutPutAreaMaterialTrigger();
        }

        /// <summary>
        /// Rebuilds the output amper rates. Active convert-code rows are filtered on input group
        /// id, output group id, material id and the chosen input busbar code, and their distinct
        /// output busbar codes are collected. Each code is then mapped back to an amper rate in the
        /// output group.
        /// </summary>
        private void OutPutAreaMaterialTrigger()
        {
            string InpProductGroupId = FindProductGroupId(inputProductGroupName);
            string OutpProductGroupName = outProductGroupCmbBox.Text;
            string OutpProductGroupId = FindProductGroupId(OutpProductGroupName);
            string MatType = GetMaterialTypeId(inputMaterialName);
            string inputBusbarCode = busbarCodeCombo.Text;


            amperRateCombo2.Items.Clear();

            List<string> outputBusbarCodes = new List<string>();
            foreach (var item in ImportantJsons.busbar_plugin_transitionmodule_convertcodes_table["Busbar_PlugIn_TransitionModule_ConvertCodes_Table"])
            {
                if (item["status"].ToString().Equals("1"))
                {
                    if (item["input_product_group_id"].ToString().Equals(InpProductGroupId))
                    {
                        if (item["output_product_group_id"].ToString().Equals(OutpProductGroupId))
                        {
                            if (item["material_type_id"].ToString().Equals(MatType))
                            {
                                if (item["input_product_code"].ToString().Equals(inputBusbarCode))
                                {
                                    if (!outputBusbarCodes.Contains(item["output_busbar_code"].ToString()))
                                    {
                                        outputBusbarCodes.Add(item["output_busbar_code"].ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Several output codes can share a rate; for example, two codes both rated 630 give
            // one "630" entry. A code with no ProductValues row adds an empty string.
            foreach (var item in outputBusbarCodes)
            {
                string AmperRate = FindAmperRate(OutpProductGroupName, inputMaterialName, item);

                if (!amperRateCombo2.Items.Contains(AmperRate))
                {
                    amperRateCombo2.Items.Add(AmperRate);
                }
            }

            try
            {
                amperRateCombo.Refresh();

                // Selecting the first rate raises amperRateCombo2_SelectedIndexChanged, which
                // fills the output busbar codes.
                if (amperRateCombo2.Items.Count > 0)
                {
                    amperRateCombo2.SelectedIndex = 0;
                }
            }
            catch
            {


            }

            amperRateCombo.Refresh();

            warningLabel.ForeColor = System.Drawing.Color.Red;

            // Decides convertibility again after Show_WarningLabel, so when both run from the
            // busbar code handler, this result sets convertStatus and the enabled state.
            if (amperRateCombo2.Items.Count.Equals(0))
            {
                convertStatus = false;
                StatusOfOutPutButtons(false);
            }
            else
            {
                StatusOfOutPutButtons(true);
                convertStatus = true;
            }


        }


        /// <summary>
        /// Returns column 3 of the first ProductValues row whose group, material and busbar code
        /// (columns 1, 2, 4) all match, or an empty string.
        /// </summary>
        private string FindAmperRate(string ProductGroupName, string MaterialName, string BusbarCode)
        {
            string returnData = string.Empty;

            for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
            {
                if (ProductStandarts.ProductValues[i][1].ToString().Equals(ProductGroupName))
                {
                    if (ProductStandarts.ProductValues[i][2].ToString().Equals(MaterialName))
                    {
                        if (ProductStandarts.ProductValues[i][4].ToString().Equals(BusbarCode))
                        {
                            returnData = ProductStandarts.ProductValues[i][3].ToString();
                            break;
                        }
                    }
                }
            }

            return returnData;
        }

        /// <summary>
        /// Create proceeds only when convertStatus is true and all nine fields have text; otherwise
        /// a snack bar is shown for 5000 ms and nothing changes.
        /// </summary>
        private void materialButton1_Click(object sender, EventArgs e)
        {
            if (!convertStatus || !AreAllRequiredFieldsFilled())
            {
                MaterialSkin.Controls.MaterialSnackBar snack = new MaterialSnackBar("Please make sure all fields are filled in.", 5000);
                snack.Show(this);
                return;
            }

            // The shared structure is cleared and then refilled field by field, so the event
            // handler never sees values from an earlier run mixed with this one.
            TransitionModuleHelper.Clean_TransitionModuleParamaterStructures();

            TransitionModuleParamaterStructure.InputProductGroup = inputProductGroupCombBox.Text;
            TransitionModuleParamaterStructure.OutputProductGroup = outProductGroupCmbBox.Text;
            TransitionModuleParamaterStructure.InputMaterial = materialCombo.Text;
            TransitionModuleParamaterStructure.InputAmperRate = amperRateCombo.Text;
            TransitionModuleParamaterStructure.InputBusbarCode = busbarCodeCombo.Text;
            TransitionModuleParamaterStructure.InputConductorConfiguration = conductorCombo.Text;
            TransitionModuleParamaterStructure.OutputConductorConfiguration = conductorCombo2.Text;
            TransitionModuleParamaterStructure.OutputBusbarCode = busbarCodeCombo2.Text;
            TransitionModuleParamaterStructure.OutputAmperRate = amperRateCombo2.Text;

            // The external event runs after this handler returns; the form then closes.
            changeExternal.Raise();

            this.Close();
        }

        /// <summary>
        /// Checks every input and output combo box except materialCombo2, which always mirrors
        /// materialCombo.
        /// </summary>
        private bool AreAllRequiredFieldsFilled()
        {
            return !string.IsNullOrWhiteSpace(inputProductGroupCombBox.Text)
                && !string.IsNullOrWhiteSpace(outProductGroupCmbBox.Text)
                && !string.IsNullOrWhiteSpace(materialCombo.Text)
                && !string.IsNullOrWhiteSpace(amperRateCombo.Text)
                && !string.IsNullOrWhiteSpace(busbarCodeCombo.Text)
                && !string.IsNullOrWhiteSpace(conductorCombo.Text)
                && !string.IsNullOrWhiteSpace(conductorCombo2.Text)
                && !string.IsNullOrWhiteSpace(busbarCodeCombo2.Text)
                && !string.IsNullOrWhiteSpace(amperRateCombo2.Text);
        }

        /// <summary>
        /// Swaps only the on-screen positions of the two panels. The combo boxes keep their roles,
        /// so Create still sends the same input and output values.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            var inputPanelPoint = inputPanel.Location;

            inputPanel.Location = outputPanel.Location;
            outputPanel.Location = inputPanelPoint;
            warningLabel.ForeColor = System.Drawing.Color.Red;

        }

        /// <summary>
        /// Shows the warning when the chosen input code has no convert row.
        /// OutPutAreaMaterialTrigger then rebuilds the output side and has the final say on
        /// convertStatus.
        /// </summary>
        private void busbarCodeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool controlStatus = Show_WarningLabel();
            warningLabel.Visible = controlStatus;
            OutPutAreaMaterialTrigger();
        }

        /// <summary>
        /// Returns true when no active convert-code row matches the input group id, material id and
        /// input busbar code, meaning there is nothing to convert to. As a side effect it also sets
        /// convertStatus and the output controls to match.
        /// </summary>
        private bool Show_WarningLabel()
        {
            string InpProductGroupId = FindProductGroupId(inputProductGroupName);
            string InputMaterialCode = GetMaterialTypeId(inputMaterialName);
            string inputBusbarCode = busbarCodeCombo.Text;

            bool returnData = true;

            foreach (var item in ImportantJsons.busbar_plugin_transitionmodule_convertcodes_table["Busbar_PlugIn_TransitionModule_ConvertCodes_Table"])
            {
                if (item["status"].ToString().Equals("1"))
                {
                    if (item["input_product_group_id"].ToString().Equals(InpProductGroupId))
                    {
                        if (item["material_type_id"].ToString().Equals(InputMaterialCode))
                        {
                            if (item["input_product_code"].ToString().Equals(inputBusbarCode))
                            {
                                returnData = false;
                                break;
                            }
                        }
                    }
                }
            }

            if (returnData)
            {
                convertStatus = false;
                StatusOfOutPutButtons(false);
            }
            else
            {
                StatusOfOutPutButtons(true);
                convertStatus = true;
            }

            warningLabel.ForeColor = System.Drawing.Color.Red;
            return returnData;
        }

        /// <summary>
        /// Refills the output busbar codes with the same active-row filter as
        /// OutPutAreaMaterialTrigger; amperRateCombo2's own value does not enter it.
        /// </summary>
        private void amperRateCombo2_SelectedIndexChanged(object sender, EventArgs e)
        {
            busbarCodeCombo2.Items.Clear();
            busbarCodeCombo2.Refresh();

            string InpProductGroupId = FindProductGroupId(inputProductGroupName);
            string OutpProductGroupName = outProductGroupCmbBox.Text;
            string OutpProductGroupId = FindProductGroupId(OutpProductGroupName);
            string InputMaterialCode = GetMaterialTypeId(inputMaterialName);
            string inputBusbarCode = busbarCodeCombo.Text;

            List<string> outputBusbarCodes = new List<string>();
            foreach (var item in ImportantJsons.busbar_plugin_transitionmodule_convertcodes_table["Busbar_PlugIn_TransitionModule_ConvertCodes_Table"])
            {
                if (item["status"].ToString().Equals("1"))
                {
                    if (item["input_product_group_id"].ToString().Equals(InpProductGroupId))
                    {
                        if (item["material_type_id"].ToString().Equals(InputMaterialCode))
                        {
                            if (item["input_product_code"].ToString().Equals(inputBusbarCode))
                            {
                                if (item["output_product_group_id"].ToString().Equals(OutpProductGroupId))
                                {
                                    if (!outputBusbarCodes.Contains(item["output_busbar_code"].ToString()))
                                    {
                                        outputBusbarCodes.Add(item["output_busbar_code"].ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }



            foreach (var item in outputBusbarCodes)
            {
                busbarCodeCombo2.Items.Add(item);
            }

            try
            {
                busbarCodeCombo2.Refresh();

                if (busbarCodeCombo2.Items.Count > 0)
                {
                    busbarCodeCombo2.SelectedIndex = 0;
                }
            }
            catch { }

            busbarCodeCombo2.Refresh();
            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Derives the output conductor configurations from the input one. The output group is the
        /// converted group of the first active transition row whose group and material match the
        /// input. The input configuration's conductor code in that group then selects which output
        /// configurations to list.
        /// </summary>
        private void conductorCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> temps = new List<string>();

            string InputMaterialCode = GetMaterialTypeId(inputMaterialName);
            string outProductGroupName = string.Empty;

            foreach (var item in ImportantJsons.busbar_plugin_tansitionModule_BusbarGroups["Busbar_PlugIn_TransitionModule_BusbarGroups"])
            {
                if (item["status"].ToString().Equals("1"))
                {
                    var data = FindInputProductGroupName(item["product_group_id"].ToString());

                    if (data.Equals(inputProductGroupName))
                    {
                        if (InputMaterialCode.Equals(item["material_id"].ToString()))
                        {
                            outProductGroupName = item["converted_product_group_name"].ToString();
                            break;
                        }
                    }
                }
            }

            string inputConductorConfig = conductorCombo.Text;

            // Returns 0 when the configuration is not found in the output group or its code is not
            // numeric, which falls to the not-available branch.
            int findMutiplyCode = MutliplyData(outProductGroupName, inputConductorConfig);

            bool notAvailable = false;

            string tempData = string.Empty;

            // Code 3 maps to the output entry stored as "03" and code 4 to "04". Code 8 yields two
            // entries, "07" and "08", and code 9 yields "05" and "09". Each entry is turned back
            // into a configuration name of the output group.
            if (findMutiplyCode.Equals(3))
            {
                tempData = "03";
                string Config = FindConductorConfiguration(outProductGroupName, tempData);
                temps.Add(Config);
            }
            else if (findMutiplyCode.Equals(4))
            {
                tempData = "04";
                string Config = FindConductorConfiguration(outProductGroupName, tempData);
                temps.Add(Config);
            }
            else if (findMutiplyCode.Equals(8))
            {
                tempData = "07";
                string Config = FindConductorConfiguration(outProductGroupName, tempData);
                temps.Add(Config);

                tempData = "08";
                string Config2 = FindConductorConfiguration(outProductGroupName, tempData);
                temps.Add(Config2);
            }
            else if (findMutiplyCode.Equals(9))
            {
                tempData = "05";
                string Config = FindConductorConfiguration(outProductGroupName, tempData);
                temps.Add(Config);

                tempData = "09";
                string Config2 = FindConductorConfiguration(outProductGroupName, tempData);
                temps.Add(Config2);
            }
            else
            {
                // Any other code, including 0 from a failed lookup, disables the output side and
                // shows the warning.
                notAvailable = true;
            }

            warningLabel.ForeColor = System.Drawing.Color.Red;

            // This sets the warning and convertStatus independently of the busbar code check;
            // whichever handler ran last decides.
            if (notAvailable)
            {
                warningLabel.Visible = true;
                convertStatus = false;
                StatusOfOutPutButtons(false);
            }
            else
            {
                warningLabel.Visible = false;
                StatusOfOutPutButtons(true);
                convertStatus = true;
            }

            conductorCombo2.Items.Clear();
            foreach (var item in temps)
            {
                conductorCombo2.Items.Add(item);
            }

            // Throws on an empty list, which happens in the not-available case; the exception is
            // ignored.
            try
            {
                conductorCombo2.SelectedIndex = 0;
            }
            catch { }


        }

        /// <summary>
        /// Finds the conductor code at the same position as a configuration name in a product
        /// group's two comma-separated lists. For example, configurations "A,B" with codes "3,4"
        /// and name "B" give "4", parsed to 4.
        /// </summary>
        internal static int MutliplyData(string ProductGroup, string ConductConfiguration)
        {
            string tempFindData = string.Empty;

            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString().Equals(ProductGroup))
                {
                    bool found = false;
                    var configarationList = item["configurations"].ToString().Split(',').ToList();
                    var codeList = item["conductor_codes"].ToString().Split(',').ToList();

                    // A name beyond the end of the code list makes the index throw; that is
                    // ignored and the search moves on to the next position.
                    for (int i = 0; i < configarationList.Count(); i++)
                    {
                        if (configarationList[i].ToString().Equals(ConductConfiguration))
                        {
                            try
                            {
                                tempFindData = codeList[i];
                                found = true;
                                break;
                            }
                            catch { }
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }
            }

            // TryParse leaves result at 0 when nothing was found or the code is not numeric, so
            // callers see 0 as not available.
            int result;
            int.TryParse(tempFindData, out result);
            return result;
        }

        /// <summary>
        /// Reverse of MutliplyData: returns the configuration name at the position of a code. Codes
        /// "03,04" with names "X,Y" and code "04" give "Y". The match is exact text, so "4" does
        /// not match "04", and no match returns an empty string.
        /// </summary>
        internal static string FindConductorConfiguration(string ProductGroup, string ConductConfigurationCode)
        {
            string tempFindData = string.Empty;
            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString().Equals(ProductGroup))
                {
                    bool found = false;

                    var configarationList = item["configurations"].ToString().Split(',').ToList();
                    var codeList = item["conductor_codes"].ToString().Split(',').ToList();

                    for (int i = 0; i < codeList.Count(); i++)
                    {
                        if (codeList[i].ToString().Equals(ConductConfigurationCode))
                        {
                            try
                            {
                                tempFindData = configarationList[i];
                                found = true;
                                break;
                            }
                            catch { }
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }

            return tempFindData;
        }
    }
}
