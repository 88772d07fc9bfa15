/*
 * Applies the MaterialSkin look to one form and keeps its theme, switch and optional product
 * picture in step. A constructor sets the window's start position, style, icon and DPI scaling,
 * and hooks the switch. Initialize then registers the form with the shared skin manager, sets
 * colours, size, fonts and version label, and applies the saved theme. Toggling the switch flips
 * the theme through FormTheme and pushes it to the manager. It then calls DecideGifImage to pick a
 * light- or dark-background picture for the selected product group.
 */
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    public class MaterialSkinInitializer
    {
        /// <summary>
        /// Null until Initialize assigns the shared MaterialSkinManager instance; the switch
        /// handler and DecideGifImage both read it, so the switch must not be toggled before
        /// Initialize has run.
        /// </summary>
        public MaterialSkinManager materialSkinManager;
        private MaterialForm materialForm;
        private MaterialSwitch materialSwitch;
        private MaterialLabel materialLabel;
        private Size formSize;
        /// <summary>
        /// Stays null when the four-argument constructor is used, which makes DecideGifImage do
        /// nothing.
        /// </summary>
        private PictureBox pictureBox;

        public MaterialSkinInitializer(MaterialForm form, MaterialSwitch materialSwitch, MaterialLabel materialLabel, Size formSize)
        {
            this.materialForm = form;
            this.materialSwitch = materialSwitch;
            this.materialLabel = materialLabel;
            this.formSize = formSize;

            this.materialSwitch.CheckedChanged += new EventHandler(this.MaterialSwitch_CheckedChanged);

            materialForm.StartPosition = FormStartPosition.CenterScreen;
            materialForm.FormStyle = MaterialForm.FormStyles.ActionBar_None;

            materialForm.Icon = Properties.Resources.busbarPlugIn;

            materialForm.AutoScaleMode = AutoScaleMode.Dpi;
        }

        public MaterialSkinInitializer(MaterialForm form, MaterialSwitch materialSwitch, MaterialLabel materialLabel, Size formSize, PictureBox pictureBox)
        {
            this.materialForm = form;
            this.materialSwitch = materialSwitch;
            this.materialLabel = materialLabel;
            this.formSize = formSize;
            // Unlike the other constructor, this one keeps the picture box, so theme changes also
            // swap the product picture.
            this.pictureBox = pictureBox;

            this.materialSwitch.CheckedChanged += new EventHandler(this.MaterialSwitch_CheckedChanged);

            materialForm.StartPosition = FormStartPosition.CenterScreen;
            materialForm.FormStyle = MaterialForm.FormStyles.ActionBar_None;

            materialForm.Icon = Properties.Resources.busbarPlugIn;

            materialForm.AutoScaleMode = AutoScaleMode.Dpi;
        }

        private void MaterialSwitch_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Checked means the light theme, the same mapping Initialize uses when it sets the
                // switch from the current theme.
                if (materialSwitch.Checked)
                    FormTheme.SetLightFormTheme();
                else
                    FormTheme.SetDarkFormTheme();

                // FormTheme is changed first and then read back, so the manager receives whatever
                // theme FormTheme reports after the change.
                materialSkinManager.Theme = FormTheme.GetTheme();
            }
            catch (Exception exception)
            {
                {
                    // A failure is shown in a snackbar with the full exception text for 750
                    // milliseconds and is not rethrown.
                    MaterialSnackBar materialSnackBar = new MaterialSnackBar(exception.ToString(), 750);
                    materialSnackBar.Show(materialForm);
                }
            }

            // Runs even when switching the theme failed, so the picture follows whatever theme the
            // manager currently holds.
            DecideGifImage();
        }

        public void DecideGifImage()
        {
            if (pictureBox != null)
            {
                // The selected product is read again on every call and written to the shared
                // Main_Group before matching.
                ProductStandarts.Main_Group = Helper.GetSelectedProductName();

                // Cleared first, so a group or theme that matches no branch below leaves the box
                // empty instead of showing the previous picture.
                pictureBox.Image = null;
                // Matching is exact and case-sensitive, and all three KX groups share the kx
                // images while CCR has its own pair. Example: the DARK theme with "E-LINE KX-II"
                // fails the first three tests and gets kxForBlack.
                if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX"))
                {
                    pictureBox.Image = Properties.Resources.kxForWhite;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX"))
                {
                    pictureBox.Image = Properties.Resources.kxForBlack;
                }

                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX-II"))
                {
                    pictureBox.Image = Properties.Resources.kxForWhite;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX-II"))
                {
                    pictureBox.Image = Properties.Resources.kxForBlack;
                }

                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX-III"))
                {
                    pictureBox.Image = Properties.Resources.kxForWhite;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX-III"))
                {
                    pictureBox.Image = Properties.Resources.kxForBlack;
                }

                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE CCR"))
                {
                    pictureBox.Image = Properties.Resources.ccrForWhite;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE CCR"))
                {
                    pictureBox.Image = Properties.Resources.ccrForBlack;
                }
                pictureBox.Refresh();
            }
        }

        public void Initialize()
        {
            try
            {
                materialSkinManager = MaterialSkinManager.Instance;
                materialSkinManager.EnforceBackcolorOnAllComponents = true;
                materialSkinManager.AddFormToManage(materialForm);
                // The arguments are primary, dark primary, light primary, accent and text shade,
                // which gives a red scheme with white text.
                materialSkinManager.ColorScheme = new ColorScheme(Primary.Red600, Primary.Red900, Primary.Indigo100, Accent.Red200, TextShade.WHITE);
                materialForm.Size = formSize;

                DpiAwareFontAdjuster dpiAwareFontAdjuster = new DpiAwareFontAdjuster(materialForm);
                dpiAwareFontAdjuster.AdjustFontsToSystemDpi();

                if (materialLabel != null)
                {
                    materialLabel.Text = string.Empty;
                    materialLabel.Text = Helper.VersionLabel();
                }

                // The stored theme is applied and the switch is then set to match it. If that
                // changes the switch state, CheckedChanged runs the toggle handler, which sets the
                // same theme again and updates the picture.
                materialSkinManager.Theme = FormTheme.GetTheme();

                if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT))
                    materialSwitch.Checked = true;
                else
                    materialSwitch.Checked = false;
            }
            catch (Exception exception)
            {
                // Any failure during setup is shown in a message box, and the steps after the
                // failing one are not run.
                MessageBox.Show(exception.ToString());
            }
        }
    }
}
