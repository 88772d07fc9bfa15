using MaterialSkin.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Helper class to ensure consistent font sizes across different display DPI settings
    /// </summary>
    public class DpiAwareFontAdjuster
    {
        private MaterialForm materialForm = null;
        private Form windowsForm = null;
        
        public DpiAwareFontAdjuster(Form form)
        {
            this.windowsForm = form;
        }
        
        public DpiAwareFontAdjuster(MaterialForm form)
        {
            this.materialForm = form;
        }

        /// <summary>
        /// Adjusts all fonts to account for the system DPI settings
        /// </summary>
        public void AdjustFontsToSystemDpi()
        {
            if (materialForm != null)
            {
                // Calculate dynamic scale factor
                float scaleFactor = CalculateDynamicScaleFactor(materialForm);

                // Recursively apply dynamic scaling to all controls
                AdjustControlFonts(materialForm.Controls, scaleFactor);
            }
            else
            {
                // Calculate dynamic scale factor
                float scaleFactor = CalculateDynamicScaleFactor(windowsForm);

                // Recursively apply dynamic scaling to all controls
                AdjustControlFonts(windowsForm.Controls, scaleFactor);
            }
        }
        
        /// <summary>
        /// Calculates a dynamic scale factor based on system DPI.
        /// </summary>
        private float CalculateDynamicScaleFactor(Control form)
        {
            using (Graphics g = form.CreateGraphics())
            {
                float systemDpi = g.DpiX;
                float referenceDpi = 80f;
                return referenceDpi / systemDpi;
            }
        }

        /// <summary>
        /// Recursively adjusts fonts for all controls in the collection
        /// </summary>
        private void AdjustControlFonts(Control.ControlCollection controls, float scaleFactor)
        {
            foreach (Control control in controls)
            {
                // Recursively adjust child controls first, while the font they inherit is not yet scaled
                if (control.HasChildren)
                {
                    AdjustControlFonts(control.Controls, scaleFactor);
                }

                // Adjust font size based on scale factor
                control.Font = new Font(control.Font.FontFamily, control.Font.Size * scaleFactor, control.Font.Style);
            }
        }
    }
}
