// The program's MaterialSkin controls, plain WinForms: a short message shown over a form, closing itself after a while.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialSnackBar : Form
    {
        private readonly Timer closeTimer;

        public MaterialSnackBar(string text, int duration)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.FromArgb(50, 50, 50);
            ForeColor = Color.White;
            Size = new Size(360, 48);
            Text = text ?? string.Empty;

            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = text ?? string.Empty,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(12, 0, 12, 0),
                AutoEllipsis = true
            });

            closeTimer = new Timer { Interval = Math.Max(1, duration) };
            closeTimer.Tick += (sender, e) =>
            {
                closeTimer.Stop();
                Close();
            };
        }

        /// <summary>Shows the message at the bottom of the owner form, until the duration has passed.</summary>
        public void Show(Form owner)
        {
            if (owner != null && !owner.IsDisposed && owner.InvokeRequired)
            {
                owner.BeginInvoke(new Action(() => Show(owner)));
                return;
            }

            if (owner != null && !owner.IsDisposed && owner.Visible)
            {
                Location = new Point(
                    owner.Left + Math.Max(0, (owner.Width - Width) / 2),
                    owner.Bottom - Height - 16);
                base.Show(owner);
            }
            else
            {
                StartPosition = FormStartPosition.CenterScreen;
                base.Show();
            }
            closeTimer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                closeTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
