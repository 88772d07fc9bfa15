// The program's MaterialSkin controls, plain WinForms: a message box.
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public static class MaterialMessageBox
    {
        /// <summary>Shows the text in a WinForms message box; the rich-text flag of the Material look has no plain meaning.</summary>
        public static DialogResult Show(string text, string caption, bool UseRichTextBox)
        {
            return MessageBox.Show(text, caption);
        }
    }
}
