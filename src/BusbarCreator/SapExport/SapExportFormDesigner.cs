/*
 * Builds the SAP export dialog in code, without a designer file: it sets the fixed window
 * properties, then stacks labelled rows top to bottom using a running `yPos` and absolute pixel
 * positions. The control names given here (`lblElementInfo`, `txtQuotationNumber`, `txtUsername`,
 * `txtPassword`, `txtLog`, `btnSend`) are the keys the form uses later to find them. The send
 * handler is supplied by the caller, and Cancel simply closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// SAP Export formu için Designer destek class'ı
    /// </summary>
    public static class SapExportFormDesigner
    {
        /// <summary>
        /// Form özelliklerini ayarlar
        /// </summary>
        public static void InitializeForm(Form form)
        {
            form.Text = AppConfiguration.FormDefaults.FormTitle;
            // The fixed size and non-resizable border match the absolute layout below, whose
            // widest controls end at x = 760.
            form.Size = new Size(800, 600);
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
        }

        /// <summary>
        /// Form kontrollerini oluşturur
        /// </summary>
        public static void CreateFormControls(Form form, EventHandler sendClickHandler)
        {
            // Each row advances `yPos` by its height plus a gap, so inserting a row means shifting
            // every later row down.
            int yPos = 20;

            // Title Label
            AddLabel(form, "SAP Export", 20, yPos, 740, 25,
                    new Font("Microsoft Sans Serif", 12F, FontStyle.Bold));
            yPos += 40;

            // Element Info Label
            AddLabel(form, "", 20, yPos, 740, 23, name: "lblElementInfo");
            yPos += 35;

            // Quotation Number
            AddLabel(form, "Teklif Numarası:", 20, yPos, 120, 23);
            // The initial text comes from configuration, and the name must stay
            // "txtQuotationNumber" for the form to read it.
            AddTextBox(form, AppConfiguration.FormDefaults.DefaultQuotationNumber, 150, yPos, 610, "txtQuotationNumber");
            yPos += 35;

            // Username
            AddLabel(form, "Kullanıcı Adı:", 20, yPos, 120, 23);
            AddTextBox(form, AppConfiguration.FormDefaults.DefaultUsername, 150, yPos, 610, "txtUsername");
            yPos += 35;

            // Password
            AddLabel(form, "Şifre:", 20, yPos, 120, 23);
            // The password box gets no default text, so the user must type it before each send.
            AddPasswordBox(form, 150, yPos, 610, "txtPassword");
            yPos += 50;

            // Log Label
            AddLabel(form, "Durum:", 20, yPos, 200, 23,
                    new Font("Microsoft Sans Serif", 9F, FontStyle.Bold));
            // The smaller step places the log box directly under its "Durum:" caption.
            yPos += 25;

            // Log TextBox
            var txtLog = new TextBox
            {
                Location = new Point(20, yPos),
                Size = new Size(740, 200),
                Name = "txtLog",
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Font = new Font("Consolas", 9F),
                BackColor = Color.FromArgb(248, 248, 248),
                Text = "SAP Export hazır..."
            };
            form.Controls.Add(txtLog);
            // Buttons sit 10 px below the 200 px tall log box.
            yPos += 210;

            // Send Button
            var btnSend = new Button
            {
                Text = "SAP'ye Gönder",
                Location = new Point(560, yPos),
                Size = new Size(120, 35),
                Name = "btnSend",
                Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold),
                BackColor = Color.FromArgb(0, 122, 204),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat
            };
            // Wiring the caller's handler here keeps the send logic in the form, not in this
            // helper.
            btnSend.Click += sendClickHandler;
            form.Controls.Add(btnSend);

            // Cancel Button
            var btnCancel = new Button
            {
                Text = "İptal",
                Location = new Point(690, yPos),
                Size = new Size(70, 35),
                BackColor = SystemColors.Control
            };
            // Cancel closes the form directly, which still triggers the form's closed-event
            // cleanup.
            btnCancel.Click += (s, e) => form.Close();
            form.Controls.Add(btnCancel);
        }

        private static void AddLabel(Form form, string text, int x, int y, int width, int height,
                                   Font font = null, string name = null)
        {
            var label = new Label
            {
                Text = text,
                Location = new Point(x, y),
                Size = new Size(width, height),
                Font = font ?? new Font("Microsoft Sans Serif", 9F)
            };
            // Only labels that are looked up later need a name, and of those here only the element
            // info label receives one.
            if (!string.IsNullOrEmpty(name)) label.Name = name;
            form.Controls.Add(label);
        }

        private static void AddTextBox(Form form, string text, int x, int y, int width, string name)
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

        private static void AddPasswordBox(Form form, int x, int y, int width, string name)
        {
            // Typed characters are masked with the system password character.
            var textBox = new TextBox
            {
                Location = new Point(x, y),
                Size = new Size(width, 23),
                Name = name,
                UseSystemPasswordChar = true
            };
            form.Controls.Add(textBox);
        }
    }
}
