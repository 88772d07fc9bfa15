using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>Line operations on a drawn line: split, rotate, switch neutral, voltage drop, join, swap.</summary>
    [Collection("session")]
    public class LineOperationTests
    {
        private readonly Session session;
        public LineOperationTests(Session session) { this.session = session; }

        private Document Doc => session.UIApplication.ActiveUIDocument.Document;

        private Duct[] Ducts(string line) => new FilteredElementCollector(Doc).OfClass(typeof(Duct)).Cast<Duct>().Where(d => d.LookupParameter("Line Name")?.AsString() == line).ToArray();

        private FamilyInstance[] Instances(string lineId) => new FilteredElementCollector(Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(f => f.LookupParameter("LineId")?.AsString() == lineId).ToArray();

        /// <summary>Runs a line command on the picked element, answering its console questions (the rest of the input).</summary>
        private string Run(Autodesk.Revit.UI.IExternalCommand command, string clicked, string input) => Run(session, command, clicked, input);

        internal static string Run(Session session, Autodesk.Revit.UI.IExternalCommand command, string clicked, string input)
        {
            InterfaceItems.ClickedButtonsName = clicked;
            string output = "";
            try { Session.DismissingMessageBoxes(() => output = session.Run(command, input)); }
            finally { Split.SplitUsingNow = false; DuctUpdater.Register(); InstanceUpdater.Register(); }
            return output;
        }

        [Fact]
        public void Split_turns_the_drawn_ducts_into_standard_feeders_of_at_most_the_groups_max_length()
        {
            LineTests.DrawLine(session, "S1", "0 100 0\n20 100 0\n20 110 0\n\n");
            Duct[] ducts = Ducts("S1");
            string lineId = ducts[0].LookupParameter("LineId").AsString();
            string output = Run(new Split(), "Split", ducts[0].Id.Value + "\n\n");
            Assert.True(Ducts("S1").Length == 0, output);
            // 19 ft and 9 ft runs (elbow between), max 3000 mm: a full feeder and a custom one, then one custom feeder
            var feeders = Instances(lineId).Where(f => f.Symbol.FamilyName.EndsWith("STD_X_Feeder")).ToArray();
            Assert.Equal(new[] { 0, 1, 1 }, feeders.Select(f => f.LookupParameter("Special edition A").AsInteger()));
            Assert.Equal(19 - 3000 / BusbarLine.Mm, feeders[1].LookupParameter("A custom").AsDouble(), 6);
            Assert.Equal(9, feeders[2].LookupParameter("A custom").AsDouble(), 6);
            Assert.Equal(2, Instances(lineId).Count(f => f.Symbol.FamilyName.EndsWith("End Closer")));
            // connected end to end, and a full feeder is the group's max_length long (its connectors at its ends)
            Assert.All(Instances(lineId).SelectMany(f => f.MEPModel.ConnectorManager.Connectors.Cast<Connector>()), c => Assert.True(c.IsConnected));
            Assert.Equal(3000 / BusbarLine.Mm, feeders[0].LookupParameter("Length").AsDouble(), 6);
        }

        [Fact]
        public void Split_of_an_already_split_line_leaves_the_updaters_on_for_the_next_line()
        {
            LineTests.DrawLine(session, "S2", "0 150 0\n20 150 0\n20 160 0\n\n");
            string lineId = Ducts("S2")[0].LookupParameter("LineId").AsString();
            Run(new Split(), "Split", Ducts("S2")[0].Id.Value + "\n\n");
            FamilyInstance feeder = Instances(lineId).First(f => f.Symbol.FamilyName.EndsWith("STD_X_Feeder"));
            string output = "";
            try
            {
                // not through Run: its finally would turn the updaters back on itself
                InterfaceItems.ClickedButtonsName = "Split";
                try { Session.DismissingMessageBoxes(() => output = session.Run(new Split(), feeder.Id.Value + "\n")); }
                finally { Split.SplitUsingNow = false; }
                output += LineTests.DrawLine(session, "S3", "0 250 0\n10 250 0\n\n");
                Assert.True(Ducts("S3").Length == 1, output); // the duct updater gives a drawn duct its line's name
            }
            finally { DuctUpdater.Register(); InstanceUpdater.Register(); }
        }

        [Fact]
        public void SwitchNeutral_on_a_KD_line_finishes_without_an_error_or_an_open_transaction()
        {
            string output = "";
            KdDesignTests.WithKdGroup(session, () =>
            {
                LineTests.BuildLine(session, "K1");
                KdDesignTests.Design(session, () => "1", () => "0 320 0", () => "-10 320 0", () => KdDesignTests.Std(Doc), () => KdDesignTests.Std(Doc), () => "", () => "");
                FamilyInstance straight = new FilteredElementCollector(Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                    .First(f => f.LookupParameter("Line Name")?.AsString() == "K1" && f.Symbol.FamilyName.EndsWith("STD_X_Feeder"));
                output = Run(new SwitchNeutral(), "Neutral", straight.Id.Value + "\n");
            });
            Assert.DoesNotContain("Exception", output);
            Assert.False(Doc.IsModifiable, output); // no transaction left open
        }

        [Fact]
        public void RotateLine_swaps_width_and_height_along_the_line()
        {
            LineTests.DrawLine(session, "R1", "0 130 0\n20 130 0\n20 140 0\n\n");
            Duct[] ducts = Ducts("R1");
            FamilyInstance elbow = Instances(ducts[0].LookupParameter("LineId").AsString()).Single();
            double w = ducts[1].Width, h = ducts[1].Height, ew = elbow.LookupParameter("D_Width").AsDouble(), eh = elbow.LookupParameter("D_Height").AsDouble();
            string output = Run(new RotateLine(), "Rotate\r\nLine", ducts[0].Id.Value + "\n");
            Assert.True(h == ducts[1].Width && w == ducts[1].Height, output);
            Assert.Equal(new[] { eh, ew }, new[] { elbow.LookupParameter("D_Width").AsDouble(), elbow.LookupParameter("D_Height").AsDouble() });
        }

        [Fact]
        public void VoltageDrop_writes_the_dropped_voltage_on_the_first_module_and_refuses_another_pick()
        {
            LineTests.DrawLine(session, "V1", "0 170 0\n20 170 0\n20 180 0\n\n");
            Duct duct = Ducts("V1")[0];
            string lineId = duct.LookupParameter("LineId").AsString();
            Run(new Split(), "Split", duct.Id.Value + "\n\n");
            FamilyInstance first = Instances(lineId).First(f => f.Symbol.FamilyName.EndsWith("STD_X_Feeder"));
            using (var t = new Transaction(Doc, "Delete the first end closer")) { t.Start(); Doc.Delete(Instances(lineId).First(f => f.Symbol.FamilyName.EndsWith("End Closer")).Id); t.Commit(); }
            FamilyInstance closer = Instances(lineId).Single(f => f.Symbol.FamilyName.EndsWith("End Closer"));
            string output = Run(new VoltageDrop(), "Voltage\r\nDrop", closer.Id.Value + "\n");
            Assert.Contains("You must select the first element!", output);
            output = Run(new VoltageDrop(), "Voltage\r\nDrop", first.Id.Value + "\n");
            Assert.True(first.LookupParameter("Comments").AsString().StartsWith("Voltage Dropped Value For 400 V :"), output);
            Assert.InRange(double.Parse(first.LookupParameter("Comments").AsString().Split(':')[1], System.Globalization.CultureInfo.InvariantCulture), 399, 400);
        }
        [Fact]
        public void SwitchNeutral_flips_the_neutral_and_current_direction_from_an_open_end_and_refuses_a_middle_module()
        {
            LineTests.DrawLine(session, "N1", "0 190 0\n20 190 0\n20 200 0\n\n");
            Duct duct = Ducts("N1")[0];
            string lineId = duct.LookupParameter("LineId").AsString();
            Run(new Split(), "Split", duct.Id.Value + "\n\n");
            FamilyInstance[] feeders = Instances(lineId).Where(f => f.Symbol.FamilyName.EndsWith("STD_X_Feeder")).ToArray();
            using (var t = new Transaction(Doc, "Delete the last end closer")) { t.Start(); Doc.Delete(Instances(lineId).Last(f => f.Symbol.FamilyName.EndsWith("End Closer")).Id); t.Commit(); }
            FamilyInstance end = feeders[2], middle = feeders[1];
            string output = Run(new SwitchNeutral(), "Neutral", end.Id.Value + "\n");
            Assert.True(1 == end.LookupParameter("Neutral inside").AsInteger(), output);
            output = Run(new SwitchNeutral(), "Switch\r\nDirection", end.Id.Value + "\n" + middle.Id.Value + "\n");
            Assert.Contains("The selected element is located in the middle of the line", output);
            output = Run(new SwitchNeutral(), "Switch\r\nDirection", end.Id.Value + "\n" + end.Id.Value + "\n");
            Assert.True(1 == end.LookupParameter("Electric current direction").AsInteger(), output);
        }

        [Fact]
        public void Join_turns_each_run_of_split_modules_back_into_one_duct()
        {
            LineTests.DrawLine(session, "J1", "0 210 0\n20 210 0\n20 220 0\n\n");
            Duct duct = Ducts("J1")[0];
            string lineId = duct.LookupParameter("LineId").AsString();
            Run(new Split(), "Split", duct.Id.Value + "\n\n");
            FamilyInstance[] feeders = Instances(lineId).Where(f => f.Symbol.FamilyName.EndsWith("STD_X_Feeder")).ToArray();
            string output = Run(new Join(), "Join", feeders[1].Id.Value + "\n");
            Assert.True(feeders.All(f => !f.IsValidObject), output);
            Assert.DoesNotContain(Instances(lineId), f => f.Symbol.FamilyName.EndsWith("End Closer"));
            Curve[] runs = Ducts("J1").Select(d => ((LocationCurve)d.Location).Curve).ToArray();
            Assert.Equal(2, runs.Length);
            Assert.True(runs[0].GetEndPoint(0).IsAlmostEqualTo(new XYZ(19, 210, 0)) && runs[0].GetEndPoint(1).IsAlmostEqualTo(new XYZ(0, 210, 0)), output);
            Assert.True(runs[1].GetEndPoint(1).IsAlmostEqualTo(new XYZ(20, 220, 0)), output);
        }

        [Fact]
        public void BusbarSwitchButton_swaps_two_modules_of_one_run_and_refuses_modules_of_two_runs()
        {
            LineTests.DrawLine(session, "W1", "0 230 0\n21.5 230 0\n21.5 240 0\n\n");
            Duct duct = Ducts("W1")[0];
            string lineId = duct.LookupParameter("LineId").AsString();
            Run(new Split(), "Split", duct.Id.Value + "\n\n");
            FamilyInstance[] feeders = Instances(lineId).Where(f => f.Symbol.FamilyName.EndsWith("STD_X_Feeder")).ToArray();
            XYZ At(FamilyInstance f) => ((LocationPoint)f.Location).Point;
            XYZ p1 = At(feeders[1]), p2 = At(feeders[2]);
            string output = Run(new BusbarSwitchButton(), "Switch", feeders[1].Id.Value + "\n" + feeders[3].Id.Value + "\n");
            Assert.Contains("Elements are not inside a same root!", output);
            output = Run(new BusbarSwitchButton(), "Switch", feeders[1].Id.Value + "\n" + feeders[2].Id.Value + "\n");
            Assert.True(At(feeders[1]).IsAlmostEqualTo(p2) && At(feeders[2]).IsAlmostEqualTo(p1), output);
        }
    }
}
