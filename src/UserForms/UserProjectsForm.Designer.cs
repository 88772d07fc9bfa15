namespace Busbar_2025.UserForms
{
    partial class UserProjectsForm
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
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.velverenHeader1 = new Busbar_2025.UserForms.Components.VELVERENHeader();
            this.materialCard2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
            this.DeleteBtn = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.EditBtn = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.AddNewBtn = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.projectDetailLabel = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.materialCard1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
            this.CancelBtn = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.projectHistoryTextBox = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            this.SaveBtn = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.projectCityCombBtn = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
            this.projectCountryCombBtn = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
            this.projectDescriptionTextBox = new Busbar_2025.MaterialSkinFiles.Controls.MaterialMultiLineTextBox2();
            this.projectNumberTxtBox = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            this.ProjectCoordinatorTxtBox = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            this.projectNameTxtBox = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            this.projectSectorCombBox = new Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox();
            this.SelectAndCloseBtn = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.materialCard2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.materialCard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridView1.GridColor = System.Drawing.SystemColors.ControlDarkDark;
            this.dataGridView1.Location = new System.Drawing.Point(4, 138);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(992, 273);
            this.dataGridView1.TabIndex = 1;
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Project Management";
            this.velverenHeader1.Location = new System.Drawing.Point(4, 28);
            this.velverenHeader1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(992, 110);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://vendor.example";
            // 
            // materialCard2
            // 
            this.materialCard2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard2.Controls.Add(this.DeleteBtn);
            this.materialCard2.Controls.Add(this.EditBtn);
            this.materialCard2.Controls.Add(this.AddNewBtn);
            this.materialCard2.Controls.Add(this.projectDetailLabel);
            this.materialCard2.Controls.Add(this.pictureBox1);
            this.materialCard2.Depth = 0;
            this.materialCard2.Dock = System.Windows.Forms.DockStyle.Top;
            this.materialCard2.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.materialCard2.Location = new System.Drawing.Point(4, 411);
            this.materialCard2.Margin = new System.Windows.Forms.Padding(16);
            this.materialCard2.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.materialCard2.Name = "materialCard2";
            this.materialCard2.Padding = new System.Windows.Forms.Padding(16);
            this.materialCard2.Size = new System.Drawing.Size(992, 50);
            this.materialCard2.TabIndex = 3;
            // 
            // DeleteBtn
            // 
            this.DeleteBtn.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.DeleteBtn.AutoSize = false;
            this.DeleteBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DeleteBtn.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.DeleteBtn.Depth = 0;
            this.DeleteBtn.HighEmphasis = true;
            this.DeleteBtn.Icon = null;
            this.DeleteBtn.Location = new System.Drawing.Point(871, 6);
            this.DeleteBtn.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.DeleteBtn.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.DeleteBtn.Name = "DeleteBtn";
            this.DeleteBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.DeleteBtn.Size = new System.Drawing.Size(100, 36);
            this.DeleteBtn.TabIndex = 2;
            this.DeleteBtn.Text = "DELETE";
            this.DeleteBtn.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.DeleteBtn.UseAccentColor = false;
            this.DeleteBtn.UseVisualStyleBackColor = true;
            // 
            // EditBtn
            // 
            this.EditBtn.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.EditBtn.AutoSize = false;
            this.EditBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EditBtn.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.EditBtn.Depth = 0;
            this.EditBtn.HighEmphasis = true;
            this.EditBtn.Icon = null;
            this.EditBtn.Location = new System.Drawing.Point(761, 6);
            this.EditBtn.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.EditBtn.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.EditBtn.Name = "EditBtn";
            this.EditBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.EditBtn.Size = new System.Drawing.Size(100, 36);
            this.EditBtn.TabIndex = 1;
            this.EditBtn.Text = "EDIT";
            this.EditBtn.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.EditBtn.UseAccentColor = false;
            this.EditBtn.UseVisualStyleBackColor = true;
            // 
            // AddNewBtn
            // 
            this.AddNewBtn.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.AddNewBtn.AutoSize = false;
            this.AddNewBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AddNewBtn.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.AddNewBtn.Depth = 0;
            this.AddNewBtn.HighEmphasis = true;
            this.AddNewBtn.Icon = null;
            this.AddNewBtn.Location = new System.Drawing.Point(651, 6);
            this.AddNewBtn.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.AddNewBtn.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.AddNewBtn.Name = "AddNewBtn";
            this.AddNewBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.AddNewBtn.Size = new System.Drawing.Size(100, 36);
            this.AddNewBtn.TabIndex = 0;
            this.AddNewBtn.Text = "Add New";
            this.AddNewBtn.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.AddNewBtn.UseAccentColor = false;
            this.AddNewBtn.UseVisualStyleBackColor = true;
            // 
            // projectDetailLabel
            // 
            this.projectDetailLabel.AutoSize = true;
            this.projectDetailLabel.BackColor = System.Drawing.Color.Transparent;
            this.projectDetailLabel.Depth = 0;
            this.projectDetailLabel.Font = new System.Drawing.Font("Roboto", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.projectDetailLabel.FontType = Busbar_2025.MaterialSkinFiles.MaterialSkinManager.fontType.H5;
            this.projectDetailLabel.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.projectDetailLabel.Location = new System.Drawing.Point(40, 12);
            this.projectDetailLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.projectDetailLabel.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.projectDetailLabel.Name = "projectDetailLabel";
            this.projectDetailLabel.Size = new System.Drawing.Size(158, 29);
            this.projectDetailLabel.TabIndex = 5;
            this.projectDetailLabel.Text = "Project Details";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = Busbar_2025.Properties.Resources.project;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(9, 17);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(23, 23);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard1.Controls.Add(this.CancelBtn);
            this.materialCard1.Controls.Add(this.projectHistoryTextBox);
            this.materialCard1.Controls.Add(this.SaveBtn);
            this.materialCard1.Controls.Add(this.projectCityCombBtn);
            this.materialCard1.Controls.Add(this.projectCountryCombBtn);
            this.materialCard1.Controls.Add(this.projectDescriptionTextBox);
            this.materialCard1.Controls.Add(this.projectNumberTxtBox);
            this.materialCard1.Controls.Add(this.ProjectCoordinatorTxtBox);
            this.materialCard1.Controls.Add(this.projectNameTxtBox);
            this.materialCard1.Controls.Add(this.projectSectorCombBox);
            this.materialCard1.Controls.Add(this.SelectAndCloseBtn);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new System.Drawing.Point(4, 461);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(16);
            this.materialCard1.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(16);
            this.materialCard1.Size = new System.Drawing.Size(992, 286);
            this.materialCard1.TabIndex = 4;
            // 
            // CancelBtn
            // 
            this.CancelBtn.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.CancelBtn.AutoSize = false;
            this.CancelBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelBtn.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.CancelBtn.Depth = 0;
            this.CancelBtn.HighEmphasis = true;
            this.CancelBtn.Icon = null;
            this.CancelBtn.Location = new System.Drawing.Point(761, 117);
            this.CancelBtn.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.CancelBtn.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.CancelBtn.Size = new System.Drawing.Size(100, 36);
            this.CancelBtn.TabIndex = 19;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.CancelBtn.UseAccentColor = false;
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // projectHistoryTextBox
            // 
            this.projectHistoryTextBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.projectHistoryTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.projectHistoryTextBox.Depth = 0;
            this.projectHistoryTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.projectHistoryTextBox.HideSelection = true;
            this.projectHistoryTextBox.Hint = "Project History";
            this.projectHistoryTextBox.LeadingIcon = null;
            this.projectHistoryTextBox.Location = new System.Drawing.Point(11, 226);
            this.projectHistoryTextBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.projectHistoryTextBox.MaxLength = 32767;
            this.projectHistoryTextBox.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.projectHistoryTextBox.Name = "projectHistoryTextBox";
            this.projectHistoryTextBox.PasswordChar = '\0';
            this.projectHistoryTextBox.PrefixSuffixText = null;
            this.projectHistoryTextBox.ReadOnly = false;
            this.projectHistoryTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.projectHistoryTextBox.SelectedText = "";
            this.projectHistoryTextBox.SelectionLength = 0;
            this.projectHistoryTextBox.SelectionStart = 0;
            this.projectHistoryTextBox.ShortcutsEnabled = true;
            this.projectHistoryTextBox.Size = new System.Drawing.Size(631, 48);
            this.projectHistoryTextBox.TabIndex = 17;
            this.projectHistoryTextBox.TabStop = false;
            this.projectHistoryTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.projectHistoryTextBox.TrailingIcon = null;
            this.projectHistoryTextBox.UseSystemPasswordChar = false;
            // 
            // SaveBtn
            // 
            this.SaveBtn.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.SaveBtn.AutoSize = false;
            this.SaveBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SaveBtn.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.SaveBtn.Depth = 0;
            this.SaveBtn.HighEmphasis = true;
            this.SaveBtn.Icon = null;
            this.SaveBtn.Location = new System.Drawing.Point(871, 117);
            this.SaveBtn.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.SaveBtn.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.SaveBtn.Name = "SaveBtn";
            this.SaveBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.SaveBtn.Size = new System.Drawing.Size(100, 36);
            this.SaveBtn.TabIndex = 18;
            this.SaveBtn.Text = "Save";
            this.SaveBtn.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.SaveBtn.UseAccentColor = false;
            this.SaveBtn.UseVisualStyleBackColor = true;
            // 
            // projectCityCombBtn
            // 
            this.projectCityCombBtn.AutoResize = false;
            this.projectCityCombBtn.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.projectCityCombBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.projectCityCombBtn.Depth = 0;
            this.projectCityCombBtn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.projectCityCombBtn.DropDownHeight = 174;
            this.projectCityCombBtn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.projectCityCombBtn.DropDownWidth = 121;
            this.projectCityCombBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.projectCityCombBtn.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.projectCityCombBtn.FormattingEnabled = true;
            this.projectCityCombBtn.Hint = "Project City";
            this.projectCityCombBtn.IntegralHeight = false;
            this.projectCityCombBtn.ItemHeight = 43;
            this.projectCityCombBtn.Location = new System.Drawing.Point(651, 64);
            this.projectCityCombBtn.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.projectCityCombBtn.MaxDropDownItems = 4;
            this.projectCityCombBtn.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.projectCityCombBtn.Name = "projectCityCombBtn";
            this.projectCityCombBtn.Size = new System.Drawing.Size(321, 49);
            this.projectCityCombBtn.StartIndex = 0;
            this.projectCityCombBtn.TabIndex = 16;
            // 
            // projectCountryCombBtn
            // 
            this.projectCountryCombBtn.AutoResize = false;
            this.projectCountryCombBtn.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.projectCountryCombBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.projectCountryCombBtn.Depth = 0;
            this.projectCountryCombBtn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.projectCountryCombBtn.DropDownHeight = 174;
            this.projectCountryCombBtn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.projectCountryCombBtn.DropDownWidth = 121;
            this.projectCountryCombBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.projectCountryCombBtn.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.projectCountryCombBtn.FormattingEnabled = true;
            this.projectCountryCombBtn.Hint = "Project Country";
            this.projectCountryCombBtn.IntegralHeight = false;
            this.projectCountryCombBtn.ItemHeight = 43;
            this.projectCountryCombBtn.Location = new System.Drawing.Point(651, 9);
            this.projectCountryCombBtn.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.projectCountryCombBtn.MaxDropDownItems = 4;
            this.projectCountryCombBtn.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.projectCountryCombBtn.Name = "projectCountryCombBtn";
            this.projectCountryCombBtn.Size = new System.Drawing.Size(321, 49);
            this.projectCountryCombBtn.StartIndex = 0;
            this.projectCountryCombBtn.TabIndex = 15;
            // 
            // projectDescriptionTextBox
            // 
            this.projectDescriptionTextBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.projectDescriptionTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.projectDescriptionTextBox.Depth = 0;
            this.projectDescriptionTextBox.Hint = "Project Description";
            this.projectDescriptionTextBox.Location = new System.Drawing.Point(338, 9);
            this.projectDescriptionTextBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.projectDescriptionTextBox.MaxLength = 32767;
            this.projectDescriptionTextBox.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.projectDescriptionTextBox.Name = "projectDescriptionTextBox";
            this.projectDescriptionTextBox.ReadOnly = false;
            this.projectDescriptionTextBox.SelectedText = "";
            this.projectDescriptionTextBox.SelectionLength = 0;
            this.projectDescriptionTextBox.SelectionStart = 0;
            this.projectDescriptionTextBox.Size = new System.Drawing.Size(304, 211);
            this.projectDescriptionTextBox.TabIndex = 14;
            this.projectDescriptionTextBox.TabStop = false;
            // 
            // projectNumberTxtBox
            // 
            this.projectNumberTxtBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.projectNumberTxtBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.projectNumberTxtBox.Depth = 0;
            this.projectNumberTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.projectNumberTxtBox.HideSelection = true;
            this.projectNumberTxtBox.Hint = "Project Number";
            this.projectNumberTxtBox.LeadingIcon = null;
            this.projectNumberTxtBox.Location = new System.Drawing.Point(9, 63);
            this.projectNumberTxtBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.projectNumberTxtBox.MaxLength = 32767;
            this.projectNumberTxtBox.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.projectNumberTxtBox.Name = "projectNumberTxtBox";
            this.projectNumberTxtBox.PasswordChar = '\0';
            this.projectNumberTxtBox.PrefixSuffixText = null;
            this.projectNumberTxtBox.ReadOnly = false;
            this.projectNumberTxtBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.projectNumberTxtBox.SelectedText = "";
            this.projectNumberTxtBox.SelectionLength = 0;
            this.projectNumberTxtBox.SelectionStart = 0;
            this.projectNumberTxtBox.ShortcutsEnabled = true;
            this.projectNumberTxtBox.Size = new System.Drawing.Size(321, 48);
            this.projectNumberTxtBox.TabIndex = 11;
            this.projectNumberTxtBox.TabStop = false;
            this.projectNumberTxtBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.projectNumberTxtBox.TrailingIcon = null;
            this.projectNumberTxtBox.UseSystemPasswordChar = false;
            // 
            // ProjectCoordinatorTxtBox
            // 
            this.ProjectCoordinatorTxtBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ProjectCoordinatorTxtBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.ProjectCoordinatorTxtBox.Depth = 0;
            this.ProjectCoordinatorTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ProjectCoordinatorTxtBox.HideSelection = true;
            this.ProjectCoordinatorTxtBox.Hint = "Project Coordinator";
            this.ProjectCoordinatorTxtBox.LeadingIcon = null;
            this.ProjectCoordinatorTxtBox.Location = new System.Drawing.Point(9, 117);
            this.ProjectCoordinatorTxtBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ProjectCoordinatorTxtBox.MaxLength = 32767;
            this.ProjectCoordinatorTxtBox.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.ProjectCoordinatorTxtBox.Name = "ProjectCoordinatorTxtBox";
            this.ProjectCoordinatorTxtBox.PasswordChar = '\0';
            this.ProjectCoordinatorTxtBox.PrefixSuffixText = null;
            this.ProjectCoordinatorTxtBox.ReadOnly = false;
            this.ProjectCoordinatorTxtBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ProjectCoordinatorTxtBox.SelectedText = "";
            this.ProjectCoordinatorTxtBox.SelectionLength = 0;
            this.ProjectCoordinatorTxtBox.SelectionStart = 0;
            this.ProjectCoordinatorTxtBox.ShortcutsEnabled = true;
            this.ProjectCoordinatorTxtBox.Size = new System.Drawing.Size(321, 48);
            this.ProjectCoordinatorTxtBox.TabIndex = 10;
            this.ProjectCoordinatorTxtBox.TabStop = false;
            this.ProjectCoordinatorTxtBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.ProjectCoordinatorTxtBox.TrailingIcon = null;
            this.ProjectCoordinatorTxtBox.UseSystemPasswordChar = false;
            // 
            // projectNameTxtBox
            // 
            this.projectNameTxtBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.projectNameTxtBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.projectNameTxtBox.Depth = 0;
            this.projectNameTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.projectNameTxtBox.HideSelection = true;
            this.projectNameTxtBox.Hint = "Project Name";
            this.projectNameTxtBox.LeadingIcon = null;
            this.projectNameTxtBox.Location = new System.Drawing.Point(9, 9);
            this.projectNameTxtBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.projectNameTxtBox.MaxLength = 32767;
            this.projectNameTxtBox.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.projectNameTxtBox.Name = "projectNameTxtBox";
            this.projectNameTxtBox.PasswordChar = '\0';
            this.projectNameTxtBox.PrefixSuffixText = null;
            this.projectNameTxtBox.ReadOnly = false;
            this.projectNameTxtBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.projectNameTxtBox.SelectedText = "";
            this.projectNameTxtBox.SelectionLength = 0;
            this.projectNameTxtBox.SelectionStart = 0;
            this.projectNameTxtBox.ShortcutsEnabled = true;
            this.projectNameTxtBox.Size = new System.Drawing.Size(321, 48);
            this.projectNameTxtBox.TabIndex = 9;
            this.projectNameTxtBox.TabStop = false;
            this.projectNameTxtBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.projectNameTxtBox.TrailingIcon = null;
            this.projectNameTxtBox.UseSystemPasswordChar = false;
            // 
            // projectSectorCombBox
            // 
            this.projectSectorCombBox.AutoResize = false;
            this.projectSectorCombBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.projectSectorCombBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.projectSectorCombBox.Depth = 0;
            this.projectSectorCombBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.projectSectorCombBox.DropDownHeight = 174;
            this.projectSectorCombBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.projectSectorCombBox.DropDownWidth = 121;
            this.projectSectorCombBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.projectSectorCombBox.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.projectSectorCombBox.FormattingEnabled = true;
            this.projectSectorCombBox.Hint = "Project Sector";
            this.projectSectorCombBox.IntegralHeight = false;
            this.projectSectorCombBox.ItemHeight = 43;
            this.projectSectorCombBox.Location = new System.Drawing.Point(9, 171);
            this.projectSectorCombBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.projectSectorCombBox.MaxDropDownItems = 4;
            this.projectSectorCombBox.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.projectSectorCombBox.Name = "projectSectorCombBox";
            this.projectSectorCombBox.Size = new System.Drawing.Size(321, 49);
            this.projectSectorCombBox.StartIndex = 0;
            this.projectSectorCombBox.TabIndex = 8;
            // 
            // SelectAndCloseBtn
            // 
            this.SelectAndCloseBtn.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.SelectAndCloseBtn.AutoSize = false;
            this.SelectAndCloseBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SelectAndCloseBtn.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.SelectAndCloseBtn.Depth = 0;
            this.SelectAndCloseBtn.HighEmphasis = true;
            this.SelectAndCloseBtn.Icon = null;
            this.SelectAndCloseBtn.Location = new System.Drawing.Point(651, 238);
            this.SelectAndCloseBtn.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.SelectAndCloseBtn.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.SelectAndCloseBtn.Name = "SelectAndCloseBtn";
            this.SelectAndCloseBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.SelectAndCloseBtn.Size = new System.Drawing.Size(320, 36);
            this.SelectAndCloseBtn.TabIndex = 3;
            this.SelectAndCloseBtn.Text = "Select and Close";
            this.SelectAndCloseBtn.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.SelectAndCloseBtn.UseAccentColor = false;
            this.SelectAndCloseBtn.UseVisualStyleBackColor = true;
            // 
            // UserProjectsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 750);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.materialCard2);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = Busbar_2025.MaterialSkinFiles.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "UserProjectsForm";
            this.Padding = new System.Windows.Forms.Padding(4, 28, 4, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UserProjectsForm";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.materialCard2.ResumeLayout(false);
            this.materialCard2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.materialCard1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Busbar_2025.UserForms.Components.VELVERENHeader velverenHeader1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard2;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton AddNewBtn;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton CancelBtn;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 projectHistoryTextBox;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton SaveBtn;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox projectCityCombBtn;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox projectCountryCombBtn;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialMultiLineTextBox2 projectDescriptionTextBox;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 projectNumberTxtBox;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 ProjectCoordinatorTxtBox;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 projectNameTxtBox;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox projectSectorCombBox;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel projectDetailLabel;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton SelectAndCloseBtn;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton DeleteBtn;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton EditBtn;
    }
}
