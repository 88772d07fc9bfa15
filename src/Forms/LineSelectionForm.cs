/*
 * Shows one checkbox per row of a given grid so the user can pick which lines get supports, then
 * hands off to a Revit external event. Each row's cell values are joined into that checkbox's
 * text. Checking or unchecking a box adds or removes that text in the static
 * ChoosedSupportRows.choosedRows list, which the event handler clears after placing. The Place
 * button raises the event and hides the form. The constructor positions the form relative to its
 * owner and must store the grid before GenerateCheckBoxes runs.
 */
using Autodesk.Revit.UI;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;



namespace Busbar_2025.Forms
{
    public class LineSelectionForm : MaterialForm
    {
        /// <summary>
        /// The Place button raises this event, and its handler runs later in Revit's API context.
        /// </summary>
        ExternalEvent placeSupportsEvent;
        UIApplication uiApplication;       
        UIDocument uidoc;
        Autodesk.Revit.DB.Document doc;
        /// <summary>
        /// InitialzeItems sets this to the most recently constructed form, and the Place button
        /// hides whichever form it points to.
        /// </summary>
        public static MaterialForm activeForm;
        private System.Windows.Forms.DataGridView referenceDataGridView;
        private Form ownerForm;
        /// <remarks>Required designer variable.</remarks>
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private MaterialButton placeSupportsBtn;
        private Label label1;

        /// <summary>
        /// This size is applied after positioning, so the placement offset uses the designer size,
        /// not this one.
        /// </summary>
        private Size formSize = new Size(700, 400);

        private List<MaterialCheckbox> materialCheckboxes = new List<MaterialCheckbox>();

        public LineSelectionForm(ExternalEvent placeSupportsEvent, UIApplication uiApplication, UIDocument UIdocument, Autodesk.Revit.DB.Document _doc, Form OwnerForm, DataGridView dataGridView)
        {
            this.placeSupportsEvent = placeSupportsEvent;
            this.uiApplication = uiApplication;
            uidoc = UIdocument;
            doc = _doc;
            ownerForm = OwnerForm;
            // InitializeComponent must run first so that panel1 and label1 exist before the theme
            // colors below are set.
            InitializeComponent();
            InitialzeItems();

            if (Commands.FormTheme.GetTheme().Equals(MaterialSkinManager.Themes.DARK))
            {
                panel1.BackColor = Color.FromArgb(64,64,64);
                label1.BackColor = Color.FromArgb(64, 64, 64);
                label1.ForeColor = Color.White;
            }
            else
            {
                panel1.BackColor = Color.White;
                label1.BackColor = Color.White;
                label1.ForeColor = Color.FromArgb(64, 64, 64);
            }

            // The grid is stored here because GenerateCheckBoxes reads it.
            referenceDataGridView = dataGridView;
            GenerateCheckBoxes();
        }

        public void InitialzeItems()
        {
            this.StartPosition = FormStartPosition.Manual;
            // Ana penceredeki ownerForm'un konumu alınıyor
            int ownerX = ownerForm.Location.X;
            int ownerY = ownerForm.Location.Y;
            int ownerWidth = ownerForm.Width;
            int ownerHeight = ownerForm.Height;

            // Bu formun boyutları alınıyor
            int formWidth = this.Width;
            int formHeight = this.Height;

            // Places the form a quarter of the spare space in from the owner's top-left corner.
            // For example, an owner at (100, 100) sized 1000×800 and a form of 700×400 give (175,
            // 200). A form larger than its owner gets a negative offset.
            int x = ownerX + (ownerWidth - formWidth) / 4;
            int y = ownerY + (ownerHeight - formHeight) / 4;

            // Hesaplanan konuma taşı
            this.Location = new Point(x, y);
            this.TopMost = true;

            this.Size = formSize;
            activeForm = this;
            this.Refresh();
        }

        private void GenerateCheckBoxes()
        {
            // Returns "-" for a null cell value or if reading the value throws, so every cell adds
            // a visible entry.
            string GetCellValue(DataGridViewCell cell)
            {
                string value = string.Empty;
                try
                {
                    value = cell.Value?.ToString() ?? "-";
                }
                catch
                {
                    value = "-";
                }
                return value;
            }

            int locX = 20, locY = 20;
            // Checkbox positions step 50 pixels down from (20, 20), one per row, and the grid's
            // blank new-row placeholder is skipped.
            foreach (DataGridViewRow row in referenceDataGridView.Rows)
            {
                if (!row.IsNewRow)
                {
                    string rowContents = string.Empty;
                    // Tüm hücre değerlerini "|" ile ayırarak birleştirin
                    for (int i = 0; i < row.Cells.Count; i++)
                    {
                        // Cells are joined with "|", so values "A", null and 3 give "A|-|3". This
                        // text is also the key stored in the shared list.
                        rowContents += GetCellValue(row.Cells[i]);
                        if (i != row.Cells.Count - 1)
                        {
                            rowContents += "|";
                        }
                    }

                    // CheckBox oluştur
                    MaterialCheckbox checkBox = CreateCheckBox(rowContents, locX, locY);
                    materialCheckboxes.Add(checkBox);
                    panel1.Controls.Add(checkBox);

                    locY += 50;
                }
            }
            panel1.Refresh();
        }

