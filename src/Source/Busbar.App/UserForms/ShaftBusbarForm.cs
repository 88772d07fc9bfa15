/*
 * Builds a stack of levels for a shaft busbar from a base elevation, floor thickness and floor
 * count, then hands it to Revit. CREATE fills the grid, with one row per floor and running bottom
 * and top heights. Edits to the Elevation or Thickness cells recalculate the derived columns.
 * CREATE BUSBAR LINE turns every row into a FictiveLevel in the static levels list and only then
 * raises the external event. The list is emptied on each Load, so it holds only this session's
 * rows.
 */
using Autodesk.Revit.UI;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Busbar_2025._06_Shaft_Control;

namespace Busbar_2025.UserForms;

public partial class ShaftBusbarForm : MaterialForm
{
    private readonly ExternalEvent externalEvent;
    private readonly UIApplication uiApplication;

    public static List<FictiveLevel> levels = new List<FictiveLevel>();

    public ShaftBusbarForm(ExternalEvent externalEvent, UIApplication uiApplication)
    {
        this.externalEvent = externalEvent;
        this.uiApplication = uiApplication;

        // InitializeComponent must run first: the skin initializer reads velverenHeader1's switch
        // and label, which exist only after the designer code creates them.
        InitializeComponent();
        MaterialSkinInitialize();
    }

    private void MaterialSkinInitialize ( )
    {
        var initializer = new MaterialSkinInitializer(
            this,
            velverenHeader1.materialSwitch,
            velverenHeader1.materialLabel,
            new System.Drawing.Size(966, 650));

        initializer.Initialize();
    }
    #region Form Control

    private void ShaftBusbarForm_Load (object sender, EventArgs e)
    {
        Start();
    }

    private void Start ( )
    {
        // levels is static and outlives the form, so stale levels from a previous opening are
        // dropped here.
        levels.Clear();
    }

    private void ClearBoxes ( )
    {
        Elevation.Text = string.Empty;
        Thickness.Text = string.Empty;
        FloorCount.Text = string.Empty;
    }
    #endregion

    #region Button Events

    /// <summary>
    /// Clears the datagrid's contents by the Clear Button
    /// </summary>
    private void materialButton2_Click (object sender, EventArgs e)
    {
        ClearBoxes();
        materialButton1.Enabled = true;
        // Emptying the grid and re-enabling CREATE is what lets the row indices used by CREATE
        // start again at zero.
        dataGridView1.Rows.Clear();
    }

    /// <summary>
    /// Calculates the row values after the Elevation value changed
    /// </summary>
    private void dataGridView1_CellValueChanged (object sender, DataGridViewCellEventArgs e)
    {
        int row = e.RowIndex;
        int chosenRow = row;
        // Column 1 is Elevation. Changing it shifts every later row. Each row's Up becomes its
        // Bottom plus its Elevation, and the next row's Bottom takes that Up. For example, with
        // rows of 3000 mm, changing row 0 to 3500 gives row 0 an Up of 3500, row 1 a Bottom of
        // 3500 and an Up of 6500, and so on.
        if (e.ColumnIndex.Equals(1))
        {
            try
            {
                int i = chosenRow;
                for (int j = row; j < dataGridView1.Rows.Count; j++)
                {
                    int up = int.Parse(dataGridView1.Rows[i].Cells[3].Value.ToString()) + int.Parse(dataGridView1.Rows[i].Cells[1].Value.ToString());
                    dataGridView1.Rows[i].Cells[4].Value = up;
                    i++;
                    try
                    {
                        if (i < dataGridView1.Rows.Count)
                        {
                            dataGridView1.Rows[i].Cells[3].Value = dataGridView1.Rows[i - 1].Cells[4].Value;
                        }
                    }
                    catch
                    {
                    }

                }
                // Only the edited row's Floor Height (Elevation minus Thickness) is recomputed. An
                // empty or non-numeric cell ends the cascade silently through the surrounding
                // catch.
                dataGridView1.Rows[row].Cells[5].Value = int.Parse(dataGridView1.Rows[row].Cells[1].Value.ToString()) - int.Parse(dataGridView1.Rows[row].Cells[2].Value.ToString());
            }
            catch (Exception)
            {
            }
        }
        else if (e.ColumnIndex.Equals(2))
        {
            try
            {
                int x = int.Parse(dataGridView1.Rows[chosenRow].Cells[1].Value.ToString()) - int.Parse(dataGridView1.Rows[chosenRow].Cells[2].Value.ToString());
                dataGridView1.Rows[chosenRow].Cells[5].Value = x;
            }
            catch
            {

            }



        }

    }

