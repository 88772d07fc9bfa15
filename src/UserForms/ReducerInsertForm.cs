/*
 * Shows a form where the user picks the reducer's output current and busbar code, then stores the
 * picks in ReducerLineProperties and raises the insert event. Choices come from rows of
 * ProductStandarts.ProductValues whose column 1 is the main group and column 2 the material name;
 * column 3 holds the current rating and column 4 the code. Load appends the line's current to the
 * read-only box, and Shown fills the current list. Selecting a current refills the code list, and
 * the button checks both and raises the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Busbar_2025.UserForms.Components;

namespace Busbar_2025.UserForms
{
	public class ReducerInsertForm : MaterialForm
	{
		/// <summary>
		/// Set when no lower rating exists, so the form closes itself right after showing its
		/// message.
		/// </summary>
		private bool needToClose;
		private ExternalEvent insertEvent;
		private UIApplication uiApplication;
		private System.ComponentModel.IContainer components;
		private MaterialCard materialCard2;
		private MaterialTextBox2 velverenTextBox1;
		private MaterialComboBox code;
		private MaterialComboBox amper;
		private MaterialButton materialButton1;
		private VELVERENHeader velverenHeader1;
		
		public ReducerInsertForm(ExternalEvent insertEvent, UIApplication uiApplication)
		{
			this.insertEvent = insertEvent;
			this.uiApplication = uiApplication;
			InitializeComponent();
			MaterialSkinInitialize();
			GeneralInitialize();
		}
		
		void MaterialSkinInitialize()
		{
			MaterialSkinInitializer MSinitializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(550, 520));
			MSinitializer.Initialize();
		}
		
		void GeneralInitialize()
		{
			velverenTextBox1.Enabled = false;
		}

		void materialButton1_Click(object sender, EventArgs e)
		{
			if (code.Text.Length > 0 && amper.Text.Length > 0)
			{
                // The picks go into shared static properties because the event handler runs later
                // in Revit's context and reads them from there.
                ReducerLineProperties.Product_Output_Amper = amper.SelectedItem.ToString();
                ReducerLineProperties.Product_Output_Code = code.SelectedItem.ToString();
                insertEvent.Raise();
                Close();
            }
            else
            {
				MaterialSnackBar SnackBarMessage = new MaterialSnackBar("Please Select Reducer Output Amper Rate or Busbar Code!", 3000);
				SnackBarMessage.Show(this);
            }
		}
		
        public void ControlComboBoxes()
        {
	        try
	        {
		        int count = 0;
		        List<int> list = new List<int>();
		        // Material codes are turned into names via Get_BusbarMaterial so they can be
		        // compared with column 2.
		        foreach (List<string> current in ProductStandarts.ProductValues)
		        {
			        if (current[1].Equals(ProductStandarts.Main_Group) && this.Get_BusbarMaterial(ReducerLineProperties.ProductMaterial.ToString()).Equals(current[2]))
			        {
				        list.Add(Convert.ToInt32(current[3]));
			        }
		        }
                // With ratings listed 400, 630, 800, 1000 and a line rated 1000, reversing gives
                // 1000, 800, 630, 400, and the loop adds 800 and 630: at most two ratings strictly
                // below the line's.
                list.Reverse();
		        for (int num = 0; num < list.Count(); num++)
		        {
			        if (Convert.ToInt32(ReducerLineProperties.ProductAmper.ToString()) > list[num] && count < 2)
			        {
				        amper.Items.Add(list[num].ToString());
				        count++;
			        }
		        }
		        try
		        {
			        if (amper.Items.Count.Equals(0))
			        {
				        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please choose a line with an amperage greater than " + ReducerLineProperties.ProductAmper.ToString() + "!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        this.needToClose = true;
			        }
			        else
			        {
				        // Selecting index 0 raises SelectedIndexChanged, which fills the code list
				        // for that rating.
				        amper.SelectedIndex = 0;
			        }
		        }
		        catch
		        {
		        }
	        }
	        catch
	        {
	        }
            if (this.needToClose)
            {
                base.Close();
            }
        }

		private string Get_BusbarMaterial(string value)
		{
			// Maps material code "1" to "Aluminium" and "2" to "Copper"; any other value gives
			// null.
			if (string.Compare(value, "1") == 0)
			{
				return "Aluminium";
			}

			if (string.Compare(value, "2") == 0)
			{
				return "Copper";
			}

			return null;
		}
		
		public void ControlBusbarCode()
		{
			// Clearing first keeps codes from piling up, since both amper events call this method
			// for one change.
			code.Items.Clear();
			foreach (List<string> current in ProductStandarts.ProductValues)
			{
				if (current[1].Equals(ProductStandarts.Main_Group) && this.Get_BusbarMaterial(ReducerLineProperties.ProductMaterial.ToString()).Equals(current[2]) && amper.SelectedItem.ToString().Equals(current[3]))
				{
					code.Items.Add(current[4]);
				}
			}
			code.SelectedIndex = 0;
		}
		
		void amper_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ControlBusbarCode();
		}
		
		void ReducerInsertForm_Load(object sender, EventArgs e)
		{
			// Runs before Shown, so the box text is set before the combo boxes are filled.
			velverenTextBox1.Text = velverenTextBox1.Text + " " + ReducerLineProperties.ProductAmper.ToString();
        }
		
		void amper_SelectedIndexChanged(object sender, EventArgs e)
		{
			ControlBusbarCode();
		}
		
		void ReducerInsertForm_Shown(object sender, EventArgs e)
		{
			this.ControlComboBoxes();
			this.CenterToScreen();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout and wires the button click, both amper selection events, and the Load
		/// and Shown handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.materialCard2 = new MaterialCard();
			this.materialButton1 = new MaterialButton();
			this.code = new MaterialComboBox();
			this.amper = new MaterialComboBox();
			this.velverenTextBox1 = new MaterialTextBox2();
			this.velverenHeader1 = new VELVERENHeader();
			this.materialCard2.SuspendLayout();
			this.SuspendLayout();
			// 
			// materialCard2
			// 
			this.materialCard2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.materialCard2.Controls.Add(this.materialButton1);
			this.materialCard2.Controls.Add(this.code);
			this.materialCard2.Controls.Add(this.amper);
			this.materialCard2.Controls.Add(this.velverenTextBox1);
			this.materialCard2.Depth = 0;
			this.materialCard2.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
			this.materialCard2.Location = new System.Drawing.Point(4, 141);
			this.materialCard2.Margin = new System.Windows.Forms.Padding(16);
			this.materialCard2.MouseState = MouseState.HOVER;
			this.materialCard2.Name = "materialCard2";
			this.materialCard2.Padding = new System.Windows.Forms.Padding(16);
			this.materialCard2.Size = new System.Drawing.Size(542, 370);
			this.materialCard2.TabIndex = 2;
			// 
			// materialButton1
			// 
			this.materialButton1.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
			this.materialButton1.AutoSize = false;
			this.materialButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.materialButton1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.materialButton1.Density = MaterialButton.MaterialButtonDensity.Default;
			this.materialButton1.Depth = 0;
			this.materialButton1.HighEmphasis = true;
			this.materialButton1.Icon = null;
			this.materialButton1.Location = new System.Drawing.Point(37, 305);
			this.materialButton1.Margin = new System.Windows.Forms.Padding(5, 7, 5, 7);
			this.materialButton1.MouseState = MouseState.HOVER;
			this.materialButton1.Name = "materialButton1";
			this.materialButton1.NoAccentTextColor = System.Drawing.Color.Empty;
			this.materialButton1.Size = new System.Drawing.Size(468, 42);
			this.materialButton1.TabIndex = 3;
			this.materialButton1.Text = "INSERT REDUCER";
			this.materialButton1.Type = MaterialButton.MaterialButtonType.Contained;
			this.materialButton1.UseAccentColor = false;
			this.materialButton1.UseVisualStyleBackColor = true;
			this.materialButton1.Click += new System.EventHandler(this.materialButton1_Click);
			// 
			// code
			// 
			this.code.AutoResize = false;
			this.code.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.code.Cursor = System.Windows.Forms.Cursors.Hand;
			this.code.Depth = 0;
			this.code.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.code.DropDownHeight = 174;
			this.code.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.code.DropDownWidth = 121;
			this.code.Font = new System.Drawing.Font("Roboto Medium", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.code.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
			this.code.FormattingEnabled = true;
			this.code.Hint = "Busbar Code";
			this.code.IntegralHeight = false;
			this.code.ItemHeight = 43;
			this.code.Location = new System.Drawing.Point(37, 226);
			this.code.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.code.MaxDropDownItems = 4;
			this.code.MouseState = MouseState.OUT;
			this.code.Name = "code";
			this.code.Size = new System.Drawing.Size(470, 49);
			this.code.StartIndex = 0;
			this.code.TabIndex = 2;
			// 
			// amper
			// 
			this.amper.AutoResize = false;
			this.amper.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.amper.Cursor = System.Windows.Forms.Cursors.Hand;
			this.amper.Depth = 0;
			this.amper.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.amper.DropDownHeight = 174;
			this.amper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.amper.DropDownWidth = 121;
			this.amper.Font = new System.Drawing.Font("Roboto Medium", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.amper.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
			this.amper.FormattingEnabled = true;
			this.amper.Hint = "Reducer Output Amper Rate";
			this.amper.IntegralHeight = false;
			this.amper.ItemHeight = 43;
			this.amper.Location = new System.Drawing.Point(37, 159);
			this.amper.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.amper.MaxDropDownItems = 4;
			this.amper.MouseState = MouseState.OUT;
			this.amper.Name = "amper";
			this.amper.Size = new System.Drawing.Size(470, 49);
			this.amper.StartIndex = 0;
			this.amper.TabIndex = 1;
			this.amper.SelectedIndexChanged += new System.EventHandler(this.amper_SelectedIndexChanged);
			this.amper.SelectionChangeCommitted += new System.EventHandler(this.amper_SelectionChangeCommitted);
			// 
			// velverenTextBox1
			// 
			this.velverenTextBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.velverenTextBox1.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.velverenTextBox1.Depth = 0;
			this.velverenTextBox1.Font = new System.Drawing.Font("Roboto", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.velverenTextBox1.HideSelection = true;
			this.velverenTextBox1.Hint = "Selected Line's Amper Rate";
			this.velverenTextBox1.LeadingIcon = null;
			this.velverenTextBox1.Location = new System.Drawing.Point(37, 55);
			this.velverenTextBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.velverenTextBox1.MaxLength = 32767;
			this.velverenTextBox1.MouseState = MouseState.OUT;
			this.velverenTextBox1.Name = "velverenTextBox1";
			this.velverenTextBox1.PasswordChar = '\0';
			this.velverenTextBox1.PrefixSuffixText = null;
			this.velverenTextBox1.ReadOnly = true;
			this.velverenTextBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.velverenTextBox1.SelectedText = "";
			this.velverenTextBox1.SelectionLength = 0;
			this.velverenTextBox1.SelectionStart = 0;
			this.velverenTextBox1.ShortcutsEnabled = true;
			this.velverenTextBox1.Size = new System.Drawing.Size(470, 48);
			this.velverenTextBox1.TabIndex = 0;
			this.velverenTextBox1.TabStop = false;
			this.velverenTextBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.velverenTextBox1.TrailingIcon = null;
			this.velverenTextBox1.UseSystemPasswordChar = false;
			// 
			// velverenHeader1
			// 
			this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
			this.velverenHeader1.FormHeaderName = "Reducer Form";
			this.velverenHeader1.Location = new System.Drawing.Point(4, 28);
			this.velverenHeader1.Name = "velverenHeader1";
			this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
			this.velverenHeader1.Size = new System.Drawing.Size(542, 110);
			this.velverenHeader1.TabIndex = 0;
			this.velverenHeader1.WebPage = "https://vendor-site.example/";
			// 
			// ReducerInsertForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(550, 520);
			this.Controls.Add(this.velverenHeader1);
			this.Controls.Add(this.materialCard2);
			this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
			this.Location = new System.Drawing.Point(0, 0);
			this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.Name = "ReducerInsertForm";
			this.Padding = new System.Windows.Forms.Padding(4, 28, 4, 3);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.ReducerInsertForm_Load);
			this.Shown += new System.EventHandler(this.ReducerInsertForm_Shown);
			this.materialCard2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
