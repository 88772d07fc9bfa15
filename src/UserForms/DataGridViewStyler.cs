/*
 * Sets header and cell fonts on a WinForms DataGridView and switches its columns to auto-size
 * across all cells; the public method does nothing for a null grid and passes the rest to the
 * private helper.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.UserForms
{
    public static class DataGridViewStyler
    {
        public static void SetDataGridViewFonts(DataGridView dataGridView, Font headerFont, Font cellFont)
        {
            if (dataGridView != null)
            {
                StyleGrid(dataGridView, headerFont, cellFont);
            }
        }

        private static void StyleGrid(DataGridView dgv, Font headerFont, Font cellFont)
        {
            // Apply column header font
            dgv.ColumnHeadersDefaultCellStyle.Font = headerFont;

            // Apply cell font
            dgv.DefaultCellStyle.Font = cellFont;

            // Adjust column widths to fit content
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }
    }
}
