namespace Busbar_2025.UserForms
{
    partial class RouteFilterForm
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
            this.velverenHeader1 = new Busbar_2025.UserForms.Components.VELVERENHeader();
            this.txtFilterName = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox();
            this.materialLabel1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            this.cmbViews = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
            this.btnSelectElement = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.materialLabel2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            this.cmbParameters = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
            this.materialLabel3 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            this.cmbConditions = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
            this.txtValue = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox();
            this.chkApplyToConnected = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCheckbox();
            this.chkAllViews = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCheckbox();
            this.materialLabel4 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            this.btnColor = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.pnlColor = new System.Windows.Forms.Panel();
            this.btnCreateFilter = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.pnlParameterSection = new System.Windows.Forms.Panel();
            this.pnlParameterSection.SuspendLayout();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Create Busbar Filter";
            this.velverenHeader1.Location = new System.Drawing.Point(4, 28);
            this.velverenHeader1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(620, 135);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://www.busbar-vendor.example/";
            // 
            // txtFilterName
            // 
            this.txtFilterName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFilterName.Depth = 0;
            this.txtFilterName.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtFilterName.Hint = "Filter Name (Optional)";
            this.txtFilterName.LeadingIcon = null;
            this.txtFilterName.Location = new System.Drawing.Point(29, 151);
            this.txtFilterName.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtFilterName.MaxLength = 50;
            this.txtFilterName.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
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
            this.materialLabel1.Location = new System.Drawing.Point(29, 221);
            this.materialLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.materialLabel1.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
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
            this.cmbViews.Location = new System.Drawing.Point(29, 256);
            this.cmbViews.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbViews.MaxDropDownItems = 4;
            this.cmbViews.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.cmbViews.Name = "cmbViews";
            this.cmbViews.Size = new System.Drawing.Size(360, 49);
            this.cmbViews.StartIndex = 0;
            this.cmbViews.TabIndex = 3;
            // 
            // btnSelectElement
            // 
            this.btnSelectElement.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.btnSelectElement.AutoSize = false;
            this.btnSelectElement.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnSelectElement.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.btnSelectElement.Depth = 0;
            this.btnSelectElement.HighEmphasis = true;
            this.btnSelectElement.Icon = null;
            this.btnSelectElement.Location = new System.Drawing.Point(29, 328);
            this.btnSelectElement.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.btnSelectElement.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.btnSelectElement.Name = "btnSelectElement";
            this.btnSelectElement.NoAccentTextColor = System.Drawing.Color.Empty;
            this.btnSelectElement.Size = new System.Drawing.Size(550, 36);
            this.btnSelectElement.TabIndex = 5;
            this.btnSelectElement.Text = "SELECT BUSBAR ELEMENT";
            this.btnSelectElement.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.btnSelectElement.UseAccentColor = false;
            this.btnSelectElement.UseVisualStyleBackColor = true;
            this.btnSelectElement.Click += new System.EventHandler(this.btnSelectElement_Click);
            // 
            // materialLabel2
            // 
            this.materialLabel2.AutoSize = true;
            this.materialLabel2.Depth = 0;
            this.materialLabel2.Font = new System.Drawing.Font("Roboto", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.materialLabel2.Location = new System.Drawing.Point(29, 17);
            this.materialLabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.materialLabel2.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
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
            this.cmbParameters.Location = new System.Drawing.Point(29, 46);
            this.cmbParameters.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbParameters.MaxDropDownItems = 4;
            this.cmbParameters.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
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
            this.materialLabel3.Location = new System.Drawing.Point(29, 119);
            this.materialLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.materialLabel3.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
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
            this.cmbConditions.Location = new System.Drawing.Point(29, 151);
            this.cmbConditions.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbConditions.MaxDropDownItems = 4;
            this.cmbConditions.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.cmbConditions.Name = "cmbConditions";
            this.cmbConditions.Size = new System.Drawing.Size(550, 49);
            this.cmbConditions.StartIndex = 0;
            this.cmbConditions.TabIndex = 9;
            // 
            // txtValue
            // 
            this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtValue.Depth = 0;
            this.txtValue.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtValue.Hint = "Filter Value";
            this.txtValue.LeadingIcon = null;
            this.txtValue.Location = new System.Drawing.Point(29, 219);
            this.txtValue.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtValue.MaxLength = 50;
            this.txtValue.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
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
            this.chkApplyToConnected.Location = new System.Drawing.Point(29, 282);
            this.chkApplyToConnected.Margin = new System.Windows.Forms.Padding(0);
            this.chkApplyToConnected.MouseLocation = new System.Drawing.Point(-1, -1);
            this.chkApplyToConnected.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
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
            this.chkAllViews.Location = new System.Drawing.Point(421, 268);
            this.chkAllViews.Margin = new System.Windows.Forms.Padding(0);
            this.chkAllViews.MouseLocation = new System.Drawing.Point(-1, -1);
            this.chkAllViews.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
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
            this.materialLabel4.Location = new System.Drawing.Point(29, 347);
            this.materialLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.materialLabel4.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.materialLabel4.Name = "materialLabel4";
            this.materialLabel4.Size = new System.Drawing.Size(42, 19);
            this.materialLabel4.TabIndex = 12;
            this.materialLabel4.Text = "Color:";
            // 
            // btnColor
            // 
            this.btnColor.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.btnColor.AutoSize = false;
            this.btnColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnColor.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.btnColor.Depth = 0;
            this.btnColor.HighEmphasis = true;
            this.btnColor.Icon = null;
            this.btnColor.Location = new System.Drawing.Point(80, 340);
            this.btnColor.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.btnColor.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.btnColor.Name = "btnColor";
            this.btnColor.NoAccentTextColor = System.Drawing.Color.Empty;
            this.btnColor.Size = new System.Drawing.Size(120, 30);
            this.btnColor.TabIndex = 13;
            this.btnColor.Text = "SELECT COLOR";
            this.btnColor.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.btnColor.UseAccentColor = false;
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // pnlColor
            // 
            this.pnlColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlColor.Location = new System.Drawing.Point(214, 340);
            this.pnlColor.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlColor.Name = "pnlColor";
            this.pnlColor.Size = new System.Drawing.Size(365, 30);
            this.pnlColor.TabIndex = 14;
            // 
            // btnCreateFilter
            // 
            this.btnCreateFilter.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.btnCreateFilter.AutoSize = false;
            this.btnCreateFilter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCreateFilter.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.btnCreateFilter.Depth = 0;
            this.btnCreateFilter.HighEmphasis = true;
            this.btnCreateFilter.Icon = null;
            this.btnCreateFilter.Location = new System.Drawing.Point(29, 384);
            this.btnCreateFilter.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.btnCreateFilter.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.btnCreateFilter.Name = "btnCreateFilter";
            this.btnCreateFilter.NoAccentTextColor = System.Drawing.Color.Empty;
            this.btnCreateFilter.Size = new System.Drawing.Size(550, 48);
            this.btnCreateFilter.TabIndex = 15;
            this.btnCreateFilter.Text = "CREATE FILTER";
            this.btnCreateFilter.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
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
            this.pnlParameterSection.Location = new System.Drawing.Point(4, 374);
            this.pnlParameterSection.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlParameterSection.Name = "pnlParameterSection";
            this.pnlParameterSection.Size = new System.Drawing.Size(600, 460);
            this.pnlParameterSection.TabIndex = 6;
            // 
            // RouteFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(628, 858);
            this.Controls.Add(this.pnlParameterSection);
            this.Controls.Add(this.chkAllViews);
            this.Controls.Add(this.btnSelectElement);
            this.Controls.Add(this.cmbViews);
            this.Controls.Add(this.materialLabel1);
            this.Controls.Add(this.txtFilterName);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = Busbar_2025.MaterialSkinFiles.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "RouteFilterForm";
            this.Padding = new System.Windows.Forms.Padding(4, 28, 4, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RouteFilterForm";
            this.Load += new System.EventHandler(this.RouteFilterForm_Load);
            this.Shown += new System.EventHandler(this.RouteFilterForm_Shown);
            this.pnlParameterSection.ResumeLayout(false);
            this.pnlParameterSection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Busbar_2025.UserForms.Components.VELVERENHeader velverenHeader1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel materialLabel1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox cmbViews;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton btnSelectElement;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel materialLabel2;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox cmbParameters;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel materialLabel3;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox cmbConditions;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox txtValue;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCheckbox chkApplyToConnected;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCheckbox chkAllViews;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel materialLabel4;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton btnColor;
        private System.Windows.Forms.Panel pnlColor;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton btnCreateFilter;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox txtFilterName;
        private System.Windows.Forms.Panel pnlParameterSection;
    }
}
