// The program's MaterialSkin controls, plain WinForms: the base form of the program's Material forms.
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialForm : Form
    {
        public enum FormStyles
        {
            ActionBar_None
        }

        /// <summary>Header style of the Material look; a plain form keeps its own title bar.</summary>
        public FormStyles FormStyle { get; set; } = FormStyles.ActionBar_None;
    }
}
