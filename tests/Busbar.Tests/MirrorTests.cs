using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>Mirror a drawn line and a split one. BusbarMirrorBuilder runs the manager after its login check
    /// (Query_of_User); the manager behind the check is run directly, as the command does.</summary>
    [Collection("session")]
    public class MirrorTests
    {
        private readonly Session session;
        public MirrorTests(Session session) { this.session = session; }

        [Fact]
        public void Mirror_copies_the_line_s_ducts_to_their_mirrored_places()
        {
            LineTests.DrawLine(session, "M1", "0 160 0\n10 160 0\n10 170 0\n\n");
            var uidoc = session.UIApplication.ActiveUIDocument;
            Duct first = new FilteredElementCollector(uidoc.Document).OfClass(typeof(Duct)).Cast<Duct>().First(d => d.LookupParameter("Line Name")?.AsString() == "M1");
            string output = "";
            Session.DismissingMessageBoxes(() => output = Session.Console(() => new BusbarMirrorManager(uidoc.Document, uidoc, null).CreateMirror(), first.Id.Value + "\n0 150 0\n20 150 0\n"));
            var mids = new FilteredElementCollector(uidoc.Document).OfClass(typeof(Duct)).Select(d => ((LocationCurve)d.Location).Curve.Evaluate(0.5, true)).ToList();
            Assert.True(mids.Any(m => m.IsAlmostEqualTo(new XYZ(4.5, 140, 0))), output);
            Assert.Contains(mids, m => m.IsAlmostEqualTo(new XYZ(10, 134.5, 0)));
        }

        [Fact]
        public void Mirror_places_every_module_of_a_split_line_at_its_mirrored_place_connected()
        {
            LineTests.DrawLine(session, "M2", "0 300 0\n20 300 0\n20 310 0\n\n");
            var uidoc = session.UIApplication.ActiveUIDocument;
            Duct duct = new FilteredElementCollector(uidoc.Document).OfClass(typeof(Duct)).Cast<Duct>().First(d => d.LookupParameter("Line Name")?.AsString() == "M2");
            LineOperationTests.Run(session, new Split(), "Split", duct.Id.Value + "\n\n");
            FamilyInstance[] Line(string name) => new FilteredElementCollector(uidoc.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(f => f.LookupParameter("Line Name")?.AsString() == name).ToArray();
            FamilyInstance[] line = Line("M2");
            string output = "";
            Session.DismissingMessageBoxes(() => output = Session.Console(() => new BusbarMirrorManager(uidoc.Document, uidoc, null).CreateMirror(),
                line.First(f => f.Symbol.FamilyName.EndsWith("STD_X_Feeder")).Id.Value + "\n0 350 0\n20 350 0\n"));
            // every module copied (or replaced by its opposite product) about y = 350, connected as the line was
            FamilyInstance[] mirrored = Line("Mirrored_M2");
            Assert.True(line.Length == mirrored.Length, output);
            Assert.All(line, f => Assert.Contains(mirrored, m => m.GetTransform().Origin.IsAlmostEqualTo(new XYZ(f.GetTransform().Origin.X, 700 - f.GetTransform().Origin.Y, 0))));
            Assert.All(mirrored.SelectMany(f => f.MEPModel.ConnectorManager.Connectors.Cast<Connector>()), c => Assert.True(c.IsConnected));
        }
    }
}
