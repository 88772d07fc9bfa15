namespace Busbar_2019_2020_2021.UserForms
{
    partial class UserProjectsForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserProjectsForm));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.velverenHeader1 = new Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader();
            this.materialCard2 = new MaterialSkin.Controls.MaterialCard();
            this.DeleteBtn = new MaterialSkin.Controls.MaterialButton();
            this.EditBtn = new MaterialSkin.Controls.MaterialButton();
            this.AddNewBtn = new MaterialSkin.Controls.MaterialButton();
            this.projectDetailLabel = new MaterialSkin.Controls.MaterialLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.materialCard1 = new MaterialSkin.Controls.MaterialCard();
            this.CancelBtn = new MaterialSkin.Controls.MaterialButton();
            this.projectHistoryTextBox = new MaterialSkin.Controls.MaterialTextBox2();
            this.SaveBtn = new MaterialSkin.Controls.MaterialButton();
            this.projectCityCombBtn = new MaterialSkin.Controls.MaterialComboBox();
            this.projectCountryCombBtn = new MaterialSkin.Controls.MaterialComboBox();
            this.projectDescriptionTextBox = new MaterialSkin.Controls.MaterialMultiLineTextBox2();
            this.projectNumberTxtBox = new MaterialSkin.Controls.MaterialTextBox2();
            this.ProjectCoordinatorTxtBox = new MaterialSkin.Controls.MaterialTextBox2();
            this.projectNameTxtBox = new MaterialSkin.Controls.MaterialTextBox2();
            this.projectSectorCombBox = new MaterialSkin.Controls.MaterialComboBox();
            this.SelectAndCloseBtn = new MaterialSkin.Controls.MaterialButton();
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
            this.dataGridView1.Location = new System.Drawing.Point(3, 134);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(994, 273);
            this.dataGridView1.TabIndex = 1;
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Project Management";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 24);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(994, 110);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://vendor.example";
            // 
            // materialCard2
            // 
            this.materialCard2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.materialCard2.Controls.Add(this.DeleteBtn);
            this.materialCard2.Controls.Add(this.EditBtn);
            this.materialCard2.Controls.Add(this.AddNewBtn);
            this.materialCard2.Controls.Add(this.projectDetailLabel);
            this.materialCard2.Controls.Add(this.pictureBox1);
            this.materialCard2.Depth = 0;
            this.materialCard2.Dock = System.Windows.Forms.DockStyle.Top;
            this.materialCard2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCard2.Location = new System.Drawing.Point(3, 407);
            this.materialCard2.Margin = new System.Windows.Forms.Padding(14);
            this.materialCard2.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard2.Name = "materialCard2";
            this.materialCard2.Padding = new System.Windows.Forms.Padding(14);
            this.materialCard2.Size = new System.Drawing.Size(994, 50);
            this.materialCard2.TabIndex = 3;
            // 
            // DeleteBtn
            // 
            this.DeleteBtn.AutoSize = false;
            this.DeleteBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DeleteBtn.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.DeleteBtn.Depth = 0;
            this.DeleteBtn.HighEmphasis = true;
            this.DeleteBtn.Icon = null;
            this.DeleteBtn.Location = new System.Drawing.Point(876, 7);
            this.DeleteBtn.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.DeleteBtn.MouseState = MaterialSkin.MouseState.HOVER;
            this.DeleteBtn.Name = "DeleteBtn";
            this.DeleteBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.DeleteBtn.Size = new System.Drawing.Size(100, 36);
            this.DeleteBtn.TabIndex = 2;
            this.DeleteBtn.Text = "DELETE";
            this.DeleteBtn.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.DeleteBtn.UseAccentColor = false;
            this.DeleteBtn.UseVisualStyleBackColor = true;
            // 
            // EditBtn
            // 
            this.EditBtn.AutoSize = false;
            this.EditBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EditBtn.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.EditBtn.Depth = 0;
            this.EditBtn.HighEmphasis = true;
            this.EditBtn.Icon = null;
            this.EditBtn.Location = new System.Drawing.Point(768, 7);
            this.EditBtn.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.EditBtn.MouseState = MaterialSkin.MouseState.HOVER;
            this.EditBtn.Name = "EditBtn";
            this.EditBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.EditBtn.Size = new System.Drawing.Size(100, 36);
            this.EditBtn.TabIndex = 1;
            this.EditBtn.Text = "EDIT";
            this.EditBtn.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.EditBtn.UseAccentColor = false;
            this.EditBtn.UseVisualStyleBackColor = true;
            // 
            // AddNewBtn
            // 
            this.AddNewBtn.AutoSize = false;
            this.AddNewBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AddNewBtn.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.AddNewBtn.Depth = 0;
            this.AddNewBtn.HighEmphasis = true;
            this.AddNewBtn.Icon = null;
            this.AddNewBtn.Location = new System.Drawing.Point(660, 7);
            this.AddNewBtn.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.AddNewBtn.MouseState = MaterialSkin.MouseState.HOVER;
            this.AddNewBtn.Name = "AddNewBtn";
            this.AddNewBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.AddNewBtn.Size = new System.Drawing.Size(100, 36);
            this.AddNewBtn.TabIndex = 0;
            this.AddNewBtn.Text = "Add New";
            this.AddNewBtn.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.AddNewBtn.UseAccentColor = false;
            this.AddNewBtn.UseVisualStyleBackColor = true;
            // 
            // projectDetailLabel
            // 
            this.projectDetailLabel.AutoSize = true;
            this.projectDetailLabel.BackColor = System.Drawing.Color.Transparent;
            this.projectDetailLabel.Depth = 0;
            this.projectDetailLabel.Font = new System.Drawing.Font("Roboto", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.projectDetailLabel.FontType = MaterialSkin.MaterialSkinManager.fontType.H5;
            this.projectDetailLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.projectDetailLabel.Location = new System.Drawing.Point(34, 10);
            this.projectDetailLabel.MouseState = MaterialSkin.MouseState.HOVER;
            this.projectDetailLabel.Name = "projectDetailLabel";
            this.projectDetailLabel.Size = new System.Drawing.Size(158, 29);
            this.projectDetailLabel.TabIndex = 5;
            this.projectDetailLabel.Text = "Project Details";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::Busbar_2019_2020_2021.Properties.Resources.project;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(8, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 20);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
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
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCard1.Location = new System.Drawing.Point(3, 457);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(14);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(14);
            this.materialCard1.Size = new System.Drawing.Size(994, 290);
            this.materialCard1.TabIndex = 4;
            // 
            // CancelBtn
            // 
            this.CancelBtn.AutoSize = false;
            this.CancelBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelBtn.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.CancelBtn.Depth = 0;
            this.CancelBtn.HighEmphasis = true;
            this.CancelBtn.Icon = null;
            this.CancelBtn.Location = new System.Drawing.Point(767, 130);
            this.CancelBtn.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.CancelBtn.MouseState = MaterialSkin.MouseState.HOVER;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.CancelBtn.Size = new System.Drawing.Size(100, 36);
            this.CancelBtn.TabIndex = 19;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.CancelBtn.UseAccentColor = false;
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // projectHistoryTextBox
            // 
            this.projectHistoryTextBox.AnimateReadOnly = false;
            this.projectHistoryTextBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.projectHistoryTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.projectHistoryTextBox.Depth = 0;
            this.projectHistoryTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.projectHistoryTextBox.HideSelection = true;
            this.projectHistoryTextBox.Hint = "Project History";
            this.projectHistoryTextBox.LeadingIcon = null;
            this.projectHistoryTextBox.Location = new System.Drawing.Point(17, 234);
            this.projectHistoryTextBox.MaxLength = 32767;
            this.projectHistoryTextBox.MouseState = MaterialSkin.MouseState.OUT;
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
            this.SaveBtn.AutoSize = false;
            this.SaveBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SaveBtn.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.SaveBtn.Depth = 0;
            this.SaveBtn.HighEmphasis = true;
            this.SaveBtn.Icon = null;
            this.SaveBtn.Location = new System.Drawing.Point(875, 130);
            this.SaveBtn.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.SaveBtn.MouseState = MaterialSkin.MouseState.HOVER;
            this.SaveBtn.Name = "SaveBtn";
            this.SaveBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.SaveBtn.Size = new System.Drawing.Size(100, 36);
            this.SaveBtn.TabIndex = 18;
            this.SaveBtn.Text = "Save";
            this.SaveBtn.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.SaveBtn.UseAccentColor = false;
            this.SaveBtn.UseVisualStyleBackColor = true;
            // 
            // projectCityCombBtn
            // 
            this.projectCityCombBtn.AutoResize = false;
            this.projectCityCombBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.projectCityCombBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.projectCityCombBtn.Depth = 0;
            this.projectCityCombBtn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.projectCityCombBtn.DropDownHeight = 174;
            this.projectCityCombBtn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.projectCityCombBtn.DropDownWidth = 121;
            this.projectCityCombBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.projectCityCombBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.projectCityCombBtn.FormattingEnabled = true;
            this.projectCityCombBtn.Hint = "Project City";
            this.projectCityCombBtn.IntegralHeight = false;
            this.projectCityCombBtn.ItemHeight = 43;
            this.projectCityCombBtn.Location = new System.Drawing.Point(654, 72);
            this.projectCityCombBtn.MaxDropDownItems = 4;
            this.projectCityCombBtn.MouseState = MaterialSkin.MouseState.OUT;
            this.projectCityCombBtn.Name = "projectCityCombBtn";
            this.projectCityCombBtn.Size = new System.Drawing.Size(321, 49);
            this.projectCityCombBtn.StartIndex = 0;
            this.projectCityCombBtn.TabIndex = 16;
            // 
            // projectCountryCombBtn
            // 
            this.projectCountryCombBtn.AutoResize = false;
            this.projectCountryCombBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.projectCountryCombBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.projectCountryCombBtn.Depth = 0;
            this.projectCountryCombBtn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.projectCountryCombBtn.DropDownHeight = 174;
            this.projectCountryCombBtn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.projectCountryCombBtn.DropDownWidth = 121;
            this.projectCountryCombBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.projectCountryCombBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.projectCountryCombBtn.FormattingEnabled = true;
            this.projectCountryCombBtn.Hint = "Project Country";
            this.projectCountryCombBtn.IntegralHeight = false;
            this.projectCountryCombBtn.ItemHeight = 43;
            this.projectCountryCombBtn.Location = new System.Drawing.Point(654, 17);
            this.projectCountryCombBtn.MaxDropDownItems = 4;
            this.projectCountryCombBtn.MouseState = MaterialSkin.MouseState.OUT;
            this.projectCountryCombBtn.Name = "projectCountryCombBtn";
            this.projectCountryCombBtn.Size = new System.Drawing.Size(321, 49);
            this.projectCountryCombBtn.StartIndex = 0;
            this.projectCountryCombBtn.TabIndex = 15;
            // 
            // projectDescriptionTextBox
            // 
            this.projectDescriptionTextBox.AnimateReadOnly = false;
            this.projectDescriptionTextBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.projectDescriptionTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.projectDescriptionTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.projectDescriptionTextBox.Depth = 0;
            this.projectDescriptionTextBox.HideSelection = true;
            this.projectDescriptionTextBox.Hint = "Project Description";
            this.projectDescriptionTextBox.Location = new System.Drawing.Point(344, 17);
            this.projectDescriptionTextBox.MaxLength = 32767;
            this.projectDescriptionTextBox.MouseState = MaterialSkin.MouseState.OUT;
            this.projectDescriptionTextBox.Name = "projectDescriptionTextBox";
            this.projectDescriptionTextBox.PasswordChar = '\0';
            this.projectDescriptionTextBox.ReadOnly = false;
            this.projectDescriptionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.projectDescriptionTextBox.SelectedText = "";
            this.projectDescriptionTextBox.SelectionLength = 0;
            this.projectDescriptionTextBox.SelectionStart = 0;
            this.projectDescriptionTextBox.ShortcutsEnabled = true;
            this.projectDescriptionTextBox.Size = new System.Drawing.Size(304, 211);
            this.projectDescriptionTextBox.TabIndex = 14;
            this.projectDescriptionTextBox.TabStop = false;
            this.projectDescriptionTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.projectDescriptionTextBox.UseSystemPasswordChar = false;
            // 
            // projectNumberTxtBox
            // 
            this.projectNumberTxtBox.AnimateReadOnly = false;
            this.projectNumberTxtBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.projectNumberTxtBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.projectNumberTxtBox.Depth = 0;
            this.projectNumberTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.projectNumberTxtBox.HideSelection = true;
            this.projectNumberTxtBox.Hint = "Project Number";
            this.projectNumberTxtBox.LeadingIcon = null;
            this.projectNumberTxtBox.Location = new System.Drawing.Point(16, 71);
            this.projectNumberTxtBox.MaxLength = 32767;
            this.projectNumberTxtBox.MouseState = MaterialSkin.MouseState.OUT;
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
            this.ProjectCoordinatorTxtBox.AnimateReadOnly = false;
            this.ProjectCoordinatorTxtBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ProjectCoordinatorTxtBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.ProjectCoordinatorTxtBox.Depth = 0;
            this.ProjectCoordinatorTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ProjectCoordinatorTxtBox.HideSelection = true;
            this.ProjectCoordinatorTxtBox.Hint = "Project Coordinator";
            this.ProjectCoordinatorTxtBox.LeadingIcon = null;
            this.ProjectCoordinatorTxtBox.Location = new System.Drawing.Point(17, 125);
            this.ProjectCoordinatorTxtBox.MaxLength = 32767;
            this.ProjectCoordinatorTxtBox.MouseState = MaterialSkin.MouseState.OUT;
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
            this.projectNameTxtBox.AnimateReadOnly = false;
            this.projectNameTxtBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.projectNameTxtBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.projectNameTxtBox.Depth = 0;
            this.projectNameTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.projectNameTxtBox.HideSelection = true;
            this.projectNameTxtBox.Hint = "Project Name";
            this.projectNameTxtBox.LeadingIcon = null;
            this.projectNameTxtBox.Location = new System.Drawing.Point(17, 17);
            this.projectNameTxtBox.MaxLength = 32767;
            this.projectNameTxtBox.MouseState = MaterialSkin.MouseState.OUT;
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
            this.projectSectorCombBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.projectSectorCombBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.projectSectorCombBox.Depth = 0;
            this.projectSectorCombBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.projectSectorCombBox.DropDownHeight = 174;
            this.projectSectorCombBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.projectSectorCombBox.DropDownWidth = 121;
            this.projectSectorCombBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.projectSectorCombBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.projectSectorCombBox.FormattingEnabled = true;
            this.projectSectorCombBox.Hint = "Project Sector";
            this.projectSectorCombBox.IntegralHeight = false;
            this.projectSectorCombBox.ItemHeight = 43;
            this.projectSectorCombBox.Location = new System.Drawing.Point(17, 179);
            this.projectSectorCombBox.MaxDropDownItems = 4;
            this.projectSectorCombBox.MouseState = MaterialSkin.MouseState.OUT;
            this.projectSectorCombBox.Name = "projectSectorCombBox";
            this.projectSectorCombBox.Size = new System.Drawing.Size(321, 49);
            this.projectSectorCombBox.StartIndex = 0;
            this.projectSectorCombBox.TabIndex = 8;
            // 
            // SelectAndCloseBtn
            // 
            this.SelectAndCloseBtn.AutoSize = false;
            this.SelectAndCloseBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SelectAndCloseBtn.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.SelectAndCloseBtn.Depth = 0;
            this.SelectAndCloseBtn.HighEmphasis = true;
            this.SelectAndCloseBtn.Icon = null;
            this.SelectAndCloseBtn.Location = new System.Drawing.Point(655, 246);
            this.SelectAndCloseBtn.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.SelectAndCloseBtn.MouseState = MaterialSkin.MouseState.HOVER;
            this.SelectAndCloseBtn.Name = "SelectAndCloseBtn";
            this.SelectAndCloseBtn.NoAccentTextColor = System.Drawing.Color.Empty;
            this.SelectAndCloseBtn.Size = new System.Drawing.Size(320, 36);
            this.SelectAndCloseBtn.TabIndex = 3;
            this.SelectAndCloseBtn.Text = "Select and Close";
            this.SelectAndCloseBtn.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            this.SelectAndCloseBtn.UseAccentColor = false;
            this.SelectAndCloseBtn.UseVisualStyleBackColor = true;
            // 
            // UserProjectsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 750);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.materialCard2);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialSkin.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UserProjectsForm";
            this.Padding = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UserProjectsForm";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.materialCard2.ResumeLayout(false);
            this.materialCard2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.materialCard1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader velverenHeader1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private MaterialSkin.Controls.MaterialCard materialCard2;
        private MaterialSkin.Controls.MaterialButton AddNewBtn;
        private MaterialSkin.Controls.MaterialCard materialCard1;
        private MaterialSkin.Controls.MaterialButton CancelBtn;
        private MaterialSkin.Controls.MaterialTextBox2 projectHistoryTextBox;
        private MaterialSkin.Controls.MaterialButton SaveBtn;
        private MaterialSkin.Controls.MaterialComboBox projectCityCombBtn;
        private MaterialSkin.Controls.MaterialComboBox projectCountryCombBtn;
        private MaterialSkin.Controls.MaterialMultiLineTextBox2 projectDescriptionTextBox;
        private System.Windows.Forms.PictureBox pictureBox1;
        private MaterialSkin.Controls.MaterialTextBox2 projectNumberTxtBox;
        private MaterialSkin.Controls.MaterialTextBox2 ProjectCoordinatorTxtBox;
        private MaterialSkin.Controls.MaterialTextBox2 projectNameTxtBox;
        private MaterialSkin.Controls.MaterialComboBox projectSectorCombBox;
        private MaterialSkin.Controls.MaterialLabel projectDetailLabel;
        private MaterialSkin.Controls.MaterialButton SelectAndCloseBtn;
        private MaterialSkin.Controls.MaterialButton DeleteBtn;
        private MaterialSkin.Controls.MaterialButton EditBtn;
    }
}
