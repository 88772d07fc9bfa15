using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.UserForms;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>Equipment placed by the program at points the user gives (the stand-in asks them on the console).</summary>
    [Collection("session")]
    public class InsertTests : LineDocumentTests
    {
        public InsertTests(Session session) : base(session) { }

        private FamilyInstance Placed(string family)
            => new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.FamilyName == family);

        // The updater gives every added instance what the panel and transformer designs left in these statics: clear them.
        private static void Designing(System.Action design)
        {
            try { PanelConnectionsParameters.ResetParameters(); TrafoConnectionsParameters.ResetParameters(); design(); }
            finally { PanelConnectionsParameters.ResetParameters(); TrafoConnectionsParameters.ResetParameters(); }
        }

        private static string At(FamilyInstance i) { XYZ p = ((LocationPoint)i.Location).Point; return $"({p.X:0.##}, {p.Y:0.##}, {p.Z:0.##})"; }

        [Fact]
        public void InsertFamily_places_the_family_the_server_names_for_the_clicked_button()
        {
            InterfaceItems.ClickedButtonsName = "End Closer"; // the ribbon's click handler stores the clicked text
            try
            {
                session.Run(new InsertFamily());
                Session.Pump(() => ExternalEvent.PendingCount > 0);
                Session.Console(() => ExternalEvent.RunPending(), "1 2 0\n\n");
            }
            finally { InterfaceItems.ClickedButtonsName = ""; }
            FamilyInstance end = Placed("631_VELVEREN_KX_S_End Closer");
            Assert.Equal("(1, 2, 0)", At(end));
            Assert.Equal("E-LINE KX", end.LookupParameter("G_ProductGroup").AsString()); // the selected group's family
        }

        [Fact]
        public void TransformerOpener_and_PanelOpener_place_the_transformer_and_the_panel()
        {
            session.Run(new TransformerOpener(), "3 0 0\n\n");
            session.Run(new PanelOpener(), "6 0 0\n\n");
            Assert.Equal("(3, 0, 0)", At(Placed("Transformer")));
            Assert.Equal("(6, 0, 0)", At(Placed("ElectricalPanel")));
            // the program moves the families into the duct-fitting category (DuctFittingController)
            Assert.Equal(BuiltInCategory.OST_DuctFitting, Placed("Transformer").Symbol.Family.FamilyCategory.BuiltInCategory);
        }

        [Fact]
        public void ShowGenericForm_inserts_the_product_chosen_in_the_insert_form()
        {
            session.Run(new ShowGenericForm());
            Session.Pump(() => ExternalEvent.PendingCount > 0);
            ExternalEvent.RunPending(); // empty_form's handler opens the insert form with the group's products
            ElementInsertForm form = Session.Open<ElementInsertForm>();
            ListBox products = form.Controls.OfType<ListBox>().Single();
            products.SelectedIndex = products.Items.Cast<object>().ToList().FindIndex(i => i.ToString().Contains("KX_Fire Barrier"));
            form.Insert();
            Session.Console(() => ExternalEvent.RunPending(), "4 5 0\n\n");
            Assert.Equal("(4, 5, 0)", At(Placed("631_VELVEREN_KX_Fire Barrier")));
        }

        [Fact]
        public void TransitionModuleFormOpener_places_the_module_with_the_chosen_input_and_output()
        {
            InterfaceItems.ClickedButtonsName = "Transition Module"; // the ribbon's click handler stores the clicked text
            try
            {
                session.Run(new TransitionModuleFormOpener());
                TransitionModuleForm form = Session.Open<TransitionModuleForm>();
                foreach (string combo in new[] { "inputProductGroupCombBox", "materialCombo", "amperRateCombo", "busbarCodeCombo", "conductorCombo",
                                                 "outProductGroupCmbBox", "materialCombo2", "amperRateCombo2", "busbarCodeCombo2", "conductorCombo2" })
                {
                    var box = Session.Field<System.Windows.Forms.ComboBox>(form, combo);
                    if (box.SelectedIndex < 0 && box.Items.Count > 0) box.SelectedIndex = 0;
                }
                Session.Field<MaterialButton>(form, "materialButton1").PerformClick();
                Session.Console(() => ExternalEvent.RunPending(), "7 0 0\n\n");
            }
            finally { InterfaceItems.ClickedButtonsName = ""; }
            FamilyInstance module = Placed("631_VELVEREN_CCR_KX_Transition Module");
            Assert.Equal("(7, 0, 0)", At(module));
            // KX 400 A code 1 in, CCR 400 A code 1 out (the first rows of the transition tables)
            Assert.Equal(new[] { "400", "1", "400", "1" }, new[] { "EL_NominalCurrent", "EL_NominalCurrentCode", "NominalCurrent_Output", "NominalCurrentCode_Output" }
                .Select(n => module.LookupParameter(n).AsValueString()));
        }

        [Fact]
        public void Tob_opener_places_the_tap_off_box_chosen_in_the_tree()
        {
            session.Run(new tob_opener());
            Tob_Form form = Session.Open<Tob_Form>();
            Session.Field<MaterialRadioButton>(form, "velverenRadioButton1").PerformClick(); // "create a box"
            System.Func<TreeNodeCollection, System.Collections.Generic.IEnumerable<TreeNode>> all = null;
            all = nodes => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
            TreeNode box = all(Session.Field<TreeView>(form, "treeView1").Nodes).First(n => n.Tag != null); // group > using area > box
            typeof(Tob_Form).GetMethod("treeView1_NodeMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(form, new object[] { null, new TreeNodeMouseClickEventArgs(box, MouseButtons.Left, 1, 0, 0) });
            Session.Field<MaterialButton>(form, "velverenButton2").PerformClick();
            Session.Console(() => ExternalEvent.RunPending(), "9 1 0\n\n");
            FamilyInstance placed = Placed("631_VELVEREN_KX_TOB_FS_63A"); // the first box of the selected group's tree
            Assert.Equal("(9, 1, 0)", At(placed));
        }

        [Fact]
        public void Reducer_places_a_reducer_with_the_picked_line_and_the_chosen_output()
        {
            LineTests.DrawLine(session, "R1", "0 0 0\n20 0 0\n\n", 1250);
            Document active = session.UIApplication.ActiveUIDocument.Document;
            Autodesk.Revit.DB.Mechanical.Duct duct = new FilteredElementCollector(active).OfClass(typeof(Autodesk.Revit.DB.Mechanical.Duct))
                .Cast<Autodesk.Revit.DB.Mechanical.Duct>().Single(d => d.LookupParameter("Line Name")?.AsString() == "R1");
            InterfaceItems.ClickedButtonsName = "Reducer"; // the ribbon's click handler stores the clicked text
            try
            {
                session.Run(new Reducer(), duct.Id + "\n");
                ReducerInsertForm form = Session.Open<ReducerInsertForm>();
                // the two ratings below the line's 1250 A are offered, the first (1000 A, code 4) is chosen
                Session.Field<MaterialButton>(form, "materialButton1").PerformClick();
                Session.Console(() => ExternalEvent.RunPending(), "5 0 0\n\n");
                UIApplication.RaiseIdling(); // Revit idle after the placement: "Finish Line"
            }
            finally { InterfaceItems.ClickedButtonsName = ""; }
            FamilyInstance reducer = new FilteredElementCollector(active).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.FamilyName == "631_VELVEREN_KX_Transition");
            Assert.Equal("(5, 0, 0)", At(reducer));
            Assert.Equal(new[] { "R1", duct.LookupParameter("LineId").AsString(), "1000", "4" }, new[] { "Line Name", "LineId", "NominalCurrent_Output", "NominalCurrentCode_Output" }
                .Select(n => reducer.LookupParameter(n).AsValueString()));
        }

        [Fact]
        public void A_panel_connection_unit_is_designed_from_its_SAP_product_and_placed()
        {
            LineTests.DrawLine(session, "P1", "0 20 0\n20 20 0\n\n", 1250); // the configuration the SAP product is asked for
            session.Run(new ShowGenericForm());
            Session.Pump(() => ExternalEvent.PendingCount > 0);
            ExternalEvent.RunPending();
            Designing(() =>
            {
                ElementInsertForm insert = Session.Open<ElementInsertForm>();
                ListBox products = insert.Controls.OfType<ListBox>().Single();
                products.SelectedIndex = products.Items.Cast<object>().ToList().FindIndex(i => i.ToString().Contains("KX_Panel Connection Unit"));
                insert.Insert();
                ElementEditForm_ForPanelCons form = Session.Open<ElementEditForm_ForPanelCons>();
                var boxes = Session.Field<System.Collections.Generic.Dictionary<string, System.Windows.Forms.TextBox>>(form, "parameterTextBoxes");
                Session.Pump(() => boxes.ContainsKey("LegBetween") && boxes["LegBetween"].Text == "400"); // the SAP product's defaults
                Session.Field<MaterialButton>(form, "materialButton1").PerformClick();
                Session.Console(() => ExternalEvent.RunPending(), "2 8 0\n\n");
            });
            FamilyInstance unit = Placed("631_VELVEREN_KX_Panel Connection Unit");
            Assert.Equal("(2, 8, 0)", At(unit));
            // the flange as wide as the 1250 A KX busbar (182 mm), the rest the product's defaults
            Assert.Equal(new[] { "182", "300", "400", "350" }, new[] { "Flange Width", "Flange Height", "Leg Between", "Leg Length" }
                .Select(n => unit.LookupParameter(n).AsValueString()));
            Assert.Equal(1, unit.LookupParameter("Special Edition Flange Width").AsInteger());
        }

        [Fact]
        public void A_transformer_connection_unit_is_designed_from_its_SAP_product_and_placed()
        {
            session.Run(new ShowGenericForm());
            Session.Pump(() => ExternalEvent.PendingCount > 0);
            ExternalEvent.RunPending();
            Designing(() =>
            {
                ElementInsertForm insert = Session.Open<ElementInsertForm>();
                ListBox products = insert.Controls.OfType<ListBox>().Single();
                products.SelectedIndex = products.Items.Cast<object>().ToList().FindIndex(i => i.ToString().Contains("KX_Transformer Connection Unit"));
                insert.Insert();
                ElementEditForm_ForTrafoCons form = Session.Open<ElementEditForm_ForTrafoCons>();
                var boxes = Session.Field<System.Collections.Generic.Dictionary<string, System.Windows.Forms.TextBox>>(form, "parameterTextBoxes");
                Session.Pump(() => boxes.ContainsKey("LegLength") && boxes["LegLength"].Text == "380"); // the SAP product's defaults
                Session.Field<MaterialButton>(form, "materialButton1").PerformClick();
                Session.Console(() => ExternalEvent.RunPending(), "3 9 0\n\n");
            });
            FamilyInstance unit = Placed("631_VELVEREN_KX_Transformer Connection Unit");
            Assert.Equal("(3, 9, 0)", At(unit));
            Assert.Equal(new[] { "250", "300", "380", "1" }, new[] { "Start custom", "Finish custom", "Leg Length", "Start Special Edition" }
                .Select(n => unit.LookupParameter(n).AsValueString()));
        }
    }
}
