// The program's MaterialSkin controls, plain WinForms: a card (a panel).
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialCard : Panel
    {
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
    }
}
