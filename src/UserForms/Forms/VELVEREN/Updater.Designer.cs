using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.UserForms.Components;
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.UserForms
{
    partial class UpdateForm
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
            materialCard2 = new MaterialCard();
            progressBar1 = new MaterialProgressBar();
            downloadProcessLabel = new MaterialLabel();
            newVersionLabel = new MaterialLabel();
            oldVersionLabel = new MaterialLabel();
            velverenLabel2 = new MaterialLabel();
            pictureBox1 = new PictureBox();
            velverenHeader1 = new VELVERENHeader();
            materialCard2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // materialCard2
            // 
            materialCard2.BackColor = Color.FromArgb(255, 255, 255);
            materialCard2.Controls.Add(progressBar1);
            materialCard2.Controls.Add(downloadProcessLabel);
            materialCard2.Controls.Add(newVersionLabel);
            materialCard2.Controls.Add(oldVersionLabel);
            materialCard2.Controls.Add(velverenLabel2);
            materialCard2.Controls.Add(pictureBox1);
            materialCard2.Depth = 0;
            materialCard2.ForeColor = Color.FromArgb(222, 0, 0, 0);
            materialCard2.Location = new Point(4, 140);
            materialCard2.Margin = new Padding(16);
            materialCard2.MouseState = MouseState.HOVER;
            materialCard2.Name = "materialCard2";
            materialCard2.Padding = new Padding(16);
            materialCard2.Size = new Size(592, 312);
            materialCard2.TabIndex = 2;
            // 
            // progressBar1
            // 
            progressBar1.Depth = 0;
            progressBar1.Location = new Point(19, 283);
            progressBar1.Margin = new Padding(4, 3, 4, 3);
            progressBar1.MouseState = MouseState.HOVER;
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(555, 5);
            progressBar1.TabIndex = 13;
            // 
            // downloadProcessLabel
            // 
            downloadProcessLabel.AutoSize = true;
            downloadProcessLabel.Depth = 0;
            downloadProcessLabel.Font = new Font("Roboto", 24F, FontStyle.Bold, GraphicsUnit.Pixel);
            downloadProcessLabel.FontType = MaterialSkinManager.fontType.H5;
            downloadProcessLabel.Location = new Point(18, 238);
            downloadProcessLabel.Margin = new Padding(4, 0, 4, 0);
            downloadProcessLabel.MouseState = MouseState.HOVER;
            downloadProcessLabel.Name = "downloadProcessLabel";
            downloadProcessLabel.Size = new Size(27, 29);
            downloadProcessLabel.TabIndex = 12;
            downloadProcessLabel.Text = "11";
            // 
            // newVersionLabel
            // 
            newVersionLabel.AutoSize = true;
            newVersionLabel.Depth = 0;
            newVersionLabel.Font = new Font("Roboto", 24F, FontStyle.Bold, GraphicsUnit.Pixel);
            newVersionLabel.FontType = MaterialSkinManager.fontType.H5;
            newVersionLabel.Location = new Point(450, 180);
            newVersionLabel.Margin = new Padding(4, 0, 4, 0);
            newVersionLabel.MouseState = MouseState.HOVER;
            newVersionLabel.Name = "newVersionLabel";
            newVersionLabel.Size = new Size(125, 29);
            newVersionLabel.TabIndex = 11;
            newVersionLabel.Text = "Updating to";
            // 
            // oldVersionLabel
            // 
            oldVersionLabel.AutoSize = true;
            oldVersionLabel.Depth = 0;
            oldVersionLabel.Font = new Font("Roboto", 24F, FontStyle.Bold, GraphicsUnit.Pixel);
            oldVersionLabel.FontType = MaterialSkinManager.fontType.H5;
            oldVersionLabel.Location = new Point(13, 187);
            oldVersionLabel.Margin = new Padding(4, 0, 4, 0);
            oldVersionLabel.MouseState = MouseState.HOVER;
            oldVersionLabel.Name = "oldVersionLabel";
            oldVersionLabel.Size = new Size(125, 29);
            oldVersionLabel.TabIndex = 10;
            oldVersionLabel.Text = "Updating to";
            // 
            // velverenLabel2
            // 
            velverenLabel2.AutoSize = true;
            velverenLabel2.Depth = 0;
            velverenLabel2.Font = new Font("Roboto", 48F, FontStyle.Bold, GraphicsUnit.Pixel);
            velverenLabel2.FontType = MaterialSkinManager.fontType.H3;
            velverenLabel2.Location = new Point(165, 139);
            velverenLabel2.Margin = new Padding(4, 0, 4, 0);
            velverenLabel2.MouseState = MouseState.HOVER;
            velverenLabel2.Name = "velverenLabel2";
            velverenLabel2.Size = new Size(248, 58);
            velverenLabel2.TabIndex = 9;
            velverenLabel2.Text = "Updating to";
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = Color.Transparent;
            pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
            pictureBox1.Image = Busbar_2025.Properties.Resources.updategif;
            pictureBox1.Location = new Point(236, 27);
            pictureBox1.Margin = new Padding(4, 3, 4, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(100, 100);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 8;
            pictureBox1.TabStop = false;
            // 
            // velverenHeader1
            // 
            velverenHeader1.Dock = DockStyle.Top;
            velverenHeader1.FormHeaderName = "Update";
            velverenHeader1.Location = new Point(4, 28);
            velverenHeader1.Name = "velverenHeader1";
            velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            velverenHeader1.Size = new Size(592, 110);
            velverenHeader1.TabIndex = 3;
            velverenHeader1.WebPage = "https://www.vendor.example/";
            // 
            // UpdateForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(600, 460);
            Controls.Add(velverenHeader1);
            Controls.Add(materialCard2);
            FormStyle = MaterialForm.FormStyles.ActionBar_None;
            Location = new Point(0, 0);
            Margin = new Padding(4, 3, 4, 3);
            Name = "UpdateForm";
            Padding = new Padding(4, 28, 4, 3);
            StartPosition = FormStartPosition.CenterScreen;
            Load += UpdateForm_Load;
            Shown += UpdateForm_Shown;
            materialCard2.ResumeLayout(false);
            materialCard2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }

        private MaterialCard materialCard2;
        private PictureBox pictureBox1;
        private MaterialLabel velverenLabel2;
        private MaterialLabel newVersionLabel;
        private MaterialLabel oldVersionLabel;
        private MaterialLabel downloadProcessLabel;
        private MaterialProgressBar progressBar1;
        private VELVERENHeader velverenHeader1;
    }
}
