/*
 * Applies a header font and a cell font to a Windows Forms grid and sizes each column to fit its
 * contents. A null grid is left untouched.
 */
using System.Windows.Forms;
using System.Drawing;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

namespace Busbar_2019_2020_2021.UserForms
{
    public static class DataGridViewStyler
    {
        public static void SetDataGridViewFonts(DataGridView dataGridView, System.Drawing.Font headerFont, System.Drawing.Font cellFont)
        {
            if (dataGridView != null)
            {
                StyleGrid(dataGridView, headerFont, cellFont);
            }
        }

        private static void StyleGrid(DataGridView dgv, System.Drawing.Font headerFont, System.Drawing.Font cellFont)
        {
            dgv.ColumnHeadersDefaultCellStyle.Font = headerFont;
            dgv.DefaultCellStyle.Font = cellFont;

            // AllCells measures the header and every row, so column widths follow the fonts just
            // set.
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }
    }
}