        private MaterialCheckbox CreateCheckBox(string rowContents, int locX, int locY)
        {
            MaterialCheckbox checkBox = new MaterialCheckbox();
            // The name is built from the position, giving box_20_70 for the second row.
            checkBox.Name = "box_" + locX.ToString() + "_" + locY.ToString();
            checkBox.Text = rowContents;
            checkBox.AutoSize = true;
            checkBox.Location = new Point(locX, locY);
            checkBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged); // Etkinlik
            checkBox.BringToFront();

            if (Commands.FormTheme.GetTheme().Equals(MaterialSkinManager.Themes.DARK))
            {
                checkBox.BackColor = Color.FromArgb(64, 64, 64);
                checkBox.ForeColor = Color.White;
            }
            else
            {
                checkBox.BackColor = Color.White;
                checkBox.ForeColor = Color.FromArgb(64, 64, 64);
            }

            return checkBox;
        }

        /// <summary>
        /// Keeps the shared list in step with the boxes, using the checkbox text as the key. The
        /// Contains checks stop duplicates from being added. Two rows with identical text share one
        /// entry, so unchecking either box removes it.
        /// </summary>
        private void CheckBox_CheckedChanged(object? sender, EventArgs e)
        {
            // Seçilen checkbox'ı bulun
            MaterialCheckbox? selectedCheckbox = sender as MaterialCheckbox;

            if (selectedCheckbox != null)
            {
                if (selectedCheckbox.Checked)
                {
                    if (!ChoosedSupportRows.choosedRows.Contains(selectedCheckbox.Text))
                    {
                        ChoosedSupportRows.choosedRows.Add(selectedCheckbox.Text);
                    }
                }
                else
                {
                    if (ChoosedSupportRows.choosedRows.Contains(selectedCheckbox.Text))
                    {
                        ChoosedSupportRows.choosedRows.Remove(selectedCheckbox.Text);
                    }
                }

            }
        }


        private void placeSupportsBtn_Click_1(object sender, EventArgs e)
        {
            // Raise only asks Revit to call the handler's Execute later, and the form is hidden,
            // not closed, until then.
            placeSupportsEvent.Raise();
            activeForm.Hide();
           
        }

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
            panel1 = new Panel();
            placeSupportsBtn = new MaterialButton();
            label1 = new Label();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.AutoScroll = true;
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Location = new Point(15, 104);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(663, 225);
            panel1.TabIndex = 15;
            // 
            // placeSupportsBtn
            // 
            placeSupportsBtn.AccentTextColor = Color.FromArgb(255, 64, 129);
            placeSupportsBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            placeSupportsBtn.AutoSize = false;
            placeSupportsBtn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            placeSupportsBtn.Cursor = Cursors.Hand;
            placeSupportsBtn.Density = MaterialButton.MaterialButtonDensity.Default;
            placeSupportsBtn.Depth = 0;
            placeSupportsBtn.HighEmphasis = true;
            placeSupportsBtn.Icon = null;
            placeSupportsBtn.Location = new Point(542, 338);
            placeSupportsBtn.Margin = new Padding(4, 6, 4, 6);
            placeSupportsBtn.MouseState = MaterialSkinFiles.MouseState.HOVER;
            placeSupportsBtn.Name = "placeSupportsBtn";
            placeSupportsBtn.NoAccentTextColor = Color.FromArgb(63, 81, 181);
            placeSupportsBtn.Size = new Size(136, 39);
            placeSupportsBtn.TabIndex = 13;
            placeSupportsBtn.Text = "Place";
            placeSupportsBtn.Type = MaterialButton.MaterialButtonType.Contained;
            placeSupportsBtn.UseAccentColor = false;
            placeSupportsBtn.UseVisualStyleBackColor = true;
            placeSupportsBtn.Click += placeSupportsBtn_Click_1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Arial", 20.25F, FontStyle.Regular, GraphicsUnit.Point, 162);
            label1.Location = new Point(8, 43);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(415, 32);
            label1.TabIndex = 16;
            label1.Text = "Select Lines for Placing Supports";
            // 
            // LineSelectionForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            ClientSize = new Size(700, 400);
            Controls.Add(placeSupportsBtn);
            Controls.Add(label1);
            Controls.Add(panel1);
            FormStyle = FormStyles.ActionBar_None;
            Location = new Point(0, 0);
            Margin = new Padding(4, 3, 4, 3);
            Name = "LineSelectionForm";
            Padding = new Padding(4, 28, 4, 3);
            StartPosition = FormStartPosition.Manual;
            Text = "LineSelectionForm";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion


    }
}
