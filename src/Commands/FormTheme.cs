/*
 * Holds the form theme choice as a shared static index and maps it to a MaterialSkin theme.
 */
using MaterialSkin;
using System;

namespace Busbar_2019_2020_2021.Commands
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
            // Index 1 gives LIGHT; any other value, not only 2, gives DARK.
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
