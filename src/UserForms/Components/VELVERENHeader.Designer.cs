using System.Drawing;
using System.Windows.Forms;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;

namespace Busbar_2025.UserForms.Components
{
    partial class VELVERENHeader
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
            this.materialCard1 = new MaterialCard();
            this.panel1 = new Panel();
            this.materialSwitch1 = new MaterialSwitch();
            this.versionLabel = new MaterialLabel();
            this.pictureBox2 = new PictureBox();
            this.HeaderName = new MaterialLabel();
            this.materialCard1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = Color.FromArgb(255, 255, 255);
            this.materialCard1.Controls.Add(this.panel1);
            this.materialCard1.Controls.Add(this.materialSwitch1);
            this.materialCard1.Controls.Add(this.versionLabel);
            this.materialCard1.Controls.Add(this.pictureBox2);
            this.materialCard1.Controls.Add(this.HeaderName);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = DockStyle.Top;
            this.materialCard1.ForeColor = Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new Point(0, 0);
            this.materialCard1.Margin = new Padding(14);
            this.materialCard1.MouseState = MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new Padding(14);
            this.materialCard1.Size = new Size(812, 100);
            this.materialCard1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = Busbar_2025.Properties.Resources.logo1;
            this.panel1.BackgroundImageLayout = ImageLayout.Zoom;
            this.panel1.Cursor = Cursors.Hand;
            this.panel1.Location = new Point(6, 11);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(70, 72);
            this.panel1.TabIndex = 5;
            this.panel1.Click += new System.EventHandler(this.panel1_Click);
            // 
            // materialSwitch1
            // 
            this.materialSwitch1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.materialSwitch1.AutoSize = true;
            this.materialSwitch1.Cursor = Cursors.Hand;
            this.materialSwitch1.Depth = 0;
            this.materialSwitch1.Location = new Point(625, 49);
            this.materialSwitch1.Margin = new Padding(0);
            this.materialSwitch1.MouseLocation = new Point(-1, -1);
            this.materialSwitch1.MouseState = MouseState.HOVER;
            this.materialSwitch1.Name = "materialSwitch1";
            this.materialSwitch1.Ripple = true;
            this.materialSwitch1.Size = new Size(173, 37);
            this.materialSwitch1.TabIndex = 4;
            this.materialSwitch1.Text = "materialSwitch1";
            this.materialSwitch1.UseVisualStyleBackColor = true;
            // 
            // versionLabel
            // 
            this.versionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.versionLabel.AutoSize = true;
            this.versionLabel.Depth = 0;
            this.versionLabel.Font = new Font("Roboto", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.versionLabel.FontType = MaterialSkinManager.fontType.Caption;
            this.versionLabel.Location = new Point(653, 14);
            this.versionLabel.MouseState = MouseState.HOVER;
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new Size(145, 14);
            this.versionLabel.TabIndex = 3;
            this.versionLabel.Text = "VELVEREN Busbar Plug-In 1.0.1.0";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImageLayout = ImageLayout.Zoom;
            this.pictureBox2.Location = new Point(80, 17);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(200, 60);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 2;
            this.pictureBox2.TabStop = false;
            // 
            // HeaderName
            // 
            this.HeaderName.AutoSize = true;
            this.HeaderName.Depth = 0;
            this.HeaderName.Font = new Font("Roboto", 34F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.HeaderName.FontType = MaterialSkinManager.fontType.H4;
            this.HeaderName.Location = new Point(82, 29);
            this.HeaderName.MouseState = MouseState.HOVER;
            this.HeaderName.Name = "HeaderName";
            this.HeaderName.Size = new Size(180, 41);
            this.HeaderName.TabIndex = 1;
            this.HeaderName.Text = "Form Name";
            // 
            // VELVERENHeader
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.materialCard1);
            this.Name = "VELVERENHeader";
            this.Size = new Size(812, 110);
            this.materialCard1.ResumeLayout(false);
            this.materialCard1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
        }

        private MaterialCard materialCard1;
        private MaterialLabel HeaderName;
        private MaterialSwitch materialSwitch1;
        private MaterialLabel versionLabel;
        private PictureBox pictureBox2;
        private Panel panel1;
    }
}
