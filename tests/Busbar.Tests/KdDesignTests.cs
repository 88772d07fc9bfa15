using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>The E-LINE KD line design that Continue starts for a KD group (ElineKdDesigner).</summary>
    [Collection("session")]
    public class KdDesignTests
    {
        private readonly Session session;
        public KdDesignTests(Session session) { this.session = session; }

        /// <summary>Console answers worked out when asked: the user picks texts the designer has just drawn.</summary>
        private class Answers : TextReader
        {
            private readonly Queue<Func<string>> answers;
            public Answers(params Func<string>[] answers) { this.answers = new Queue<Func<string>>(answers); }
            public override string ReadLine() => answers.Count > 0 ? answers.Dequeue()() : null;
        }

        /// <summary>Runs the action with the "Products" split button's "E-LINE KD" item clicked (Revit makes it current, the click
        /// handler stores its text), then makes the first group the selected one again.</summary>
        internal static void WithKdGroup(Session session, Action action)
        {
            session.LogIn();
            session.EnsureRibbon();
            var products = (SplitButton)Busbar_2025.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name)[0].GetItems().First(i => i.ItemText == "Products");
            string before = Busbar_2025.App.selectedproduct;
            try
            {
                products.CurrentButton = products.GetItems().First(b => b.ItemText == "E-LINE KD");
                InterfaceItems.ClickedButtonsName = "E-LINE KD";
                session.Run(new BusbarSelection());
                Session.Pump(() => ExternalEvent.PendingCount > 0);
                ExternalEvent.RunPending();
                action();
            }
            finally { products.CurrentButton = products.GetItems()[0]; Busbar_2025.App.selectedproduct = ProductStandarts.Main_Group = before; }
        }

        /// <summary>Continue (the KD designer for a KD group), its questions answered as they are asked.</summary>
        internal static string Design(Session session, params Func<string>[] answers)
        {
            InterfaceItems.ClickedButtonsName = "Continue";
            string message = "", output = "";
            Session.DismissingMessageBoxes(() => output = Session.Console(() =>
            {
                Console.SetIn(new Answers(answers)); // Session.Console puts the runner's input back after
                new Continue().Execute(new ExternalCommandData(session.UIApplication), ref message, new ElementSet());
            }));
            return output;
        }

        /// <summary>The last "STD" text the designer has drawn, to pick.</summary>
        internal static string Std(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(TextNote)).Cast<TextNote>().Last(t => t.Text == "STD").Id.Value.ToString();

        [Fact]
        public void Continue_designs_a_KD_line_from_a_point_with_straights_and_an_end_closer()
        {
            var doc = session.UIApplication.ActiveUIDocument.Document;
            string output = "";
            WithKdGroup(session, () =>
            {
                LineTests.BuildLine(session, "KD1");
                // start from a point, direction toward -X, pick the "STD" text twice, then Esc twice
                output = Design(session, () => "1", () => "0 200 0", () => "-10 200 0", () => Std(doc), () => Std(doc), () => "", () => "");
            });

            var line = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(f => f.LookupParameter("Line Name")?.AsString() == "KD1").ToList();
            Assert.True(new[] { "631_VELVEREN_KD_Panel Connection Unit", "1 631_VELVEREN_KD_STD_X_Feeder", "1 631_VELVEREN_KD_STD_X_Feeder", "631_VELVEREN_KD_S_End Closer" }
                .SequenceEqual(line.Select(f => f.Symbol.FamilyName)), output);
            Assert.Single(line.Select(f => f.LookupParameter("LineId").AsString()).Distinct());
            Assert.All(line, f => Assert.All(f.MEPModel.ConnectorManager.Connectors.Cast<Connector>(), c => Assert.True(c.IsConnected)));
            Assert.All(line.Skip(1).Take(2), f => Assert.Equal(3000 / BusbarLine.Mm, f.LookupParameter("A custom").AsDouble(), 6));
            Assert.Equal(-20.015, line[3].GetTransform().Origin.X, 3); // 0.33 ft feed unit + 2 x 3000 mm toward the direction point
            Assert.Equal(new[] { "1", "2", "2", "3" }, line.Select(f => f.LookupParameter("Position").AsString()));
            Assert.Equal(1, line[2].LookupParameter("End Closer").AsInteger());
        }

        [Fact]
        public void Continue_from_a_chosen_KD_element_keeps_the_element_and_the_module_placed_on_it()
        {
            var doc = session.UIApplication.ActiveUIDocument.Document;
            List<FamilyInstance> Line() => new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(f => f.LookupParameter("Line Name")?.AsString() == "KD2").ToList();
            string output = "";
            FamilyInstance picked = null;
            WithKdGroup(session, () =>
            {
                LineTests.BuildLine(session, "KD2");
                Design(session, () => "1", () => "0 300 0", () => "-10 300 0", () => Std(doc), () => "", () => "");
                picked = Line().Single(f => f.Symbol.FamilyName.Contains("STD"));
                using (var t = new Transaction(doc, "Delete the end closer")) { t.Start(); doc.Delete(Line().Single(f => f.Symbol.FamilyName.EndsWith("End Closer")).Id); t.Commit(); }
                // "Choose an E-LINE KD element": the straight with the open end, one more straight on it, then Esc twice
                output = Design(session, () => "2", () => picked.Id.Value.ToString(), () => Std(doc), () => "", () => "");
            });
            Assert.True(picked.IsValidObject, output);
            Assert.True(2 == Line().Count(f => f.Symbol.FamilyName.Contains("STD")), output);
        }
    }
}
