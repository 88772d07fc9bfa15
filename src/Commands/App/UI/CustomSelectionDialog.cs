/*
 * Shows a small modal WinForms window with a caption, an instruction label and a read-only
 * drop-down of the given strings. It returns the chosen string when OK is pressed, or null when
 * the dialog is cancelled or closed.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    public static class CustomSelectionDialog
    {
        public static string Show(List<string> options, string title, string instruction)
        {
            Form prompt = new Form()
            {
                Width = 400,
                Height = 200,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = title,
                StartPosition = FormStartPosition.CenterScreen,
                MaximizeBox = false,
                MinimizeBox = false,
                TopMost = true
            };
            
            Label textLabel = new Label() { Left = 20, Top = 20, Width = 340, Text = instruction };
            ComboBox comboBox = new ComboBox() { Left = 20, Top = 50, Width = 340, DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox.Items.AddRange(options.ToArray());
            // With an empty list nothing is preselected, so pressing OK still yields null through
            // the null-conditional on SelectedItem.
            if (options.Count > 0) comboBox.SelectedIndex = 0;
            
            // Setting DialogResult on each button is what makes ShowDialog return OK or Cancel;
            // the Click handlers only close the form.
            Button confirmation = new Button() { Text = "OK", Left = 180, Width = 80, Top = 100, DialogResult = DialogResult.OK };
            Button cancel = new Button() { Text = "Cancel", Left = 280, Width = 80, Top = 100, DialogResult = DialogResult.Cancel };

            confirmation.Click += (sender, e) => { prompt.Close(); };
            cancel.Click += (sender, e) => { prompt.Close(); };

            prompt.Controls.Add(textLabel);
            prompt.Controls.Add(comboBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(cancel);
            // Enter triggers OK and Escape triggers Cancel.
            prompt.AcceptButton = confirmation;
            prompt.CancelButton = cancel;
            return prompt.ShowDialog() == DialogResult.OK ? comboBox.SelectedItem?.ToString() : null;
        }
    }

}
