/*
 * Shows a window that lists each row of a given grid as a checkbox, so the user can tick the rows
 * that get supports. Ticking or unticking a box adds or removes that row's text in the shared
 * ChoosedSupportRows.choosedRows list. The Place button raises the external event passed to the
 * constructor and hides the window, leaving the placement work to that event's handler. The
 * constructor must build the controls first, then position and colour them, and only then read the
 * grid to create the checkboxes.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using MaterialSkin;
using MaterialSkin.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Font = System.Drawing.Font;
using Form = System.Windows.Forms.Form;
using Panel = System.Windows.Forms.Panel;
using Label = System.Windows.Forms.Label;

namespace Busbar_2019_2020_2021.Forms
{
    public class LineSelectionForm : MaterialForm
    {        
        private ExternalEvent xx;
        private UIApplication u;
        private UIDocument uidoc = null;
        private Document doc = null;
        /// <summary>
        /// Static and overwritten by each new instance in InitialzeItems; the Place handler hides
        /// whichever form it currently holds.
        /// </summary>
        public static MaterialForm activeForm;
        private Size formSize = new Size(700, 400);
        private DataGridView referenceDataGridView = null;
        private Form ownerForm = null;

        private Panel panel1;
        private MaterialButton placeSupportsBtn;
        private Label label1;
        private IContainer components = null;
       
        public LineSelectionForm(ExternalEvent e, UIApplication a, UIDocument UIdocument, Document _doc, Form OwnerForm,
            DataGridView dataGridView)
        {
            xx = e;
            u = a;
            uidoc = UIdocument;
            doc = _doc;
            ownerForm = OwnerForm;
            // InitializeComponent creates panel1 and label1, which the theme block below colours,
            // and sets the Width and Height that InitialzeItems uses for positioning.
            InitializeComponent();
            InitialzeItems();

            if (FormTheme.GetTheme().Equals(MaterialSkinManager.Themes.DARK))
            {
                panel1.BackColor = Color.FromArgb(64, 64, 64);
                label1.BackColor = Color.FromArgb(64, 64, 64);
                label1.ForeColor = Color.White;
            }
            else
            {
                panel1.BackColor = Color.White;
                label1.BackColor = Color.White;
                label1.ForeColor = Color.FromArgb(64, 64, 64);
            }

            // The grid must be stored before GenerateCheckBoxes runs, because that method reads
            // it.
            referenceDataGridView = dataGridView;
            GenerateCheckBoxes();
        }


        public void InitialzeItems()
        {

            // The form is placed by hand, a quarter of the size difference in from the owner's
            // top-left corner. For example, an owner at X 100 with width 1300 and a form 700 wide
            // gives 100 + (1300 - 700) / 4 = 250.
            StartPosition = FormStartPosition.Manual;

            // Calculate the desired position
            int xPos = ownerForm.Location.X + (ownerForm.Width - Width)/4;
            int yPos = ownerForm.Location.Y + (ownerForm.Height - Height)/4;

            // Set the new form's location
            Location = new Point(xPos, yPos);
            // TopMost keeps this window above Revit and the owner form while rows are ticked.
            TopMost = true;
            Size = formSize;
            activeForm = this;
            Refresh();
        }


        List<MaterialCheckbox> materialCheckboxes = new List<MaterialCheckbox>();

        private void GenerateCheckBoxes()
        {
            int locX = 20;
            int locY = 20;

            // Each row except the grid's blank new-entry row becomes one checkbox, stacked 50 px
            // apart starting at (20, 20); panel1 scrolls when the boxes overflow its height.
            foreach (DataGridViewRow row in referenceDataGridView.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }

                // Initialize rowContents to an empty string
                string rowContents = string.Empty;

                // Iterate through cells in the row and create a formatted string
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    // Append cell value to rowContents string
                    rowContents += GetCellText(row.Cells[i]);

                    // Add separator if not the last Cell
                    if (i < row.Cells.Count - 1)
                    {
                        // Cells are joined with "|", so cells A, null and C give "A|-|C"; this
                        // text is also the value stored in choosedRows.
                        rowContents += "|";
                    }
                }
                MaterialCheckbox tempMaterialCheckbox = CreateCheckBox(rowContents, locX, locY);
                materialCheckboxes.Add(tempMaterialCheckbox);
                panel1.Controls.Add(tempMaterialCheckbox);

                // Increment locY for the next checkbox
                locY += 50;
            }

            panel1.Refresh();
        }

        private MaterialCheckbox CreateCheckBox(string rowContents, int locX, int locY)
        {
            MaterialCheckbox checkBox = new MaterialCheckbox();
            // The name includes the Y position, and each row gets a new Y, so every checkbox in
            // the panel has its own name.
            checkBox.Name = "box_" + locX + "_" + locY;
            checkBox.Text = rowContents;
            checkBox.AutoSize = true;
            checkBox.Location = new Point(locX, locY);
            checkBox.CheckedChanged += CheckBox_CheckedChanged;
            checkBox.BringToFront();
            if (FormTheme.GetTheme().Equals(MaterialSkinManager.Themes.DARK))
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

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            MaterialCheckbox checkbox = sender as MaterialCheckbox;

            if (checkbox != null)
            {
                if (checkbox.Checked)
                {
                    // Entries are matched by checkbox text, so rows with identical content share
                    // one entry: ticking both adds it once, and unticking either one removes it.
                    if(!ChoosedSupportRows.choosedRows.Contains(checkbox.Text))
                    ChoosedSupportRows.choosedRows.Add(checkbox.Text);
                }
                else
                {
                    if (ChoosedSupportRows.choosedRows.Contains(checkbox.Text))
                    ChoosedSupportRows.choosedRows.Remove(checkbox.Text);                   
                }
                
            }

        }

        private void placeSupportsBtn_Click_1(object sender, EventArgs e)
        {
            // Raise only queues the event; Revit runs its handler after this click handler
            // returns, so the form is already hidden when placement happens.
            xx.Raise();
            activeForm.Hide();
        }

        internal static string GetCellText(DataGridViewCell cell)
        {
            string cellText = string.Empty;
            try
            {
                // A null value, or any exception while reading it, gives "-", so the row text
                // always has one field per cell.
                cellText = cell.Value?.ToString() ?? "-";
            }
            catch
            {
                cellText = "-";
            }
            return cellText;
        }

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
            panel1 = new Panel();
            placeSupportsBtn = new MaterialButton();
            label1 = new Label();
            SuspendLayout();

            // panel1
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel1.AutoScroll = true;
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Location = new Point(13, 90);
            panel1.Name = "panel1";
            panel1.Size = new Size(678, 255);
            panel1.TabIndex = 15;

            // placeSupportsBtn
            placeSupportsBtn.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            placeSupportsBtn.AutoSize = false;
            placeSupportsBtn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            placeSupportsBtn.Cursor = Cursors.Hand;
            placeSupportsBtn.Density = MaterialButton.MaterialButtonDensity.Default;
            placeSupportsBtn.Depth = 0;
            placeSupportsBtn.HighEmphasis = true;
            placeSupportsBtn.Icon = null;
            placeSupportsBtn.Location = new Point(541, 353);
            placeSupportsBtn.Margin = new Padding(3, 5, 3, 5);
            placeSupportsBtn.MouseState = MouseState.HOVER;
            placeSupportsBtn.Name = "placeSupportsBtn";
            placeSupportsBtn.NoAccentTextColor = Color.FromArgb(63, 81, 181);
            placeSupportsBtn.Size = new Size(150, 39);
            placeSupportsBtn.TabIndex = 13;
            placeSupportsBtn.Text = "Place";
            placeSupportsBtn.Type = MaterialButton.MaterialButtonType.Contained;
            placeSupportsBtn.UseAccentColor = false;
            placeSupportsBtn.UseVisualStyleBackColor = true;
            placeSupportsBtn.Click += placeSupportsBtn_Click_1;

            // label1
            label1.AutoSize = true;
            label1.Font = new Font("Arial", 20.25f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 162);
            label1.Location = new Point(7, 37);
            label1.Name = "label1";
            label1.Size = new Size(415, 32);
            label1.TabIndex = 16;
            label1.Text = "Select Lines for Placing Supports";

            // LineSelectionForm
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            ClientSize = new Size(700, 400);
            Controls.Add(label1);
            Controls.Add(panel1);
            Controls.Add(placeSupportsBtn);
            FormStyle = FormStyles.ActionBar_None;
            Name = "LineSelectionForm";
            Padding = new Padding(3, 24, 3, 3);
            StartPosition = FormStartPosition.Manual;
            Text = "LineSelectionForm";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