    /// <summary>
    /// Checks if the textboxes are empty or not
    /// </summary>
    private bool TextBoxesControl ( )
    {
        if (Elevation.Text.ToString().Length > 0 && Thickness.Text.ToString().Length > 0 && FloorCount.Text.ToString().Length > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Calculates all datagrid rows
    /// </summary>
    private void materialButton1_Click (object sender, EventArgs e)
    {
        if (TextBoxesControl())
        {
            int levelElevation = int.Parse(Elevation.Text);
            int floorThickness = int.Parse(Thickness.Text);

            // Integer division sets the limit: an elevation of 3000 allows a thickness of up to
            // 1500.
            if (floorThickness <= levelElevation / 2)
            {
                try
                {
                    int bottom = 0, up = levelElevation;
                    // Rows stack from zero. With 3 floors of 3000 mm, Bottom/Up come out as
                    // 0/3000, 3000/6000 and 6000/9000, and every Floor Height is Elevation minus
                    // Thickness.
                    for (int i = 0; i < int.Parse(FloorCount.Text); i++)
                    {
                        dataGridView1.Rows.Add("Custom Level " + (i + 1), Elevation.Text, Thickness.Text, (bottom).ToString(), (up).ToString(), (levelElevation - floorThickness).ToString());
                        bottom = bottom + levelElevation;
                        up = bottom + levelElevation;

                        // Bottom, Up and Floor Height are derived values, so only Name, Elevation
                        // and Thickness stay editable. Rows[i] matches the added row because the
                        // grid is empty when CREATE is enabled.
                        dataGridView1.Rows[i].Cells[3].ReadOnly = true;
                        dataGridView1.Rows[i].Cells[4].ReadOnly = true;
                        dataGridView1.Rows[i].Cells[5].ReadOnly = true;
                    }
                }
                catch (Exception)
                {

                }

                dataGridView1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                dataGridView1.Refresh();
                // CREATE is disabled so a second click cannot append a duplicate set of rows.
                // CLEAR turns it back on.
                materialButton1.Enabled = false;
                materialButton2.Enabled = true;
            }
            else
            {
                new MaterialSnackBar("Thickness value must be smaller than Elevation !", 4000).Show(this);
            }
        }
        else
        {
            new MaterialSnackBar("Please enter values first !", 4000).Show(this);
        }
    }

    private void velverenButton1_Click (object sender, EventArgs e)
    {
        if (dataGridView1.Rows.Count > 0 && Elevation.Text.Length > 0)
        {
            try
            {
            // Every cell is read back as text and parsed, so values changed by hand in the grid
            // are the ones passed on.
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                FictiveLevel f = new FictiveLevel()
                {
                    Name = dataGridView1.Rows[i].Cells[0].Value.ToString(),
                    Elevation = int.Parse(dataGridView1.Rows[i].Cells[1].Value.ToString()),
                    Thickness = int.Parse(dataGridView1.Rows[i].Cells[2].Value.ToString()),
                    Bottom = int.Parse(dataGridView1.Rows[i].Cells[3].Value.ToString()),
                    Up = int.Parse(dataGridView1.Rows[i].Cells[4].Value.ToString()),
                    FloorHeight = int.Parse(dataGridView1.Rows[i].Cells[5].Value.ToString())
                };

                levels.Add(f);
            }
            }
            catch (Exception)
            {
                // Any unparsable cell discards the rows already added, so the external event never
                // sees a partial list.
                levels.Clear();
                new MaterialSnackBar("Please enter valid values in all cells !", 4000).Show(this);
                return;
            }
            // Raise only queues the handler; Revit runs it later in its API context, after this
            // form has closed.
            externalEvent.Raise();
            Close();
        }
    }


    #endregion

    /// <summary>
    /// Accepts digits for textboxes
    /// </summary>
    private void characterControl (object sender, KeyPressEventArgs e)
    {
        // Letting control characters through keeps Backspace working. Minus signs and decimal
        // points are rejected, so typed input is a non-negative whole number.
        if (!char.IsControl(e.KeyChar) && (!char.IsDigit(e.KeyChar)))
        {
            e.Handled = true;
        }
    }

    private void ShaftBusbarForm_Shown (object sender, EventArgs e)
    {
        CenterToScreen();
    }
}
