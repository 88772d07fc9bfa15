using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using Xunit;
using TextBox = System.Windows.Forms.TextBox;
using ComboBox = Autodesk.Revit.UI.ComboBox;

namespace Busbar.Tests
{
    /// <summary>Build a line configuration and draw busbar lines.</summary>
    [Collection("session")]
    public class LineTests
    {
        private readonly Session session;
        public LineTests(Session session) { this.session = session; }

        /// <summary>Build (as the "Build" button), confirm the form's configuration, Continue, and draw the given route.</summary>
        internal static string DrawLine(Session session, string lineName, string route, int? amper = null)
        {
            string output = BuildLine(session, lineName, amper);
            InterfaceItems.ClickedButtonsName = "Continue";
            output += session.Run(new Continue());
            output += Session.Console(() => UIApplication.RunPostedCommands(), route);
            return output;
        }

        /// <summary>Build (as the "Build" button) and confirm the form's configuration for a new line.</summary>
        internal static string BuildLine(Session session, string lineName, int? amper = null)
        {
            session.LogIn();
            session.EnsureRibbon();
            ActiveProject.Set("1", "4711", "Test Project", "Ankara", "Türkiye", "", "");
            InterfaceItems.ClickedButtonsName = "Build";
            string output = session.Run(new Build());
            var form = Session.Open<BusbarCombinationForm>();
            Session.Field<TextBox>(form, "textBox2").Text = lineName;
            var amperRate = Session.Field<Busbar_2025.MaterialSkinFiles.Controls.MaterialComboBox>(form, "amperRateCombo");
            if (amper != null) amperRate.SelectedIndex = amperRate.Items.IndexOf(amper.Value);
            Session.Field<Button>(form, "velverenButton1").PerformClick();
            ExternalEvent.RunPending();
            return output;
        }

        [Fact]
        public void Build_and_Continue_draw_busbar_ducts_with_the_configuration()
        {
            string output = DrawLine(session, "L1", "0 0 0\n20 0 0\n20 10 0\n\n");
            var doc = session.UIApplication.ActiveUIDocument.Document;
            var ducts = new FilteredElementCollector(doc).OfClass(typeof(Duct)).Cast<Duct>().Where(d => d.LookupParameter("Line Name")?.AsString() == "L1").ToList();
            Assert.True(ducts.Count == 2, output);
            Assert.Equal("E-LINE KX", ducts[0].DuctType.Name);
            string lineId = Assert.Single(ducts.Select(d => d.LookupParameter("LineId").AsString()).Distinct());
            var elbow = Assert.Single(new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(f => f.LookupParameter("LineId")?.AsString() == lineId));
            Assert.Equal("631_VELVEREN_KX_Elbow", elbow.Symbol.FamilyName);
            Assert.All(elbow.MEPModel.ConnectorManager.Connectors.Cast<Connector>(), c => Assert.True(c.IsConnected));
            Assert.Equal(ProductFormSelectedValues.ProductWidth / BusbarLine.Mm, ducts[0].Width, 6);
        }

        [Fact]
        public void Edit_gives_the_picked_line_the_new_configuration()
        {
            DrawLine(session, "L2", "0 40 0\n20 40 0\n20 60 0\n\n");
            var doc = session.UIApplication.ActiveUIDocument.Document;
            Duct duct = new FilteredElementCollector(doc).OfClass(typeof(Duct)).Cast<Duct>().Last(d => d.LookupParameter("Line Name")?.AsString() == "L2");
            InterfaceItems.ClickedButtonsName = "Edit";
            string output = "";
            Session.Answering<BusbarCombinationForm>(form =>
            {
                Session.Field<TextBox>(form, "textBox2").Text = "L2 edited";
                Session.Field<Button>(form, "velverenButton1").PerformClick();
            }, () => output = session.Run(new Build(), duct.Id.Value + "\n"));
            output += Session.Console(() => ExternalEvent.RunPending());
            Assert.True("L2 edited" == duct.LookupParameter("Line Name").AsString(), output);
        }
    }
}
