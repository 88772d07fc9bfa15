/*
 * Dialog that builds a table of levels from a floor elevation, a slab thickness and a floor count,
 * and passes the rows on as FictiveLevel objects. CREATE fills the grid and disables itself; CLEAR
 * empties it and enables CREATE again. Editing a row's elevation or thickness recomputes the
 * dependent columns. The final button copies every row into the static `levels` list, raises the
 * external event and closes the form. `levels` is emptied on Load and on a failed conversion, so
 * on a raise it holds only this form's rows.
 */
using Busbar_2019_2020_2021.Commands.App.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.UserForms.Components;
using MaterialSkin;
using MaterialSkin.Controls;

namespace Busbar_2019_2020_2021.UserForms
{
    public class ShaftBusbarForm : MaterialForm
    {
        /// <summary>
        /// Static and public, so it outlives the form and is the one place the generated rows are
        /// handed on.
        /// </summary>
        public static List<FictiveLevel> levels = new List<FictiveLevel>();
        private ExternalEvent x;
        private UIApplication u;
        private MaterialCard materialCard2;
        private MaterialTextBox2 Thickness;
        private MaterialLabel materialLabel1;
        private MaterialTextBox2 Elevation;
        private MaterialCard materialCard3;
        private MaterialButton materialButton2;
        private MaterialButton materialButton1;
        private MaterialTextBox2 FloorCount;
        private MaterialButton velverenButton1;
        private MaterialCard materialCard4;
        private MaterialLabel materialLabel2;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column6;
        private VELVERENHeader velverenHeader1;
        private IContainer components = null;

        /// <summary>
        /// InitializeComponent must run before MaterialSkinInitialize, which reads controls of
        /// velverenHeader1 that do not exist until then.
        /// </summary>
        public ShaftBusbarForm(ExternalEvent e, UIApplication a)
        {
            x = e;
            u = a;
            InitializeComponent();
            MaterialSkinInitialize();
        }

        private void MaterialSkinInitialize()
        {
            // The size given here matches the ClientSize set in InitializeComponent.
            MaterialSkinInitializer materialSkinInitializer = 
                new MaterialSkinInitializer(
                    this, 
                    velverenHeader1.materialSwitch, 
                    velverenHeader1.materialLabel, 
                    new Size(966, 635));
            
            materialSkinInitializer.Initialize();
        }

        private void ShaftBusbarForm_Load(object sender, EventArgs e)
        {
            // Emptying the shared list here keeps rows from an earlier dialog out of this one.
            Start();
        }

        void Start()
        {
            levels.Clear();
        }

        void ClearBoxes()
        {
            Elevation.Text = string.Empty;
            Thickness.Text = string.Empty;
            FloorCount.Text = string.Empty;
        }

        /// <summary>
        /// Only the grid and text boxes are reset; `levels` is untouched.
        /// </summary>
        private void materialButton2_Click(object sender, EventArgs e)
        {
            ClearBoxes();
            materialButton1.Enabled = true;
            dataGridView1.Rows.Clear();
        }

        /// <summary>
        /// Grid columns are 0 name, 1 elevation, 2 thickness, 3 bottom, 4 up, 5 floor height.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

            int selectedRow = e.RowIndex;
            int selectedIndex = selectedRow;

