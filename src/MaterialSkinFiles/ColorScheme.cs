// The program's MaterialSkin controls, plain WinForms: the colour scheme handed to the skin manager.
using System.Drawing;

namespace Busbar_2025.MaterialSkinFiles
{
    /// <summary>Primary colours (RGB values of the Material Design palette).</summary>
    public enum Primary
    {
        Red600 = 0xE53935,
        Red900 = 0xB71C1C,
        Indigo100 = 0xC5CAE9
    }

    /// <summary>Accent colours (RGB values of the Material Design palette).</summary>
    public enum Accent
    {
        Red200 = 0xFF5252
    }

    /// <summary>Text colour drawn on the primary colour.</summary>
    public enum TextShade
    {
        WHITE = 0xFFFFFF
    }

    public class ColorScheme
    {
        public Color PrimaryColor { get; }
        public Color DarkPrimaryColor { get; }
        public Color LightPrimaryColor { get; }
        public Color AccentColor { get; }
        public Color TextColor { get; }

        public ColorScheme(Primary primary, Primary darkPrimary, Primary lightPrimary, Accent accent, TextShade textShade)
        {
            PrimaryColor = FromRgb((int)primary);
            DarkPrimaryColor = FromRgb((int)darkPrimary);
            LightPrimaryColor = FromRgb((int)lightPrimary);
            AccentColor = FromRgb((int)accent);
            TextColor = FromRgb((int)textShade);
        }

        private static Color FromRgb(int rgb) => Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
    }
}
