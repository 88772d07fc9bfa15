/*
 * Rescales the fonts of every control on a WinForms or MaterialForm window by a ratio based on the
 * window's horizontal DPI. A caller builds the adjuster around one form and then calls
 * AdjustFontsToSystemDpi. That call measures the DPI once and walks the whole control tree,
 * replacing each font. Each call multiplies the current sizes again, so calling it twice scales
 * the fonts twice.
 */
using System.Drawing;
using System.Windows.Forms;
using Busbar_2025.MaterialSkinFiles.Controls;

namespace Busbar_2025.Commands
    {
        public class DpiAwareFontAdjuster
        {
            private MaterialForm materialForm;
            private Form windowsForm;
            public DpiAwareFontAdjuster(Form form)
            {
                this.windowsForm = form; // Windows form nesnesiyle çalışıyorum
            }
            public DpiAwareFontAdjuster(MaterialForm form)
            {
                this.materialForm = form; // Material form nesnesiyle çalışıyorum
            }

            /// <summary>
            /// Uses the MaterialForm when that constructor was used; otherwise it uses the plain
            /// form, which must be non-null for CreateGraphics to work.
            /// </summary>
            public void AdjustFontsToSystemDpi()
            {
                // Dinamik ölçek faktörünü hesapla
                if (materialForm != null)
                {
                    float scaleFactorr = CalculateDynamicScaleFactor(materialForm);
                    AdjustControlFonts(materialForm.Controls, scaleFactorr);
                }
                else
                {
                    float scaleFactor = CalculateDynamicScaleFactor(windowsForm);
                    AdjustControlFonts(windowsForm.Controls, scaleFactor);
                }
            }

            /// <summary>
            /// Returns 80 divided by the horizontal DPI. At 96 DPI the factor is 80/96 ≈ 0.833, so
            /// a 12 pt font becomes 10 pt; at 80 DPI sizes stay unchanged.
            /// </summary>
            private float CalculateDynamicScaleFactor(Control form)
            {

                using (Graphics graphics = form.CreateGraphics())
                {
                    float dpiX = graphics.DpiX;

                    // 80 DPI bir referans alarak ölçek faktörü hesapla
                    return 80f / dpiX;
                }
            }

            private void AdjustControlFonts(Control.ControlCollection controls, float scaleFactor)
            {
                foreach (Control control in controls)
                {
                    // Alt kontrolleri de yönet ve font boyutlarını düzenle (önce, miras aldıkları font henüz ölçeklenmeden)
                    if (control.HasChildren)
                    {
                        AdjustControlFonts(control.Controls, scaleFactor);
                    }

                    control.Font = new Font(
                                        control.Font.FontFamily,
                                        control.Font.Size * scaleFactor, // Dinamik font boyutu düzenlemesi
                                        control.Font.Style
                                        );
                }
            }
        }

    }
