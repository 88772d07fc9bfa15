using System.IO;
using System.Linq;
using System.Windows.Forms;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using Xunit;
using Version = Busbar_2025.Commands.App.Version;

namespace Busbar.Tests
{
    /// <summary>Account, version check, links and the small ribbon commands.</summary>
    [Collection("session")]
    public class AccountTests
    {
        private readonly Session session;
        public AccountTests(Session session) { this.session = session; }

        [Fact]
        public void Login_writes_the_session_files_and_the_user_query_passes()
        {
            session.LogIn();
            Assert.Equal("1", File.ReadAllText(Files.Login_path).Trim());
            Assert.Equal("engineer@example.com", File.ReadAllText(Files.User_path).Trim());
            Assert.DoesNotContain("Busbar2025!", File.ReadAllText(Files.Pass_path));
            Assert.Equal("1", Helper.Query_of_User());
            Assert.Contains("email=engineer%40example.com", File.ReadAllText(Path.Combine(session.WorkDir, "server-state", "logs", "userlog.log")));
        }

        [Fact]
        public void Login_refuses_a_wrong_password_and_an_empty_email()
        {
            foreach (string file in new[] { Files.Login_path, Files.User_path, Files.Pass_path }) File.WriteAllText(file, "");
            session.Run(new AccountFormOpener());
            var form = Session.Open<LoginForm>();
            // the button takes the card's font, and its size is scaled once, as the card's
            Assert.Equal(Session.Field<Control>(form, "materialCard2").Font.Size, Session.Field<Control>(form, "velverenButton1").Font.Size);
            Session.Field<TextBox>(form, "textBox1").Text = "engineer@example.com";
            Session.Field<TextBox>(form, "textBox2").Text = "wrong";
            Session.Field<Button>(form, "velverenButton1").PerformClick();
            Session.Field<TextBox>(form, "textBox1").Text = "";
            Session.Field<Button>(form, "velverenButton1").PerformClick();
            var shown = Application.OpenForms.OfType<Busbar_2025.MaterialSkinFiles.Controls.MaterialSnackBar>().Select(f => f.Text).ToList();
            form.Close();
            Assert.Contains("Wrong Password!", shown);
            Assert.Contains("Please enter email!", shown);
            Assert.Equal("", File.ReadAllText(Files.Login_path));
            Assert.Equal("0", Helper.Query_of_User());
        }

        [Fact]
        public void LogOut_deletes_the_session_files()
        {
            session.LogIn();
            session.EnsureRibbon();
            string output = session.Run(new LogOut());
            Assert.Contains("Are you sure you want to LogOut?", output);
            Assert.False(File.Exists(Files.Login_path));
            Assert.False(File.Exists(Files.User_path));
            Assert.Equal("0", Helper.Query_of_User());
        }

        [Fact]
        public void PVers_downloads_the_new_version_and_swaps_the_addin()
        {
            string addins = @"C:\Users\" + Busbar_2025.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\2025\";
            string notes = Path.Combine(addins + @"VELVEREN Busbar\", "Busbar_1.0.4.5", "ReleaseNotes.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(notes));
            File.WriteAllText(notes, "installed"); // a file of the installed version
            string output = session.Run(new PVers(), "Ok\n");
            Assert.Contains("Latest version :1.0.4.5", output);
            Session.Pump(() => Session.Open<UpdateForm>() == null);
            Assert.True(File.Exists(addins + "Busbar_1.0.4.5.addin"));
            Assert.True(File.Exists(addins + @"VELVEREN Busbar\Version.zip"));
            Assert.Contains("Stand-in update package", File.ReadAllText(notes));
        }

        [Fact]
        public void PVers_keeps_the_installed_addin_and_asks_no_restart_when_the_download_fails()
        {
            string addins = @"C:\Users\" + Busbar_2025.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\2025\";
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Busbar_2025.App).Assembly.Location), "Busbar.addin"), addins + "Busbar.addin", true); // the installed manifest
            string output = session.Run(new PVers(), "Ok\n");
            System.Environment.SetEnvironmentVariable("BUSBAR_SERVER", "http://127.0.0.1:1"); // the connection drops
            try { output += Session.Console(() => Session.Pump(() => Session.Open<UpdateForm>() == null)); }
            finally { System.Environment.SetEnvironmentVariable("BUSBAR_SERVER", session.BaseUrl); }
            Assert.True(File.Exists(addins + "Busbar.addin"), output);
            Assert.DoesNotContain("restart", output);
        }

        [Fact]
        public void VersionCheck_offers_no_update_when_the_versions_match()
        {
            string latest = Version.latest_version;
            try
            {
                Version.latest_version = System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(Busbar_2025.App).Assembly.Location).FileVersion;
                Version.VersionCheck();
                Assert.False(Version.isupdatenessesary);
                Assert.Contains("You have the latest version", session.Run(new PVers()));
            }
            finally { Version.latest_version = latest; Version.VersionCheck(); }
        }

        [Fact]
        public void Contact_form_sends_the_message_to_the_server_and_lists_it()
        {
            session.LogIn();
            session.Run(new FormOpener());
            Assert.Contains("Form already opened!", session.Run(new contact_Form_Opener()));
            var form = Assert.Single(Application.OpenForms.OfType<ContactForm>());
            Session.Field<TextBox>(form, "subjectBox").Text = "Quotation";
            Session.Field<TextBox>(form, "messageBox").Text = "Please call me about the KX line & its feeders.";
            form.Send();
            var list = Session.Field<ListBox>(form, "messagesList");
            form.Close();
            Assert.Contains("Quotation: Please call me about the KX line & its feeders.", list.Items.Cast<string>().Last());
            Assert.Contains("engineer@example.com", File.ReadAllText(Path.Combine(session.WorkDir, "server-state", "messages.json")));
        }

        [Fact]
        public void Web_links_are_the_pages_the_server_names()
        {
            // Opening them is Process.Start of the URL, which Mono cannot shell-execute on this machine.
            Assert.Equal(session.BaseUrl + "/links/guide.pdf", PageLinks.GetUrlByEnum(PageLinks.BusbarPlugInLinks.Guide));
            Assert.Equal(session.BaseUrl + "/links/video.html", PageLinks.GetUrlByEnum(PageLinks.BusbarPlugInLinks.Video));
        }

        [Fact]
        public void PanelMaster_without_its_panel_offers_the_setup_download()
        {
            session.LogIn();
            session.EnsureRibbon();
            string output = session.Run(new PanelMasterOpener(), "No\n");
            Assert.Contains("you need to download the VELVEREN Elektroteknik Plug-In", output);
            Assert.Contains("Download process canceled.", output);
        }

        [Fact]
        public void NotReady_says_so_and_EmptyCommand_does_nothing()
        {
            session.LogIn();
            Assert.Contains("is not ready!", session.Run(new NotReady()));
            Assert.Equal("", session.Run(new EmptyCommand()));
        }

        [Fact]
        public void Collapse_hides_the_panel_and_PluginInterface_shows_it_again()
        {
            session.EnsureRibbon();
            var products = Busbar_2025.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name)[0].GetItems()[0];
            session.Run(new Collapse());
            Assert.False(products.Visible);
            session.Run(new PluginInterface());
            Assert.True(products.Visible);
        }
    }
}
