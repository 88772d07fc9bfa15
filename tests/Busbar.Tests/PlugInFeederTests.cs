using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Busbar_2025.Commands.App.UI;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>Replace modules with plug-in feeders, on a split line (BusbarLine: modules, as the split leaves them).</summary>
    [Collection("session")]
    public class PlugInFeederTests
    {
        private readonly Session session;
        public PlugInFeederTests(Session session) { this.session = session; }

        [Fact]
        public void Replace_puts_the_chosen_plug_in_feeder_in_the_module_s_place_with_its_parameters()
        {
            session.LogIn();
            session.EnsureRibbon();
            var doc = session.UIApplication.ActiveUIDocument.Document;
            var modules = BusbarLine.Place(doc, "F1", 140, 2000, 2000);
            XYZ middle = (modules[0].Location as LocationPoint).Point;
            InterfaceItems.ClickedButtonsName = "Replace";
            string output = "";
            Session.Answering<Form>(f => f.AcceptButton.PerformClick(), () => output = session.Run(new ReplaceFeeder(), modules[0].Id.Value + "\n\n"));
            Assert.True(doc.GetElement(modules[0].Id) == null, output);
            var feeder = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Single(f => f.Symbol.FamilyName.Contains("Plug-In Feeder") && f.LookupParameter("LineId").AsString() == "id-F1");
            Assert.True(middle.IsAlmostEqualTo((feeder.Location as LocationPoint).Point), output);
            Assert.Equal("F1", feeder.LookupParameter("Line Name").AsString());
            Assert.Equal(2000 / BusbarLine.Mm, feeder.LookupParameter("A custom").AsDouble(), 6);
        }
    }
}
