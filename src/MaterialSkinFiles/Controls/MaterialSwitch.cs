// The program's MaterialSkin controls, plain WinForms: an on/off switch (a check box).
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialSwitch : CheckBox
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public Point MouseLocation { get; set; }
        public bool Ripple { get; set; } = true;
    }
}
