/*
 * Shows a small borderless, always-on-top wait window with a title, a marquee progress bar and a
 * status line. The constructor builds the controls and starts a 100 ms timer that repaints the
 * bar. UpdateStatus lets any thread change the status text by marshaling the call to the UI
 * thread. Because there is no border, dragging goes through Win32 calls: a left press on the form,
 * its container panel or the title label is turned into a caption drag.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace Busbar_2025.UserForms
{
    public class LoadingForm : Form
    {
        private ProgressBar progressBar;
        private Label statusLabel;
        private Panel containerPanel;
        
        // Constants for form dragging
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        
        [DllImport("user32.dll")]
        static extern bool ReleaseCapture();
        
        /// <summary>
        /// Sent together, these make Windows treat a press as one on the title bar, which starts
        /// its normal window move.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HT_CAPTION = 0x2;
        
        // WinAPI method to change the progress bar state
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr w, IntPtr l);

        public LoadingForm()
        {
            // Form settings - modern and clean
            this.Size = new Size(350, 180);
            this.FormBorderStyle = FormBorderStyle.None; // Remove borders
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.BackColor = Color.White;
            
            // Container Panel
            containerPanel = new Panel
            {
                Size = new Size(330, 140),
                Location = new Point(10, 10),
                BackColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle
            };
            // Only the panel, the title label and the form itself get this handler, so presses on
            // the bar or the status label do not drag the window.
            containerPanel.MouseDown += Panel_MouseDown;
            
            // Progress Bar
            progressBar = new ProgressBar
            {
                Location = new Point(25, 50),
                Name = "progressBar",
                Size = new Size(280, 20),
                Style = ProgressBarStyle.Marquee,
                MarqueeAnimationSpeed = 30
            };
            
            // Set the progress bar state
            SetProgressBarColor(progressBar, Color.Red);
            
            // Status Label
            statusLabel = new Label
            {
                Font = new Font("Segoe UI", 12F, FontStyle.Bold),
                Location = new Point(25, 85),
                Name = "statusLabel",
                Size = new Size(280, 30),
                TabIndex = 1,
                Text = "Datas loading...",
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.DarkRed
            };
            
            // Title Label
            Label titleLabel = new Label
            {
                Font = new Font("Segoe UI", 14F, FontStyle.Bold),
                Location = new Point(25, 15),
                Size = new Size(280, 30),
                Text = "Please wait",
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.Black
            };
            titleLabel.MouseDown += Panel_MouseDown;
            
            // Add controls to container
            containerPanel.Controls.Add(titleLabel);
            containerPanel.Controls.Add(progressBar);
            containerPanel.Controls.Add(statusLabel);
            
            // Add container to form
            this.Controls.Add(containerPanel);
            
            // Form window movement (dragging)
            this.MouseDown += Panel_MouseDown;
            
            // Start animation
            Timer animationTimer = new Timer { Interval = 100 };
            // A WinForms timer ticks on the UI thread, so invalidating the bar here needs no
            // Invoke.
            animationTimer.Tick += (s, e) => {
                progressBar.Invalidate();
            };
            animationTimer.Start();
        }

        private void Panel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Releasing the control's mouse capture first lets the system take over the drag
                // started by the message below.
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        // Method to change progress bar state
        private static void SetProgressBarColor(ProgressBar pBar, Color color)
        {
            // Any failure in creating the handle or sending the message is swallowed, so the
            // constructor carries on.
            try
            {
                SendMessage(pBar.Handle, 1040, IntPtr.Zero, (IntPtr)1);
            }
            catch
            {
                // If any error occurs while setting the state, ignore it
            }
        }

        public void UpdateStatus(string message)
        {
            // Called from a worker thread, the method re-invokes itself on the label's thread and
            // returns. Invoke blocks until the text is set.
            if (statusLabel.InvokeRequired)
            {
                statusLabel.Invoke(new Action<string>(UpdateStatus), message);
                return;
            }
            
            statusLabel.Text = message;
            // Refresh paints at once, so the message shows even while the UI thread is busy and
            // has not yet gone back to its message loop.
            this.Refresh();
        }
        
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            
            // The marquee settings are applied again once the window is visible, then the form is
            // repainted.
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.MarqueeAnimationSpeed = 30;
            
            // Ensure refresh
            this.Refresh();
        }
    }
}
