// The program's MaterialSkin controls, plain WinForms: a combo box.
using System.ComponentModel;
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialComboBox : ComboBox
    {
        private int startIndex;

        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public bool AutoResize { get; set; }

        /// <summary>Placeholder text of the Material look (not shown by a plain combo box).</summary>
        public string Hint { get; set; } = string.Empty;

        /// <summary>Index selected when the box already holds that many items.</summary>
        public int StartIndex
        {
            get => startIndex;
            set
            {
                startIndex = value;
                if (value >= 0 && value < Items.Count)
                    SelectedIndex = value;
            }
        }

        /// <summary>
        /// The designers ask for owner drawing (the Material look paints its own items). This plain box keeps
        /// WinForms' own drawing, so the requested mode is only remembered.
        /// </summary>
        [Browsable(false)]
        public new DrawMode DrawMode { get; set; } = DrawMode.Normal;
    }
}
