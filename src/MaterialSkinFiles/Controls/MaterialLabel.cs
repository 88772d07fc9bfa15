// The program's MaterialSkin controls, plain WinForms: a label.
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialLabel : Label
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }

        /// <summary>Text style of the Material look; the label keeps the Font it is given.</summary>
        public MaterialSkinManager.fontType FontType { get; set; } = MaterialSkinManager.fontType.Subtitle1;
    }
}
