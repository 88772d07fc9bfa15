namespace Busbar_2019_2020_2021.UserForms
{
    partial class TransitionModuleForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransitionModuleForm));
            this.materialCard1 = new MaterialSkin.Controls.MaterialCard();
            this.warningLabel = new System.Windows.Forms.Label();
            this.materialLabel3 = new MaterialSkin.Controls.MaterialLabel();
            this.materialButton1 = new MaterialSkin.Controls.MaterialButton();
            this.outputPanel = new MaterialSkin.Controls.MaterialCard();
            this.outProductGroupCmbBox = new MaterialSkin.Controls.MaterialComboBox();
            this.conductorCombo2 = new MaterialSkin.Controls.MaterialComboBox();
            this.busbarCodeCombo2 = new MaterialSkin.Controls.MaterialComboBox();
            this.amperRateCombo2 = new MaterialSkin.Controls.MaterialComboBox();
            this.materialCombo2 = new MaterialSkin.Controls.MaterialComboBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.inputPanel = new MaterialSkin.Controls.MaterialCard();
            this.inputProductGroupCombBox = new MaterialSkin.Controls.MaterialComboBox();
            this.conductorCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.busbarCodeCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.amperRateCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.materialCombo = new MaterialSkin.Controls.MaterialComboBox();
            this.velverenHeader1 = new Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.materialCard1.SuspendLayout();
            this.outputPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.inputPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.materialCard1.Controls.Add(this.warningLabel);
            this.materialCard1.Controls.Add(this.materialLabel3);
            this.materialCard1.Controls.Add(this.materialButton1);
            this.materialCard1.Controls.Add(this.outputPanel);
            this.materialCard1.Controls.Add(this.pictureBox1);
            this.materialCard1.Controls.Add(this.inputPanel);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCard1.Location = new System.Drawing.Point(3, 124);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(14);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(14);
            this.materialCard1.Size = new System.Drawing.Size(894, 473);
            this.materialCard1.TabIndex = 1;
            // 
            // warningLabel
            // 
            this.warningLabel.AutoSize = true;
            this.warningLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.warningLabel.ForeColor = System.Drawing.Color.Red;
            this.warningLabel.Location = new System.Drawing.Point(17, 420);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(407, 20);
            this.warningLabel.TabIndex = 21;
            this.warningLabel.Text = "Amper Rate is not usuable ! Please choose another one.";
            // 
            // materialLabel3
            // 
            this.materialLabel3.AutoSize = true;
            this.materialLabel3.Depth = 0;
            this.materialLabel3.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel3.FontType = MaterialSkin.MaterialSkinManager.fontType.Subtitle1;
            this.materialLabel3.Location = new System.Drawing.Point(10, 14);
            this.materialLabel3.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel3.Name = "materialLabel3";
            this.materialLabel3.Size = new System.Drawing.Size(429, 19);
            this.materialLabel3.TabIndex = 20;
            this.materialLabel3.Text = "Configuration of Transition Modul's Input And Output Values";
            // 
            // materialButton1
            // 
            this.materialButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.materialButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.materialButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.materialButton1.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.materialButton1.Depth = 0;
            this.materialButton1.HighEmphasis = true;
            this.materialButton1.Icon = null;
            this.materialButton1.Location = new System.Drawing.Point(804, 431);
            this.materialButton1.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.materialButton1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialButton1.Name = "materialButton1";
            this.materialButton1.NoAccentTextColor = System.Drawing.Color.Empty;
            this.materialButton1.Size = new System.Drawing.Size(76, 36);
            this.materialButton1.TabIndex = 19;
            this.materialButton1.Text = "Create";
            this.materialButton1.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.materialButton1.UseAccentColor = false;
            this.materialButton1.UseVisualStyleBackColor = true;
            this.materialButton1.Click += new System.EventHandler(this.materialButton1_Click);
            // 
            // outputPanel
            // 
            this.outputPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.outputPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.outputPanel.Controls.Add(this.outProductGroupCmbBox);
            this.outputPanel.Controls.Add(this.conductorCombo2);
            this.outputPanel.Controls.Add(this.busbarCodeCombo2);
            this.outputPanel.Controls.Add(this.amperRateCombo2);
            this.outputPanel.Controls.Add(this.materialCombo2);
            this.outputPanel.Depth = 0;
            this.outputPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.outputPanel.Location = new System.Drawing.Point(530, 56);
            this.outputPanel.Margin = new System.Windows.Forms.Padding(14);
            this.outputPanel.MouseState = MaterialSkin.MouseState.HOVER;
            this.outputPanel.Name = "outputPanel";
            this.outputPanel.Padding = new System.Windows.Forms.Padding(14);
            this.outputPanel.Size = new System.Drawing.Size(350, 350);
            this.outputPanel.TabIndex = 18;
            // 
            // outProductGroupCmbBox
            // 
            this.outProductGroupCmbBox.AutoResize = false;
            this.outProductGroupCmbBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.outProductGroupCmbBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.outProductGroupCmbBox.Depth = 0;
            this.outProductGroupCmbBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.outProductGroupCmbBox.DropDownHeight = 174;
            this.outProductGroupCmbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.outProductGroupCmbBox.DropDownWidth = 121;
            this.outProductGroupCmbBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.outProductGroupCmbBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.outProductGroupCmbBox.FormattingEnabled = true;
            this.outProductGroupCmbBox.Hint = "Output Product Group";
            this.outProductGroupCmbBox.IntegralHeight = false;
            this.outProductGroupCmbBox.ItemHeight = 43;
            this.outProductGroupCmbBox.Location = new System.Drawing.Point(17, 28);
            this.outProductGroupCmbBox.MaxDropDownItems = 4;
            this.outProductGroupCmbBox.MouseState = MaterialSkin.MouseState.OUT;
            this.outProductGroupCmbBox.Name = "outProductGroupCmbBox";
            this.outProductGroupCmbBox.Size = new System.Drawing.Size(321, 49);
            this.outProductGroupCmbBox.StartIndex = 0;
            this.outProductGroupCmbBox.TabIndex = 15;
            this.outProductGroupCmbBox.SelectedIndexChanged += new System.EventHandler(this.outProductGroupCmbBox_SelectedIndexChanged);
            // 
            // conductorCombo2
            // 
            this.conductorCombo2.AutoResize = false;
            this.conductorCombo2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conductorCombo2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.conductorCombo2.Depth = 0;
            this.conductorCombo2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.conductorCombo2.DropDownHeight = 174;
            this.conductorCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.conductorCombo2.DropDownWidth = 121;
            this.conductorCombo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.conductorCombo2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.conductorCombo2.FormattingEnabled = true;
            this.conductorCombo2.Hint = "Conductor Configuration";
            this.conductorCombo2.IntegralHeight = false;
            this.conductorCombo2.ItemHeight = 43;
            this.conductorCombo2.Location = new System.Drawing.Point(17, 266);
            this.conductorCombo2.MaxDropDownItems = 4;
            this.conductorCombo2.MouseState = MaterialSkin.MouseState.OUT;
            this.conductorCombo2.Name = "conductorCombo2";
            this.conductorCombo2.Size = new System.Drawing.Size(321, 49);
            this.conductorCombo2.StartIndex = 0;
            this.conductorCombo2.TabIndex = 14;
            // 
            // busbarCodeCombo2
            // 
            this.busbarCodeCombo2.AutoResize = false;
            this.busbarCodeCombo2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.busbarCodeCombo2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.busbarCodeCombo2.Depth = 0;
            this.busbarCodeCombo2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.busbarCodeCombo2.DropDownHeight = 174;
            this.busbarCodeCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.busbarCodeCombo2.DropDownWidth = 121;
            this.busbarCodeCombo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.busbarCodeCombo2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.busbarCodeCombo2.FormattingEnabled = true;
            this.busbarCodeCombo2.Hint = "Busbar Code";
            this.busbarCodeCombo2.IntegralHeight = false;
            this.busbarCodeCombo2.ItemHeight = 43;
            this.busbarCodeCombo2.Location = new System.Drawing.Point(17, 211);
            this.busbarCodeCombo2.MaxDropDownItems = 4;
            this.busbarCodeCombo2.MouseState = MaterialSkin.MouseState.OUT;
            this.busbarCodeCombo2.Name = "busbarCodeCombo2";
            this.busbarCodeCombo2.Size = new System.Drawing.Size(321, 49);
            this.busbarCodeCombo2.StartIndex = 0;
            this.busbarCodeCombo2.TabIndex = 13;
            // 
            // amperRateCombo2
            // 
            this.amperRateCombo2.AutoResize = false;
            this.amperRateCombo2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.amperRateCombo2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.amperRateCombo2.Depth = 0;
            this.amperRateCombo2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.amperRateCombo2.DropDownHeight = 174;
            this.amperRateCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.amperRateCombo2.DropDownWidth = 121;
            this.amperRateCombo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.amperRateCombo2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.amperRateCombo2.FormattingEnabled = true;
            this.amperRateCombo2.Hint = "Amper Rate";
            this.amperRateCombo2.IntegralHeight = false;
            this.amperRateCombo2.ItemHeight = 43;
            this.amperRateCombo2.Location = new System.Drawing.Point(17, 156);
            this.amperRateCombo2.MaxDropDownItems = 4;
            this.amperRateCombo2.MouseState = MaterialSkin.MouseState.OUT;
            this.amperRateCombo2.Name = "amperRateCombo2";
            this.amperRateCombo2.Size = new System.Drawing.Size(321, 49);
            this.amperRateCombo2.StartIndex = 0;
            this.amperRateCombo2.TabIndex = 12;
            this.amperRateCombo2.SelectedIndexChanged += new System.EventHandler(this.amperRateCombo2_SelectedIndexChanged);
            // 
            // materialCombo2
            // 
            this.materialCombo2.AutoResize = false;
            this.materialCombo2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.materialCombo2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.materialCombo2.Depth = 0;
            this.materialCombo2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.materialCombo2.DropDownHeight = 174;
            this.materialCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.materialCombo2.DropDownWidth = 121;
            this.materialCombo2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.materialCombo2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCombo2.FormattingEnabled = true;
            this.materialCombo2.Hint = "Material";
            this.materialCombo2.IntegralHeight = false;
            this.materialCombo2.ItemHeight = 43;
            this.materialCombo2.Location = new System.Drawing.Point(17, 101);
            this.materialCombo2.MaxDropDownItems = 4;
            this.materialCombo2.MouseState = MaterialSkin.MouseState.OUT;
            this.materialCombo2.Name = "materialCombo2";
            this.materialCombo2.Size = new System.Drawing.Size(321, 49);
            this.materialCombo2.StartIndex = 0;
            this.materialCombo2.TabIndex = 11;
            this.materialCombo2.SelectedIndexChanged += new System.EventHandler(this.materialCombo2_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = global::Busbar_2019_2020_2021.Properties.Resources.exchange;
            this.pictureBox1.Location = new System.Drawing.Point(399, 161);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 100);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox1, "Convert Product Groups");
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // inputPanel
            // 
            this.inputPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.inputPanel.Controls.Add(this.inputProductGroupCombBox);
            this.inputPanel.Controls.Add(this.conductorCombo);
            this.inputPanel.Controls.Add(this.busbarCodeCombo);
            this.inputPanel.Controls.Add(this.amperRateCombo);
            this.inputPanel.Controls.Add(this.materialCombo);
            this.inputPanel.Depth = 0;
            this.inputPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.inputPanel.Location = new System.Drawing.Point(14, 56);
            this.inputPanel.Margin = new System.Windows.Forms.Padding(14);
            this.inputPanel.MouseState = MaterialSkin.MouseState.HOVER;
            this.inputPanel.Name = "inputPanel";
            this.inputPanel.Padding = new System.Windows.Forms.Padding(14);
            this.inputPanel.Size = new System.Drawing.Size(350, 350);
            this.inputPanel.TabIndex = 0;
            // 
            // inputProductGroupCombBox
            // 
            this.inputProductGroupCombBox.AutoResize = false;
            this.inputProductGroupCombBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.inputProductGroupCombBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.inputProductGroupCombBox.Depth = 0;
            this.inputProductGroupCombBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.inputProductGroupCombBox.DropDownHeight = 174;
            this.inputProductGroupCombBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.inputProductGroupCombBox.DropDownWidth = 121;
            this.inputProductGroupCombBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.inputProductGroupCombBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.inputProductGroupCombBox.FormattingEnabled = true;
            this.inputProductGroupCombBox.Hint = "Input Product Group";
            this.inputProductGroupCombBox.IntegralHeight = false;
            this.inputProductGroupCombBox.ItemHeight = 43;
            this.inputProductGroupCombBox.Location = new System.Drawing.Point(17, 28);
            this.inputProductGroupCombBox.MaxDropDownItems = 4;
            this.inputProductGroupCombBox.MouseState = MaterialSkin.MouseState.OUT;
            this.inputProductGroupCombBox.Name = "inputProductGroupCombBox";
            this.inputProductGroupCombBox.Size = new System.Drawing.Size(321, 49);
            this.inputProductGroupCombBox.StartIndex = 0;
            this.inputProductGroupCombBox.TabIndex = 16;
            this.inputProductGroupCombBox.SelectedIndexChanged += new System.EventHandler(this.inputProductGroupCombBox_SelectedIndexChanged);
            // 
            // conductorCombo
            // 
            this.conductorCombo.AutoResize = false;
            this.conductorCombo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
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
            this.conductorCombo.Location = new System.Drawing.Point(17, 266);
            this.conductorCombo.MaxDropDownItems = 4;
            this.conductorCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.conductorCombo.Name = "conductorCombo";
            this.conductorCombo.Size = new System.Drawing.Size(321, 49);
            this.conductorCombo.StartIndex = 0;
            this.conductorCombo.TabIndex = 14;
            this.conductorCombo.SelectedIndexChanged += new System.EventHandler(this.conductorCombo_SelectedIndexChanged);
            // 
            // busbarCodeCombo
            // 
            this.busbarCodeCombo.AutoResize = false;
            this.busbarCodeCombo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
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
            this.busbarCodeCombo.Location = new System.Drawing.Point(17, 211);
            this.busbarCodeCombo.MaxDropDownItems = 4;
            this.busbarCodeCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.busbarCodeCombo.Name = "busbarCodeCombo";
            this.busbarCodeCombo.Size = new System.Drawing.Size(321, 49);
            this.busbarCodeCombo.StartIndex = 0;
            this.busbarCodeCombo.TabIndex = 13;
            this.busbarCodeCombo.SelectedIndexChanged += new System.EventHandler(this.busbarCodeCombo_SelectedIndexChanged);
            // 
            // amperRateCombo
            // 
            this.amperRateCombo.AutoResize = false;
            this.amperRateCombo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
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
            this.amperRateCombo.Location = new System.Drawing.Point(17, 156);
            this.amperRateCombo.MaxDropDownItems = 4;
            this.amperRateCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.amperRateCombo.Name = "amperRateCombo";
            this.amperRateCombo.Size = new System.Drawing.Size(321, 49);
            this.amperRateCombo.StartIndex = 0;
            this.amperRateCombo.TabIndex = 12;
            this.amperRateCombo.SelectedIndexChanged += new System.EventHandler(this.amperRateCombo_SelectedIndexChanged);
            // 
            // materialCombo
            // 
            this.materialCombo.AutoResize = false;
            this.materialCombo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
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
            this.materialCombo.Location = new System.Drawing.Point(17, 101);
            this.materialCombo.MaxDropDownItems = 4;
            this.materialCombo.MouseState = MaterialSkin.MouseState.OUT;
            this.materialCombo.Name = "materialCombo";
            this.materialCombo.Size = new System.Drawing.Size(321, 49);
            this.materialCombo.StartIndex = 0;
            this.materialCombo.TabIndex = 11;
            this.materialCombo.SelectedIndexChanged += new System.EventHandler(this.materialCombo_SelectedIndexChanged);
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Transition Module Configuration";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 24);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(894, 100);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://www.busbar-vendor.example/";
            // 
            // TransitionModuleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialSkin.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TransitionModuleForm";
            this.Padding = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TransitionModuleForm";
            this.Shown += new System.EventHandler(this.TransitionModuleForm_Shown);
            this.materialCard1.ResumeLayout(false);
            this.materialCard1.PerformLayout();
            this.outputPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.inputPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader velverenHeader1;
        private MaterialSkin.Controls.MaterialCard materialCard1;
        private MaterialSkin.Controls.MaterialCard inputPanel;
        private MaterialSkin.Controls.MaterialComboBox conductorCombo;
        private MaterialSkin.Controls.MaterialComboBox busbarCodeCombo;
        private MaterialSkin.Controls.MaterialComboBox amperRateCombo;
        private MaterialSkin.Controls.MaterialComboBox materialCombo;
        private System.Windows.Forms.PictureBox pictureBox1;
        private MaterialSkin.Controls.MaterialButton materialButton1;
        private MaterialSkin.Controls.MaterialCard outputPanel;
        private MaterialSkin.Controls.MaterialComboBox conductorCombo2;
        private MaterialSkin.Controls.MaterialComboBox busbarCodeCombo2;
        private MaterialSkin.Controls.MaterialComboBox amperRateCombo2;
        private MaterialSkin.Controls.MaterialComboBox materialCombo2;
        private MaterialSkin.Controls.MaterialLabel materialLabel3;
        private MaterialSkin.Controls.MaterialComboBox outProductGroupCmbBox;
        private MaterialSkin.Controls.MaterialComboBox inputProductGroupCombBox;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label warningLabel;
    }
}
