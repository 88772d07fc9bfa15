/*
 * Header bar user control that shows a form name as text or as an image, a version label and a
 * theme switch. The constructor runs the designer setup first. It then exposes three designer
 * controls through public fields so host forms can reach them, and re-anchors the controls to the
 * bottom or right edges. SetHeaderImage makes sure only one of the picture box and the text label
 * is visible. The property setters push text into the labels and repaint, and clicking the logo
 * panel opens a web page.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Busbar_2019_2020_2021.Commands;
using MaterialSkin.Controls;

namespace Busbar_2019_2020_2021.UserForms.Components
{
    public partial class VELVERENHeader : UserControl
    {
        public MaterialSwitch materialSwitch;
        public MaterialLabel materialLabel;
        public PictureBox headerFormNamePictureBox;
        public bool UsePictureForHeaderName = false;

        private string formheadername = "Form Name";
        private string pluginverison = "VELVEREN Busbar Plug-In 1.0.1.0";

        private string webpageLink = "https://plugin-vendor.example/";

        public VELVERENHeader()
        {
            // Must run first, because the designer fields used below stay null until it creates
            // them.
            InitializeComponent();

            materialSwitch = materialSwitch1;
            materialSwitch.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            versionLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            HeaderName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            materialSwitch.Text = "Light Theme";

            materialLabel = versionLabel;
            materialLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Keeps the label's Y and puts it 40 px right of the switch, so with the switch at X
            // 625 the label lands at X 665.
            materialLabel.Location = new Point(materialSwitch.Location.X + 40, materialLabel.Location.Y);

            headerFormNamePictureBox = pictureBox2;
            // Hidden at start, so the text label shows until SetHeaderImage gets a non-null image.
            headerFormNamePictureBox.Visible = false;
        }

        public void SetHeaderImage(Image image)
        {
            // A null image clears and hides the picture box and brings the text label back.
            if (image != null)
            {
                headerFormNamePictureBox.Image = image;
                headerFormNamePictureBox.Visible = true;
                HeaderName.Visible = false; // Text'i gizle
            }
            else
            {
                headerFormNamePictureBox.Image = null;
                headerFormNamePictureBox.Visible = false;
                HeaderName.Visible = true; // Text'i göster
            }
        }

        public string WebPage
        {
            get => webpageLink;
            set
            {
                webpageLink = value;
                this.Invalidate();
            }
        }

        public string FormHeaderName
        {
            get => formheadername;
            set
            {
                // An equal value returns without touching the label or repainting.
                if (formheadername != value)
                {
                    formheadername = value;
                    HeaderName.Text = value;
                    this.Invalidate();
                }

            }
        }
        public string PluginVersion
        {
            get => pluginverison;
            set
            {
                if (pluginverison != value)
                {
                    pluginverison = value;
                    versionLabel.Text = value;
                    this.Invalidate();
                }
            }
        }

        private void panel1_Click(object sender, EventArgs e)
        {
            try
            {
                // UseShellExecute makes the operating system open the URL with its default handler
                // instead of running it as a program.
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = PageLinks.GetUrlByEnum(PageLinks.BusbarPlugInLinks.WebPage),
                    UseShellExecute = true
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                // A launch failure is shown in a message box rather than thrown out of the click
                // event.
                MessageBox.Show("There is a problem when opening url : " + ex.Message);
            }
        }
    }
}
