/*
 * User control header that shows a form title, a version caption, a theme switch and a clickable
 * logo. The constructor exposes designer controls through public fields and re-anchors them.
 * SetHeaderImage swaps between a title image and the text title. FormHeaderName and PluginVersion
 * write into their labels only when the value changes. Clicking the logo opens an address taken
 * from PageLinks.
 */
using System.Drawing;
using System.Windows.Forms;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;

namespace Busbar_2025.UserForms.Components
{
    public partial class VELVERENHeader : UserControl
    {
        private string formheadername = "Form Name";
        private string pluginverison = "VELVEREN Busbar Plug-In 1.0.1.0";

        private string webpageLink = "https://www.vendor.example/";
        public MaterialSwitch materialSwitch;
        public MaterialLabel materialLabel;
        public VELVERENHeader()
        {
            InitializeComponent();
            materialSwitch = materialSwitch1;
            // These anchors override the designer's settings: the version label and title now
            // stick to the bottom edge when the header is resized.
            materialSwitch.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            versionLabel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            HeaderName.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            materialSwitch.Text = "Light Theme";
            materialLabel = versionLabel;
            materialLabel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            headerFormNamePictureBox = pictureBox2;
            // The picture box stays hidden until SetHeaderImage receives a non-null image.
            headerFormNamePictureBox.Visible = false;

        }

        public PictureBox headerFormNamePictureBox;
        public bool UsePictureForHeaderName = false;

        /// <summary>
        /// A non-null image replaces the text title. Null clears the image and shows the text title
        /// again, so the two are never visible together through this method.
        /// </summary>
        public void SetHeaderImage(Image image)
        {
            if (image != null)
            {
                headerFormNamePictureBox.Image = image;
                headerFormNamePictureBox.Visible = true;
                HeaderName.Visible = false; // Yazıyı gizle
            }
            else
            {
                headerFormNamePictureBox.Image = null;
                headerFormNamePictureBox.Visible = false;
                HeaderName.Visible = true; // Varsayılan göster
            }
        }

        public string WebPage
        {
            get => webpageLink;
            set
            {

                webpageLink = value;
                Invalidate();
            }
        }
        public string FormHeaderName
        {
            get => formheadername;
            set
            {
                // An unchanged value skips both the label update and the repaint.
                if (formheadername != value)
                {
                    formheadername = value;
                    HeaderName.Text = value;
                    Invalidate();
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
                    Invalidate();
                }
            }
        }

        private void panel1_Click(object sender, System.EventArgs e)
        {
            try
            {
                // UseShellExecute must be true so the URL opens in the default browser; on .NET
                // Core and later it defaults to false.
                var psi = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = PageLinks.GetUrlByEnum(PageLinks.BusbarPlugInLinks.WebPage),
                    UseShellExecute = true
                };
                System.Diagnostics.Process.Start(psi);
            }
            catch (System.Exception ex)
            {
                // Failures are shown to the user rather than rethrown.
                MessageBox.Show("There is a problem when opening url : " + ex.Message);
            }
            

        }
    }
}
