// The program's MaterialSkin controls, plain WinForms: a button.
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.MaterialSkinFiles.Controls
{
    public class MaterialButton : Button
    {
        public enum MaterialButtonType
        {
            Contained
        }

        public enum MaterialButtonDensity
        {
            Default
        }

        public MaterialButtonType Type { get; set; } = MaterialButtonType.Contained;
        public MaterialButtonDensity Density { get; set; } = MaterialButtonDensity.Default;
        public int Depth { get; set; }
        public MouseState MouseState { get; set; }
        public bool HighEmphasis { get; set; } = true;
        public bool UseAccentColor { get; set; }
        public Color NoAccentTextColor { get; set; } = Color.Empty;
        public Color AccentTextColor { get; set; } = Color.Empty;

        /// <summary>The button's icon, shown as the button's image before its text.</summary>
        public Image Icon
        {
            get => Image;
            set
            {
                Image = value;
                if (value != null)
                {
                    ImageAlign = ContentAlignment.MiddleLeft;
                    TextImageRelation = TextImageRelation.ImageBeforeText;
                }
            }
        }
    }
}
