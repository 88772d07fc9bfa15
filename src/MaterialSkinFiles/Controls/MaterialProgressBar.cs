// The program's MaterialSkin controls, plain WinForms: a progress bar.
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialProgressBar : ProgressBar
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
    }
}
