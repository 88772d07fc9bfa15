namespace Busbar_2019_2020_2021.UserForms
{
    partial class RouteFilterForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            velverenHeader1 = new Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader();
            txtFilterName = new MaterialSkin.Controls.MaterialTextBox();
            materialLabel1 = new MaterialSkin.Controls.MaterialLabel();
            cmbViews = new MaterialSkin.Controls.MaterialComboBox();
            btnSelectElement = new MaterialSkin.Controls.MaterialButton();
            materialLabel2 = new MaterialSkin.Controls.MaterialLabel();
            cmbParameters = new MaterialSkin.Controls.MaterialComboBox();
            materialLabel3 = new MaterialSkin.Controls.MaterialLabel();
            cmbConditions = new MaterialSkin.Controls.MaterialComboBox();
            txtValue = new MaterialSkin.Controls.MaterialTextBox();
            chkApplyToConnected = new MaterialSkin.Controls.MaterialCheckbox();
            chkAllViews = new MaterialSkin.Controls.MaterialCheckbox();
            materialLabel4 = new MaterialSkin.Controls.MaterialLabel();
            btnColor = new MaterialSkin.Controls.MaterialButton();
            pnlColor = new System.Windows.Forms.Panel();
            btnCreateFilter = new MaterialSkin.Controls.MaterialButton();
            pnlParameterSection = new System.Windows.Forms.Panel();
            this.pnlParameterSection.SuspendLayout();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Create Busbar Filter";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 24);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(594, 117);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://vendor.example/";
            // 
            // txtFilterName
            // 
            this.txtFilterName.AnimateReadOnly = false;
            this.txtFilterName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFilterName.Depth = 0;
            this.txtFilterName.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtFilterName.Hint = "Filter Name (Optional)";
            this.txtFilterName.LeadingIcon = null;
            this.txtFilterName.Location = new System.Drawing.Point(25, 147);
            this.txtFilterName.MaxLength = 50;
            this.txtFilterName.MouseState = MaterialSkin.MouseState.OUT;
            this.txtFilterName.Multiline = false;
            this.txtFilterName.Name = "txtFilterName";
            this.txtFilterName.Size = new System.Drawing.Size(550, 50);
            this.txtFilterName.TabIndex = 1;
            this.txtFilterName.Text = "";
            this.txtFilterName.TrailingIcon = null;
            // 
            // materialLabel1
            // 
            this.materialLabel1.AutoSize = true;
            this.materialLabel1.Depth = 0;
            this.materialLabel1.Font = new System.Drawing.Font("Roboto", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel1.Location = new System.Drawing.Point(25, 215);
            this.materialLabel1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel1.Name = "materialLabel1";
            this.materialLabel1.Size = new System.Drawing.Size(86, 19);
            this.materialLabel1.TabIndex = 2;
            this.materialLabel1.Text = "Select View:";
            // 
            // cmbViews
            // 
            this.cmbViews.AutoResize = false;
            this.cmbViews.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.cmbViews.Depth = 0;
            this.cmbViews.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbViews.DropDownHeight = 174;
            this.cmbViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbViews.DropDownWidth = 121;
            this.cmbViews.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cmbViews.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.cmbViews.FormattingEnabled = true;
            this.cmbViews.IntegralHeight = false;
            this.cmbViews.ItemHeight = 43;
            this.cmbViews.Location = new System.Drawing.Point(25, 240);
            this.cmbViews.MaxDropDownItems = 4;
            this.cmbViews.MouseState = MaterialSkin.MouseState.OUT;
            this.cmbViews.Name = "cmbViews";
            this.cmbViews.Size = new System.Drawing.Size(360, 49);
            this.cmbViews.StartIndex = 0;
            this.cmbViews.TabIndex = 3;
            // 
            // btnSelectElement
            // 
            this.btnSelectElement.AutoSize = false;
            this.btnSelectElement.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSelectElement.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.btnSelectElement.Depth = 0;
            this.btnSelectElement.HighEmphasis = true;
            this.btnSelectElement.Icon = null;
            this.btnSelectElement.Location = new System.Drawing.Point(25, 315);
            this.btnSelectElement.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnSelectElement.MouseState = MaterialSkin.MouseState.HOVER;
            this.btnSelectElement.Name = "btnSelectElement";
            this.btnSelectElement.NoAccentTextColor = System.Drawing.Color.Empty;
            this.btnSelectElement.Size = new System.Drawing.Size(550, 36);
            this.btnSelectElement.TabIndex = 5;
            this.btnSelectElement.Text = "SELECT BUSBAR ELEMENT";
            this.btnSelectElement.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.btnSelectElement.UseAccentColor = false;
            this.btnSelectElement.UseVisualStyleBackColor = true;
            this.btnSelectElement.Click += new System.EventHandler(this.btnSelectElement_Click);
            // 
            // materialLabel2
            // 
            this.materialLabel2.AutoSize = true;
            this.materialLabel2.Depth = 0;
            this.materialLabel2.Font = new System.Drawing.Font("Roboto", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel2.Location = new System.Drawing.Point(25, 15);
            this.materialLabel2.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel2.Name = "materialLabel2";
            this.materialLabel2.Size = new System.Drawing.Size(125, 19);
            this.materialLabel2.TabIndex = 6;
            this.materialLabel2.Text = "Select Parameter:";
            // 
            // cmbParameters
            // 
            this.cmbParameters.AutoResize = false;
            this.cmbParameters.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.cmbParameters.Depth = 0;
            this.cmbParameters.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbParameters.DropDownHeight = 174;
            this.cmbParameters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbParameters.DropDownWidth = 121;
            this.cmbParameters.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cmbParameters.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.cmbParameters.FormattingEnabled = true;
            this.cmbParameters.IntegralHeight = false;
            this.cmbParameters.ItemHeight = 43;
            this.cmbParameters.Location = new System.Drawing.Point(25, 40);
            this.cmbParameters.MaxDropDownItems = 4;
            this.cmbParameters.MouseState = MaterialSkin.MouseState.OUT;
            this.cmbParameters.Name = "cmbParameters";
            this.cmbParameters.Size = new System.Drawing.Size(550, 49);
            this.cmbParameters.StartIndex = 0;
            this.cmbParameters.TabIndex = 7;
            // 
            // materialLabel3
            // 
            this.materialLabel3.AutoSize = true;
            this.materialLabel3.Depth = 0;
            this.materialLabel3.Font = new System.Drawing.Font("Roboto", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel3.Location = new System.Drawing.Point(25, 115);
            this.materialLabel3.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel3.Name = "materialLabel3";
            this.materialLabel3.Size = new System.Drawing.Size(73, 19);
            this.materialLabel3.TabIndex = 8;
            this.materialLabel3.Text = "Condition:";
            // 
            // cmbConditions
            // 
            this.cmbConditions.AutoResize = false;
            this.cmbConditions.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.cmbConditions.Depth = 0;
            this.cmbConditions.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cmbConditions.DropDownHeight = 174;
            this.cmbConditions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConditions.DropDownWidth = 121;
            this.cmbConditions.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cmbConditions.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.cmbConditions.FormattingEnabled = true;
            this.cmbConditions.IntegralHeight = false;
            this.cmbConditions.ItemHeight = 43;
            this.cmbConditions.Location = new System.Drawing.Point(25, 140);
            this.cmbConditions.MaxDropDownItems = 4;
            this.cmbConditions.MouseState = MaterialSkin.MouseState.OUT;
            this.cmbConditions.Name = "cmbConditions";
            this.cmbConditions.Size = new System.Drawing.Size(550, 49);
            this.cmbConditions.StartIndex = 0;
            this.cmbConditions.TabIndex = 9;
            // 
            // txtValue
            // 
            this.txtValue.AnimateReadOnly = false;
            this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtValue.Depth = 0;
            this.txtValue.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtValue.Hint = "Filter Value";
            this.txtValue.LeadingIcon = null;
            this.txtValue.Location = new System.Drawing.Point(25, 215);
            this.txtValue.MaxLength = 50;
            this.txtValue.MouseState = MaterialSkin.MouseState.OUT;
            this.txtValue.Multiline = false;
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(550, 50);
            this.txtValue.TabIndex = 10;
            this.txtValue.Text = "";
            this.txtValue.TrailingIcon = null;
            // 
            // chkApplyToConnected
            // 
            this.chkApplyToConnected.AutoSize = true;
            this.chkApplyToConnected.Depth = 0;
            this.chkApplyToConnected.Location = new System.Drawing.Point(25, 280);
            this.chkApplyToConnected.Margin = new System.Windows.Forms.Padding(0);
            this.chkApplyToConnected.MouseLocation = new System.Drawing.Point(-1, -1);
            this.chkApplyToConnected.MouseState = MaterialSkin.MouseState.HOVER;
            this.chkApplyToConnected.Name = "chkApplyToConnected";
            this.chkApplyToConnected.ReadOnly = false;
            this.chkApplyToConnected.Ripple = true;
            this.chkApplyToConnected.Size = new System.Drawing.Size(284, 37);
            this.chkApplyToConnected.TabIndex = 11;
            this.chkApplyToConnected.Text = "Set value to all connected elements";
            this.chkApplyToConnected.UseVisualStyleBackColor = true;
            // 
            // chkAllViews
            // 
            this.chkAllViews.AutoSize = true;
            this.chkAllViews.Depth = 0;
            this.chkAllViews.Location = new System.Drawing.Point(400, 245);
            this.chkAllViews.Margin = new System.Windows.Forms.Padding(0);
            this.chkAllViews.MouseLocation = new System.Drawing.Point(-1, -1);
            this.chkAllViews.MouseState = MaterialSkin.MouseState.HOVER;
            this.chkAllViews.Name = "chkAllViews";
            this.chkAllViews.ReadOnly = false;
            this.chkAllViews.Ripple = true;
            this.chkAllViews.Size = new System.Drawing.Size(158, 37);
            this.chkAllViews.TabIndex = 4;
            this.chkAllViews.Text = "Apply to all views";
            this.chkAllViews.UseVisualStyleBackColor = true;
            // 
            // materialLabel4
            // 
            this.materialLabel4.AutoSize = true;
            this.materialLabel4.Depth = 0;
            this.materialLabel4.Font = new System.Drawing.Font("Roboto", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel4.Location = new System.Drawing.Point(25, 340);
            this.materialLabel4.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialLabel4.Name = "materialLabel4";
            this.materialLabel4.Size = new System.Drawing.Size(42, 19);
            this.materialLabel4.TabIndex = 12;
            this.materialLabel4.Text = "Color:";
            // 
            // btnColor
            // 
            this.btnColor.AutoSize = false;
            this.btnColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnColor.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.btnColor.Depth = 0;
            this.btnColor.HighEmphasis = true;
            this.btnColor.Icon = null;
            this.btnColor.Location = new System.Drawing.Point(80, 335);
            this.btnColor.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnColor.MouseState = MaterialSkin.MouseState.HOVER;
            this.btnColor.Name = "btnColor";
            this.btnColor.NoAccentTextColor = System.Drawing.Color.Empty;
            this.btnColor.Size = new System.Drawing.Size(120, 30);
            this.btnColor.TabIndex = 13;
            this.btnColor.Text = "SELECT COLOR";
            this.btnColor.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.btnColor.UseAccentColor = false;
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // pnlColor
            // 
            this.pnlColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlColor.Location = new System.Drawing.Point(210, 335);
            this.pnlColor.Name = "pnlColor";
            this.pnlColor.Size = new System.Drawing.Size(365, 30);
            this.pnlColor.TabIndex = 14;
            // 
            // btnCreateFilter
            // 
            this.btnCreateFilter.AutoSize = false;
            this.btnCreateFilter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCreateFilter.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.btnCreateFilter.Depth = 0;
            this.btnCreateFilter.HighEmphasis = true;
            this.btnCreateFilter.Icon = null;
            this.btnCreateFilter.Location = new System.Drawing.Point(25, 390);
            this.btnCreateFilter.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnCreateFilter.MouseState = MaterialSkin.MouseState.HOVER;
            this.btnCreateFilter.Name = "btnCreateFilter";
            this.btnCreateFilter.NoAccentTextColor = System.Drawing.Color.Empty;
            this.btnCreateFilter.Size = new System.Drawing.Size(550, 48);
            this.btnCreateFilter.TabIndex = 15;
            this.btnCreateFilter.Text = "CREATE FILTER";
            this.btnCreateFilter.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.btnCreateFilter.UseAccentColor = true;
            this.btnCreateFilter.UseVisualStyleBackColor = true;
            this.btnCreateFilter.Click += new System.EventHandler(this.btnCreateFilter_Click);
            // 
            // pnlParameterSection
            // 
            this.pnlParameterSection.Controls.Add(this.materialLabel2);
            this.pnlParameterSection.Controls.Add(this.cmbParameters);
            this.pnlParameterSection.Controls.Add(this.materialLabel3);
            this.pnlParameterSection.Controls.Add(this.cmbConditions);
            this.pnlParameterSection.Controls.Add(this.txtValue);
            this.pnlParameterSection.Controls.Add(this.chkApplyToConnected);
            this.pnlParameterSection.Controls.Add(this.materialLabel4);
            this.pnlParameterSection.Controls.Add(this.btnColor);
            this.pnlParameterSection.Controls.Add(this.pnlColor);
            this.pnlParameterSection.Controls.Add(this.btnCreateFilter);
            this.pnlParameterSection.Enabled = false;
            this.pnlParameterSection.Location = new System.Drawing.Point(0, 360);
            this.pnlParameterSection.Name = "pnlParameterSection";
            this.pnlParameterSection.Size = new System.Drawing.Size(600, 460);
            this.pnlParameterSection.TabIndex = 6;
            // 
            // RouteFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 830);
            this.Controls.Add(this.pnlParameterSection);
            this.Controls.Add(this.chkAllViews);
            this.Controls.Add(this.btnSelectElement);
            this.Controls.Add(this.cmbViews);
            this.Controls.Add(this.materialLabel1);
            this.Controls.Add(this.txtFilterName);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialSkin.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Name = "RouteFilterForm";
            this.Padding = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RouteFilterForm";
            this.Load += new System.EventHandler(this.RouteFilterForm_Load);
            this.Shown += new System.EventHandler(this.RouteFilterForm_Shown);
            this.pnlParameterSection.ResumeLayout(false);
            this.pnlParameterSection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private global::Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader velverenHeader1;
        private global::MaterialSkin.Controls.MaterialLabel materialLabel1;
        private global::MaterialSkin.Controls.MaterialComboBox cmbViews;
        private global::MaterialSkin.Controls.MaterialButton btnSelectElement;
        private global::MaterialSkin.Controls.MaterialLabel materialLabel2;
        private global::MaterialSkin.Controls.MaterialComboBox cmbParameters;
        private global::MaterialSkin.Controls.MaterialLabel materialLabel3;
        private global::MaterialSkin.Controls.MaterialComboBox cmbConditions;
        private global::MaterialSkin.Controls.MaterialTextBox txtValue;
        private global::MaterialSkin.Controls.MaterialCheckbox chkApplyToConnected;
        private global::MaterialSkin.Controls.MaterialCheckbox chkAllViews;
        private global::MaterialSkin.Controls.MaterialLabel materialLabel4;
        private global::MaterialSkin.Controls.MaterialButton btnColor;
        private global::System.Windows.Forms.Panel pnlColor;
        private global::MaterialSkin.Controls.MaterialButton btnCreateFilter;
        private global::MaterialSkin.Controls.MaterialTextBox txtFilterName;
        private global::System.Windows.Forms.Panel pnlParameterSection;
    }
}
