// The program's MaterialSkin controls, plain WinForms: a check box.
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialCheckbox : CheckBox
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public Point MouseLocation { get; set; }
        public bool Ripple { get; set; } = true;

        /// <summary>A read-only check box does not change when clicked.</summary>
        public bool ReadOnly
        {
            get => !AutoCheck;
            set => AutoCheck = !value;
        }
    }
}
