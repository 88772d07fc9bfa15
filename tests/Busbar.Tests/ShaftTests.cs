using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.UserForms;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>Shaft busbar: the user fills the level grid in the form, then picks the shaft's point.</summary>
    [Collection("session")]
    public class ShaftTests : LineDocumentTests
    {
        public ShaftTests(Session session) : base(session) { }

        [Fact]
        public void Check_groups_a_shaft_per_level_with_DDT_parts_and_the_vertical_feeders_between_them()
        {
            string output = session.Run(new Check());
            ShaftBusbarForm form = Session.Open<ShaftBusbarForm>();
            Session.Field<MaterialTextBox2>(form, "Elevation").Text = "3000";
            Session.Field<MaterialTextBox2>(form, "Thickness").Text = "300";
            Session.Field<MaterialTextBox2>(form, "FloorCount").Text = "2";
            Session.Field<MaterialButton>(form, "materialButton1").PerformClick(); // the levels grid
            Session.Field<MaterialButton>(form, "velverenButton1").PerformClick();
            output += Session.Console(() => ExternalEvent.RunPending(), "10 20 0\n");

            var groups = new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().ToList();
            Assert.True(groups.Count == 1, output);
            var members = groups[0].GetMemberIds().Select(doc.GetElement).Cast<FamilyInstance>().ToList();
            var shafts = members.Where(m => m.Symbol.FamilyName == "Shaft").ToList();
            Assert.Equal(new[] { "Custom Level 1", "Custom Level 2" }, shafts.Select(s => s.LookupParameter("Level Name").AsString()));
            Assert.All(shafts, s => Assert.Equal(300 / BusbarLine.Mm, s.LookupParameter("Thickness").AsDouble(), 6));
            Assert.Equal(2, members.Count(m => m.Symbol.FamilyName == "DDT"));
            // from the first level's bottom to the first DDT (1800 mm), then from it to the next DDT (2300 mm), one line
            var feeders = members.Where(m => m.Symbol.FamilyName == "1 631_VELVEREN_KX_STD_X_Feeder").ToList();
            Assert.Equal(new[] { 1800.0, 2300.0 }, feeders.Select(f => System.Math.Round(f.LookupParameter("A custom").AsDouble() * BusbarLine.Mm)));
            Assert.NotEqual("", Assert.Single(feeders.Select(f => f.LookupParameter("LineId").AsString()).Distinct()));
            Assert.All(feeders, f => Assert.Equal((0.5, 0.45), (f.LookupParameter("D_Width").AsDouble(), f.LookupParameter("D_Height").AsDouble())));
        }

        [Fact]
        public void A_level_whose_thickness_was_cleared_keeps_the_form_open_without_creating_levels()
        {
            session.Run(new Check());
            ShaftBusbarForm form = Session.Open<ShaftBusbarForm>();
            Session.Field<MaterialTextBox2>(form, "Elevation").Text = "3000";
            Session.Field<MaterialTextBox2>(form, "Thickness").Text = "300";
            Session.Field<MaterialTextBox2>(form, "FloorCount").Text = "2";
            Session.Field<MaterialButton>(form, "materialButton1").PerformClick();
            Session.Field<System.Windows.Forms.DataGridView>(form, "dataGridView1").Rows[1].Cells[2].Value = "";

            Session.Field<MaterialButton>(form, "velverenButton1").PerformClick();

            Assert.Empty(ShaftBusbarForm.levels);
            Assert.False(Session.Field<ExternalEvent>(form, "externalEvent").IsPending);
            Assert.False(form.IsDisposed);
        }
    }
}
