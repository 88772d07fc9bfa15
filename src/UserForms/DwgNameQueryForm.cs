using System.Drawing;
using System.Windows.Forms;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles.Controls;

namespace Busbar_2025.UserForms
{
    /// <summary>What the user wrote in the last question form (empty: cancelled).</summary>
    public static class QuestionFormOutPut
    {
        public static string TextBoxContent { get; set; } = "";
    }

    /// <summary>Asks the name of the DWG documents to export; OK keeps the text in QuestionFormOutPut, closing leaves it empty.</summary>
    public class DwgNameQueryForm : MaterialForm
    {
        private readonly MaterialLabel questionLabel = new MaterialLabel { Dock = DockStyle.Top, Height = 40 };
        private readonly MaterialTextBox2 nameBox = new MaterialTextBox2 { Dock = DockStyle.Top };
        private readonly MaterialButton okButton = new MaterialButton { Dock = DockStyle.Bottom, Text = "OK" };

        public DwgNameQueryForm(string question)
        {
            Name = nameof(DwgNameQueryForm);
            Text = Language.Query("Export DWG");
            Size = new Size(400, 180);
            StartPosition = FormStartPosition.CenterScreen;
            questionLabel.Text = Language.Query(question);
            Controls.Add(nameBox);
            Controls.Add(questionLabel);
            Controls.Add(okButton);
            AcceptButton = okButton;
            QuestionFormOutPut.TextBoxContent = "";
            okButton.Click += (sender, e) =>
            {
                QuestionFormOutPut.TextBoxContent = nameBox.Text.Trim();
                Close();
            };
        }
    }
}
