using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using Newtonsoft.Json.Linq;
using Xunit;
using Button = System.Windows.Forms.Button;

namespace Busbar.Tests
{
    /// <summary>Saved projects and the line library, from OpenSavedProjectsForm through ProjectSaverForm, whose Revit work
    /// (DynamicMethodInvoker → RevitLineManager) runs as a raised external event when Revit is idle.</summary>
    [Collection("session")]
    public class SavedProjectsTests : IDisposable
    {
        const string Feeder = "1 631_VELVEREN_KX_STD_X_Feeder", Elbow = "2 631_VELVEREN_KX_RLUD_Elbow";
        private readonly Session session;

        public SavedProjectsTests(Session session)
        {
            this.session = session;
            // Revit started with the user signed in: OnStartup's CheckFiles reads the user file into App.Client_Name and
            // the user's infos are fetched for it (this session started before the login).
            session.LogIn();
            Helper.CheckFiles();
            ImportantJsons.User_Infos = null;
            ImportantJsons.GetInformations();
            session.EnsureRibbon(); // the form's skin reads the ribbon's "Products" button, which Mono cannot build
        }

        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.OfType<ProjectSaverForm>().ToList()) f.Close();
            session.UIApplication.ActiveUIDocument = new UIDocument(session.Document);
            ActiveProject.Clear();
        }

        [Fact]
        public void Save_new_lines_stores_the_lines_of_the_model_in_the_active_project()
        {
            List<FamilyInstance> line = DrawLine(BusbarLine.NewActiveDocument(session), "line-1", "L1");
            string project = NewActiveProject("Save");
            ProjectSaverForm form = OpenForm();
            TreeView newLines = Session.Field<TreeView>(form, "activeProjectBusbarTree_newLines");
            Assert.Equal(new[] { ActiveProject.Name + " (New Lines)", "L1" }, new[] { newLines.Nodes[0].Text, newLines.Nodes[0].Nodes[0].Text });

            Answering(() => { Session.Field<Button>(form, "saveNewLineBtn").PerformClick(); Idle(); });

            JObject saved = ServerLines(project).Single();
            Assert.Equal("L1", (string)saved["line_name"]);
            JArray content = JArray.Parse((string)saved["line_content"]);
            Assert.Equal(new[] { Feeder, Elbow, Feeder }, content.Select(e => (string)e["ProductName"]));
            Assert.Equal(line.Select(i => (int)i.Id.Value), content.Select(e => (int)e["Id"]));
            Assert.Equal(new[] { line[1].Id.Value }, content[0]["ConnectedElements"].Select(i => (long)i));
            Assert.Equal("E-LINE KX", (string)content[2]["Parameters"]["G_ProductGroup"]);
            // the form reloads: the line is now listed as saved, and no new line is left to save
            Assert.Equal("L1", Session.Field<TreeView>(form, "activeProjectBusbarTree_savedLines").Nodes[0].Nodes[0].Text);
            Assert.Empty(newLines.Nodes);
            Assert.False(Session.Field<Button>(form, "saveNewLineBtn").Visible);
        }

        [Fact]
        public void Save_new_lines_shows_the_servers_refusal_instead_of_success()
        {
            DrawLine(BusbarLine.NewActiveDocument(session), "line-1", "L1");
            // the active project was chosen earlier and is no longer on the server
            ActiveProject.Set("0", "Gone-No", "Gone-" + Guid.NewGuid().ToString("N").Substring(0, 6), "", "", "", "");
            ProjectSaverForm form = OpenForm();

            List<string> shown = Answering(() => { Session.Field<Button>(form, "saveNewLineBtn").PerformClick(); Idle(); });

            Assert.Contains(shown, m => m.Contains("Project not found."));
            Assert.DoesNotContain("Lines saved successfully!", shown);
        }

        [Fact]
        public void Load_line_rebuilds_it_in_a_new_document_placed_turned_sized_and_connected()
        {
            List<FamilyInstance> line = DrawLine(BusbarLine.NewActiveDocument(session), "line-1", "L1");
            NewActiveProject("Load");
            SaveLines();
            Document doc = BusbarLine.NewActiveDocument(session);
            ProjectSaverForm form = OpenForm();
            TreeView saved = Session.Field<TreeView>(form, "activeProjectBusbarTree_savedLines");
            saved.SelectedNode = saved.Nodes[0].Nodes[0];

            Session.Field<Button>(form, "loadActiveProjectLineBtn").PerformClick();
            string output = Idle();

            // the families came from the server into the new document; each product where it was, turned as it was
            List<FamilyInstance> loaded = Instances(doc);
            Assert.Equal(line.Select(i => i.Symbol.FamilyName), loaded.Select(i => i.Symbol.FamilyName));
            for (int i = 0; i < line.Count; i++)
            {
                Near(line[i].GetTransform().BasisX, loaded[i].GetTransform().BasisX);
                for (int c = 0; c < 2; c++) Near(End(line[i], c).Origin, End(loaded[i], c).Origin);
                Assert.Equal(line[i].LookupParameter("A custom")?.AsDouble() ?? 0, loaded[i].LookupParameter("A custom")?.AsDouble() ?? 0, 9);
                Assert.Equal(new[] { "line-1", "L1" }, new[] { "LineId", "Line Name" }.Select(p => loaded[i].LookupParameter(p).AsString()));
            }
            Assert.True(End(loaded[0], 1).IsConnectedTo(End(loaded[1], 0)));
            Assert.True(End(loaded[1], 1).IsConnectedTo(End(loaded[2], 0)));
            Assert.Contains("[Revit] Showing " + loaded[2].Id, output);
            Assert.Null(Session.Open<ProjectSaverForm>());
        }

        [Fact]
        public void Delete_line_removes_it_from_the_project()
        {
            DrawLine(BusbarLine.NewActiveDocument(session), "line-1", "L1");
            string project = NewActiveProject("DeleteLine");
            SaveLines();
            ProjectSaverForm form = OpenForm();
            TreeView saved = Session.Field<TreeView>(form, "activeProjectBusbarTree_savedLines");
            saved.SelectedNode = saved.Nodes[0].Nodes[0];

            Answering(() => { Session.Field<Button>(form, "deleteActiveProjectLineBtn").PerformClick(); Idle(); });

            Assert.Empty(ServerLines(project));
            Assert.Empty(saved.Nodes[0].Nodes);
            Assert.Equal("L1", Session.Field<TreeView>(form, "activeProjectBusbarTree_newLines").Nodes[0].Nodes[0].Text);
        }

        [Fact]
        public void Delete_project_removes_it_with_its_lines_but_never_the_active_project()
        {
            BusbarLine.NewActiveDocument(session);
            string other = NewActiveProject("Other");
            DrawLine(session.UIApplication.ActiveUIDocument.Document, "line-1", "L1");
            SaveLines();
            string active = NewActiveProject("Active");
            ProjectSaverForm form = OpenForm();
            TreeView all = Session.Field<TreeView>(form, "allProjectsTree");
            var tabs = Session.Field<TabControl>(form, "tabControl1");
            tabs.SelectedTab = tabs.TabPages[1];

            Answering(() =>
            {
                foreach (string id in new[] { active, other })
                {
                    all.SelectedNode = all.Nodes.Cast<TreeNode>().Single(n => ((ProjectSaverForm.ProjectNodeData)n.Tag).ProjectId == id);
                    Session.Field<Button>(form, "deleteSavedProject").PerformClick();
                    Idle();
                }
            });

            Assert.Equal(new[] { active }, ServerProjects().Where(id => id == active || id == other));
            Assert.Empty(ServerLines(other));
            Assert.DoesNotContain(all.Nodes.Cast<TreeNode>(), n => ((ProjectSaverForm.ProjectNodeData)n.Tag).ProjectId == other);
        }

        [Fact]
        public void Lines_sharing_a_name_are_saved_apart_and_Insert_project_rebuilds_them_all()
        {
            DrawLine(BusbarLine.NewActiveDocument(session), "line-1", "L1");
            DrawLine(session.UIApplication.ActiveUIDocument.Document, "line-2", "L1", -10);
            string project = NewActiveProject("Insert");
            SaveLines();
            List<string> names = ServerLines(project).Select(l => (string)l["line_name"]).ToList();
            Assert.Equal("L1", names[0]);
            Assert.StartsWith("L1 - ", names[1]);
            Document doc = BusbarLine.NewActiveDocument(session);
            ProjectSaverForm form = OpenForm();
            TreeView saved = Session.Field<TreeView>(form, "activeProjectBusbarTree_savedLines");
            saved.SelectedNode = saved.Nodes[0];

            Session.Field<Button>(form, "insertActiveProjectBtn").PerformClick();
            Idle();

            List<FamilyInstance> loaded = Instances(doc);
            Assert.Equal(6, loaded.Count);
            Assert.Equal(new[] { "line-1", "line-2" }, loaded.Select(i => i.LookupParameter("LineId").AsString()).Distinct());
            Assert.Equal(8, loaded.SelectMany(i => i.MEPModel.ConnectorManager.Connectors.Cast<Connector>()).Count(c => c.IsConnected));
        }

        [Fact]
        public void Insert_project_rebuilds_the_readable_lines_when_a_saved_line_is_cut_short()
        {
            List<FamilyInstance> line = DrawLine(BusbarLine.NewActiveDocument(session), "line-1", "L1");
            string project = NewActiveProject("Cut");
            SaveLines();
            string content = (string)ServerLines(project).Single()["line_content"];
            // a second line whose stored content was cut off half way
            new ProjectSaveManager().CreateLine(App.Client_Name, ActiveProject.Name, "L2", content.Substring(0, content.Length / 2));
            Document doc = BusbarLine.NewActiveDocument(session);
            ProjectSaverForm form = OpenForm();
            TreeView saved = Session.Field<TreeView>(form, "activeProjectBusbarTree_savedLines");
            saved.SelectedNode = saved.Nodes[0];

            Answering(() => { Session.Field<Button>(form, "insertActiveProjectBtn").PerformClick(); Idle(); });

            Assert.Equal(line.Select(i => i.Symbol.FamilyName), Instances(doc).Select(i => i.Symbol.FamilyName));
        }

        [Fact]
        public void Only_the_projects_of_this_plugin_are_listed()
        {
            string mine = NewActiveProject("Mine");
            string others = AddProject("Lighting", "&plugin_id=2");

            List<UserProject> listed = new ProjectSaveManager().GetProjects(App.Client_Name);

            Assert.Contains(listed, p => p.Id == mine);
            Assert.DoesNotContain(listed, p => p.Id == others);
        }

        // A busbar line as the program leaves it after drawing and splitting, placed here directly rather than through the drawing:
        // an STD feeder along +X, the RLUD elbow at its end and a second feeder turned to run along +Y from the elbow, joined
        // end to end, all of one LineId and Line Name; placed with the updaters off, as the program places lines.
        List<FamilyInstance> DrawLine(Document doc, string lineId, string lineName, double y = 0)
        {
            Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().First();
            InstanceUpdater.Unregister();
            try
            {
                using (var t = new Transaction(doc, "Draw"))
                {
                    t.Start();
                    FamilySymbol Symbol(string name)
                    {
                        FamilySymbol s = Helper.GetSymbol(doc, name, "Standard");
                        if (s == null) doc.LoadFamilySymbol(Path.Combine(session.Server.DataDir, "families", name + ".rfa"), "Standard", out s);
                        s.Activate();
                        return s;
                    }
                    FamilyInstance Place(string name, XYZ at) => doc.Create.NewFamilyInstance(at, Symbol(name), level, StructuralType.NonStructural);
                    var first = Place(Feeder, new XYZ(0, y, 0));
                    first.LookupParameter("A custom").Set(3000 / 304.8);
                    var elbow = Place(Elbow, End(first, 1).Origin);
                    XYZ turn = End(elbow, 1).Origin;
                    var second = Place(Feeder, turn);
                    ElementTransformUtils.RotateElement(doc, second.Id, Line.CreateBound(turn, turn + XYZ.BasisZ), Math.PI / 2);
                    second.LookupParameter("A custom").Set(2000 / 304.8);
                    ElementTransformUtils.MoveElement(doc, second.Id, turn - End(second, 0).Origin); // its start on the elbow's end
                    End(first, 1).ConnectTo(End(elbow, 0));
                    End(elbow, 1).ConnectTo(End(second, 0));
                    var line = new List<FamilyInstance> { first, elbow, second };
                    foreach (var i in line) { i.LookupParameter("LineId").Set(lineId); i.LookupParameter("Line Name").Set(lineName); }
                    t.Commit();
                    return line;
                }
            }
            finally { InstanceUpdater.Register(); }
        }

        // A project made in the user projects form (add_new_project.php), then chosen there as the active project.
        static string NewActiveProject(string name)
        {
            name += "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string id = AddProject(name, "");
            ActiveProject.Set(id, name + "-No", name, "", "", "", "");
            return id;
        }

        static string AddProject(string name, string extra) => (string)JObject.Parse(Helper.Sorgu("https://projects.example/plugin_projects/api/add_new_project.php",
            "key=YOUR_API_KEY&email=" + App.Client_Name + "&project_name=" + name + "&project_number=" + name + "-No" + extra))["project_id"];

        // What "Save new lines" does with the lines of the active document.
        void SaveLines()
        {
            foreach (var l in new RevitLineManager(session.UIApplication).CreateProjectLineContents())
                new ProjectSaveManager().CreateLine(App.Client_Name, ActiveProject.Name, l.Key, l.Value);
        }

        ProjectSaverForm OpenForm()
        {
            session.Run(new OpenSavedProjectsForm());
            Idle();
            return Session.Open<ProjectSaverForm>();
        }

        // Revit when idle: runs the raised external events; the form awaits their results on its message loop.
        static string Idle() => Session.Console(() =>
        {
            do { for (int i = 0; i < 5; i++) Application.DoEvents(); } while (ExternalEvent.RunPending() > 0);
        });

        // Answers the message boxes the action shows as a user would: Yes where asked, OK otherwise; returns their texts.
        static List<string> Answering(Action action)
        {
            var shown = new List<string>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    shown.Add(box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(box) as string ?? box.Text);
                    Button yes = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes");
                    if (yes != null) yes.PerformClick(); else box.Close();
                }
            };
            timer.Start();
            try { action(); } finally { timer.Stop(); }
            return shown;
        }

        static List<FamilyInstance> Instances(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().OrderBy(i => i.Id.Value).ToList();

        static Connector End(FamilyInstance fi, int id) => fi.MEPModel.ConnectorManager.Connectors.Cast<Connector>().First(c => c.Id == id);

        static void Near(XYZ expected, XYZ actual) => Assert.True(expected.IsAlmostEqualTo(actual), expected + " != " + actual);

        JObject State() => JObject.Parse(File.ReadAllText(Path.Combine(session.Server.StateDir, "projects.json")));

        List<string> ServerProjects() => State()["Projects"].Select(p => (string)p["id"]).ToList();

        List<JObject> ServerLines(string projectId) => State()["Lines"].OfType<JObject>().Where(l => (string)l["project_id"] == projectId).ToList();
    }
}
