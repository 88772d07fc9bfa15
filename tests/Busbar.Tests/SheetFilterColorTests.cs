using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.UserForms;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>A sheet of a line (CreateSheet), a route filter (CreateFilterOpener, RouteFilterForm,
    /// RouteFilterEventHandler) and recolouring a line (RecolorOpener, ColorChanger, ColorEvent).</summary>
    [Collection("session")]
    public class SheetFilterColorTests : LineDocumentTests
    {
        public SheetFilterColorTests(Session session) : base(session) { }

        private List<T> All<T>() where T : Element => new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToList();

        [Fact]
        public void A_sheet_shows_the_picked_line_in_three_views_and_a_schedule_of_its_modules()
        {
            // a line as the program makes it: drawn and split (feeders, the elbow, end closers); another line only drawn
            LineTests.DrawLine(session, "L1", "0 0 0\n20 0 0\n20 10 0\n\n");
            LineTests.DrawLine(session, "L2", "0 30 0\n20 30 0\n20 40 0\n\n");
            Autodesk.Revit.DB.Mechanical.Duct duct = All<Autodesk.Revit.DB.Mechanical.Duct>().First(d => d.LookupParameter("Line Name").AsString() == "L1");
            string lineId = duct.LookupParameter("LineId").AsString();
            LineOperationTests.Run(session, new Split(), "Split", duct.Id + "\n\n");
            List<FamilyInstance> line = All<FamilyInstance>().Where(i => i.LookupParameter("LineId")?.AsString() == lineId).ToList();

            session.Run(new CreateSheet(), line.First(i => i.Symbol.FamilyName.EndsWith("STD_X_Feeder")).Id + "\n");

            ViewSheet sheet = All<ViewSheet>().Single();
            Assert.Equal("L1's Sheet", sheet.Name);
            Assert.StartsWith("VELVEREN_", sheet.SheetNumber);
            Assert.Equal(sheet.Id, session.UIApplication.ActiveUIDocument.ActiveView.Id);
            Assert.Equal(new[] { "VELVEREN_Busbar_Front_View_Of_L1_", "VELVEREN_Busbar_Top_View_Of_L1_", "VELVEREN_Busbar_View_Of_L1_" },
                sheet.GetAllPlacedViews().Select(id => doc.GetElement(id).Name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9')).OrderBy(n => n));
            Assert.Equal("VELVEREN_Sheet", All<FamilyInstance>().Single(i => i.OwnerViewId == sheet.Id).Symbol.FamilyName);
            Assert.Equal(App.Client_Name, sheet.LookupParameter("Approved By").AsString());

            // the schedule: the product list's columns, the picked line's modules only
            ViewSchedule schedule = (ViewSchedule)doc.GetElement(All<ScheduleSheetInstance>().Single(s => s.OwnerViewId == sheet.Id).ScheduleId);
            Assert.Equal(new[] { "Line Name", "LineId", "G_ProductGroup", "G_ProductName", "G_ProductCode", "EL_BusbarMaterial", "D_Width", "D_Height", "A custom" },
                schedule.Definition.GetFieldOrder().Select(f => schedule.Definition.GetField(f).GetName()));
            Assert.Equal(lineId, schedule.Definition.GetFilters().Single().Value);
            TableSectionData body = schedule.GetTableData().GetSectionData(SectionType.Body);
            Assert.Equal(Enumerable.Repeat("L1", line.Count), Enumerable.Range(1, body.NumberOfRows - 1).Select(r => body.GetCellText(r, 0)));
            Assert.Equal(6, line.Count); // 3 feeders, the elbow, 2 end closers
        }

        [Fact]
        public void A_route_filter_colours_the_line_whose_parameter_matches_in_the_chosen_view()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000);
            FamilyInstance other = BusbarLine.Place(doc, "L2", 10, 3000)[0];
            View3D view = All<View3D>().Single(v => v.Name == "{3D}");

            session.Run(new CreateFilterOpener());
            RouteFilterForm form = Session.Open<RouteFilterForm>();
            Session.Console(() => Session.Field<MaterialButton>(form, "btnSelectElement").PerformClick(), line[0].Id + "\n");
            Session.Field<MaterialComboBox>(form, "cmbViews").SelectedItem = view;
            Session.Field<MaterialComboBox>(form, "cmbParameters").SelectedItem = "Line Name";
            Session.Field<MaterialComboBox>(form, "cmbConditions").SelectedItem = "Begins with";
            Session.Field<MaterialTextBox>(form, "txtValue").Text = "L1";
            Session.Field<MaterialButton>(form, "btnCreateFilter").PerformClick();
            ExternalEvent.RunPending();

            ParameterFilterElement filter = All<ParameterFilterElement>().Single();
            Assert.Equal("VELVEREN_BB_1", filter.Name);
            Assert.True(filter.GetElementFilter().PassesFilter(line[0]));
            Assert.False(filter.GetElementFilter().PassesFilter(other));
            Assert.Equal(new[] { filter.Id }, view.GetFilters());
            Color color = view.GetFilterOverrides(filter.Id).SurfaceForegroundPatternColor;
            Assert.Equal((255, 0, 0), (color.Red, color.Green, color.Blue));
            Assert.Empty(All<View>().Where(v => v.Id != view.Id && v.GetFilters().Any()));
        }

        [Fact]
        public void Recolor_gives_the_picked_line_the_chosen_colour_in_the_active_view()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000, 1850);
            FamilyInstance other = BusbarLine.Place(doc, "L2", 10, 3000)[0];
            View view = doc.ActiveView;

            session.Run(new RecolorOpener());
            ColorChanger form = Session.Open<ColorChanger>();
            ColorEvent.Color = System.Drawing.Color.FromArgb(20, 52, 164); // what the colour dialog leaves
            Session.Field<MaterialButton>(form, "recolorButton").PerformClick();
            Session.Console(() => ExternalEvent.RunPending(), line[0].Id + "\n");

            Assert.All(line, i => Assert.Equal((20, 52, 164), Rgb(view.GetElementOverrides(i.Id).ProjectionLineColor)));
            Assert.False(view.GetElementOverrides(other.Id).ProjectionLineColor.IsValid);
        }

        [Fact]
        public void A_sheet_is_made_only_of_a_line_of_split_busbar_modules()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000, 1850);
            Level level = All<Level>().First();
            using (var t = new Transaction(doc, "Edit"))
            {
                t.Start();
                line[1].LookupParameter("Straight").Set(0);
                t.Commit();
            }

            Assert.Contains("Element is not usuable !", session.Run(new CreateSheet(), level.Id + "\n"));
            session.Run(new CreateSheet(), line[0].Id + "\n");

            Assert.Empty(All<ViewSheet>());
            Assert.Empty(All<ViewSchedule>());
        }

        [Fact]
        public void A_sheet_is_also_made_when_a_plan_is_the_active_view()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000, 1850);
            session.UIApplication.ActiveUIDocument.ActiveView = All<ViewPlan>().First(v => v.Name == "Level 1");

            Session.DismissingMessageBoxes(() => session.Run(new CreateSheet(), line[0].Id + "\n"));

            Assert.Equal("L1's Sheet", Assert.Single(All<ViewSheet>()).Name);
        }

        [Fact]
        public void A_route_filter_without_a_name_is_a_new_filter_beside_the_ones_already_there()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000);
            FamilyInstance other = BusbarLine.Place(doc, "L2", 10, 3000)[0];
            ParameterFilterElement existing;
            using (var t = new Transaction(doc, "Filter"))
            {
                t.Start();
                existing = ParameterFilterElement.Create(doc, "VELVEREN_BB_2", new[] { new ElementId(BuiltInCategory.OST_DuctFitting) },
                    new ElementParameterFilter(ParameterFilterRuleFactory.CreateEqualsRule(other.LookupParameter("Line Name").Id, "L2")));
                t.Commit();
            }

            session.Run(new CreateFilterOpener());
            RouteFilterForm form = Session.Open<RouteFilterForm>();
            Session.Console(() => Session.Field<MaterialButton>(form, "btnSelectElement").PerformClick(), line[0].Id + "\n");
            Session.Field<MaterialComboBox>(form, "cmbViews").SelectedItem = All<View3D>().Single(v => v.Name == "{3D}");
            Session.Field<MaterialComboBox>(form, "cmbParameters").SelectedItem = "Line Name";
            Session.Field<MaterialComboBox>(form, "cmbConditions").SelectedItem = "Equals";
            Session.Field<MaterialTextBox>(form, "txtValue").Text = "L1";
            Session.Field<MaterialButton>(form, "btnCreateFilter").PerformClick();
            ExternalEvent.RunPending();

            Assert.Equal(2, All<ParameterFilterElement>().Count);
            Assert.True(existing.GetElementFilter().PassesFilter(other));
            Assert.False(existing.GetElementFilter().PassesFilter(line[0]));
        }

        [Fact]
        public void A_route_filter_on_all_views_can_also_write_its_value_on_the_whole_line()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000, 1850);

            session.Run(new CreateFilterOpener());
            RouteFilterForm form = Session.Open<RouteFilterForm>();
            Session.Field<MaterialComboBox>(form, "cmbParameters").SelectedItem = "Line Name";
            Session.Field<MaterialTextBox>(form, "txtValue").Text = "Riser";
            Session.Field<MaterialCheckbox>(form, "chkAllViews").Checked = true;
            Session.Field<MaterialCheckbox>(form, "chkApplyToConnected").Checked = true;
            // no busbar element picked yet: refused
            Session.DismissingMessageBoxes(() => Session.Field<MaterialButton>(form, "btnCreateFilter").PerformClick());
            Assert.Equal(0, ExternalEvent.PendingCount);
            Session.Console(() => Session.Field<MaterialButton>(form, "btnSelectElement").PerformClick(), line[1].Id + "\n");
            Session.Field<MaterialButton>(form, "btnCreateFilter").PerformClick();
            ExternalEvent.RunPending();

            ParameterFilterElement filter = All<ParameterFilterElement>().Single();
            Assert.Equal(new[] { "Level 1", "{3D}" }, All<View>().Where(v => v.GetFilters().Contains(filter.Id)).Select(v => v.Name).OrderBy(n => n, System.StringComparer.Ordinal));
            Assert.All(line, i => Assert.Equal("Riser", i.LookupParameter("Line Name").AsString()));
            Assert.All(line, i => Assert.True(filter.GetElementFilter().PassesFilter(i)));
        }

        [Fact]
        public void Reset_gives_the_line_its_own_colours_back_and_a_pick_that_is_no_busbar_changes_nothing()
        {
            List<FamilyInstance> line = BusbarLine.Place(doc, "L1", 0, 3000, 1850);
            View view = doc.ActiveView;
            session.Run(new RecolorOpener());
            ColorChanger form = Session.Open<ColorChanger>();
            ColorEvent.Color = System.Drawing.Color.Green;
            Session.Field<MaterialButton>(form, "recolorButton").PerformClick();
            Session.Console(() => ExternalEvent.RunPending(), line[0].Id + "\n");

            Session.Field<MaterialButton>(form, "resetButton").PerformClick();
            string output = Session.Console(() => ExternalEvent.RunPending(), All<Level>().First().Id + "\n");
            Assert.Contains("Please Select a Line which created by the VELVEREN Bubar PlugIn!", output);
            Assert.All(line, i => Assert.True(view.GetElementOverrides(i.Id).ProjectionLineColor.IsValid));

            Session.Field<MaterialButton>(form, "resetButton").PerformClick();
            Session.Console(() => ExternalEvent.RunPending(), line[1].Id + "\n");
            Assert.All(line, i => Assert.False(view.GetElementOverrides(i.Id).ProjectionLineColor.IsValid));
        }

        [Fact]
        public void The_commands_ask_for_a_login_first_and_bring_an_open_form_to_the_front()
        {
            File.WriteAllText(Files.Login_path, "");
            foreach (IExternalCommand command in new IExternalCommand[] { new ListOpener(), new CreateSheet(), new CreateFilterOpener(), new RecolorOpener() })
                session.Run(command);
            Assert.Equal(4, System.Windows.Forms.Application.OpenForms.OfType<LoginForm>().Count());
            Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<QuantityForm>());
            Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<RouteFilterForm>());
            Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<ColorChanger>());
            foreach (LoginForm login in System.Windows.Forms.Application.OpenForms.OfType<LoginForm>().ToList()) login.Close();

            session.LogIn();
            IExternalCommand[] openers = { new ListOpener(), new CreateFilterOpener(), new RecolorOpener() };
            foreach (IExternalCommand command in openers) session.Run(command);
            string again = string.Concat(openers.Select(c => session.Run(c)));
            Assert.Equal(3, Regex.Matches(again, "Form already opened!").Count);
            Assert.Single(System.Windows.Forms.Application.OpenForms.OfType<QuantityForm>());
            Assert.Single(System.Windows.Forms.Application.OpenForms.OfType<RouteFilterForm>());
            Assert.Single(System.Windows.Forms.Application.OpenForms.OfType<ColorChanger>());
        }

        private static (byte, byte, byte) Rgb(Color c) => (c.Red, c.Green, c.Blue);
    }
}
