// The program's MaterialSkin controls, plain WinForms: a text box.
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialTextBox2 : TextBox
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }

        /// <summary>Placeholder text of the Material look (not shown by a plain text box).</summary>
        public string Hint { get; set; } = string.Empty;
        public Image LeadingIcon { get; set; }
        public Image TrailingIcon { get; set; }
        public string PrefixSuffixText { get; set; } = string.Empty;
    }
}
