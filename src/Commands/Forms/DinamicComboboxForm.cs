/*
 * Builds a small modal Windows Forms dialog on the fly. It shows an instruction, a drop-down of
 * the given options and OK/Cancel buttons, then returns the chosen option text or null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Busbar_2025.Commands.App.UI
{
    public static class CustomSelectionDialog
    {
        public static string Show(List<string> options, string title, string instruction)
        {

            Form prompt = new Form()
            {
                Width = 400,
                Height = 200,
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog,
                Text = title,
                StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen,
                MaximizeBox = false,
                MinimizeBox = false,
                TopMost = true
            };

            System.Windows.Forms.Label textLabel = new System.Windows.Forms.Label() { Left = 20, Top = 20, Width = 340, Text = instruction };
            // DropDownList style blocks free typing, so the result is always one of the supplied
            // options or nothing.
            System.Windows.Forms.ComboBox comboBox = new System.Windows.Forms.ComboBox()
            {
                Left = 20,
                Top = 50,
                Width = 340,
                DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList
            };
            comboBox.Items.AddRange(options.ToArray());
            // Preselects the first option so that OK returns a value. With an empty list nothing
            // is selected and OK yields null.
            if (options.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }

            System.Windows.Forms.Button confirmButton = new System.Windows.Forms.Button() { Text = "OK", Left = 180, Width = 80, Top = 100, DialogResult = DialogResult.OK };
            System.Windows.Forms.Button cancelButton = new System.Windows.Forms.Button() { Text = "Cancel", Left = 280, Width = 80, Top = 100, DialogResult = DialogResult.Cancel };

            confirmButton.Click += (sender, e) => { prompt.Close(); };
            cancelButton.Click += (sender, e) => { prompt.Close(); };

            prompt.Controls.Add(textLabel);
            prompt.Controls.Add(comboBox);
            prompt.Controls.Add(confirmButton);
            prompt.Controls.Add(cancelButton);
            // Maps Enter to OK and Esc to Cancel.
            prompt.AcceptButton = confirmButton;
            prompt.CancelButton = cancelButton;

            // ShowDialog blocks until a button or the close box ends the dialog. Cancel and the
            // close box give null, while OK gives the selected item's text; for example, options
            // {"A","B"} left untouched return "A".
            return prompt.ShowDialog() == DialogResult.OK ? comboBox.SelectedItem?.ToString() : null;
        }
    }

}
