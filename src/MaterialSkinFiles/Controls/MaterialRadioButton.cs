// The program's MaterialSkin controls, plain WinForms: a radio button.
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialRadioButton : RadioButton
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public Point MouseLocation { get; set; }
        public bool Ripple { get; set; } = true;
    }
}
