using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.Forms;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.UserForms;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>The product list (ListOpener, QuantityForm, ProductListExHandler), placing supports from it
    /// (LineSelectionForm, PlaceSupportsEvent, PlaceSupports) and its DWG export (ExportDWG), on lines of a new project.</summary>
    [Collection("session")]
    public class ProductListTests : LineDocumentTests
    {
        public ProductListTests(Session session) : base(session) { }

        // The ribbon's "Product List" button, then one of the form's buttons; the raised handler runs as Revit runs it when idle.
        private QuantityForm OpenList(string button, string picks, out string output)
        {
            session.Run(new ListOpener());
            QuantityForm form = Session.Open<QuantityForm>();
            Session.Field<MaterialButton>(form, button).PerformClick();
            output = Session.Console(() => ExternalEvent.RunPending(), picks);
            return form;
        }

        private static IEnumerable<string> Rows(DataGridView grid, params string[] columns)
            => grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", columns.Select(c => r.Cells[c].Value))).OrderBy(s => s);

        [Fact]
        public void All_lines_are_listed_by_product_and_length_with_their_support_rows()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000, 3000, 1850);

            OpenList("allLinesButton", "", out _);

            Assert.Equal(new[] { "L1 KX STD X Feeder Aluminium 182 150 1850 1", "L1 KX STD X Feeder Aluminium 182 150 3000 2" },
                Rows(ProductListFormItems.datagrid, "LineName", "ProductName", "Material", "Busbar_Width", "Busbar_Height", "Length", "Quantity"));
            Assert.Equal(string.Join("|", line.Select(i => i.UniqueId)), string.Join("|", ProductListFormItems.datagrid.Rows.Cast<DataGridViewRow>()
                .OrderByDescending(r => r.Cells["Length"].Value).Select(r => r.Cells["UnicId"].Value)));
            // 7850 mm of line, a support every 1000 mm by default
            Assert.Equal(new[] { "3015101 L1 182 7850 VELVEREN_Support_Wall_Bracket VELVEREN_Support_Wall_Bracket 1000 7" },
                Rows(ProductListFormItems.datagridSupport, "sapCode", "ctLineName", "ctWidth", "lineLength", "recommendedSupport", "supportType", "supportDistance", "count"));
        }

        [Fact]
        public void Supports_are_placed_along_the_chosen_line_every_1000_mm_and_grouped()
        {
            BusbarLine.Place(doc, "L1", 0, 3000, 3000, 1850);
            QuantityForm form = OpenList("allLinesButton", "", out _);

            // "Place Supports" downloads the support families, then the handler opens the line selection
            Session.Field<MaterialButton>(form, "placeSupportsButton").PerformClick();
            Session.Pump(() => ExternalEvent.PendingCount > 0);
            ExternalEvent.RunPending();
            LineSelectionForm selection = Session.Open<LineSelectionForm>();
            Session.Field<List<MaterialCheckbox>>(selection, "materialCheckboxes").Single().Checked = true;
            Session.Field<MaterialButton>(selection, "placeSupportsBtn").PerformClick();
            Session.Console(() => ExternalEvent.RunPending());

            List<FamilyInstance> supports = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(i => i.Symbol.FamilyName == "VELVEREN_Support_Wall_Bracket").ToList();
            // 1000 mm apart about each module's middle (two under the 1850 mm one, three under a 3000 mm one) until the row's
            // count, 7 for 7850 mm, runs out; the line is walked from its last module
            Assert.Equal(new[] { 500, 1500, 3500, 4500, 5500, 6425, 7425 }, supports.Select(s => (int)Math.Round(s.GetTransform().Origin.X * BusbarLine.Mm)).OrderBy(x => x));
            Assert.All(supports, s => Assert.Equal(0, s.GetTransform().Origin.Y, 9));
            Group group = new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().Single();
            Assert.Equal("VELVEREN_Support_Design_Group_L1_1", group.GroupType.Name);
            Assert.Equal(supports.Select(s => s.Id).OrderBy(i => i.Value), group.GetMemberIds().OrderBy(i => i.Value));
        }

        [Fact]
        public void The_listed_line_is_exported_to_a_DWG_on_the_desktop_in_an_isometric_view_of_its_own()
        {
            string desktop = Path.Combine(session.WorkDir, "Desktop-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            List<FamilyInstance> listed = BusbarLine.Place(doc, "L1", 0, 3000, 1850);
            List<FamilyInstance> other = BusbarLine.Place(doc, "L2", 10, 3000);
            QuantityForm form = OpenList("selectedLineButton", listed[0].Id + "\n", out _);

            Answering<DwgNameQueryForm>(query =>
            {
                Session.Field<MaterialTextBox2>(query, "nameBox").Text = "Riser A";
                Session.Field<MaterialButton>(query, "okButton").PerformClick();
            }, () =>
            {
                Session.Field<MaterialButton>(form, "exportDwgButton").PerformClick();
                ExternalEvent.RunPending();
            });

            string file = Directory.GetFiles(desktop).Single();
            Assert.Matches(@"VELVEREN_DWG_Export_\d+_Riser A\.dwg$", file);
            View3D view = new FilteredElementCollector(doc).OfClass(typeof(View3D)).Cast<View3D>().Single(v => v.Name == Path.GetFileNameWithoutExtension(file));
            string[] exported = File.ReadAllLines(file);
            Assert.Equal("VIEW " + view.Id + " " + view.Name, exported[1]);
            Assert.All(listed, i => Assert.Contains(exported, l => l.StartsWith("  " + i.Id + " FamilyInstance ")));
            Assert.All(other, i => Assert.DoesNotContain(exported, l => l.StartsWith("  " + i.Id + " ")));
            // a note with each module's product name and length, in the export's view
            Assert.Equal(new[] { "KX STD X Feeder | Length : 1850 mm", "KX STD X Feeder | Length : 3000 mm" }, new FilteredElementCollector(doc, view.Id)
                .OfClass(typeof(TextNote)).Cast<TextNote>().Where(n => exported.Any(l => l.StartsWith("  " + n.Id + " TextNote"))).Select(n => n.Text).OrderBy(t => t));
            // on an opaque background of the export's own text type
            Element noteType = new FilteredElementCollector(doc).OfClass(typeof(TextNoteType)).Single(t => t.Name == "VELVEREN_DWG_Export_Text");
            Assert.Equal(0, noteType.get_Parameter(BuiltInParameter.TEXT_BACKGROUND).AsInteger());
        }

        [Fact]
        public void The_export_works_from_a_floor_plan_and_leaves_the_default_text_note_type_as_it_was()
        {
            string desktop = Path.Combine(session.WorkDir, "Desktop-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            List<FamilyInstance> listed = BusbarLine.Place(doc, "L1", 0, 3000, 1850);
            session.UIApplication.ActiveUIDocument.ActiveView = new FilteredElementCollector(doc).OfClass(typeof(ViewPlan)).Cast<ViewPlan>().Single(v => v.Name == "Level 1");
            Parameter color = doc.GetElement(doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType)).get_Parameter(BuiltInParameter.LEADER_COLOR);
            int defaultColor = color.AsInteger();
            QuantityForm form = OpenList("selectedLineButton", listed[0].Id + "\n", out _);

            Answering<DwgNameQueryForm>(query =>
            {
                Session.Field<MaterialTextBox2>(query, "nameBox").Text = "Plan";
                Session.Field<MaterialButton>(query, "okButton").PerformClick();
            }, () =>
            {
                Session.Field<MaterialButton>(form, "exportDwgButton").PerformClick();
                ExternalEvent.RunPending();
            });

            Assert.Matches(@"VELVEREN_DWG_Export_\d+_Plan\.dwg$", Directory.GetFiles(desktop).Single());
            Assert.Equal(defaultColor, color.AsInteger());
        }

        [Fact]
        public void A_picked_line_is_listed_only_once_split_and_an_export_without_a_name_is_cancelled()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000, 1850);
            using (var t = new Transaction(doc, "Edit"))
            {
                t.Start();
                line[1].LookupParameter("Straight").Set(0);
                t.Commit();
            }
            QuantityForm form = OpenList("selectedLineButton", line[0].Id + "\n", out string output);
            Assert.Contains("Please check all parameters in selected line !", output);
            Assert.Empty(ProductListFormItems.datagrid.Rows);

            string desktop = Path.Combine(session.WorkDir, "Desktop-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            int views = new FilteredElementCollector(doc).OfClass(typeof(View3D)).GetElementCount();
            Answering<DwgNameQueryForm>(query => Session.Field<MaterialButton>(query, "okButton").PerformClick(), () =>
            {
                Session.Field<MaterialButton>(form, "exportDwgButton").PerformClick();
                ExternalEvent.RunPending();
            });
            Assert.Contains("Process canceled!", Application.OpenForms.OfType<MaterialSnackBar>().Select(s => s.Text));
            Assert.False(Directory.Exists(desktop));
            Assert.Equal(views, new FilteredElementCollector(doc).OfClass(typeof(View3D)).GetElementCount());
        }

        // Answers the modal form the action shows, as the user would.
        private static void Answering<T>(Action<T> answer, Action action) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T shown = Session.Open<T>();
                if (shown == null || !shown.Visible) return;
                timer.Stop();
                answer(shown);
            };
            timer.Start();
            try { action(); } finally { timer.Stop(); }
        }
    }
}
