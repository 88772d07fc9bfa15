using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.UserForms
{
    partial class ShaftBusbarForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard2;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 Thickness;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel materialLabel1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 Elevation;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard3;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton materialButton2;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton materialButton1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 FloorCount;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton velverenButton1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard4;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel materialLabel2;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private Components.VELVERENHeader velverenHeader1;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            materialCard2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
            materialButton2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            materialButton1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            FloorCount = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            Thickness = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            materialLabel1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            Elevation = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            materialCard3 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
            materialLabel2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            velverenButton1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            materialCard4 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            velverenHeader1 = new Components.VELVERENHeader();
            materialCard2.SuspendLayout();
            materialCard3.SuspendLayout();
            materialCard4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // 
            // materialCard2
            // 
            materialCard2.BackColor = Color.FromArgb(255, 255, 255);
            materialCard2.Controls.Add(materialButton2);
            materialCard2.Controls.Add(materialButton1);
            materialCard2.Controls.Add(FloorCount);
            materialCard2.Controls.Add(Thickness);
            materialCard2.Controls.Add(materialLabel1);
            materialCard2.Controls.Add(Elevation);
            materialCard2.Depth = 0;
            materialCard2.ForeColor = Color.FromArgb(222, 0, 0, 0);
            materialCard2.Location = new Point(4, 141);
            materialCard2.Margin = new Padding(16);
            materialCard2.MouseState = MaterialSkinFiles.MouseState.HOVER;
            materialCard2.Name = "materialCard2";
            materialCard2.Padding = new Padding(16);
            materialCard2.Size = new Size(248, 442);
            materialCard2.TabIndex = 2;
            // 
            // materialButton2
            // 
            materialButton2.AccentTextColor = Color.FromArgb(255, 64, 129);
            materialButton2.AutoSize = false;
            materialButton2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            materialButton2.Cursor = Cursors.Hand;
            materialButton2.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            materialButton2.Depth = 0;
            materialButton2.HighEmphasis = true;
            materialButton2.Icon = null;
            materialButton2.Location = new Point(20, 379);
            materialButton2.Margin = new Padding(5, 7, 5, 7);
            materialButton2.MouseState = MaterialSkinFiles.MouseState.HOVER;
            materialButton2.Name = "materialButton2";
            materialButton2.NoAccentTextColor = Color.Empty;
            materialButton2.Size = new Size(207, 36);
            materialButton2.TabIndex = 5;
            materialButton2.Text = "CLEAR";
            materialButton2.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            materialButton2.UseAccentColor = false;
            materialButton2.UseVisualStyleBackColor = true;
            materialButton2.Click += materialButton2_Click;
            // 
            // materialButton1
            // 
            materialButton1.AccentTextColor = Color.FromArgb(255, 64, 129);
            materialButton1.AutoSize = false;
            materialButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            materialButton1.Cursor = Cursors.Hand;
            materialButton1.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            materialButton1.Depth = 0;
            materialButton1.HighEmphasis = true;
            materialButton1.Icon = null;
            materialButton1.Location = new Point(21, 333);
            materialButton1.Margin = new Padding(5, 7, 5, 7);
            materialButton1.MouseState = MaterialSkinFiles.MouseState.HOVER;
            materialButton1.Name = "materialButton1";
            materialButton1.NoAccentTextColor = Color.Empty;
            materialButton1.Size = new Size(207, 36);
            materialButton1.TabIndex = 4;
            materialButton1.Text = "CREATE";
            materialButton1.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            materialButton1.UseAccentColor = false;
            materialButton1.UseVisualStyleBackColor = true;
            materialButton1.Click += materialButton1_Click;
            // 
            // FloorCount
            // 
            FloorCount.BackgroundImageLayout = ImageLayout.None;
            FloorCount.CharacterCasing = CharacterCasing.Normal;
            FloorCount.Depth = 0;
            FloorCount.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            FloorCount.HideSelection = true;
            FloorCount.Hint = "Number of Floors";
            FloorCount.LeadingIcon = null;
            FloorCount.Location = new Point(20, 222);
            FloorCount.Margin = new Padding(4, 3, 4, 3);
            FloorCount.MaxLength = 32767;
            FloorCount.MouseState = MaterialSkinFiles.MouseState.OUT;
            FloorCount.Name = "FloorCount";
            FloorCount.PasswordChar = '\0';
            FloorCount.PrefixSuffixText = null;
            FloorCount.ReadOnly = false;
            FloorCount.RightToLeft = RightToLeft.No;
            FloorCount.SelectedText = "";
            FloorCount.SelectionLength = 0;
            FloorCount.SelectionStart = 0;
            FloorCount.ShortcutsEnabled = true;
            FloorCount.Size = new Size(207, 48);
            FloorCount.TabIndex = 3;
            FloorCount.TabStop = false;
            FloorCount.TextAlign = HorizontalAlignment.Left;
            FloorCount.TrailingIcon = null;
            FloorCount.UseSystemPasswordChar = false;
            FloorCount.KeyPress += characterControl;
            // 
            // Thickness
            // 
            Thickness.BackgroundImageLayout = ImageLayout.None;
            Thickness.CharacterCasing = CharacterCasing.Normal;
            Thickness.Depth = 0;
            Thickness.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            Thickness.HideSelection = true;
            Thickness.Hint = "Floor Thickness (mm)";
            Thickness.LeadingIcon = null;
            Thickness.Location = new Point(20, 168);
            Thickness.Margin = new Padding(4, 3, 4, 3);
            Thickness.MaxLength = 32767;
            Thickness.MouseState = MaterialSkinFiles.MouseState.OUT;
            Thickness.Name = "Thickness";
            Thickness.PasswordChar = '\0';
            Thickness.PrefixSuffixText = null;
            Thickness.ReadOnly = false;
            Thickness.RightToLeft = RightToLeft.No;
            Thickness.SelectedText = "";
            Thickness.SelectionLength = 0;
            Thickness.SelectionStart = 0;
            Thickness.ShortcutsEnabled = true;
            Thickness.Size = new Size(207, 48);
            Thickness.TabIndex = 2;
            Thickness.TabStop = false;
            Thickness.TextAlign = HorizontalAlignment.Left;
            Thickness.TrailingIcon = null;
            Thickness.UseSystemPasswordChar = false;
            Thickness.KeyPress += characterControl;
            // 
            // materialLabel1
            // 
            materialLabel1.AutoSize = true;
            materialLabel1.Depth = 0;
            materialLabel1.Font = new Font("Roboto", 24F, FontStyle.Bold, GraphicsUnit.Pixel);
            materialLabel1.FontType = MaterialSkinFiles.MaterialSkinManager.fontType.H5;
            materialLabel1.Location = new Point(21, 48);
            materialLabel1.Margin = new Padding(4, 0, 4, 0);
            materialLabel1.MouseState = MaterialSkinFiles.MouseState.HOVER;
            materialLabel1.Name = "materialLabel1";
            materialLabel1.Size = new Size(173, 29);
            materialLabel1.TabIndex = 1;
            materialLabel1.Text = "Enter Properties";
            // 
            // Elevation
            // 
            Elevation.BackgroundImageLayout = ImageLayout.None;
            Elevation.CharacterCasing = CharacterCasing.Normal;
            Elevation.Depth = 0;
            Elevation.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            Elevation.HideSelection = true;
            Elevation.Hint = "Elevation (mm)";
            Elevation.LeadingIcon = null;
            Elevation.Location = new Point(20, 114);
            Elevation.Margin = new Padding(4, 3, 4, 3);
            Elevation.MaxLength = 32767;
            Elevation.MouseState = MaterialSkinFiles.MouseState.OUT;
            Elevation.Name = "Elevation";
            Elevation.PasswordChar = '\0';
            Elevation.PrefixSuffixText = null;
            Elevation.ReadOnly = false;
            Elevation.RightToLeft = RightToLeft.No;
            Elevation.SelectedText = "";
            Elevation.SelectionLength = 0;
            Elevation.SelectionStart = 0;
            Elevation.ShortcutsEnabled = true;
            Elevation.Size = new Size(207, 48);
            Elevation.TabIndex = 0;
            Elevation.TabStop = false;
            Elevation.TextAlign = HorizontalAlignment.Left;
            Elevation.TrailingIcon = null;
            Elevation.UseSystemPasswordChar = false;
            Elevation.KeyPress += characterControl;
            // 
            // materialCard3
            // 
            materialCard3.BackColor = Color.FromArgb(255, 255, 255);
            materialCard3.Controls.Add(materialLabel2);
            materialCard3.Controls.Add(velverenButton1);
            materialCard3.Controls.Add(materialCard4);
            materialCard3.Depth = 0;
            materialCard3.ForeColor = Color.FromArgb(222, 0, 0, 0);
            materialCard3.Location = new Point(256, 141);
            materialCard3.Margin = new Padding(16);
            materialCard3.MouseState = MaterialSkinFiles.MouseState.HOVER;
            materialCard3.Name = "materialCard3";
            materialCard3.Padding = new Padding(16);
            materialCard3.Size = new Size(706, 499);
            materialCard3.TabIndex = 3;
            // 
            // materialLabel2
            // 
            materialLabel2.AutoSize = true;
            materialLabel2.Depth = 0;
            materialLabel2.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            materialLabel2.FontType = MaterialSkinFiles.MaterialSkinManager.fontType.Subtitle1;
            materialLabel2.Location = new Point(28, 16);
            materialLabel2.Margin = new Padding(4, 0, 4, 0);
            materialLabel2.MouseState = MaterialSkinFiles.MouseState.HOVER;
            materialLabel2.Name = "materialLabel2";
            materialLabel2.Size = new Size(246, 19);
            materialLabel2.TabIndex = 6;
            materialLabel2.Text = "Project Levels and Floor Thickness";
            // 
            // velverenButton1
            // 
            velverenButton1.AccentTextColor = Color.FromArgb(255, 64, 129);
            velverenButton1.AutoSize = false;
            velverenButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            velverenButton1.Cursor = Cursors.Hand;
            velverenButton1.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            velverenButton1.Depth = 0;
            velverenButton1.HighEmphasis = true;
            velverenButton1.Icon = null;
            velverenButton1.Location = new Point(403, 444);
            velverenButton1.Margin = new Padding(5, 7, 5, 7);
            velverenButton1.MouseState = MaterialSkinFiles.MouseState.HOVER;
            velverenButton1.Name = "velverenButton1";
            velverenButton1.NoAccentTextColor = Color.Empty;
            velverenButton1.Size = new Size(275, 36);
            velverenButton1.TabIndex = 6;
            velverenButton1.Text = "CREATE BUSBAR LINE";
            velverenButton1.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            velverenButton1.UseAccentColor = false;
            velverenButton1.UseVisualStyleBackColor = true;
            velverenButton1.Click += velverenButton1_Click;
            // 
            // materialCard4
            // 
            materialCard4.BackColor = Color.FromArgb(255, 255, 255);
            materialCard4.Controls.Add(dataGridView1);
            materialCard4.Depth = 0;
            materialCard4.ForeColor = Color.FromArgb(222, 0, 0, 0);
            materialCard4.Location = new Point(28, 48);
            materialCard4.Margin = new Padding(16);
            materialCard4.MouseState = MaterialSkinFiles.MouseState.HOVER;
            materialCard4.Name = "materialCard4";
            materialCard4.Padding = new Padding(16);
            materialCard4.Size = new Size(650, 383);
            materialCard4.TabIndex = 0;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.BackgroundColor = Color.White;
            dataGridView1.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Roboto", 12F, FontStyle.Regular, GraphicsUnit.Point, 162);
            dataGridViewCellStyle1.ForeColor = Color.Gray;
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(0, 192, 0);
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Column1, Column2, Column3, Column4, Column5, Column6 });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Roboto", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 162);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(222, 0, 0, 0);
            dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(255, 192, 192);
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.GridColor = Color.Gainsboro;
            dataGridView1.Location = new Point(16, 16);
            dataGridView1.Margin = new Padding(4, 3, 4, 3);
            dataGridView1.Name = "dataGridView1";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("Roboto", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 162);
            dataGridViewCellStyle3.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle3.SelectionBackColor = Color.FromArgb(255, 192, 192);
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dataGridView1.Size = new Size(618, 351);
            dataGridView1.TabIndex = 609;
            dataGridView1.CellValueChanged += dataGridView1_CellValueChanged;
            // 
            // Column1
            // 
            Column1.HeaderText = "Level Name";
            Column1.Name = "Column1";
            Column1.Resizable = DataGridViewTriState.True;
            Column1.Width = 150;
            // 
            // Column2
            // 
            Column2.HeaderText = "Elevation (mm)";
            Column2.Name = "Column2";
            Column2.Resizable = DataGridViewTriState.True;
            // 
            // Column3
            // 
            Column3.HeaderText = "Thickness (mm)";
            Column3.Name = "Column3";
            Column3.Resizable = DataGridViewTriState.True;
            Column3.Width = 150;
            // 
            // Column4
            // 
            Column4.HeaderText = "Bottom (mm)";
            Column4.Name = "Column4";
            // 
            // Column5
            // 
            Column5.HeaderText = "Up (mm)";
            Column5.Name = "Column5";
            // 
            // Column6
            // 
            Column6.HeaderText = "Floor Height (mm)";
            Column6.Name = "Column6";
            Column6.Width = 150;
            // 
            // velverenHeader1
            // 
            velverenHeader1.Dock = DockStyle.Top;
            velverenHeader1.FormHeaderName = "Busbar Designs at Shaft";
            velverenHeader1.Location = new Point(4, 28);
            velverenHeader1.Name = "velverenHeader1";
            velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            velverenHeader1.Size = new Size(958, 110);
            velverenHeader1.TabIndex = 4;
            velverenHeader1.WebPage = "https://busbar-vendor.example/";
            // 
            // ShaftBusbarForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(966, 650);
            Controls.Add(velverenHeader1);
            Controls.Add(materialCard3);
            Controls.Add(materialCard2);
            FormStyle = MaterialSkinFiles.Controls.MaterialForm.FormStyles.ActionBar_None;
            Location = new Point(0, 0);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ShaftBusbarForm";
            Padding = new Padding(4, 28, 4, 3);
            StartPosition = FormStartPosition.CenterScreen;
            Load += ShaftBusbarForm_Load;
            Shown += ShaftBusbarForm_Shown;
            materialCard2.ResumeLayout(false);
            materialCard2.PerformLayout();
            materialCard3.ResumeLayout(false);
            materialCard3.PerformLayout();
            materialCard4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
