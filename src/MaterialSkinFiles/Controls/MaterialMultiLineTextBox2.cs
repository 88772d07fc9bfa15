// The program's MaterialSkin controls, plain WinForms: a multi-line text box.
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialMultiLineTextBox2 : TextBox
    {
        public MaterialMultiLineTextBox2()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Vertical;
        }

        public int Depth { get; set; }
        public MouseState MouseState { get; set; }

        /// <summary>Placeholder text of the Material look (not shown by a plain text box).</summary>
        public string Hint { get; set; } = string.Empty;
    }
}
