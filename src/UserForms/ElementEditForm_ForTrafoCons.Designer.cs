namespace Busbar_2025.UserForms
{
    partial class ElementEditForm_ForTrafoCons
    {
        private System.ComponentModel.IContainer components = null;

        private Busbar_2025.UserForms.Components.VELVERENHeader velverenHeader1;
        private Busbar_2025.MaterialSkinFiles.Controls.MaterialCard materialCard1;

        private void InitializeComponent()
        {
            this.velverenHeader1 = new Busbar_2025.UserForms.Components.VELVERENHeader();
            this.materialCard1 = new Busbar_2025.MaterialSkinFiles.Controls.MaterialCard();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Element Edit Form";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 24);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(694, 100);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://vendor.example/";
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new System.Drawing.Point(3, 124);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(14);
            this.materialCard1.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(14);
            this.materialCard1.Size = new System.Drawing.Size(694, 473);
            this.materialCard1.TabIndex = 1;
            // 
            // ElementEditForm_ForTrafoCons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 600);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = Busbar_2025.MaterialSkinFiles.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Name = "ElementEditForm_ForTrafoCons";
            this.Padding = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ElementEditForm";
            this.ResumeLayout(false);
        }
    }
}
