using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Busbar_2025.Commands;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>Mirror a line (job D12). BusbarMirrorBuilder runs the manager only for Query_of_User() == "1", an authority
    /// flag the server stand-in answers "0": the manager behind the check is run directly, as the command does.</summary>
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
    }
}
