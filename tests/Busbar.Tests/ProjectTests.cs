using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.UserForms;
using Xunit;
using TextBox = System.Windows.Forms.TextBox;

namespace Busbar.Tests
{
    /// <summary>Product group selection and the active project.</summary>
    [Collection("session")]
    public class ProjectTests
    {
        private readonly Session session;
        public ProjectTests(Session session) { this.session = session; }

        [Fact]
        public void BusbarSelection_makes_the_clicked_group_the_selected_product()
        {
            session.EnsureRibbon();
            string before = Busbar_2025.App.selectedproduct;
            try
            {
                // a click on the "Products" item: Revit makes it the current button, the click handler stores its text
                var products = (SplitButton)Busbar_2025.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name)[0].GetItems().First(i => i.ItemText == "Products");
                products.CurrentButton = products.GetItems().First(b => b.ItemText == "E-LINE CCR");
                InterfaceItems.ClickedButtonsName = "E-LINE CCR";
                session.Run(new BusbarSelection());
                Session.Pump(() => ExternalEvent.PendingCount > 0);
                ExternalEvent.RunPending();
                Assert.Equal("E-LINE CCR", Busbar_2025.App.selectedproduct);
                Assert.Equal("E-LINE CCR", Helper.GetSelectedProductName());
            }
            finally
            {
                var products = (SplitButton)Busbar_2025.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name)[0].GetItems().First(i => i.ItemText == "Products");
                products.CurrentButton = products.GetItems()[0];
                Busbar_2025.App.selectedproduct = before; InterfaceItems.ClickedButtonsName = "";
            }
        }

        [Fact]
        public void KD_openers_select_their_product_group()
        {
            session.EnsureRibbon();
            string before = Busbar_2025.App.selectedproduct;
            try
            {
                session.Run(new ElineKd3Opener());
                Assert.Equal("E-LINE KD-III", ProductStandarts.Main_Group);
                Assert.Equal("E-LINE KD-III", Busbar_2025.App.selectedproduct);
            }
            finally { Busbar_2025.App.selectedproduct = ProductStandarts.Main_Group = before; }
        }

        [Fact]
        public void Active_project_is_added_changed_selected_and_deleted_on_the_server()
        {
            session.LogIn();
            session.Run(new OpenActiveProjects());
            var form = Session.Open<UserProjectsForm>();
            Session.Field<Button>(form, "AddNewBtn").PerformClick();
            Fill(form, "Ankara Hospital", "4711");
            Session.DismissingMessageBoxes(() => Session.Field<Button>(form, "SaveBtn").PerformClick());
            Assert.Contains("Ankara Hospital", Projects());

            Session.DismissingMessageBoxes(() => Session.Field<Button>(form, "EditBtn").PerformClick());
            Session.Field<TextBox>(form, "projectNameTxtBox").Text = "Ankara City Hospital";
            Session.DismissingMessageBoxes(() => Session.Field<Button>(form, "SaveBtn").PerformClick());
            Assert.Contains("Ankara City Hospital", Projects());

            Session.Field<Button>(form, "SelectAndCloseBtn").PerformClick();
            Assert.Equal("Ankara City Hospital", ActiveProject.Name);
            Assert.Equal("4711", ActiveProject.Number);

            session.Run(new OpenActiveProjects());
            form = Session.Open<UserProjectsForm>();
            Session.DismissingMessageBoxes(() => Session.Field<Button>(form, "DeleteBtn").PerformClick(), "Yes");
            form.Close();
            Assert.DoesNotContain("Ankara City Hospital", Projects());
        }

        [Fact]
        public void Active_project_is_not_saved_without_a_name()
        {
            session.LogIn();
            session.Run(new OpenActiveProjects());
            var form = Session.Open<UserProjectsForm>();
            Session.Field<Button>(form, "AddNewBtn").PerformClick();
            Fill(form, "", "4712");
            Session.DismissingMessageBoxes(() => Session.Field<Button>(form, "SaveBtn").PerformClick());
            form.Close();
            Assert.DoesNotContain("4712", Projects());
        }

        [Fact]
        public void Clicking_another_row_while_editing_keeps_the_typed_values_for_the_edited_project()
        {
            session.LogIn();
            session.EnsureRibbon();
            session.Run(new OpenActiveProjects());
            var form = Session.Open<UserProjectsForm>();
            foreach (var (name, number) in new[] { ("Izmir Airport", "5101"), ("Bursa Mall", "5102") })
            {
                Session.Field<Button>(form, "AddNewBtn").PerformClick();
                Fill(form, name, number);
                Session.DismissingMessageBoxes(() => Session.Field<Button>(form, "SaveBtn").PerformClick());
            }

            ClickRow(form, "Izmir Airport");
            Session.DismissingMessageBoxes(() => Session.Field<Button>(form, "EditBtn").PerformClick());
            Session.Field<TextBox>(form, "projectNameTxtBox").Text = "Izmir Airport Terminal 2";
            ClickRow(form, "Bursa Mall");
            Session.DismissingMessageBoxes(() => Session.Field<Button>(form, "SaveBtn").PerformClick());
            form.Close();

            Assert.Contains("Izmir Airport Terminal 2", Projects());
        }

        // a mouse click on a cell of the project's row in the grid
        private static void ClickRow(UserProjectsForm form, string projectName)
        {
            var grid = Session.Field<DataGridView>(form, "dataGridView1");
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["project_name"].Value == projectName);
            grid.CurrentCell = row.Cells[1];
            typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(1, row.Index) });
        }

        private static void Fill(UserProjectsForm form, string name, string number)
        {
            Session.Field<TextBox>(form, "projectNameTxtBox").Text = name;
            Session.Field<TextBox>(form, "projectNumberTxtBox").Text = number;
            Session.Field<TextBox>(form, "ProjectCoordinatorTxtBox").Text = "A. Engineer";
            foreach (string combo in new[] { "projectSectorCombBox", "projectCountryCombBtn", "projectCityCombBtn" })
                Session.Field<MaterialComboBox>(form, combo).SelectedIndex = 0;
        }

        private string Projects()
        {
            string file = Path.Combine(session.WorkDir, "server-state", "projects.json");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }
    }
}
