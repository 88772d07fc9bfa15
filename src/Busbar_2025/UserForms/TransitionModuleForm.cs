/*
 * Drives a dialog in which the user picks an input busbar specification and a matching output
 * specification for a transition module, then passes both to a Revit external event. Choices
 * cascade through SelectedIndexChanged handlers: the input product group fills the materials, the
 * material fills the amper rates, and the amper rate fills the busbar codes. The input busbar code
 * and the output product group then drive the output amper rates, busbar codes and conductor
 * configurations. Each list is built by scanning the ImportantJsons tables and the
 * ProductStandarts.ProductValues rows. The fields inputProductGroupName, inputMaterialName and
 * convertStatus hold state that handlers write and that later handlers and the Create button read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.UserForms.Components;
using Newtonsoft.Json.Linq;

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// Each list is rebuilt from static lookup data whenever an upstream selection changes. In each
    /// ProductValues row, index 1 is compared with the product group name, 2 with the material, 3
    /// with the amper rate and 4 with the busbar code.
    /// </summary>
    public class TransitionModuleForm : MaterialForm
    {
        /// <summary>
        /// Stored in the constructor and raised by the Create button after the parameter structure
        /// has been filled.
        /// </summary>
        ExternalEvent changeExternal;
        List<string> conditorDatas = new List<string>();
        /// <summary>
        /// These hold the currently chosen input group and material names. They are written by the
        /// input combo handlers and read by every lookup that needs an id for them.
        /// </summary>
        string inputProductGroupName = string.Empty, inputMaterialName = string.Empty;
        /// <summary>
        /// Set true or false by Show_WarningLabel, OutPutAreaMaterialTrigger and the input
        /// conductor handler, so it ends as whichever of them ran last. The Create button refuses
        /// to proceed while it is false.
        /// </summary>
        bool convertStatus;

        /// <summary>
        /// ImportantJsons.GetInformations runs before the skin setup and before Shown, where the
        /// first reads of the ImportantJsons tables happen.
        /// </summary>
        public TransitionModuleForm(ExternalEvent e)
        {
            changeExternal = e;
            InitializeComponent();
            ImportantJsons.GetInformations();
            MaterialSkinInitialize();
            FormItemProperties();
        }

        /// <summary>
        /// The warning starts hidden and is shown only by the busbar code and conductor checks.
        /// </summary>
        void FormItemProperties()
        {
            warningLabel.Visible = false;
            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Enables or disables the whole output side together with the Create button, so an
        /// impossible conversion cannot be submitted.
        /// </summary>
        void StatusOfOutPutButtons(bool close_Or_open)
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
        /// Filling the input groups here starts the whole selection cascade described on the
        /// handlers below.
        /// </summary>
        private void TransitionModuleForm_Shown(object sender, EventArgs e)
        {
            CenterToScreen();
            GenerateInputProductGroups();
            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        private void MaterialSkinInitialize()
        {
            MaterialSkinInitializer materialSkinInitializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new System.Drawing.Size(1000, 700));
            materialSkinInitializer.Initialize();
        }

        /// <summary>
        /// Reverse lookup of a product group name by its id. It returns the first match, or an
        /// empty string when no row has that id.
        /// </summary>
        string FindInputProductGroupName(string id)
        {
            string product_group_name = string.Empty;
            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["id"].ToString().Equals(id))
                {
                    product_group_name = item["product_group_name"].ToString();

                    break;
                }
            }

            warningLabel.ForeColor = System.Drawing.Color.Red;
            return product_group_name;
        }

        /// <summary>
        /// Name-to-id lookup over the same table as FindInputProductGroupName. For example, if the
        /// row with id "7" has the name "G", then passing "G" returns "7". An unknown name gives an
        /// empty string, which then matches no id in later filters.
        /// </summary>
        string FindProductGroupId(string name)
        {
            string product_group_id = string.Empty;
            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString().Equals(name))
                {
                    product_group_id = item["id"].ToString();

                    break;
                }
            }

            warningLabel.ForeColor = System.Drawing.Color.Red;
            return product_group_id;
        }

        /// <summary>
        /// Clearing the items sets each combo's SelectedIndex to -1, so the next assignment of
        /// index 0 raises SelectedIndexChanged again.
        /// </summary>
        void Clear_Input_ComBoBoxes()
        {
            materialCombo.Items.Clear();
            amperRateCombo.Items.Clear();
            busbarCodeCombo.Items.Clear();
            conductorCombo.Items.Clear();
        }

        /// <summary>
        /// Lists each distinct product group that appears in the transition module table, in
        /// first-seen order, whatever the status of its rows.
        /// </summary>
        void GenerateInputProductGroups()
        {
            string MainProdGroupName = string.Empty;
            foreach (var item in ImportantJsons.busbar_plugin_tansitionModule_BusbarGroups["Busbar_PlugIn_TransitionModule_BusbarGroups"])
            {
                string name = FindInputProductGroupName(item["product_group_id"].ToString());

                if (!inputProductGroupCombBox.Items.Contains(name))
                {
                    inputProductGroupCombBox.Items.Add(name);
                    if (string.IsNullOrEmpty(MainProdGroupName)) MainProdGroupName = name;
                }
            }

            // Primes inputProductGroupName with the first listed name, so lookups have a value
            // even before the selection handler replaces it.
            inputProductGroupName = MainProdGroupName;
            inputProductGroupCombBox.Refresh();

            try
            {
                // Selecting index 0 raises inputProductGroupCombBox_SelectedIndexChanged, which
                // fills every other combo. The empty catch covers an empty list.
                inputProductGroupCombBox.SelectedIndex = 0;
            }
            catch { }
        }
        /// <summary>
        /// Collects the distinct amper rates for the chosen group and material as integers, so the
        /// sort is numeric. For example, the strings "1000" and "630" are ordered 630, 1000,
        /// whereas a string sort would put 1000 first.
        /// </summary>
        public void ControlComboBoxesOf_Inputs()
        {
            List<int> amperRates = new List<int>();

            string input_pg = inputProductGroupName;

            foreach (var item in ProductStandarts.ProductValues)
            {
                if (item[1].Equals(input_pg) && materialCombo.Text.Equals(item[2]))
                {
                    if (!amperRates.Any(x => x.Equals(Convert.ToInt32(item[3])))) amperRates.Add(Convert.ToInt32(item[3]));
                }
            }

            amperRates.Sort();
            foreach (int amperRate in amperRates) amperRateCombo.Items.Add(amperRate);

            // Selecting the first rate raises amperRateCombo_SelectedIndexChanged, which lists the
            // busbar codes for that rate.
            amperRateCombo.SelectedIndex = 0;
            amperRateCombo.Refresh();
        }

        /// <summary>
        /// The amper rate and busbar code lists are cleared before rebuilding, so the index
        /// assignments below change the index and raise their handlers.
        /// </summary>
        private void materialCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            amperRateCombo.Items.Clear();
            busbarCodeCombo.Items.Clear();

            MaterialComboBox comboBox = sender as MaterialComboBox;
            comboBox.Refresh();

            // The material name must be stored before ControlComboBoxesOf_Inputs runs, and before
            // the caller (the input group handler) looks up material_id.
            inputMaterialName = comboBox.Text;

            inputMaterialName = comboBox.Text;
            warningLabel.ForeColor = System.Drawing.Color.Red;
            ControlComboBoxesOf_Inputs();
        }

        /// <summary>
        /// Matches rows on group, material and amper rate. The rate is compared as text, which
        /// works because the combo holds ints whose Text is their decimal form. Duplicates are
        /// kept, and the codes are sorted as strings.
        /// </summary>
        public void ControlBusbarCodeForInput()
        {
            List<string> busbarCodes = new List<string>();

            string input_pg = inputProductGroupName;

            foreach (List<string> item in ProductStandarts.ProductValues)
            {
                if (item[1].Equals(input_pg) && materialCombo.Text.Equals(item[2]) && amperRateCombo.Text.Equals(item[3]))
                {
                    busbarCodes.Add(item[4]);
                }
            }

            busbarCodes.Sort();

            foreach (string busbarCode in busbarCodes)
                busbarCodeCombo.Items.Add(busbarCode);

            // Selecting the first code raises busbarCodeCombo_SelectedIndexChanged, which checks
            // whether a conversion exists and fills the output side.
            busbarCodeCombo.SelectedIndex = 0;
            busbarCodeCombo.Refresh();
        }

        private void amperRateCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            busbarCodeCombo.Items.Clear();
            try
            {
                amperRateCombo.Refresh();

                if (amperRateCombo2.Items.Count > 0) amperRateCombo2.SelectedIndex = 0;

                amperRateCombo.Refresh();
            }
            catch { }

            warningLabel.ForeColor = System.Drawing.Color.Red;
            ControlBusbarCodeForInput();
        }

        /// <summary>
        /// Entry point of the cascade. It rebuilds the materials (and through them the rates and
        /// codes), the conductor configurations of both sides and the list of output product
        /// groups.
        /// </summary>
        private void inputProductGroupCombBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            MaterialComboBox comboBox = sender as MaterialComboBox;
            comboBox.Refresh();

            Clear_Input_ComBoBoxes();

            try
            {
                // An empty combo text leaves the previous inputProductGroupName in place.
                if (!string.IsNullOrEmpty(comboBox.Text))
                {
                    inputProductGroupName = comboBox.Text;
                }
            }
            catch { }

            List<string> MaterialLists = new List<string>();

            // Builds the distinct materials listed in ProductValues for this group, in row order.
            for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
            {
                if (inputProductGroupName.Equals(ProductStandarts.ProductValues[i][1]) && !MaterialLists.Any(x => x.Equals(ProductStandarts.ProductValues[i][2])))
                    MaterialLists.Add(ProductStandarts.ProductValues[i][2]);
            }

            materialCombo.Items.Clear();
            foreach (string m_item in MaterialLists) materialCombo.Items.Add(m_item);
            if (materialCombo.Items.Count > 0)
            {
                // This selection runs materialCombo_SelectedIndexChanged synchronously, which sets
                // inputMaterialName. GetMaterialTypeId below depends on that having happened
                // first.
                materialCombo.SelectedIndex = 0;
                materialCombo.Refresh();
            }

            conductorCombo.Items.Clear();
            conductorCombo2.Items.Clear();


            // Only the first product group row with this name is used. Its comma-separated
            // configurations fill both conductor combos as they stand, without trimming, so a
            // value such as "A, B" yields " B".
            foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString().Equals(inputProductGroupName))
                {
                    conditorDatas.AddRange(item["conductor_codes"].ToString().Split(','));
                    conductorCombo.Items.AddRange(item["configurations"].ToString().Split(','));
                    conductorCombo2.Items.AddRange(item["configurations"].ToString().Split(','));

                    conductorCombo.SelectedIndex = 0;
                    if (conductorCombo2.Items.Count > 0) conductorCombo2.SelectedIndex = 0;

                    break;
                }
            }

            outProductGroupCmbBox.Items.Clear();

            // Output groups are offered only from active rows ("status" equal to "1") whose input
            // group and material id match the current input.
            string material_id = GetMaterialTypeId(inputMaterialName);

            foreach (JToken item in ImportantJsons.busbar_plugin_tansitionModule_BusbarGroups["Busbar_PlugIn_TransitionModule_BusbarGroups"])
            {
                if (item["status"].ToString().Equals("1") && FindInputProductGroupName(item["product_group_id"].ToString()).Equals(inputProductGroupName)
                        && material_id.Equals(item["material_id"].ToString()) && !outProductGroupCmbBox.Items.Contains(item["converted_product_group_name"].ToString()))
                {
                    outProductGroupCmbBox.Items.Add(item["converted_product_group_name"].ToString());
                }
            }


            // Selecting an output group raises outProductGroupCmbBox_SelectedIndexChanged. When
            // the list is empty the resulting exception message is shown to the user.
            try
            {
                outProductGroupCmbBox.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Returns the id of the first active material type with exactly this name, or an empty
        /// string. An empty id then matches no material_type_id in the convert table.
        /// </summary>
        string GetMaterialTypeId(string materialName)
        {
            string materialTypeId = string.Empty;
            foreach (var item in ImportantJsons.busbar_plugin_material_types["Busbar_PlugIn_Material_Types"])
            {
                if (item["status"].ToString().Equals("1") && materialName.Equals(item["name"].ToString()))
                {
                    materialTypeId = item["id"].ToString();
                    break;
                }
            }
            return materialTypeId;
        }

        /// <summary>
        /// Re-runs the conductor mapping for the new output group. The output material list always
        /// holds just the input material. Clearing it and selecting index 0 always raises
        /// materialCombo2_SelectedIndexChanged, so OutPutAreaMaterialTrigger recomputes the output
        /// rates.
        /// </summary>
        private void outProductGroupCmbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            conductorCombo_SelectedIndexChanged(conductorCombo, EventArgs.Empty);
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
        /// Finds the output busbar codes that the convert table allows for the current input group,
        /// output group, material and input busbar code. It turns each code into its amper rate
        /// within the output group, and fills amperRateCombo2 with the distinct rates.
        /// </summary>
        void OutPutAreaMaterialTrigger()
        {
            string inputProduct_group_id = FindProductGroupId(inputProductGroupName);

            string output_group_name = outProductGroupCmbBox.Text;
            string output_group_id = FindProductGroupId(output_group_name);

            string material_id = GetMaterialTypeId(inputMaterialName);
            string input_busbar_code = busbarCodeCombo.Text;

            amperRateCombo2.Items.Clear();

            List<string> output_busbar_codes = new List<string>();
            foreach (var item in ImportantJsons.busbar_plugin_transitionmodule_convertcodes_table["Busbar_PlugIn_TransitionModule_ConvertCodes_Table"])
            {
                // Rows count only when "status" is "1" and all five keys match exactly. Each
                // output code is kept once.
                if (item["status"].ToString().Equals("1") &&
                        item["input_product_group_id"].ToString().Equals(inputProduct_group_id) &&
                        item["output_product_group_id"].ToString().Equals(output_group_id) &&
                        item["material_type_id"].ToString().Equals(material_id) &&
                        item["input_product_code"].ToString().Equals(input_busbar_code) &&
                        !output_busbar_codes.Contains(item["output_busbar_code"].ToString()))
                {
                    output_busbar_codes.Add(item["output_busbar_code"].ToString());
                }
            }

            // Several output codes with the same rate collapse into one entry. For example, two
            // codes that both map to "800" produce a single "800".
            foreach (string ob_code in output_busbar_codes)
            {
                string a_rate = FindAmperRate(output_group_name, inputMaterialName, ob_code);
                if (!amperRateCombo2.Items.Contains(a_rate))
                    amperRateCombo2.Items.Add(a_rate);
            }


            try
            {
                amperRateCombo.Refresh();

                if (amperRateCombo2.Items.Count > 0) amperRateCombo2.SelectedIndex = 0;
            }
            catch { }

            amperRateCombo.Refresh();
            warningLabel.ForeColor = System.Drawing.Color.Red;

            // An empty rate list means no conversion exists for this input. The output side and
            // Create are then disabled, otherwise they are enabled.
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
        /// Returns the rate (column 3) of the first ProductValues row matching group, material and
        /// busbar code, or an empty string when none matches.
        /// </summary>
        string FindAmperRate(string ProductGroupName, string MaterialName, string BusbarCode)
        {
            string AmperRate = string.Empty;
            for (int i = 0; i < ProductStandarts.ProductValues.Count(); i++)
            {

                if (ProductStandarts.ProductValues[i][1].ToString().Equals(ProductGroupName) &&
                        ProductStandarts.ProductValues[i][2].ToString().Equals(MaterialName) && ProductStandarts.ProductValues[i][4].ToString().Equals(BusbarCode))
                {
                    AmperRate = ProductStandarts.ProductValues[i][3].ToString();

                    break;
                }
            }
            return AmperRate;
        }

        /// <summary>
        /// Copies every selection into TransitionModuleParamaterStructure and raises the external
        /// event.
        /// </summary>
        private void materialButton1_Click(object sender, EventArgs e)
        {
            // Controls If Everything Is Working
            if (!convertStatus || !AreAllRequiredFieldsFilled())
            {

                (new MaterialSnackBar("Please make sure all fields are filled in.", 5000)).Show(this);
                // Nothing is copied or raised unless the last validity check succeeded and every
                // combo has text.
                return;
            }

            // Clean First Structure
            TransitionModuleHelper.Clean_TransitionModuleParamaterStructures();

            // Get Datas From Windows Form

            TransitionModuleParamaterStructure.InputProductGroup = inputProductGroupCombBox.Text;
            // The structure is reset before being filled. Both the input and output values are
            // read from the combos' current text.
            TransitionModuleParamaterStructure.OutputProductGroup = outProductGroupCmbBox.Text;

            TransitionModuleParamaterStructure.InputMaterial = materialCombo.Text;
            TransitionModuleParamaterStructure.InputAmperRate = amperRateCombo.Text;

            TransitionModuleParamaterStructure.InputBusbarCode = busbarCodeCombo.Text;
            TransitionModuleParamaterStructure.InputConductorConfiguration = conductorCombo.Text;

            TransitionModuleParamaterStructure.OutputConductorConfiguration = conductorCombo2.Text;
            TransitionModuleParamaterStructure.OutputBusbarCode = busbarCodeCombo2.Text;
            TransitionModuleParamaterStructure.OutputAmperRate = amperRateCombo2.Text;

            // The values are set before Raise, so the external event's handler can read them when
            // Revit runs it, after the form has closed.
            changeExternal.Raise();
            this.Close();
        }

        /// <summary>
        /// Checks all nine combos for text other than whitespace. The output material combo is not
        /// among them.
        /// </summary>
        bool AreAllRequiredFieldsFilled()
        {
            return !string.IsNullOrWhiteSpace(inputProductGroupCombBox.Text) &&
                   !string.IsNullOrWhiteSpace(outProductGroupCmbBox.Text) &&

                   !string.IsNullOrWhiteSpace(materialCombo.Text) &&
                   !string.IsNullOrWhiteSpace(amperRateCombo.Text) &&

                   !string.IsNullOrWhiteSpace(busbarCodeCombo.Text) &&
                   !string.IsNullOrWhiteSpace(conductorCombo.Text) &&

                   !string.IsNullOrWhiteSpace(conductorCombo2.Text) &&
                   !string.IsNullOrWhiteSpace(busbarCodeCombo2.Text) &&
                   !string.IsNullOrWhiteSpace(amperRateCombo2.Text);
        }

        /// <summary>
        /// Swaps only the on-screen positions of the two panels. No selections or data change.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            var tempLocation = inputPanel.Location;
            inputPanel.Location = outputPanel.Location;
            outputPanel.Location = tempLocation;

            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// The warning label's visibility comes from Show_WarningLabel. OutPutAreaMaterialTrigger
        /// runs afterwards and sets convertStatus and the button states again from the output rate
        /// count, so its result is the one that stays.
        /// </summary>
        private void busbarCodeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool status = Show_WarningLabel();

            warningLabel.Visible = status;
            OutPutAreaMaterialTrigger();
        }

        /// <summary>
        /// Returns true when the convert table has no active row for the current input group,
        /// material and busbar code. In that case the output side is disabled and convertStatus is
        /// cleared. One matching row is enough to return false and enable the outputs.
        /// </summary>
        bool Show_WarningLabel()
        {
            string inputProduct_group_id = FindProductGroupId(inputProductGroupName);
            string material_id = GetMaterialTypeId(inputMaterialName);
            string busbarCode = busbarCodeCombo.Text;

            bool status = true;

            foreach (JToken item in ImportantJsons.busbar_plugin_transitionmodule_convertcodes_table["Busbar_PlugIn_TransitionModule_ConvertCodes_Table"])
            {
                if (item["status"].ToString().Equals("1") &&
                        item["input_product_group_id"].ToString().Equals(inputProduct_group_id) &&
                        item["material_type_id"].ToString().Equals(material_id) &&
                        item["input_product_code"].ToString().Equals(busbarCode))
                {
                    status = false;

                    break;
                }
            }

            if (status)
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
            return status;
        }

        /// <summary>
        /// Lists the output busbar codes using the same five filters as OutPutAreaMaterialTrigger.
        /// The selected output amper rate is not one of the filters.
        /// </summary>
        private void amperRateCombo2_SelectedIndexChanged(object sender, EventArgs e)
        {
            busbarCodeCombo2.Items.Clear();
            busbarCodeCombo2.Refresh();

            string inputProduct_group_id = FindProductGroupId(inputProductGroupName);

            string output_group_name = outProductGroupCmbBox.Text;
            string output_group_id = FindProductGroupId(output_group_name);

            string material_id = GetMaterialTypeId(inputMaterialName);
            string input_busbar_code = busbarCodeCombo.Text;

            List<string> output_busbar_codes = new List<string>();
            foreach (var item in ImportantJsons.busbar_plugin_transitionmodule_convertcodes_table["Busbar_PlugIn_TransitionModule_ConvertCodes_Table"])
            {
                if (item["status"].ToString().Equals("1") &&
                        item["input_product_group_id"].ToString().Equals(inputProduct_group_id) &&
                        item["material_type_id"].ToString().Equals(material_id) &&
                        item["input_product_code"].ToString().Equals(input_busbar_code) &&
                        item["output_product_group_id"].ToString().Equals(output_group_id) &&
                        !output_busbar_codes.Contains(item["output_busbar_code"].ToString()))
                {
                    output_busbar_codes.Add(item["output_busbar_code"].ToString());
                }
            }

            foreach (string ob_code in output_busbar_codes)
            {
                busbarCodeCombo2.Items.Add(ob_code);
            }


            try
            {
                busbarCodeCombo2.Refresh();
                // The first code is selected only when one exists, so an empty list leaves
                // busbarCodeCombo2 without a selection and the Create check fails.
                if (busbarCodeCombo2.Items.Count > 0) busbarCodeCombo2.SelectedIndex = 0;
            }
            catch { }

            busbarCodeCombo2.Refresh();

            warningLabel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Maps the input conductor configuration to one or two configurations of the output group
        /// through numeric conductor codes. It then shows or hides the warning and enables or
        /// disables the output side.
        /// </summary>
        private void conductorCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> conductor_ids_of_outputs = new List<string>();

            string material_type_id = GetMaterialTypeId(inputMaterialName);

            // Output Product_Group_Name
            string output_product_group = string.Empty;
            // Picks the output group name: the selected one when outProductGroupCmbBox has a
            // selection, otherwise the first active matching row. It stays empty if no row
            // matches.
            foreach (var item in ImportantJsons.busbar_plugin_tansitionModule_BusbarGroups["Busbar_PlugIn_TransitionModule_BusbarGroups"])
            {
                if (item["status"].ToString().Equals("1") && FindInputProductGroupName(item["product_group_id"].ToString()).Equals(inputProductGroupName) &&
                        material_type_id.Equals(item["material_id"].ToString()) &&
                        (outProductGroupCmbBox.SelectedIndex < 0 || outProductGroupCmbBox.Text.Equals(item["converted_product_group_name"].ToString())))
                {
                    output_product_group = item["converted_product_group_name"].ToString();

                    break;
                }
            }

            string input_conductor = conductorCombo.Text;

            // The input configuration's code is looked up in the output group's configuration
            // list. An unknown configuration or group gives 0, which falls to the warning branch.
            int input_conductorCode = Get_CONDUCTORCODE(output_product_group, input_conductor);

            bool warning = false;
            string conductor_Id = string.Empty;

            // Conductor'lar 3 ve 4 A olursa;
            if (input_conductorCode.Equals(3))
            {
                // Codes 3 and 4 map to the single codes "03" and "04". Each mapped code is turned
                // back into a configuration name of the output group by Get_CONFIGURATION.
                conductor_Id = "03";
                string conductor_Out = Get_CONFIGURATION(output_product_group, conductor_Id);
                conductor_ids_of_outputs.Add(conductor_Out);
            }
            else if (input_conductorCode.Equals(4))
            {
                conductor_Id = "04";
                string conductor_Out = Get_CONFIGURATION(output_product_group, conductor_Id);
                conductor_ids_of_outputs.Add(conductor_Out);
            }
            else if (input_conductorCode.Equals(8))
            {
                // Code 8 offers two output configurations, those with the codes "07" and "08", in
                // that order.
                conductor_Id = "07";
                string conductor_Out = Get_CONFIGURATION(output_product_group, conductor_Id);
                conductor_ids_of_outputs.Add(conductor_Out);

                conductor_Id = "08";
                string conductor_Out2 = Get_CONFIGURATION(output_product_group, conductor_Id);
                conductor_ids_of_outputs.Add(conductor_Out2);
            }
            else if (input_conductorCode.Equals(9))
            {
                // Code 9 offers the configurations with the codes "05" and "09", in that order.
                conductor_Id = "05";
                string conductor_Out = Get_CONFIGURATION(output_product_group, conductor_Id);
                conductor_ids_of_outputs.Add(conductor_Out);

                conductor_Id = "09";
                string conductor_Out2 = Get_CONFIGURATION(output_product_group, conductor_Id);
                conductor_ids_of_outputs.Add(conductor_Out2);
            }
            else
            {
                // Any other code, including 0 from a failed lookup, leaves the output conductor
                // list empty and disables the output side.
                warning = true;
            }

            warningLabel.ForeColor = System.Drawing.Color.Red;
            if (warning)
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

            // Update Conductor Codes on the Windows Form C-O
            conductorCombo2.Items.Clear();
            // A code that Get_CONFIGURATION cannot find adds an empty string entry. The empty
            // catch covers an empty list.
            foreach (string item in conductor_ids_of_outputs) conductorCombo2.Items.Add(item);
            try
            {
                conductorCombo2.SelectedIndex = 0;
            }
            catch { }


        }
        /// <summary>
        /// Pairs the two comma lists of a product group by position. For example, with
        /// configurations "A,B,C" and conductor_codes "3,4,8", passing "B" finds index 1 and
        /// returns 4.
        /// </summary>
        internal static int Get_CONDUCTORCODE(string ProductGroup, string ConductConfiguration)
        {
            string conductorCode = string.Empty;
            foreach (var item_info in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item_info["product_group_name"].ToString() == ProductGroup)
                {
                    var found = false;
                    List<string> configurations = item_info["configurations"].ToString().Split(',').ToList();
                    List<string> conductorCodes = item_info["conductor_codes"].ToString().Split(',').ToList();

                    for (int i = 0; i < configurations.Count(); i++)
                    {
                        if (configurations[i].ToString().Equals(ConductConfiguration))
                        {
                            // If conductor_codes is shorter than configurations, the index error
                            // is swallowed and the search continues with the next position.
                            try
                            {
                                conductorCode = conductorCodes[i];
                                found = true;

                                break;
                            }
                            catch { }
                        }
                    }
                    if (found) break;
                }
            }

            // When nothing matched, or the code is not an integer, TryParse leaves code at 0.
            int.TryParse(conductorCode, out int code);
            return code;
        }

        /// <summary>
        /// Inverse of Get_CONDUCTORCODE. The comparison is exact string equality, so the stored
        /// code must read "04", and "4" would not match. It returns an empty string when nothing
        /// matches.
        /// </summary>
        internal static string Get_CONFIGURATION(string ProductGroup, string ConductConfigurationCode)
        {
            string configurationCode = string.Empty;
            foreach (var item_info in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item_info["product_group_name"].ToString() == ProductGroup)
                {
                    var found = false;
                    List<string> configurations = item_info["configurations"].ToString().Split(',').ToList();
                    List<string> conductorCodes = item_info["conductor_codes"].ToString().Split(',').ToList();

                    for (int i = 0; i < conductorCodes.Count(); i++)
                    {
                        if (conductorCodes[i].ToString().Equals(ConductConfigurationCode))
                        {
                            try
                            {
                                configurationCode = configurations[i];
                                found = true;

                                break;
                            }
                            catch { }
                        }
                    }
                    if (found) break;
                }
            }

            return configurationCode;
        }

        /// <summary>
        /// Layout controls created in InitializeComponent. inputPanel and outputPanel are the two
        /// cards whose positions pictureBox1_Click swaps.
        /// </summary>
        System.ComponentModel.IContainer components;
        VELVERENHeader velverenHeader1;
        MaterialCard materialCard1;
        MaterialCard inputPanel;
        MaterialComboBox conductorCombo;
        MaterialComboBox busbarCodeCombo;
        MaterialComboBox amperRateCombo;
        MaterialComboBox materialCombo;
        PictureBox pictureBox1;
        MaterialButton materialButton1;
        MaterialCard outputPanel;
        MaterialComboBox conductorCombo2;
        MaterialComboBox busbarCodeCombo2;
        MaterialComboBox amperRateCombo2;
        MaterialComboBox materialCombo2;
        MaterialLabel materialLabel3;
        MaterialComboBox outProductGroupCmbBox;
        MaterialComboBox inputProductGroupCombBox;
        ToolTip toolTip1;
        Label warningLabel;

        /// <summary>
        /// Disposes the components container, which owns the tooltip, before the base form releases
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires the handlers. Every combo except
        /// conductorCombo2 and busbarCodeCombo2 has a SelectedIndexChanged handler, so changing
        /// those two by hand triggers nothing. The form's Shown event starts the data loading.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransitionModuleForm));
            materialCard1 = new MaterialCard();
            warningLabel = new Label();
            materialLabel3 = new MaterialLabel();
            materialButton1 = new MaterialButton();
            outputPanel = new MaterialCard();
            outProductGroupCmbBox = new MaterialComboBox();
            conductorCombo2 = new MaterialComboBox();
            busbarCodeCombo2 = new MaterialComboBox();
            amperRateCombo2 = new MaterialComboBox();
            materialCombo2 = new MaterialComboBox();
            pictureBox1 = new PictureBox();
            inputPanel = new MaterialCard();
            inputProductGroupCombBox = new MaterialComboBox();
            conductorCombo = new MaterialComboBox();
            busbarCodeCombo = new MaterialComboBox();
            amperRateCombo = new MaterialComboBox();
            materialCombo = new MaterialComboBox();
            velverenHeader1 = new VELVERENHeader();
            toolTip1 = new ToolTip(components);
            materialCard1.SuspendLayout();
            outputPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            inputPanel.SuspendLayout();
            SuspendLayout();
            // 
            // materialCard1
            // 
            materialCard1.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            materialCard1.Controls.Add(warningLabel);
            materialCard1.Controls.Add(materialLabel3);
            materialCard1.Controls.Add(materialButton1);
            materialCard1.Controls.Add(outputPanel);
            materialCard1.Controls.Add(pictureBox1);
            materialCard1.Controls.Add(inputPanel);
            materialCard1.Depth = 0;
            materialCard1.Dock = DockStyle.Fill;
            materialCard1.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            materialCard1.Location = new System.Drawing.Point(4, 143);
            materialCard1.Margin = new Padding(16, 16, 16, 16);
            materialCard1.MouseState = MouseState.HOVER;
            materialCard1.Name = "materialCard1";
            materialCard1.Padding = new Padding(16, 16, 16, 16);
            materialCard1.Size = new System.Drawing.Size(992, 554);
            materialCard1.TabIndex = 1;
            // 
            // warningLabel
            // 
            warningLabel.AutoSize = true;
            warningLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f);
            warningLabel.ForeColor = System.Drawing.Color.Red;
            warningLabel.Location = new System.Drawing.Point(20, 485);
            warningLabel.Margin = new Padding(4, 0, 4, 0);
            warningLabel.Name = "warningLabel";
            warningLabel.Size = new System.Drawing.Size(407, 20);
            warningLabel.TabIndex = 21;
            warningLabel.Text = "Amper Rate is not usuable ! Please choose another one.";
            // 
            // materialLabel3
            // 
            materialLabel3.AutoSize = true;
            materialLabel3.Depth = 0;
            materialLabel3.Font = new System.Drawing.Font("Roboto", 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            materialLabel3.FontType = MaterialSkinManager.fontType.Subtitle1;
            materialLabel3.Location = new System.Drawing.Point(12, 16);
            materialLabel3.Margin = new Padding(4, 0, 4, 0);
            materialLabel3.MouseState = MouseState.HOVER;
            materialLabel3.Name = "materialLabel3";
            materialLabel3.Size = new System.Drawing.Size(429, 19);
            materialLabel3.TabIndex = 20;
            materialLabel3.Text = "Configuration of Transition Modul's Input And Output Values";
            // 
            // materialButton1
            // 
            materialButton1.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            materialButton1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            materialButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            materialButton1.Cursor = Cursors.Hand;
            materialButton1.Density = MaterialButton.MaterialButtonDensity.Default;
            materialButton1.Depth = 0;
            materialButton1.HighEmphasis = true;
            materialButton1.Icon = null;
            materialButton1.Location = new System.Drawing.Point(899, 511);
            materialButton1.Margin = new Padding(5, 7, 5, 7);
            materialButton1.MouseState = MouseState.HOVER;
            materialButton1.Name = "materialButton1";
            materialButton1.NoAccentTextColor = System.Drawing.Color.Empty;
            materialButton1.Size = new System.Drawing.Size(76, 36);
            materialButton1.TabIndex = 19;
            materialButton1.Text = "Create";
            materialButton1.Type = MaterialButton.MaterialButtonType.Contained;
            materialButton1.UseAccentColor = false;
            materialButton1.UseVisualStyleBackColor = true;
            materialButton1.Click += new EventHandler(materialButton1_Click);
            // 
            // outputPanel
            // 
            outputPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            outputPanel.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            outputPanel.Controls.Add(outProductGroupCmbBox);
            outputPanel.Controls.Add(conductorCombo2);
            outputPanel.Controls.Add(busbarCodeCombo2);
            outputPanel.Controls.Add(amperRateCombo2);
            outputPanel.Controls.Add(materialCombo2);
            outputPanel.Depth = 0;
            outputPanel.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            outputPanel.Location = new System.Drawing.Point(567, 65);
            outputPanel.Margin = new Padding(16, 16, 16, 16);
            outputPanel.MouseState = MouseState.HOVER;
            outputPanel.Name = "outputPanel";
            outputPanel.Padding = new Padding(16, 16, 16, 16);
            outputPanel.Size = new System.Drawing.Size(408, 404);
            outputPanel.TabIndex = 18;
            // 
            // outProductGroupCmbBox
            // 
            outProductGroupCmbBox.AutoResize = false;
            outProductGroupCmbBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            outProductGroupCmbBox.Cursor = Cursors.Hand;
            outProductGroupCmbBox.Depth = 0;
            outProductGroupCmbBox.DrawMode = DrawMode.OwnerDrawVariable;
            outProductGroupCmbBox.DropDownHeight = 174;
            outProductGroupCmbBox.DropDownStyle = ComboBoxStyle.DropDownList;
            outProductGroupCmbBox.DropDownWidth = 121;
            outProductGroupCmbBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            outProductGroupCmbBox.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            outProductGroupCmbBox.FormattingEnabled = true;
            outProductGroupCmbBox.Hint = "Output Product Group";
            outProductGroupCmbBox.IntegralHeight = false;
            outProductGroupCmbBox.ItemHeight = 43;
            outProductGroupCmbBox.Location = new System.Drawing.Point(20, 32);
            outProductGroupCmbBox.Margin = new Padding(4, 3, 4, 3);
            outProductGroupCmbBox.MaxDropDownItems = 4;
            outProductGroupCmbBox.MouseState = MouseState.OUT;
            outProductGroupCmbBox.Name = "outProductGroupCmbBox";
            outProductGroupCmbBox.Size = new System.Drawing.Size(374, 49);
            outProductGroupCmbBox.StartIndex = 0;
            outProductGroupCmbBox.TabIndex = 15;
            outProductGroupCmbBox.SelectedIndexChanged += new EventHandler(outProductGroupCmbBox_SelectedIndexChanged);
            // 
            // conductorCombo2
            // 
            conductorCombo2.AutoResize = false;
            conductorCombo2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            conductorCombo2.Cursor = Cursors.Hand;
            conductorCombo2.Depth = 0;
            conductorCombo2.DrawMode = DrawMode.OwnerDrawVariable;
            conductorCombo2.DropDownHeight = 174;
            conductorCombo2.DropDownStyle = ComboBoxStyle.DropDownList;
            conductorCombo2.DropDownWidth = 121;
            conductorCombo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            conductorCombo2.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            conductorCombo2.FormattingEnabled = true;
            conductorCombo2.Hint = "Conductor Configuration";
            conductorCombo2.IntegralHeight = false;
            conductorCombo2.ItemHeight = 43;
            conductorCombo2.Location = new System.Drawing.Point(20, 307);
            conductorCombo2.Margin = new Padding(4, 3, 4, 3);
            conductorCombo2.MaxDropDownItems = 4;
            conductorCombo2.MouseState = MouseState.OUT;
            conductorCombo2.Name = "conductorCombo2";
            conductorCombo2.Size = new System.Drawing.Size(374, 49);
            conductorCombo2.StartIndex = 0;
            conductorCombo2.TabIndex = 14;
            // 
            // busbarCodeCombo2
            // 
            busbarCodeCombo2.AutoResize = false;
            busbarCodeCombo2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            busbarCodeCombo2.Cursor = Cursors.Hand;
            busbarCodeCombo2.Depth = 0;
            busbarCodeCombo2.DrawMode = DrawMode.OwnerDrawVariable;
            busbarCodeCombo2.DropDownHeight = 174;
            busbarCodeCombo2.DropDownStyle = ComboBoxStyle.DropDownList;
            busbarCodeCombo2.DropDownWidth = 121;
            busbarCodeCombo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            busbarCodeCombo2.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            busbarCodeCombo2.FormattingEnabled = true;
            busbarCodeCombo2.Hint = "Busbar Code";
            busbarCodeCombo2.IntegralHeight = false;
            busbarCodeCombo2.ItemHeight = 43;
            busbarCodeCombo2.Location = new System.Drawing.Point(20, 243);
            busbarCodeCombo2.Margin = new Padding(4, 3, 4, 3);
            busbarCodeCombo2.MaxDropDownItems = 4;
            busbarCodeCombo2.MouseState = MouseState.OUT;
            busbarCodeCombo2.Name = "busbarCodeCombo2";
            busbarCodeCombo2.Size = new System.Drawing.Size(374, 49);
            busbarCodeCombo2.StartIndex = 0;
            busbarCodeCombo2.TabIndex = 13;
            // 
            // amperRateCombo2
            // 
            amperRateCombo2.AutoResize = false;
            amperRateCombo2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            amperRateCombo2.Cursor = Cursors.Hand;
            amperRateCombo2.Depth = 0;
            amperRateCombo2.DrawMode = DrawMode.OwnerDrawVariable;
            amperRateCombo2.DropDownHeight = 174;
            amperRateCombo2.DropDownStyle = ComboBoxStyle.DropDownList;
            amperRateCombo2.DropDownWidth = 121;
            amperRateCombo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            amperRateCombo2.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            amperRateCombo2.FormattingEnabled = true;
            amperRateCombo2.Hint = "Amper Rate";
            amperRateCombo2.IntegralHeight = false;
            amperRateCombo2.ItemHeight = 43;
            amperRateCombo2.Location = new System.Drawing.Point(20, 180);
            amperRateCombo2.Margin = new Padding(4, 3, 4, 3);
            amperRateCombo2.MaxDropDownItems = 4;
            amperRateCombo2.MouseState = MouseState.OUT;
            amperRateCombo2.Name = "amperRateCombo2";
            amperRateCombo2.Size = new System.Drawing.Size(374, 49);
            amperRateCombo2.StartIndex = 0;
            amperRateCombo2.TabIndex = 12;
            amperRateCombo2.SelectedIndexChanged += new EventHandler(amperRateCombo2_SelectedIndexChanged);
            // 
            // materialCombo2
            // 
            materialCombo2.AutoResize = false;
            materialCombo2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            materialCombo2.Cursor = Cursors.Hand;
            materialCombo2.Depth = 0;
            materialCombo2.DrawMode = DrawMode.OwnerDrawVariable;
            materialCombo2.DropDownHeight = 174;
            materialCombo2.DropDownStyle = ComboBoxStyle.DropDownList;
            materialCombo2.DropDownWidth = 121;
            materialCombo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            materialCombo2.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            materialCombo2.FormattingEnabled = true;
            materialCombo2.Hint = "Material";
            materialCombo2.IntegralHeight = false;
            materialCombo2.ItemHeight = 43;
            materialCombo2.Location = new System.Drawing.Point(20, 117);
            materialCombo2.Margin = new Padding(4, 3, 4, 3);
            materialCombo2.MaxDropDownItems = 4;
            materialCombo2.MouseState = MouseState.OUT;
            materialCombo2.Name = "materialCombo2";
            materialCombo2.Size = new System.Drawing.Size(374, 49);
            materialCombo2.StartIndex = 0;
            materialCombo2.TabIndex = 11;
            materialCombo2.SelectedIndexChanged += new EventHandler(materialCombo2_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            pictureBox1.Cursor = Cursors.Hand;
            pictureBox1.Image = Properties.Resources.exchange;
            pictureBox1.Location = new System.Drawing.Point(437, 182);
            pictureBox1.Margin = new Padding(4, 3, 4, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(117, 115);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 16;
            pictureBox1.TabStop = false;
            toolTip1.SetToolTip(pictureBox1, "Convert Product Groups");
            pictureBox1.Click += new EventHandler(pictureBox1_Click);
            // 
            // inputPanel
            // 
            inputPanel.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            inputPanel.Controls.Add(inputProductGroupCombBox);
            inputPanel.Controls.Add(conductorCombo);
            inputPanel.Controls.Add(busbarCodeCombo);
            inputPanel.Controls.Add(amperRateCombo);
            inputPanel.Controls.Add(materialCombo);
            inputPanel.Depth = 0;
            inputPanel.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            inputPanel.Location = new System.Drawing.Point(16, 65);
            inputPanel.Margin = new Padding(16, 16, 16, 16);
            inputPanel.MouseState = MouseState.HOVER;
            inputPanel.Name = "inputPanel";
            inputPanel.Padding = new Padding(16, 16, 16, 16);
            inputPanel.Size = new System.Drawing.Size(408, 404);
            inputPanel.TabIndex = 0;
            // 
            // inputProductGroupCombBox
            // 
            inputProductGroupCombBox.AutoResize = false;
            inputProductGroupCombBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            inputProductGroupCombBox.Cursor = Cursors.Hand;
            inputProductGroupCombBox.Depth = 0;
            inputProductGroupCombBox.DrawMode = DrawMode.OwnerDrawVariable;
            inputProductGroupCombBox.DropDownHeight = 174;
            inputProductGroupCombBox.DropDownStyle = ComboBoxStyle.DropDownList;
            inputProductGroupCombBox.DropDownWidth = 121;
            inputProductGroupCombBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            inputProductGroupCombBox.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            inputProductGroupCombBox.FormattingEnabled = true;
            inputProductGroupCombBox.Hint = "Input Product Group";
            inputProductGroupCombBox.IntegralHeight = false;
            inputProductGroupCombBox.ItemHeight = 43;
            inputProductGroupCombBox.Location = new System.Drawing.Point(20, 32);
            inputProductGroupCombBox.Margin = new Padding(4, 3, 4, 3);
            inputProductGroupCombBox.MaxDropDownItems = 4;
            inputProductGroupCombBox.MouseState = MouseState.OUT;
            inputProductGroupCombBox.Name = "inputProductGroupCombBox";
            inputProductGroupCombBox.Size = new System.Drawing.Size(374, 49);
            inputProductGroupCombBox.StartIndex = 0;
            inputProductGroupCombBox.TabIndex = 16;
            inputProductGroupCombBox.SelectedIndexChanged += new EventHandler(inputProductGroupCombBox_SelectedIndexChanged);
            // 
            // conductorCombo
            // 
            conductorCombo.AutoResize = false;
            conductorCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            conductorCombo.Cursor = Cursors.Hand;
            conductorCombo.Depth = 0;
            conductorCombo.DrawMode = DrawMode.OwnerDrawVariable;
            conductorCombo.DropDownHeight = 174;
            conductorCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            conductorCombo.DropDownWidth = 121;
            conductorCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            conductorCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            conductorCombo.FormattingEnabled = true;
            conductorCombo.Hint = "Conductor Configuration";
            conductorCombo.IntegralHeight = false;
            conductorCombo.ItemHeight = 43;
            conductorCombo.Location = new System.Drawing.Point(20, 307);
            conductorCombo.Margin = new Padding(4, 3, 4, 3);
            conductorCombo.MaxDropDownItems = 4;
            conductorCombo.MouseState = MouseState.OUT;
            conductorCombo.Name = "conductorCombo";
            conductorCombo.Size = new System.Drawing.Size(374, 49);
            conductorCombo.StartIndex = 0;
            conductorCombo.TabIndex = 14;
            conductorCombo.SelectedIndexChanged += new EventHandler(conductorCombo_SelectedIndexChanged);
            // 
            // busbarCodeCombo
            // 
            busbarCodeCombo.AutoResize = false;
            busbarCodeCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            busbarCodeCombo.Cursor = Cursors.Hand;
            busbarCodeCombo.Depth = 0;
            busbarCodeCombo.DrawMode = DrawMode.OwnerDrawVariable;
            busbarCodeCombo.DropDownHeight = 174;
            busbarCodeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            busbarCodeCombo.DropDownWidth = 121;
            busbarCodeCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            busbarCodeCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            busbarCodeCombo.FormattingEnabled = true;
            busbarCodeCombo.Hint = "Busbar Code";
            busbarCodeCombo.IntegralHeight = false;
            busbarCodeCombo.ItemHeight = 43;
            busbarCodeCombo.Location = new System.Drawing.Point(20, 243);
            busbarCodeCombo.Margin = new Padding(4, 3, 4, 3);
            busbarCodeCombo.MaxDropDownItems = 4;
            busbarCodeCombo.MouseState = MouseState.OUT;
            busbarCodeCombo.Name = "busbarCodeCombo";
            busbarCodeCombo.Size = new System.Drawing.Size(374, 49);
            busbarCodeCombo.StartIndex = 0;
            busbarCodeCombo.TabIndex = 13;
            busbarCodeCombo.SelectedIndexChanged += new EventHandler(busbarCodeCombo_SelectedIndexChanged);
            // 
            // amperRateCombo
            // 
            amperRateCombo.AutoResize = false;
            amperRateCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            amperRateCombo.Cursor = Cursors.Hand;
            amperRateCombo.Depth = 0;
            amperRateCombo.DrawMode = DrawMode.OwnerDrawVariable;
            amperRateCombo.DropDownHeight = 174;
            amperRateCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            amperRateCombo.DropDownWidth = 121;
            amperRateCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            amperRateCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            amperRateCombo.FormattingEnabled = true;
            amperRateCombo.Hint = "Amper Rate";
            amperRateCombo.IntegralHeight = false;
            amperRateCombo.ItemHeight = 43;
            amperRateCombo.Location = new System.Drawing.Point(20, 180);
            amperRateCombo.Margin = new Padding(4, 3, 4, 3);
            amperRateCombo.MaxDropDownItems = 4;
            amperRateCombo.MouseState = MouseState.OUT;
            amperRateCombo.Name = "amperRateCombo";
            amperRateCombo.Size = new System.Drawing.Size(374, 49);
            amperRateCombo.StartIndex = 0;
            amperRateCombo.TabIndex = 12;
            amperRateCombo.SelectedIndexChanged += new EventHandler(amperRateCombo_SelectedIndexChanged);
            // 
            // materialCombo
            // 
            materialCombo.AutoResize = false;
            materialCombo.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            materialCombo.Cursor = Cursors.Hand;
            materialCombo.Depth = 0;
            materialCombo.DrawMode = DrawMode.OwnerDrawVariable;
            materialCombo.DropDownHeight = 174;
            materialCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            materialCombo.DropDownWidth = 121;
            materialCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            materialCombo.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            materialCombo.FormattingEnabled = true;
            materialCombo.Hint = "Material";
            materialCombo.IntegralHeight = false;
            materialCombo.ItemHeight = 43;
            materialCombo.Location = new System.Drawing.Point(20, 117);
            materialCombo.Margin = new Padding(4, 3, 4, 3);
            materialCombo.MaxDropDownItems = 4;
            materialCombo.MouseState = MouseState.OUT;
            materialCombo.Name = "materialCombo";
            materialCombo.Size = new System.Drawing.Size(374, 49);
            materialCombo.StartIndex = 0;
            materialCombo.TabIndex = 11;
            materialCombo.SelectedIndexChanged += new EventHandler(materialCombo_SelectedIndexChanged);
            // 
            // velverenHeader1
            // 
            velverenHeader1.Dock = DockStyle.Top;
            velverenHeader1.FormHeaderName = "Transition Module Configuration";
            velverenHeader1.Location = new System.Drawing.Point(4, 28);
            velverenHeader1.Margin = new Padding(4, 3, 4, 3);
            velverenHeader1.Name = "velverenHeader1";
            velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            velverenHeader1.Size = new System.Drawing.Size(992, 115);
            velverenHeader1.TabIndex = 0;
            velverenHeader1.WebPage = "https://busbar-vendor.example/";
            // 
            // TransitionModuleForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1000, 700);
            Controls.Add(materialCard1);
            Controls.Add(velverenHeader1);
            FormStyle = MaterialForm.FormStyles.ActionBar_None;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Location = new System.Drawing.Point(0, 0);
            Margin = new Padding(4, 3, 4, 3);
            Name = "TransitionModuleForm";
            Padding = new Padding(4, 28, 4, 3);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "TransitionModuleForm";
            Shown += new EventHandler(TransitionModuleForm_Shown);
            materialCard1.ResumeLayout(false);
            materialCard1.PerformLayout();
            outputPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            inputPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
