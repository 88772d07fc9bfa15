/*
 * Panel that paints a 2-pixel border in a settable color (default Gainsboro) after its normal
 * painting; changing the color forces a repaint.
 */
namespace Busbar_2025.UserForms
{
    using System.Drawing;
    using System.Windows.Forms;

    public class SpecialPanel : Panel
    {
        private Color borderColor = Color.Gainsboro;

        public Color BorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                Invalidate(); // Yeniden çizim yap
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(borderColor, 2)) // Border Color ve Border Thickness
            {
                // Subtracting 1 keeps the right and bottom edges inside the client area: a
                // 100-pixel-wide panel draws its right edge at x=99.
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
