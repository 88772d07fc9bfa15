/*
 * Unit helpers for a Revit document.
 */
using Autodesk.Revit.UI;
using System;

using Autodesk.Revit.DB;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    internal class UnitType
    {
        private Document doc;
        public double UnitFactor { get; set; }
        public UnitType(Document _doc) 
        {
            doc = _doc;
            // 304.8 is the number of millimetres in one foot, Revit's internal length unit.
            UnitFactor = 304.8;
        }
        /// <summary>
        /// Opens its own transaction, so it must not run while another is open. UseDefault false
        /// lets the millimetre setting apply to duct sizes. A failure is shown, and the transaction
        /// is still committed.
        /// </summary>
        public static void SetDuctSizeMilimeters(Document _doc)
        {
            Transaction t = new Transaction(_doc, "Unit Type");
            t.Start();
            var units = _doc.GetUnits();

            FormatOptions formatOptions = new FormatOptions();
            formatOptions.UseDefault = false;
            formatOptions.SetUnitTypeId(UnitTypeId.Millimeters);

            try
            {
                units.SetFormatOptions(SpecTypeId.DuctSize, formatOptions);
                _doc.SetUnits(units);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            t.Commit();
        }
    }
}
