/*
 * Styles a MaterialSkin form and keeps its light or dark theme, a two-way switch and an optional
 * product picture in step. A constructor stores the controls, hooks the switch's CheckedChanged
 * event and sets the form's position, style, icon and DPI scaling. Initialize must run next,
 * because it assigns materialSkinManager, which both the handler and DecideGifImage read.
 * Initialize registers the form, applies colours, size, fonts and the version label, then sets the
 * switch from the stored theme. Toggling the switch writes the new theme through FormTheme,
 * applies it to the manager and picks the picture for the selected product.
 */
using System;
using System.Windows.Forms;
using Busbar_2019_2020_2021.Commands;
using MaterialSkin;
using MaterialSkin.Controls;

namespace Busbar_2019_2020_2021.Commands
{
    public class MaterialSkinInitializer
    {
        /// <summary>
        /// Null until Initialize assigns the shared MaterialSkinManager instance; the switch
        /// handler and DecideGifImage dereference it.
        /// </summary>
        public MaterialSkinManager materialSkinManager;
        private MaterialForm materialForm;
        /// <summary>
        /// Checked means light theme and unchecked means dark; both constructors subscribe to its
        /// CheckedChanged event.
        /// </summary>
        private MaterialSwitch materialSwitch;
        private MaterialLabel materialLabel;
        private System.Drawing.Size formSize;
        /// <summary>
        /// Stays null when the four-argument constructor is used, which turns DecideGifImage into a
        /// no-op.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox;

        // Constructor
        public MaterialSkinInitializer(MaterialForm form, MaterialSwitch materialSwitch, MaterialLabel materialLabel, System.Drawing.Size formSize)
        {
            // Only stores the controls and sets form options; theme, colours, size and fonts wait
            // for Initialize.
            this.materialForm = form;
            this.materialSwitch = materialSwitch;
            this.materialLabel = materialLabel;
            this.formSize = formSize;

            // Event basketine CheckedChanged event handler'ını ekleyin.
            this.materialSwitch.CheckedChanged += this.MaterialSwitch_CheckedChanged;

            this.materialForm.StartPosition = FormStartPosition.CenterScreen;
            this.materialForm.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.materialForm.Icon = Properties.Resources.busbarPlugIn;
            // Dpi scaling is set here, before Initialize resizes the form and runs the DPI font
            // adjuster.
            this.materialForm.AutoScaleMode = AutoScaleMode.Dpi;
        }

        // Constructor
        public MaterialSkinInitializer(MaterialForm form, MaterialSwitch materialSwitch, MaterialLabel materialLabel, System.Drawing.Size formSize, PictureBox pictureBox)
        {
            // Same setup as the other constructor, plus the PictureBox that DecideGifImage fills.
            this.materialForm = form;
            this.materialSwitch = materialSwitch;
            this.materialLabel = materialLabel;
            this.formSize = formSize;
            this.pictureBox = pictureBox;

            // Event basketine CheckedChanged event handler'ını ekleyin.
            this.materialSwitch.CheckedChanged += this.MaterialSwitch_CheckedChanged;

            this.materialForm.StartPosition = FormStartPosition.CenterScreen;
            this.materialForm.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.materialForm.Icon = Properties.Resources.busbarPlugIn;
            this.materialForm.AutoScaleMode = AutoScaleMode.Dpi;
        }

        // MaterialSwitch'in CheckedChanged event handler'ı
        private void MaterialSwitch_CheckedChanged(object sender, EventArgs e)
        {
            // Theme errors are shown in a snackbar on the form rather than thrown. DecideGifImage
            // sits outside the try, so it still runs after a failure.
            try
            {
                // Switch'in durumuna göre FormTheme sınıfındaki methodları çağırın.
                if (materialSwitch.Checked)
                {
                    // The choice is written to FormTheme first and then read back with GetTheme,
                    // so the manager and FormTheme hold the same theme.
                    FormTheme.SetLightFormTheme();
                }
                else
                {
                    FormTheme.SetDarkFormTheme();
                }

                materialSkinManager.Theme = FormTheme.GetTheme();
            }
            catch (Exception exp)
            {
                MaterialSnackBar snackBar = new MaterialSnackBar(exp.ToString(), 750);
                snackBar.Show(this.materialForm);
            }

            // ChechedChanged olaylarında bu methodu çağırabilirsin.
            DecideGifImage();
        }