            if (e.ColumnIndex.Equals(1))
            {
                //Starting From Selected Row
                try
                {
                    // Cascades from the edited row down: each row's up becomes bottom + elevation,
                    // and the next row's bottom takes that up. Example: three rows of elevation
                    // 3000, and row 1 is changed to 4000. Row 1 up becomes 3000+4000=7000, row 2
                    // bottom becomes 7000 and row 2 up becomes 10000.
                    int firstRowIndex = selectedIndex;
                    for (int i = selectedRow; i < dataGridView1.Rows.Count; i++)
                    {
                        int a = int.Parse(dataGridView1.Rows[firstRowIndex].Cells[3].Value.ToString()) +
                                int.Parse(dataGridView1.Rows[firstRowIndex].Cells[1].Value.ToString());
                        dataGridView1.Rows[firstRowIndex].Cells[4].Value = a;
                        firstRowIndex++;

                        try
                        {
                            if (firstRowIndex < dataGridView1.Rows.Count)
                            {
                                dataGridView1.Rows[firstRowIndex].Cells[3].Value =
                                    dataGridView1.Rows[firstRowIndex - 1].Cells[4].Value;
                            }
                        }
                        catch
                        {
                            // ignored
                        }

                    }

                    // Only the edited row's floor height is refreshed, as elevation minus
                    // thickness; a parse failure earlier in the loop skips this and leaves later
                    // rows as they were.
                    dataGridView1.Rows[selectedRow].Cells[5].Value =
                        int.Parse(dataGridView1.Rows[selectedRow].Cells[1].Value.ToString()) -
                        int.Parse(dataGridView1.Rows[selectedRow].Cells[2].Value.ToString());

                }
                catch (Exception)
                {
                    //ignored
                }
            }
            else if (e.ColumnIndex.Equals(2))
            {
                try
                {
                    // A thickness edit changes only this row's floor height; bottom and up do not
                    // depend on thickness.
                    int a = int.Parse(dataGridView1.Rows[selectedIndex].Cells[1].Value.ToString()) -
                            int.Parse(dataGridView1.Rows[selectedIndex].Cells[2].Value.ToString());
                    dataGridView1.Rows[selectedIndex].Cells[5].Value = a;
                }
                catch
                {
                    // ignored
                }
            }

        }

        /// <summary>
        /// True only when all three boxes have text; it does not check that the text is a number.
        /// </summary>
        private bool TextBoxesControl()
        {
            if (Elevation.Text.ToString().Length > 0 &&
                Thickness.Text.ToString().Length > 0 &&
                FloorCount.Text.ToString().Length > 0)
            {
                return true;
            }

            return false;
        }

