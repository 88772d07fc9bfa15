using System.IO;
using Autodesk.Revit.UI;
using Busbar_2025;
using Busbar_2025.Commands;
using Xunit;

namespace Busbar.Tests
{
    [Collection("session")]
    public class StartTests
    {
        private readonly Session session;
        public StartTests(Session session) { this.session = session; }

        [Fact]
        public void OnStartup_reads_plugin_info_loads_tables_and_creates_the_session_files()
        {
            Assert.Equal(Result.Succeeded, session.StartResult);
            Assert.Equal("Busbar", PlugIn_Info.Panel_Name);
            Assert.False(string.IsNullOrEmpty(PlugIn_Info.Tab_Name));
            Assert.Equal("2025", App.revitversion);
            Assert.NotNull(ImportantJsons.busbar_product_groups);
            Assert.NotNull(ImportantJsons.interfacebuttons);
            Assert.NotNull(ImportantJsons.User_Infos);
            Assert.NotNull(ImportantJsons.Project_Sectors);
            Assert.True(File.Exists(Busbar_2025.UserForms.Files.User_path));
            Assert.True(File.Exists(Busbar_2025.UserForms.Files.Login_path));
            // the server's assembly_version is newer than the DLL's, so the update is offered
            Assert.True(Busbar_2025.Commands.App.Version.isupdatenessesary);
        }

        [Fact]
        public void Ribbon_that_Mono_cannot_build_is_reported_not_thrown()
        {
            Assert.Contains("PresentationCore", session.StartOutput); // CreateI names WPF's BitmapImage
        }
    }
}
