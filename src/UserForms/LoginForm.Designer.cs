namespace Busbar_2025.UserForms
{
    partial class LoginForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.materialCard2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
            this.signuplabel = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            this.velverenButton1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialButton();
            this.velverenLabel3 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel();
            this.textBox2 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            this.textBox1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.velverenHeader1 = new Busbar_2025.UserForms.Components.VELVERENHeader();
            this.materialCard2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // materialCard2
            // 
            this.materialCard2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard2.Controls.Add(this.signuplabel);
            this.materialCard2.Controls.Add(this.velverenButton1);
            this.materialCard2.Controls.Add(this.velverenLabel3);
            this.materialCard2.Controls.Add(this.textBox2);
            this.materialCard2.Controls.Add(this.textBox1);
            this.materialCard2.Controls.Add(this.pictureBox1);
            this.materialCard2.Depth = 0;
            this.materialCard2.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.materialCard2.Location = new System.Drawing.Point(4, 137);
            this.materialCard2.Margin = new System.Windows.Forms.Padding(16);
            this.materialCard2.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.materialCard2.Name = "materialCard2";
            this.materialCard2.Padding = new System.Windows.Forms.Padding(16);
            this.materialCard2.Size = new System.Drawing.Size(492, 557);
            this.materialCard2.TabIndex = 3;
            // 
            // signuplabel
            // 
            this.signuplabel.AutoSize = true;
            this.signuplabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.signuplabel.Depth = 0;
            this.signuplabel.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.signuplabel.FontType = Busbar_2025.MaterialSkinFiles.MaterialSkinManager.fontType.Subtitle1;
            this.signuplabel.Location = new System.Drawing.Point(224, 509);
            this.signuplabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.signuplabel.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.signuplabel.Name = "signuplabel";
            this.signuplabel.Size = new System.Drawing.Size(56, 19);
            this.signuplabel.TabIndex = 27;
            this.signuplabel.Text = "Sign Up";
            this.signuplabel.Click += new System.EventHandler(this.signuplabel_Click);
            // 
            // velverenButton1
            // 
            this.velverenButton1.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            this.velverenButton1.AutoSize = false;
            this.velverenButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.velverenButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.velverenButton1.Density = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            this.velverenButton1.Depth = 0;
            this.velverenButton1.HighEmphasis = true;
            this.velverenButton1.Icon = null;
            this.velverenButton1.Location = new System.Drawing.Point(75, 444);
            this.velverenButton1.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
            this.velverenButton1.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.velverenButton1.Name = "velverenButton1";
            this.velverenButton1.NoAccentTextColor = System.Drawing.Color.Empty;
            this.velverenButton1.Size = new System.Drawing.Size(350, 42);
            this.velverenButton1.TabIndex = 26;
            this.velverenButton1.TabStop = false;
            this.velverenButton1.Text = "LOGIN";
            this.velverenButton1.Type = Busbar_2025.MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            this.velverenButton1.UseAccentColor = false;
            this.velverenButton1.UseVisualStyleBackColor = true;
            this.velverenButton1.Click += new System.EventHandler(this.velverenButton1_Click);
            // 
            // velverenLabel3
            // 
            this.velverenLabel3.AutoSize = true;
            this.velverenLabel3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.velverenLabel3.Depth = 0;
            this.velverenLabel3.Font = new System.Drawing.Font("Roboto", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.velverenLabel3.Location = new System.Drawing.Point(293, 392);
            this.velverenLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.velverenLabel3.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.velverenLabel3.Name = "velverenLabel3";
            this.velverenLabel3.Size = new System.Drawing.Size(132, 19);
            this.velverenLabel3.TabIndex = 25;
            this.velverenLabel3.Text = "Forget Password ?";
            this.velverenLabel3.Click += new System.EventHandler(this.velverenLabel3_Click);
            // 
            // textBox2
            // 
            this.textBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.textBox2.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.textBox2.Depth = 0;
            this.textBox2.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.textBox2.HideSelection = true;
            this.textBox2.Hint = "Password";
            this.textBox2.LeadingIcon = Busbar_2025.Properties.Resources.baseline_fingerprint_black_24dp;
            this.textBox2.Location = new System.Drawing.Point(75, 314);
            this.textBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.textBox2.MaxLength = 32767;
            this.textBox2.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.textBox2.Name = "textBox2";
            this.textBox2.PasswordChar = '●';
            this.textBox2.PrefixSuffixText = null;
            this.textBox2.ReadOnly = false;
            this.textBox2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox2.SelectedText = "";
            this.textBox2.SelectionLength = 0;
            this.textBox2.SelectionStart = 0;
            this.textBox2.ShortcutsEnabled = true;
            this.textBox2.Size = new System.Drawing.Size(350, 48);
            this.textBox2.TabIndex = 2;
            this.textBox2.TabStop = false;
            this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.textBox2.TrailingIcon = null;
            this.textBox2.UseSystemPasswordChar = true;
            this.textBox2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox2_KeyUp);
            // 
            // textBox1
            // 
            this.textBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.textBox1.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.textBox1.Depth = 0;
            this.textBox1.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.textBox1.HideSelection = true;
            this.textBox1.Hint = "Email";
            this.textBox1.LeadingIcon = null;
            this.textBox1.Location = new System.Drawing.Point(75, 237);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.textBox1.MaxLength = 32767;
            this.textBox1.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.OUT;
            this.textBox1.Name = "textBox1";
            this.textBox1.PasswordChar = '\0';
            this.textBox1.PrefixSuffixText = null;
            this.textBox1.ReadOnly = false;
            this.textBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox1.SelectedText = "";
            this.textBox1.SelectionLength = 0;
            this.textBox1.SelectionStart = 0;
            this.textBox1.ShortcutsEnabled = true;
            this.textBox1.Size = new System.Drawing.Size(350, 48);
            this.textBox1.TabIndex = 1;
            this.textBox1.TabStop = false;
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.textBox1.TrailingIcon = null;
            this.textBox1.UseSystemPasswordChar = false;
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            this.textBox1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyUp);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Busbar_2025.Properties.Resources.login_new;
            this.pictureBox1.Location = new System.Drawing.Point(182, 59);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(109, 119);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 22;
            this.pictureBox1.TabStop = false;
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Login Form";
            this.velverenHeader1.Location = new System.Drawing.Point(4, 28);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(492, 110);
            this.velverenHeader1.TabIndex = 5;
            this.velverenHeader1.WebPage = "https://vendor-site.example/";
            // 
            // LoginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 700);
            this.Controls.Add(this.velverenHeader1);
            this.Controls.Add(this.materialCard2);
            this.FormStyle = Busbar_2025.MaterialSkinFiles.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "LoginForm";
            this.Padding = new System.Windows.Forms.Padding(4, 28, 4, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.LoginForm_Shown);
            this.materialCard2.ResumeLayout(false);
            this.materialCard2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard2;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 textBox2;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialTextBox2 textBox1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel velverenLabel3;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialButton velverenButton1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialLabel signuplabel;
        private Busbar_2025.UserForms.Components.VELVERENHeader velverenHeader1;
    }
}