        private void materialButton1_Click(object sender, EventArgs e)
        {
            if (TextBoxesControl() == true)
            {
                int elevation = int.Parse(Elevation.Text);
                int thickness = int.Parse(Thickness.Text);

                // Integer division: with elevation 3001 the limit is 1500, so thickness 1500
                // passes and 1501 shows the snackbar.
                if (thickness <= elevation / 2)
                {

                    try
                    {

                        int bottom = 0;
                        int up = elevation;

                        for (int i = 0; i < int.Parse(FloorCount.Text); i++)
                        {
                            // Row i gets bottom i×elevation and up (i+1)×elevation. Example:
                            // elevation 3000, thickness 200, 3 floors gives rows (0, 3000, 2800),
                            // (3000, 6000, 2800), (6000, 9000, 2800).
                            dataGridView1.Rows.Add($"Custom Level {i + 1}",
                                Elevation.Text,
                                Thickness.Text,
                                bottom.ToString(),
                                up.ToString(),
                                (elevation - thickness).ToString());

                            bottom = bottom + elevation;
                            up = bottom + elevation;

                            // Rows[i] matches the new row only because the grid starts empty;
                            // disabling CREATE until CLEAR keeps it that way. Making columns 3–5
                            // read-only leaves the name, elevation and thickness as the only user
                            // edits.
                            dataGridView1.Rows[i].Cells[3].ReadOnly = true;
                            dataGridView1.Rows[i].Cells[4].ReadOnly = true;
                            dataGridView1.Rows[i].Cells[5].ReadOnly = true;
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    dataGridView1.ForeColor = Color.FromArgb(64, 64, 64);
                    dataGridView1.Refresh();
                    materialButton1.Enabled = false;
                    materialButton2.Enabled = true;
                }
                else
                {
                    MaterialSnackBar SnackBarMessage = new MaterialSnackBar("Thickness value must be smaller than Elevation !", 4000);
                    SnackBarMessage.Show(this);
                }
            }
            else
            {
                MaterialSnackBar SnackBarMessage = new MaterialSnackBar("Please enter values first !", 4000);
                SnackBarMessage.Show(this);
            }
        }

        private void velverenButton1_Click(object sender, EventArgs e)
        {
            // An empty Elevation box blocks the handoff even when rows exist.
            if (dataGridView1.Rows.Count > 0 && Elevation.Text.Length > 0)
            {
                try
                {
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    // Rows are appended to whatever `levels` already holds; it is emptied on Load,
                    // so normally only this grid's rows are present.
                    FictiveLevel fictiveLevel = new FictiveLevel()
                    {
                        Name = dataGridView1.Rows[i].Cells[0].Value.ToString(),
                        Elevation = int.Parse(dataGridView1.Rows[i].Cells[1].Value.ToString()),
                        Thickness = int.Parse(dataGridView1.Rows[i].Cells[2].Value.ToString()),
                        Bottom = int.Parse(dataGridView1.Rows[i].Cells[3].Value.ToString()),
                        Up = int.Parse(dataGridView1.Rows[i].Cells[4].Value.ToString()),
                        FloorHeight = int.Parse(dataGridView1.Rows[i].Cells[5].Value.ToString())
                    };

                    levels.Add(fictiveLevel);
                }
                }
                catch (Exception)
                {
                    // Any null cell or non-integer text discards every level built so far, so a
                    // partial list is never handed on.
                    levels.Clear();
                    MaterialSnackBar SnackBarMessage = new MaterialSnackBar("Please enter valid values !", 4000);
                    SnackBarMessage.Show(this);
                    return;
                }

                // Raise returns at once without waiting for the event's handler, so `levels` must
                // be complete beforehand.
                x.Raise();
                Close();

            }
        }

        private void characterControl(object sender, KeyPressEventArgs e)
        {
            // Blocks typed characters other than digits while keeping Backspace and other control
            // keys. It is attached to Elevation, Thickness and FloorCount.
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void ShaftBusbarForm_Shown(object sender, EventArgs e)
        {
            CenterToScreen();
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
        /// Besides layout, this wires the buttons, the grid's CellValueChanged and the KeyPress
        /// filter. The grid disallows user row adds and deletes, so only CREATE and CLEAR change
        /// the row count.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ShaftBusbarForm));
            materialCard2 = new MaterialCard();
            materialButton2 = new MaterialButton();
            materialButton1 = new MaterialButton();
            FloorCount = new MaterialTextBox2();
            Thickness = new MaterialTextBox2();
            materialLabel1 = new MaterialLabel();
            Elevation = new MaterialTextBox2();
            materialCard3 = new MaterialCard();
            materialLabel2 = new MaterialLabel();
            velverenButton1 = new MaterialButton();
            materialCard4 = new MaterialCard();
            dataGridView1 = new DataGridView();
            Column1 = new DataGridViewTextBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            Column4 = new DataGridViewTextBoxColumn();
            Column5 = new DataGridViewTextBoxColumn();
            Column6 = new DataGridViewTextBoxColumn();
            velverenHeader1 = new VELVERENHeader();
            materialCard2.SuspendLayout();
            materialCard3.SuspendLayout();
            materialCard4.SuspendLayout();
            ((ISupportInitialize)dataGridView1).BeginInit();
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
            materialCard2.Location = new Point(3, 135);
            materialCard2.Margin = new Padding(14);
            materialCard2.MouseState = MouseState.HOVER;
            materialCard2.Name = "materialCard2";
            materialCard2.Padding = new Padding(14);
            materialCard2.Size = new Size(248, 494);
            materialCard2.TabIndex = 2;
            // 
            // materialButton2
            // 
            materialButton2.AutoSize = false;
            materialButton2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            materialButton2.Cursor = Cursors.Hand;
            materialButton2.Density = MaterialButton.MaterialButtonDensity.Default;
            materialButton2.Depth = 0;
            materialButton2.FlatStyle = FlatStyle.Flat;
            materialButton2.HighEmphasis = true;
            materialButton2.Icon = null;
            materialButton2.Location = new Point(18, 399);
            materialButton2.Margin = new Padding(4, 6, 4, 6);
            materialButton2.MouseState = MouseState.HOVER;
            materialButton2.Name = "materialButton2";
            materialButton2.NoAccentTextColor = Color.Empty;
            materialButton2.Size = new Size(207, 36);
            materialButton2.TabIndex = 5;
            materialButton2.Text = "CLEAR";
            materialButton2.Type = MaterialButton.MaterialButtonType.Outlined;
            materialButton2.UseAccentColor = false;
            materialButton2.UseVisualStyleBackColor = true;
            materialButton2.Click += new EventHandler(materialButton2_Click);
            // 
            // materialButton1
            // 
            materialButton1.AutoSize = false;
            materialButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            materialButton1.Cursor = Cursors.Hand;
            materialButton1.Density = MaterialButton.MaterialButtonDensity.Default;
            materialButton1.Depth = 0;
            materialButton1.HighEmphasis = true;
            materialButton1.Icon = null;
            materialButton1.Location = new Point(18, 351);
            materialButton1.Margin = new Padding(4, 6, 4, 6);
            materialButton1.MouseState = MouseState.HOVER;
            materialButton1.Name = "materialButton1";
            materialButton1.NoAccentTextColor = Color.Empty;
            materialButton1.Size = new Size(207, 36);
            materialButton1.TabIndex = 4;
            materialButton1.Text = "CREATE";
            materialButton1.Type = MaterialButton.MaterialButtonType.Contained;
            materialButton1.UseAccentColor = false;
            materialButton1.UseVisualStyleBackColor = true;
            materialButton1.Click += new EventHandler(materialButton1_Click);
            // 
            // FloorCount
            // 
            FloorCount.AnimateReadOnly = false;
            FloorCount.BackgroundImageLayout = ImageLayout.None;
            FloorCount.CharacterCasing = CharacterCasing.Normal;
            FloorCount.Depth = 0;
            FloorCount.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            FloorCount.HideSelection = true;
            FloorCount.Hint = "Number of Floors";
            FloorCount.LeadingIcon = null;
            FloorCount.Location = new Point(18, 262);
            FloorCount.MaxLength = 32767;
            FloorCount.MouseState = MouseState.OUT;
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
            FloorCount.KeyPress += new KeyPressEventHandler(characterControl);
            // 
            // Thickness
            // 
            Thickness.AnimateReadOnly = false;
            Thickness.BackgroundImageLayout = ImageLayout.None;
            Thickness.CharacterCasing = CharacterCasing.Normal;
            Thickness.Depth = 0;
            Thickness.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            Thickness.HideSelection = true;
            Thickness.Hint = "Floor Thickness (mm)";
            Thickness.LeadingIcon = null;
            Thickness.Location = new Point(18, 192);
            Thickness.MaxLength = 32767;
            Thickness.MouseState = MouseState.OUT;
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
            Thickness.KeyPress += new KeyPressEventHandler(characterControl);
            // 
            // materialLabel1
            // 
            materialLabel1.AutoSize = true;
            materialLabel1.Depth = 0;
            materialLabel1.Font = new Font("Roboto", 24F, FontStyle.Bold, GraphicsUnit.Pixel);
            materialLabel1.FontType = MaterialSkinManager.fontType.H5;
            materialLabel1.Location = new Point(17, 52);
            materialLabel1.MouseState = MouseState.HOVER;
            materialLabel1.Name = "materialLabel1";
            materialLabel1.Size = new Size(173, 29);
            materialLabel1.TabIndex = 1;
            materialLabel1.Text = "Enter Properties";
            // 
            // Elevation
            // 
            Elevation.AnimateReadOnly = false;
            Elevation.BackgroundImageLayout = ImageLayout.None;
            Elevation.CharacterCasing = CharacterCasing.Normal;
            Elevation.Depth = 0;
            Elevation.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            Elevation.HideSelection = true;
            Elevation.Hint = "Elevation (mm)";
            Elevation.LeadingIcon = null;
            Elevation.Location = new Point(18, 123);
            Elevation.MaxLength = 32767;
            Elevation.MouseState = MouseState.OUT;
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
            Elevation.KeyPress += new KeyPressEventHandler(characterControl);
            // 
            // materialCard3
            // 
            materialCard3.BackColor = Color.FromArgb(255, 255, 255);
            materialCard3.Controls.Add(materialLabel2);
            materialCard3.Controls.Add(velverenButton1);
            materialCard3.Controls.Add(materialCard4);
            materialCard3.Depth = 0;
            materialCard3.ForeColor = Color.FromArgb(222, 0, 0, 0);
            materialCard3.Location = new Point(257, 135);
            materialCard3.Margin = new Padding(14);
            materialCard3.MouseState = MouseState.HOVER;
            materialCard3.Name = "materialCard3";
            materialCard3.Padding = new Padding(14);
            materialCard3.Size = new Size(706, 494);
            materialCard3.TabIndex = 3;
            // 
            // materialLabel2
            // 
            materialLabel2.AutoSize = true;
            materialLabel2.Depth = 0;
            materialLabel2.Font = new Font("Roboto", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            materialLabel2.FontType = MaterialSkinManager.fontType.Subtitle1;
            materialLabel2.Location = new Point(24, 14);
            materialLabel2.MouseState = MouseState.HOVER;
            materialLabel2.Name = "materialLabel2";
            materialLabel2.Size = new Size(246, 19);
            materialLabel2.TabIndex = 6;
            materialLabel2.Text = "Project Levels and Floor Thickness";
            // 
            // velverenButton1
            // 
            velverenButton1.AutoSize = false;
            velverenButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            velverenButton1.Cursor = Cursors.Hand;
            velverenButton1.Density = MaterialButton.MaterialButtonDensity.Default;
            velverenButton1.Depth = 0;
            velverenButton1.HighEmphasis = true;
            velverenButton1.Icon = null;
            velverenButton1.Location = new Point(403, 444);
            velverenButton1.Margin = new Padding(4, 6, 4, 6);
            velverenButton1.MouseState = MouseState.HOVER;
            velverenButton1.Name = "velverenButton1";
            velverenButton1.NoAccentTextColor = Color.Empty;
            velverenButton1.Size = new Size(275, 36);
            velverenButton1.TabIndex = 6;
            velverenButton1.Text = "CREATE BUSBAR LINE";
            velverenButton1.Type = MaterialButton.MaterialButtonType.Contained;
            velverenButton1.UseAccentColor = false;
            velverenButton1.UseVisualStyleBackColor = true;
            velverenButton1.Click += new EventHandler(velverenButton1_Click);
            // 
            // materialCard4
            // 
            materialCard4.BackColor = Color.FromArgb(255, 255, 255);
            materialCard4.Controls.Add(dataGridView1);
            materialCard4.Depth = 0;
            materialCard4.ForeColor = Color.FromArgb(222, 0, 0, 0);
            materialCard4.Location = new Point(28, 52);
            materialCard4.Margin = new Padding(14);
            materialCard4.MouseState = MouseState.HOVER;
            materialCard4.Name = "materialCard4";
            materialCard4.Padding = new Padding(14);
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
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                Column1,
                Column2,
                Column3,
                Column4,
                Column5,
                Column6});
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
            dataGridView1.Location = new Point(14, 14);
            dataGridView1.Name = "dataGridView1";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("Roboto", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 162);
            dataGridViewCellStyle3.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle3.SelectionBackColor = Color.FromArgb(255, 192, 192);
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dataGridView1.Size = new Size(622, 355);
            dataGridView1.TabIndex = 609;
            dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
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
            velverenHeader1.Location = new Point(3, 24);
            velverenHeader1.Name = "velverenHeader1";
            velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            velverenHeader1.Size = new Size(960, 110);
            velverenHeader1.TabIndex = 4;
            velverenHeader1.WebPage = "https://busbar-plugin.example/";
            // 
            // ShaftBusbarForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(966, 635);
            Controls.Add(velverenHeader1);
            Controls.Add(materialCard3);
            Controls.Add(materialCard2);
            FormStyle = FormStyles.ActionBar_None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "ShaftBusbarForm";
            Padding = new Padding(3, 24, 3, 3);
            StartPosition = FormStartPosition.CenterScreen;
            Load += new EventHandler(ShaftBusbarForm_Load);
            Shown += new EventHandler(ShaftBusbarForm_Shown);
            materialCard2.ResumeLayout(false);
            materialCard2.PerformLayout();
            materialCard3.ResumeLayout(false);
            materialCard3.PerformLayout();
            materialCard4.ResumeLayout(false);
            ((ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
