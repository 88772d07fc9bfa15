/*
 * Builds the SAP export dialog in code: a fixed, non-resizable 800 by 600 window whose controls
 * are stacked from the top using a running y coordinate. InitializeForm sets up the window, and
 * CreateFormControls adds the controls and attaches the send handler supplied by the form.
 * Controls that SapExportForm reads are given the names it searches for: lblElementInfo,
 * txtQuotationNumber, txtUsername, txtPassword, txtLog and btnSend.
 */
using Busbar_2025.SapExport.Models;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.SapExport
{
    public static class SapExportFormDesigner
    {
        public static void InitializeForm(System.Windows.Forms.Form form)
        {
            form.Text = AppConfiguration.FormDefaults.FormTitle;
            form.Size = new Size(800, 600);
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
        }
        public static void CreateFormControls(System.Windows.Forms.Form form, EventHandler sendClickHandler)
        {
            // Running top edge; traced through the calls below: title 20, info 60, quotation 95,
            // username 130, password 165, status caption 215, log 240, buttons 450.
            int yPosition = 20;

            AddLabel(form, "SAP Export", 20, yPosition, 740, 25,
                    new Font("Microsoft Sans Serif", 12, FontStyle.Bold));
            yPosition += 40;

            // Starts empty; the form fills it with element or item counts.
            AddLabel(form, "", 20, yPosition, 740, 23, name: "lblElementInfo");
            yPosition += 35;

            AddLabel(form, "Teklif Numarası:", 20, yPosition, 120, 23);
            AddTextBox(form, AppConfiguration.FormDefaults.DefaultQuotationNumber, 150, yPosition, 610, "txtQuotationNumber");
            yPosition += 35;

            AddLabel(form, "Kullanıcı Adı:", 20, yPosition, 120, 23);
            AddTextBox(form, AppConfiguration.FormDefaults.DefaultUsername, 150, yPosition, 610, "txtUsername");
            yPosition += 35;

            AddLabel(form, "Şifre:", 20, yPosition, 120, 23);
            AddPasswordBox(form, 150, yPosition, 610, "txtPassword");
            yPosition += 50;

            AddLabel(form, "Durum:", 20, yPosition, 200, 23, new Font("Microsoft Sans Serif", 9, FontStyle.Bold));
            yPosition += 25;

            // Read-only log that the form appends status lines to.
            var txtLog = new TextBox
            {
                Location = new Point(20, yPosition),
                Size = new Size(740, 200),
                Name = "txtLog",
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Font = new Font("Consolas", 9),
                BackColor = Color.FromArgb(248, 248, 248),
                Text = "SAP Export hazır..."
            };
            form.Controls.Add(txtLog);

            // The log is 200 high at y 240, so adding 210 leaves a 10-pixel gap before the buttons
            // at 450.
            yPosition += 210;
            var btnSend = new Button
            {
                Text = "SAP'ye Gönder",
                Location = new Point(560, yPosition),
                Size = new Size(120, 35),
                Name = "btnSend",
                Font = new Font("Microsoft Sans Serif", 9, FontStyle.Bold),
                BackColor = Color.FromArgb(0, 122, 204),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat
            };
            // The handler belongs to the calling form; this method only attaches it.
            btnSend.Click += sendClickHandler;
            form.Controls.Add(btnSend);

            var btnCancel = new Button
            {
                Text = "İptal",
                Location = new Point(690, yPosition),
                Size = new Size(70, 35),
                BackColor = SystemColors.Control
            };
            // Cancel has no name and only closes the form passed in.
            btnCancel.Click += (s, e) => form.Close();
            form.Controls.Add(btnCancel);
        }

        /// <summary>
        /// Uses a 9-point default font when none is given and sets Name only for a non-empty name,
        /// so unnamed labels cannot be found by name.
        /// </summary>
        private static void AddLabel(System.Windows.Forms.Form form, string text, int x, int y, int width, int height,
            Font font = null, string name = null)
        {
            var label = new Label
            {
                Text = text,
                Location = new Point(x, y),
                Size = new Size(width, height),
                Font = font ?? new Font("Microsoft Sans Serif", 9)
            };
            if (!string.IsNullOrEmpty(name)) label.Name = name;
            form.Controls.Add(label);
        }

        private static void AddTextBox(System.Windows.Forms.Form form, string text, int x, int y, int width, string name)
        {
            var textBox = new TextBox
            {
                Text = text,
                Location = new Point(x, y),
                Size = new Size(width, 23),
                Name = name
            };
            form.Controls.Add(textBox);
        }

        /// <summary>
        /// Masks input with the system password character and starts empty, unlike the other boxes,
        /// which are pre-filled from FormDefaults.
        /// </summary>
        private static void AddPasswordBox(System.Windows.Forms.Form form, int x, int y, int width, string name)
        {
            var passwordBox = new TextBox
            {
                Location = new Point(x, y),
                Size = new Size(width, 23),
                Name = name,
                UseSystemPasswordChar = true
            };
            form.Controls.Add(passwordBox);
        }
    }
}
