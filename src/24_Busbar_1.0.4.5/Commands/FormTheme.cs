/*
 * Holds the chosen form theme as a shared static index, 1 for light and 2 for dark, and maps it to
 * the skin manager's theme. Any value other than 1 maps to dark.
 */
using Busbar_2025.MaterialSkinFiles;
namespace Busbar_2025.Commands
{
    public class FormTheme
    {
        public static int SelectedThemeIndex = 1;

        public static void SetLightFormTheme()
        {
            SelectedThemeIndex = 1;
        }
        public static void SetDarkFormTheme()
        {
            SelectedThemeIndex = 2;
        }

        public static MaterialSkinManager.Themes GetTheme()
        {
            if (SelectedThemeIndex.Equals(1))
            {
                return MaterialSkinManager.Themes.LIGHT;
            }
            else
            {
                return MaterialSkinManager.Themes.DARK;
            }
        }
    }
}
