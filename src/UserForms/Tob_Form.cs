/*
 * Runs a Revit dialog for choosing tap-off box products from JSON catalogue data and placing them
 * either by manual insert or on a plug-in feeder. On load it publishes its tree, labels, buttons,
 * picture box and feeder panel into static fields of TOB_External, so the shared state there and
 * in SelectedTOB is what later code reads. The radio buttons set TOB_External.ProcesCase and fill
 * a three-level tree of main groups, using areas and products. Clicking a product splits its node
 * tag into SelectedTOB and shows its picture and description. The feeder and create buttons set
 * the case and raise the external event, which hands the work to Revit.
 */
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace Busbar_2025.UserForms
{
    public class Tob_Form : MaterialForm
    {
        private MaterialSkinManager materialSkinManager;
        /// <summary>
        /// External event raised by the feeder and create buttons; Revit then runs its handler in a
        /// valid API context.
        /// </summary>
        private ExternalEvent x;
        private UIApplication u;
        private System.ComponentModel.IContainer components = null;
        #region ExternaEvent

        public Tob_Form(ExternalEvent e, UIApplication a)
        {
            this.x = e;
            this.u = a;
            this.InitializeComponent();
            this.MaterialSkinInitialize();
        }

        private void MaterialSkinInitialize()
        {
            // Hands the header's switch and label and a fixed 1117 x 625 size to the skin
            // initializer, which applies the theme to this form.
            MaterialSkinInitializer materialSkinInitializer = new MaterialSkinInitializer(this, this.velverenHeader1.materialSwitch, this.velverenHeader1.materialLabel, new Size(1117, 625));
            materialSkinInitializer.Initialize();
        }

        /// <summary>
        /// Resets the selection, hides the feeder and fix buttons, clears the index labels and the
        /// ticket list, then repaints the cards. It reads TOB_External controls, so it must run
        /// only after Tob_Form_Load has assigned them.
        /// </summary>
        private void Opening()
        {
            ClearTOBSelections();

            this.velverenButton1.Visible = false;
            TOB_External.fixbutton.Visible = false;

            textBox1.Clear();

            TOB_External.selected_feeder_family = null;
            TOB_External.labelinfo.Visible = false;
            TOB_External.labelindex.Visible = false;
            TOB_External.labelindex.Text = string.Empty;

            TOB_External.tickets.Clear();

            this.Refresh();

            this.velverenHeader1.Refresh();
            this.materialCard2.Refresh();
            this.materialCard3.Refresh();
            this.materialCard4.Refresh();
        }


        #endregion

        /// <summary>
        /// Refresh icon: resets the form to its start state, with both radio buttons unchecked and
        /// enabled and the tree disabled until a creation type is picked.
        /// </summary>
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            Opening();
            velverenRadioButton1.Enabled = true;
            velverenRadioButton2.Enabled = true;
            velverenButton1.Visible = false;
            TOB_External.fixbutton.Visible = false;
            velverenButton1.Enabled = true;
            treeView1.Enabled = false;
            velverenRadioButton1.Checked = false;
            velverenRadioButton2.Checked = false;
            
            bool flag = false;
            // A tree rebuilt while the plug-in feeder option was checked has no Bolt-on group, so
            // the stored boltOnNode is put back if no root node has that text.
            foreach (TreeNode node in TOB_External.treeView.Nodes)
            {
                if (node.Text.Equals("Bolt-on"))
                {
                    flag = true;
                    break;
                }
            }

            if (!flag)
            {
                if (TOB_External.boltOnNode != null)
                {
                    TOB_External.treeView.Nodes.Add(TOB_External.boltOnNode);
                }
            }
            
            TOB_External.treeView.Refresh();
            
            TOB_External.feeder_panel.Visible = false;
            // ProcesCase 0 means no creation type is chosen; the create button refuses to proceed
            // in that state.
            TOB_External.ProcesCase = 0;
            TOB_External.selected_feeder_family = null;
            TOB_External.ClearInsideofFeederPanel();
            
            TOB_External.treeView.CollapseAll();
            TOB_External.tickets.Clear();
            
        }

        /// <summary>
        /// Sets ProcesCase back to 0 and nulls every SelectedTOB field, so no stale product
        /// survives into the next choice.
        /// </summary>
        void ClearTOBSelections()
        {
            TOB_External.ProcesCase = 0;

            SelectedTOB.productGroupId = null;
            SelectedTOB.usingAreasId = null;
            SelectedTOB.fileName = null;
            SelectedTOB.productSymbolName = null;
            SelectedTOB.productDescription = null;
            SelectedTOB.productPictureUrl = null;

            pictureBox1.Image = null;
            textBox1.Text = null;
        }

        /// <summary>
        /// Only product nodes carry a Tag; clicking a group or using-area node clears the picture
        /// and description and hides the fix button.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // ImageIndex değerini ayarla
            if (e.Node.Tag != null)
            {
                e.Node.ImageIndex = 1;
                GetInformationClickedItem(e);
            }
            else
            {
                TOB_External.fixbutton.Visible = false;
                pictureBox1.Image = null;
                textBox1.Clear();
            }
        }

        /// <summary>
        /// Reads the product's fields from the pipe-joined Tag built by
        /// GetAllPropertiesAbuotProduct, in the same order. Each field must be free of '|' for the
        /// six indexes to line up; with fewer than six parts the indexing throws.
        /// </summary>
        void GetInformationClickedItem(TreeNodeMouseClickEventArgs e)
        {
            SelectedTOB.productGroupId = e.Node.Tag.ToString().Split('|')[0].ToString();
            SelectedTOB.usingAreasId = e.Node.Tag.ToString().Split('|')[1].ToString();
            SelectedTOB.fileName = e.Node.Tag.ToString().Split('|')[2].ToString();
            SelectedTOB.productSymbolName = e.Node.Tag.ToString().Split('|')[3].ToString();
            SelectedTOB.productDescription = e.Node.Tag.ToString().Split('|')[4].ToString();
            SelectedTOB.productPictureUrl = e.Node.Tag.ToString().Split('|')[5].ToString();

            // The picture is downloaded on every click, so the UI waits for the request; a failed
            // download leaves the box empty.
            pictureBox1.Image = GetImageFromUrl(SelectedTOB.productPictureUrl);
            textBox1.Text = SelectedTOB.productDescription;

            // The fix button appears only in case 3, set by the Select FEEDER button, and only
            // once a feeder family has been chosen.
            if (TOB_External.ProcesCase.Equals(3))
            {
                if (TOB_External.selected_feeder_family != null)
                {
                    TOB_External.fixbutton.Visible = true;
                }
            }
        }

        /// <summary>
        /// Builds the tree for the product chosen in App.selectedproduct: main groups, their using
        /// areas, then matching products. Only entries whose status is "1" are used, and when the
        /// plug-in feeder option is checked the Bolt-on main group is left out.
        /// </summary>
        private void LoadValues()
        {

            bool flag = this.velverenRadioButton2.Checked;
            List<string> addedProducts = new List<string>();

            // FirstOrDefault yields null when no group name matches; the id then becomes empty and
            // the method returns with the tree left empty.
            JToken productGroup = ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"]
                 .FirstOrDefault(x => x["product_group_name"].ToString().Equals(App.selectedproduct));
            string product_group_id = productGroup?["id"]?.ToString() ?? string.Empty;

            if (string.IsNullOrEmpty(product_group_id))
                return;

            foreach (JToken tob_main_group in ImportantJsons.TOB_Main_Groups["Busbar_PlugIn_TOB_Main_Groups"])
            {
                if (isItemUsable(tob_main_group, "status"))
                {
                    if (!(flag && tob_main_group["name"].ToString() == "Bolt-on"))
                    {
                        TreeNode main_node = new TreeNode(tob_main_group["name"].ToString())
                        {
                            ImageIndex = 0,
                            NodeFont = new Font("Roboto", 13, FontStyle.Regular),
                        };

                        treeView1.Nodes.Add(main_node);

                        // Holds the main group's id, matched against each using area's
                        // main_group_id.
                        string _product_group_id = tob_main_group["id"].ToString();

                        foreach (JToken using_areas in ImportantJsons.TOB_Using_Areas["Busbar_PlugIn_TOB_Using_Areas"])
                        {
                            if (isItemUsable(using_areas, "status"))
                            {
                                if (_product_group_id == using_areas["main_group_id"].ToString())
                                {
                                    TreeNode sub_node = new TreeNode(using_areas["name"].ToString())
                                    {
                                        ImageIndex = 0,
                                        NodeFont = new Font("Roboto", 13, FontStyle.Regular),
                                    };

                                    main_node.Nodes.Add(sub_node);

                                    foreach (JToken tob in ImportantJsons.TOB_Products["Busbar_PlugIn_TOB_Products"])
                                    {
                                        if (isItemUsable(tob, "status"))
                                        {
                                            string id = tob["id"].ToString();


                                            // A product goes under a using area only when its
                                            // product group, tap-off main group and using area all
                                            // match the current entries.
                                            var sameProductGroup = tob["product_group_id"].ToString() == product_group_id;
                                            var sameTobGroup = tob["tob_product_group_id"].ToString() == using_areas["main_group_id"].ToString();
                                            var sameUsingArea = tob["using_areas_id"].ToString() == using_areas["id"].ToString();

                                            if (
                                                sameProductGroup
                                                &&
                                                sameTobGroup
                                                &&
                                                sameUsingArea
                                                &&
                                                !addedProducts.Contains(id)
                                                )
                                            {
                                                // The Tag carries all product fields for
                                                // GetInformationClickedItem; ImageIndex 1 selects
                                                // the second image in the list set up in
                                                // Tob_Form_Load.
                                                TreeNode item = new TreeNode(tob["product_name"].ToString())
                                                {
                                                    Tag = GetAllPropertiesAbuotProduct(tob),
                                                    NodeFont = new Font("Roboto", 13, FontStyle.Regular),
                                                    ImageIndex = 1,
                                                };

                                                sub_node.Nodes.Add(item);
                                                addedProducts.Add(id);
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

        /// <summary>
        /// Joins six product fields with '|' in a fixed order: group id, using area id, file name,
        /// symbol name, description, picture URL.
        /// </summary>
        string GetAllPropertiesAbuotProduct(JToken jToken)
        {
            return
                jToken["product_group_id"].ToString() + "|" +
                jToken["using_areas_id"].ToString() + "|" +
                jToken["filename"].ToString() + "|" +
                jToken["product_symbol_name"].ToString() + "|" +
                jToken["product_description"].ToString() + "|" +
                jToken["product_picture_url"].ToString();
        }
        //------------------------------------------

        bool isItemUsable(JToken jToken, string keyvalue)
        {
            // An item counts only when the key's value is exactly the string "1"; a missing key
            // throws rather than returning false.
            if (jToken[keyvalue].ToString().Equals("1"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Downloads and decodes an image; any failure, such as an empty or bad URL, a network
        /// error or data that isn't an image, returns null.
        /// </summary>
        private Bitmap GetImageFromUrl(string url)
        {
            Bitmap retval = null;

            try
            {
                WebRequest req = WebRequest.Create(url); WebResponse response = req.GetResponse();
                Stream stream = response.GetResponseStream();
                retval = (Bitmap)Image.FromStream(stream);
                stream.Close(); return retval;
            }
            catch { return retval; }
        }

        /// <summary>
        /// Manual insert (case 1): loads the tree if it is empty and enables it for picking
        /// products directly.
        /// </summary>
        private void velverenRadioButton1_Click(object sender, EventArgs e)
        {
            if (this.velverenRadioButton1.Checked.Equals(true))
            {
                TOB_External.ProcesCase = 1;
                this.velverenButton1.Visible = false;
                if (treeView1.Nodes.Count.Equals(0))
                {
                    this.LoadValues();
                }
                treeView1.Enabled = true;
                pictureBox1.Image = null;
                TOB_External.fixbutton.Visible = false;
                textBox1.Clear();
            }
        }
        /// <summary>
        /// Clears the tree on every call, so switching to this option always rebuilds it without
        /// the Bolt-on group.
        /// </summary>
        private void velverenRadioButton2_Click(object sender, EventArgs e)
        {
            treeView1.Controls.Clear();
            treeView1.Nodes.Clear();
            treeView1.Refresh();
            if (this.velverenRadioButton2.Checked.Equals(true))
            {
                // Case 2 shows the Select FEEDER button but keeps the tree disabled until a feeder
                // is chosen.
                TOB_External.ProcesCase = 2;
                this.velverenButton1.Visible = true;
                if (treeView1.Nodes.Count.Equals(0))
                {
                    this.LoadValues();
                }
                treeView1.Enabled = false;
                pictureBox1.Image = null;
                TOB_External.fixbutton.Visible = false;
                textBox1.Clear();
            }

        }
        /// <summary>
        /// Sets case 3, locks both radio buttons and raises the external event. Hide, not Close, is
        /// used so the form and the controls shared through TOB_External stay alive for the
        /// handler.
        /// </summary>
        private void velverenButton1_Click(object sender, EventArgs e)
        {
            if (treeView1.Nodes.Count.Equals(0))
            {
                LoadValues();
            }

            TOB_External.labelinfo.Visible = false;
            TOB_External.labelindex.Visible = false;
            TOB_External.labelindex.Text = string.Empty;
            pictureBox1.Image = null;
            TOB_External.fixbutton.Visible = false;

            velverenRadioButton1.Enabled = false;
            velverenRadioButton2.Enabled = false;

            TOB_External.ProcesCase = 3;
            TOB_External.tickets.Clear();
            this.Hide();
            x.Raise();
        }
        private void velverenRadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.velverenRadioButton1.Checked.Equals(true))
            {
                TOB_External.ProcesCase = 1;
                this.velverenButton1.Visible = false;
                if (treeView1.Nodes.Count.Equals(0))
                {
                    this.LoadValues();
                }

                // Same Bolt-on restore as the refresh icon, because a tree rebuilt by the plug-in
                // feeder option lacks that group.
                bool flag = false;
                foreach (TreeNode node in TOB_External.treeView.Nodes)
                {
                    if (node.Text.Equals("Bolt-on"))
                    {
                        flag = true;
                        break;
                    }
                }

                if (!flag)
                {
                    if (TOB_External.boltOnNode != null)
                    {
                        TOB_External.treeView.Nodes.Add(TOB_External.boltOnNode);
                    }
                }

                TOB_External.treeView.Refresh();

                treeView1.Enabled = true;
                pictureBox1.Image = null;
                TOB_External.fixbutton.Visible = false;
                textBox1.Clear();
                TOB_External.treeView.CollapseAll();
            }

        }
        private void velverenRadioButton2_CheckedChanged(object sender, EventArgs e)
        {
            // Also runs when this button becomes unchecked, so the tree is emptied and the
            // manual-insert handler reloads it when it finds it empty.
            treeView1.Controls.Clear();
            treeView1.Nodes.Clear();
            treeView1.Refresh();
            if (this.velverenRadioButton2.Checked.Equals(true))
            {
                TOB_External.ProcesCase = 2;
                this.velverenButton1.Visible = true;
                if (treeView1.Nodes.Count.Equals(0))
                {
                    this.LoadValues();
                }
                treeView1.Enabled = false;
                pictureBox1.Image = null;
                TOB_External.fixbutton.Visible = false;
                textBox1.Clear();
                TOB_External.treeView.CollapseAll();
            }
        }
        /// <summary>
        /// Fix button: finds the feeder panel named "tob_" plus the selected box index and, if it
        /// has no image yet, records a ticket and marks it. The ticket has the form
        /// "Box_3|file|symbol", and a duplicate ticket is not added twice.
        /// </summary>
        private void velverenButton3_Click(object sender, EventArgs e)
        {
            TOB_External.treeView.CollapseAll();
            foreach (SpecialPanel item in TOB_External.created_special_panels)
            {
                if (item.Name.Equals("tob_" + TOB_External.selectedbox_index.ToString()))
                {
                    // Splits the boxes into an upper and lower half. For 4 windows the split is 2,
                    // so boxes 1 and 2 get the up view and box 3 gets the down view.
                    int length = goUnderIndex(TOB_External.WindowCountOfSelectedElement);
                    string data = "Box_" + TOB_External.selectedbox_index.ToString() + "|" + SelectedTOB.fileName + "|" + SelectedTOB.productSymbolName;

                    // A panel that already has an image is left alone, so fixing the same box
                    // again changes neither its image nor the tickets.
                    if (item.BackgroundImage == null)
                    {
                        if (!TOB_External.tickets.Contains(data))
                        {
                            TOB_External.tickets.Add(data);
                        }
                        if (TOB_External.selectedbox_index < length)
                        {
                            item.BackgroundImage = Resources.tob_up_view;
                        }
                        else if (TOB_External.selectedbox_index == length)
                        {
                            item.BackgroundImage = Resources.tob_up_view;
                        }
                        else if (TOB_External.selectedbox_index > length)
                        {
                            item.BackgroundImage = Resources.tob_down_view;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps a window count of 2, 4 or 6 to 1, 2 or 3; any other count gives 0, which puts every
        /// box index above 0 in the down view.
        /// </summary>
        private int goUnderIndex(int connector_count)
        {
            #region
            int i = 0;

            switch (connector_count)
            {
                case 2:
                    i = 1;
                    break;
                case 4:
                    i = 2;
                    break;
                case 6:
                    i = 3;
                    break;
            }
            return i;
            #endregion
        }

        /// <summary>
        /// Create button: with a creation type chosen it sets case 2 if the feeder panel is
        /// showing, otherwise case 1, then closes the form and raises the event. With case 0 it
        /// only shows an information dialog.
        /// </summary>
        private void velverenButton2_Click(object sender, EventArgs e)
        {
            if (!TOB_External.ProcesCase.Equals(0))
            {
                if (TOB_External.feeder_panel.Visible.Equals(true))
                {
                    TOB_External.ProcesCase = 2;
                }
                else
                {
                    TOB_External.ProcesCase = 1;
                }
                this.Close();
                x.Raise();
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an Create Option First!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        private void Tob_Form_Shown(object sender, EventArgs e)
        {
            // Centres again once the form is shown, after the skin has set its size.
            this.CenterToScreen();
        }

        private void Tob_Form_Load(object sender, EventArgs e)
        {
            treeView1.Cursor = Cursors.Hand;
            // Image 0 is the arrow used by group nodes and image 1 the add icon used by product
            // nodes; LoadValues relies on this order.
            ImageList imageList = new ImageList();

            // Görselleri imageList'e ekleme
            imageList.Images.Add(Resources.arrow);
            imageList.Images.Add(Resources.addtob);

            // TreeView'in imageList özelliğini atama
            treeView1.ImageList = imageList;

            // Publishes this form's controls through static TOB_External fields so other code can
            // drive them; this must come before Opening, which reads them.
            TOB_External.feeder_panel = feeder_configuration_panel;
            TOB_External.feeder_panel.Visible = false;

            TOB_External.main_feeder_picture = feeder_picturebox;
            TOB_External.treeView = treeView1;

            TOB_External.labelindex = this.velverenLabel5;
            TOB_External.labelinfo = this.velverenLabel4;
            TOB_External.fixbutton = this.velverenButton3;
            TOB_External.productpicture = this.pictureBox1;
            TOB_External.textboxinfo = this.textBox1;
            
            Opening();
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base form dispose its
        /// controls.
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
        /// Creates and lays out the controls and wires every event handler this form uses,
        /// including both Click and CheckedChanged on each radio button.
        /// </summary>
        private void InitializeComponent()
        {
            this.materialCard2 = new MaterialCard();
            this.pictureBox2 = new PictureBox();
            this.velverenButton1 = new MaterialButton();
            this.velverenRadioButton2 = new MaterialRadioButton();
            this.velverenRadioButton1 = new MaterialRadioButton();
            this.materialLabel1 = new MaterialLabel();
            this.materialCard3 = new MaterialCard();
            this.velverenLabel5 = new MaterialLabel();
            this.velverenLabel4 = new MaterialLabel();
            this.feeder_configuration_panel = new Panel();
            this.feeder_picturebox = new PictureBox();
            this.materialCard4 = new MaterialCard();
            this.velverenButton2 = new MaterialButton();
            this.velverenButton3 = new MaterialButton();
            this.textBox1 = new MaterialMultiLineTextBox2();
            this.pictureBox1 = new PictureBox();
            this.treeView1 = new TreeView();
            this.velverenHeader1 = new Components.VELVERENHeader();
            this.materialCard2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.materialCard3.SuspendLayout();
            this.feeder_configuration_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.feeder_picturebox)).BeginInit();
            this.materialCard4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // materialCard2
            // 
            this.materialCard2.BackColor = Color.FromArgb(255, 255, 255);
            this.materialCard2.Controls.Add(this.pictureBox2);
            this.materialCard2.Controls.Add(this.velverenButton1);
            this.materialCard2.Controls.Add(this.velverenRadioButton2);
            this.materialCard2.Controls.Add(this.velverenRadioButton1);
            this.materialCard2.Controls.Add(this.materialLabel1);
            this.materialCard2.Depth = 0;
            this.materialCard2.ForeColor = Color.FromArgb(222, 0, 0, 0);
            this.materialCard2.Location = new Point(4, 141);
            this.materialCard2.Margin = new Padding(16);
            this.materialCard2.MouseState = MouseState.HOVER;
            this.materialCard2.Name = "materialCard2";
            this.materialCard2.Padding = new Padding(16);
            this.materialCard2.Size = new Size(555, 171);
            this.materialCard2.TabIndex = 2;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pictureBox2.Cursor = Cursors.Hand;
            this.pictureBox2.Image = Resources.refresh;
            this.pictureBox2.Location = new Point(499, 22);
            this.pictureBox2.Margin = new Padding(4, 3, 4, 3);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(35, 35);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 65;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new EventHandler(this.pictureBox2_Click);
            // 
            // velverenButton1
            // 
            this.velverenButton1.AccentTextColor = Color.FromArgb(255, 64, 129);
            this.velverenButton1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.velverenButton1.AutoSize = false;
            this.velverenButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.velverenButton1.Cursor = Cursors.Hand;
            this.velverenButton1.Density = MaterialButton.MaterialButtonDensity.Default;
            this.velverenButton1.Depth = 0;
            this.velverenButton1.HighEmphasis = true;
            this.velverenButton1.Icon = null;
            this.velverenButton1.Location = new Point(375, 110);
            this.velverenButton1.Margin = new Padding(5, 7, 5, 7);
            this.velverenButton1.MouseState = MouseState.HOVER;
            this.velverenButton1.Name = "velverenButton1";
            this.velverenButton1.NoAccentTextColor = Color.Empty;
            this.velverenButton1.Size = new Size(159, 36);
            this.velverenButton1.TabIndex = 3;
            this.velverenButton1.Text = "Select FEEDER";
            this.velverenButton1.Type = MaterialButton.MaterialButtonType.Contained;
            this.velverenButton1.UseAccentColor = false;
            this.velverenButton1.UseVisualStyleBackColor = true;
            this.velverenButton1.Click += new EventHandler(this.velverenButton1_Click);
            // 
            // velverenRadioButton2
            // 
            this.velverenRadioButton2.AutoSize = true;
            this.velverenRadioButton2.Cursor = Cursors.Hand;
            this.velverenRadioButton2.Depth = 0;
            this.velverenRadioButton2.Location = new Point(33, 110);
            this.velverenRadioButton2.Margin = new Padding(0);
            this.velverenRadioButton2.MouseLocation = new Point(-1, -1);
            this.velverenRadioButton2.MouseState = MouseState.HOVER;
            this.velverenRadioButton2.Name = "velverenRadioButton2";
            this.velverenRadioButton2.Ripple = true;
            this.velverenRadioButton2.Size = new Size(204, 37);
            this.velverenRadioButton2.TabIndex = 2;
            this.velverenRadioButton2.TabStop = true;
            this.velverenRadioButton2.Text = "Selection Plug-In Feeder";
            this.velverenRadioButton2.UseVisualStyleBackColor = true;
            this.velverenRadioButton2.CheckedChanged += new EventHandler(this.velverenRadioButton2_CheckedChanged);
            this.velverenRadioButton2.Click += new EventHandler(this.velverenRadioButton2_Click);
            // 
            // velverenRadioButton1
            // 
            this.velverenRadioButton1.AutoSize = true;
            this.velverenRadioButton1.Cursor = Cursors.Hand;
            this.velverenRadioButton1.Depth = 0;
            this.velverenRadioButton1.Location = new Point(33, 69);
            this.velverenRadioButton1.Margin = new Padding(0);
            this.velverenRadioButton1.MouseLocation = new Point(-1, -1);
            this.velverenRadioButton1.MouseState = MouseState.HOVER;
            this.velverenRadioButton1.Name = "velverenRadioButton1";
            this.velverenRadioButton1.Ripple = true;
            this.velverenRadioButton1.Size = new Size(131, 37);
            this.velverenRadioButton1.TabIndex = 1;
            this.velverenRadioButton1.TabStop = true;
            this.velverenRadioButton1.Text = "Manuel Insert";
            this.velverenRadioButton1.UseVisualStyleBackColor = true;
            this.velverenRadioButton1.CheckedChanged += new EventHandler(this.velverenRadioButton1_CheckedChanged);
            this.velverenRadioButton1.Click += new EventHandler(this.velverenRadioButton1_Click);
            // 
            // materialLabel1
            // 
            this.materialLabel1.AutoSize = true;
            this.materialLabel1.Depth = 0;
            this.materialLabel1.Font = new Font("Roboto", 34F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.materialLabel1.FontType = MaterialSkinManager.fontType.H4;
            this.materialLabel1.Location = new Point(24, 16);
            this.materialLabel1.Margin = new Padding(4, 0, 4, 0);
            this.materialLabel1.MouseState = MouseState.HOVER;
            this.materialLabel1.Name = "materialLabel1";
            this.materialLabel1.Size = new Size(210, 41);
            this.materialLabel1.TabIndex = 0;
            this.materialLabel1.Text = "Creation Type";
            // 
            // materialCard3
            // 
            this.materialCard3.BackColor = Color.FromArgb(255, 255, 255);
            this.materialCard3.Controls.Add(this.velverenLabel5);
            this.materialCard3.Controls.Add(this.velverenLabel4);
            this.materialCard3.Controls.Add(this.feeder_configuration_panel);
            this.materialCard3.Depth = 0;
            this.materialCard3.ForeColor = Color.FromArgb(222, 0, 0, 0);
            this.materialCard3.Location = new Point(4, 317);
            this.materialCard3.Margin = new Padding(16);
            this.materialCard3.MouseState = MouseState.HOVER;
            this.materialCard3.Name = "materialCard3";
            this.materialCard3.Padding = new Padding(16);
            this.materialCard3.Size = new Size(555, 305);
            this.materialCard3.TabIndex = 3;
            // 
            // velverenLabel5
            // 
            this.velverenLabel5.AutoSize = true;
            this.velverenLabel5.Depth = 0;
            this.velverenLabel5.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.velverenLabel5.FontType = MaterialSkinManager.fontType.Subtitle1;
            this.velverenLabel5.Location = new Point(185, 327);
            this.velverenLabel5.Margin = new Padding(4, 0, 4, 0);
            this.velverenLabel5.MouseState = MouseState.HOVER;
            this.velverenLabel5.Name = "velverenLabel5";
            this.velverenLabel5.Size = new Size(10, 19);
            this.velverenLabel5.TabIndex = 67;
            this.velverenLabel5.Text = "1";
            // 
            // velverenLabel4
            // 
            this.velverenLabel4.AutoSize = true;
            this.velverenLabel4.Depth = 0;
            this.velverenLabel4.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.velverenLabel4.FontType = MaterialSkinManager.fontType.Subtitle1;
            this.velverenLabel4.Location = new Point(9, 327);
            this.velverenLabel4.Margin = new Padding(4, 0, 4, 0);
            this.velverenLabel4.MouseState = MouseState.HOVER;
            this.velverenLabel4.Name = "velverenLabel4";
            this.velverenLabel4.Size = new Size(168, 19);
            this.velverenLabel4.TabIndex = 66;
            this.velverenLabel4.Text = "Selected TOB Number : ";
            // 
            // feeder_configuration_panel
            // 
            this.feeder_configuration_panel.BackColor = Color.Transparent;
            this.feeder_configuration_panel.Controls.Add(this.feeder_picturebox);
            this.feeder_configuration_panel.Location = new Point(3, 29);
            this.feeder_configuration_panel.Margin = new Padding(4, 3, 4, 3);
            this.feeder_configuration_panel.Name = "feeder_configuration_panel";
            this.feeder_configuration_panel.Size = new Size(550, 250);
            this.feeder_configuration_panel.TabIndex = 66;
            // 
            // feeder_picturebox
            // 
            this.feeder_picturebox.BackColor = Color.Transparent;
            this.feeder_picturebox.BackgroundImageLayout = ImageLayout.Stretch;
            this.feeder_picturebox.Location = new Point(0, 87);
            this.feeder_picturebox.Margin = new Padding(4, 3, 4, 3);
            this.feeder_picturebox.Name = "feeder_picturebox";
            this.feeder_picturebox.Size = new Size(550, 100);
            this.feeder_picturebox.SizeMode = PictureBoxSizeMode.Zoom;
            this.feeder_picturebox.TabIndex = 67;
            this.feeder_picturebox.TabStop = false;
            // 
            // materialCard4
            // 
            this.materialCard4.BackColor = Color.FromArgb(255, 255, 255);
            this.materialCard4.Controls.Add(this.velverenButton2);
            this.materialCard4.Controls.Add(this.velverenButton3);
            this.materialCard4.Controls.Add(this.textBox1);
            this.materialCard4.Controls.Add(this.pictureBox1);
            this.materialCard4.Controls.Add(this.treeView1);
            this.materialCard4.Depth = 0;
            this.materialCard4.ForeColor = Color.FromArgb(222, 0, 0, 0);
            this.materialCard4.Location = new Point(568, 141);
            this.materialCard4.Margin = new Padding(16);
            this.materialCard4.MouseState = MouseState.HOVER;
            this.materialCard4.Name = "materialCard4";
            this.materialCard4.Padding = new Padding(16);
            this.materialCard4.Size = new Size(542, 480);
            this.materialCard4.TabIndex = 4;
            // 
            // velverenButton2
            // 
            this.velverenButton2.AccentTextColor = Color.FromArgb(255, 64, 129);
            this.velverenButton2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.velverenButton2.AutoSize = false;
            this.velverenButton2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.velverenButton2.Cursor = Cursors.Hand;
            this.velverenButton2.Density = MaterialButton.MaterialButtonDensity.Default;
            this.velverenButton2.Depth = 0;
            this.velverenButton2.HighEmphasis = true;
            this.velverenButton2.Icon = null;
            this.velverenButton2.Location = new Point(287, 429);
            this.velverenButton2.Margin = new Padding(5, 7, 5, 7);
            this.velverenButton2.MouseState = MouseState.HOVER;
            this.velverenButton2.Name = "velverenButton2";
            this.velverenButton2.NoAccentTextColor = Color.Empty;
            this.velverenButton2.Size = new Size(239, 36);
            this.velverenButton2.TabIndex = 67;
            this.velverenButton2.Text = "CREATE";
            this.velverenButton2.Type = MaterialButton.MaterialButtonType.Contained;
            this.velverenButton2.UseAccentColor = false;
            this.velverenButton2.UseVisualStyleBackColor = true;
            this.velverenButton2.Click += new EventHandler(this.velverenButton2_Click);
            // 
            // velverenButton3
            // 
            this.velverenButton3.AccentTextColor = Color.FromArgb(255, 64, 129);
            this.velverenButton3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.velverenButton3.AutoSize = false;
            this.velverenButton3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.velverenButton3.Cursor = Cursors.Hand;
            this.velverenButton3.Density = MaterialButton.MaterialButtonDensity.Default;
            this.velverenButton3.Depth = 0;
            this.velverenButton3.HighEmphasis = true;
            this.velverenButton3.Icon = null;
            this.velverenButton3.Location = new Point(287, 379);
            this.velverenButton3.Margin = new Padding(5, 7, 5, 7);
            this.velverenButton3.MouseState = MouseState.HOVER;
            this.velverenButton3.Name = "velverenButton3";
            this.velverenButton3.NoAccentTextColor = Color.Empty;
            this.velverenButton3.Size = new Size(239, 36);
            this.velverenButton3.TabIndex = 66;
            this.velverenButton3.Text = "FIX TO PLUG-IN FEEDER";
            this.velverenButton3.Type = MaterialButton.MaterialButtonType.Contained;
            this.velverenButton3.UseAccentColor = false;
            this.velverenButton3.UseVisualStyleBackColor = true;
            this.velverenButton3.Click += new EventHandler(this.velverenButton3_Click);
            // 
            // textBox1
            // 
            this.textBox1.BackgroundImageLayout = ImageLayout.None;
            this.textBox1.Cursor = Cursors.IBeam;
            this.textBox1.Depth = 0;
            this.textBox1.Hint = "Description";
            this.textBox1.Location = new Point(287, 201);
            this.textBox1.Margin = new Padding(4, 3, 4, 3);
            this.textBox1.MaxLength = 32767;
            this.textBox1.MouseState = MouseState.OUT;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.SelectedText = "";
            this.textBox1.SelectionLength = 0;
            this.textBox1.SelectionStart = 0;
            this.textBox1.Size = new Size(239, 166);
            this.textBox1.TabIndex = 62;
            this.textBox1.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
            this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox1.Location = new Point(285, 16);
            this.pictureBox1.Margin = new Padding(4, 3, 4, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(239, 163);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 61;
            this.pictureBox1.TabStop = false;
            // 
            // treeView1
            // 
            this.treeView1.BorderStyle = BorderStyle.FixedSingle;
            this.treeView1.Font = new Font("Roboto Light", 20F);
            this.treeView1.ForeColor = Color.FromArgb(64, 64, 64);
            this.treeView1.Indent = 20;
            this.treeView1.ItemHeight = 40;
            this.treeView1.Location = new Point(20, 16);
            this.treeView1.Margin = new Padding(4, 3, 4, 3);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(256, 449);
            this.treeView1.TabIndex = 56;
            this.treeView1.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Tap-Off Boxes";
            this.velverenHeader1.Location = new Point(4, 28);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new Size(1137, 110);
            this.velverenHeader1.TabIndex = 5;
            this.velverenHeader1.WebPage = "https://www.busbar-vendor.example/";
            // 
            // Tob_Form
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1145, 658);
            this.Controls.Add(this.velverenHeader1);
            this.Controls.Add(this.materialCard4);
            this.Controls.Add(this.materialCard3);
            this.Controls.Add(this.materialCard2);
            this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.Location = new Point(0, 0);
            this.Margin = new Padding(4, 3, 4, 3);
            this.Name = "Tob_Form";
            this.Padding = new Padding(4, 28, 4, 3);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.Tob_Form_Load);
            this.Shown += new EventHandler(this.Tob_Form_Shown);
            this.materialCard2.ResumeLayout(false);
            this.materialCard2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.materialCard3.ResumeLayout(false);
            this.materialCard3.PerformLayout();
            this.feeder_configuration_panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.feeder_picturebox)).EndInit();
            this.materialCard4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Controls created in InitializeComponent; several are shared through TOB_External once
        /// the form has loaded.
        /// </summary>
        private MaterialCard materialCard2;
        private MaterialRadioButton velverenRadioButton2;
        private MaterialRadioButton velverenRadioButton1;
        private MaterialLabel materialLabel1;
        private MaterialButton velverenButton1;
        private PictureBox pictureBox2;
        private MaterialCard materialCard3;
        private MaterialCard materialCard4;
        private TreeView treeView1;
        private MaterialMultiLineTextBox2 textBox1;
        private PictureBox pictureBox1;
        private MaterialButton velverenButton2;
        private MaterialButton velverenButton3;
        private Panel feeder_configuration_panel;
        private PictureBox feeder_picturebox;
        private MaterialLabel velverenLabel5;
        private MaterialLabel velverenLabel4;
        private Components.VELVERENHeader velverenHeader1;
    }
}