        /// <summary>
        /// Picks the product picture for the current theme, or does nothing when no PictureBox was
        /// given.
        /// </summary>
        public void DecideGifImage()
        {
            // Eğer bu method çağırıldığında GifImage boş bir pictureBox parametresi gelirse boş bir aksiyon gerçekleşmeli.
            if (pictureBox != null)
            {
                // Side effect: the shared ProductStandarts.Main_Group is overwritten with the
                // selected product name, and ParameterController reads that value later.
                ProductStandarts.Main_Group = Helper.GetSelectedProductName();

                // Cleared first, so a theme and group with no matching branch end with an empty
                // picture, e.g. any group other than the four names below.
                pictureBox.Image = null;

                // materialSkinManager.Theme equals Materialskin.themes.Light
                if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX"))
                {
                    pictureBox.Image = Busbar_2019_2020_2021.Properties.Resources.kxForWhite;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX"))
                {
                    pictureBox.Image = Busbar_2019_2020_2021.Properties.Resources.kxForBlack;

                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX-II"))
                {
                    pictureBox.Image = Busbar_2019_2020_2021.Properties.Resources.kxForWhite;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX-II"))
                {
                    pictureBox.Image = Busbar_2019_2020_2021.Properties.Resources.kxForBlack;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE KX-III"))
                {
                    pictureBox.Image = Busbar_2019_2020_2021.Properties.Resources.kxForWhite;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE KX-III"))
                {
                    pictureBox.Image = Busbar_2019_2020_2021.Properties.Resources.kxForBlack;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT) && ProductStandarts.Main_Group.Equals("E-LINE CCR"))
                {
                    pictureBox.Image = Busbar_2019_2020_2021.Properties.Resources.ccrForWhite;
                }
                else if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK) && ProductStandarts.Main_Group.Equals("E-LINE CCR"))
                {
                    pictureBox.Image = Busbar_2019_2020_2021.Properties.Resources.ccrForBlack;
                }
                // Repaints at once so the swapped picture shows straight away.
                pictureBox.Refresh();
            }

        }

        /// <summary>
        /// Call once after construction. Any exception is shown in a message box instead of
        /// propagating, which can leave the form only partly styled.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // MaterialSkinManager özelliklerini ayarlayın (Bunları siz MaterialSkin kütüphanesine göre ayarlayın)
                materialSkinManager = MaterialSkinManager.Instance;
                materialSkinManager.EnforceBackcolorOnAllComponents = true;

                // Registers the form with the singleton manager, so later Theme and ColorScheme
                // changes restyle it.
                materialSkinManager.AddFormToManage(materialForm);
                materialSkinManager.ColorScheme = new ColorScheme(
                    MaterialSkin.Primary.Red600,
                    MaterialSkin.Primary.Red900,
                    MaterialSkin.Primary.Indigo100,
                    MaterialSkin.Accent.Red200,
                    TextShade.WHITE);

                this.materialForm.Size = formSize;

                var adjuster = new DpiAwareFontAdjuster(materialForm);
                adjuster.AdjustFontsToSystemDpi();

                // The version label is optional; passing null skips it.
                if (this.materialLabel != null)
                {
                    this.materialLabel.Text = string.Empty;
                    this.materialLabel.Text = Helper.VersionLabel();

                }
                // Setting the switch raises CheckedChanged when its value changes. The handler
                // then writes the same theme to FormTheme and calls DecideGifImage.
                materialSkinManager.Theme = FormTheme.GetTheme();
                if (materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.LIGHT))
                {
                    materialSwitch.Checked = true;
                }
                else
                {
                    materialSwitch.Checked = false;
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.ToString());
            }
        }

    }
}
