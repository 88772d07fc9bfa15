using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Xunit;
using TextBox = System.Windows.Forms.TextBox;

namespace Busbar.Tests
{
    /// <summary>One add-in session for all tests, as Revit runs it: the server stand-in in-process, BUSBAR_SERVER
    /// pointing at it, a new empty project document, and Busbar_2025.App.OnStartup run once.</summary>
    public sealed class Session : IDisposable
    {
        public VelverenServer.Server Server { get; }
        public string BaseUrl { get; }
        public string WorkDir { get; }
        private static string workDir;
        public Document Document { get; }
        public UIApplication UIApplication { get; }
        public UIControlledApplication UIControlledApplication { get; }
        public Result StartResult { get; private set; }
        public string StartOutput { get; }

        public Session()
        {
            // async void work the add-in starts (its logs) is awaited by the runner, so it must not wait for a message loop
            WindowsFormsSynchronizationContext.AutoInstall = false;
            WorkDir = workDir = Path.Combine(Path.GetTempPath(), "busbar-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(WorkDir);
            Environment.SetEnvironmentVariable("VELVEREN_SERVER_STATE", Path.Combine(WorkDir, "server-state"));
            string dataDir = Path.Combine(Path.GetDirectoryName(typeof(VelverenServer.Server).Assembly.Location), "data");
            Server = new VelverenServer.Server(dataDir, Path.Combine(WorkDir, "server-state"));
            BaseUrl = Server.Start();
            Environment.SetEnvironmentVariable("BUSBAR_SERVER", BaseUrl);

            var application = new Autodesk.Revit.ApplicationServices.Application();
            Document = application.NewProjectDocument(UnitSystem.Metric);
            UIApplication = new UIApplication(application);
            UIControlledApplication = new UIControlledApplication(UIApplication);
            StartOutput = Console(() => StartResult = new Busbar_2025.App().OnStartup(UIControlledApplication));
        }

        /// <summary>Runs an action with the console's input given and its output caught (Revit's hand work is asked there).</summary>
        public static string Console(Action action, string input = "")
        {
            Environment.CurrentDirectory = workDir; // the runner puts it back to the test assembly's folder between tests
            TextReader oldIn = System.Console.In;
            TextWriter oldOut = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetIn(new StringReader(input));
            System.Console.SetOut(output);
            try { action(); }
            finally { System.Console.SetIn(oldIn); System.Console.SetOut(oldOut); }
            return output.ToString();
        }

        /// <summary>Runs a command class as Revit does (External Tools), answering its console questions.</summary>
        public string Run(IExternalCommand command, string input = "")
        {
            string message = "";
            return Console(() => command.Execute(new ExternalCommandData(UIApplication), ref message, new ElementSet()), input);
        }

        /// <summary>Pumps WinForms until the condition holds (or fails the test after the timeout).</summary>
        public static void Pump(Func<bool> until, int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!until())
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out waiting");
            }
        }

        /// <summary>Answers the message boxes the action shows (a user would): the button whose text is the answer, else OK.</summary>
        public static void DismissingMessageBoxes(Action action, string answer = "OK")
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox") && f.Visible).ToList())
                {
                    var buttons = box.Controls.OfType<Button>().ToList();
                    (buttons.FirstOrDefault(b => b.Text.Replace("&", "") == answer) ?? buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "OK"))?.PerformClick();
                    if (!box.IsDisposed) box.Close();
                }
            };
            timer.Start();
            try { action(); } finally { timer.Stop(); }
        }

        /// <summary>Runs an action that shows a modal form, and answers the form when it is shown (a user would).</summary>
        public static void Answering<TForm>(Action<TForm> answer, Action action) where TForm : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                answer(form);
            };
            timer.Start();
            try { action(); } finally { timer.Stop(); }
        }

        public static T Open<T>() where T : Form => Application.OpenForms.OfType<T>().LastOrDefault();

        public static T Field<T>(object owner, string name)
            => (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        /// <summary>Logs in through the login form, as the user does.</summary>
        public void LogIn(string email = "engineer@example.com", string password = "Busbar2025!")
        {
            Run(new Busbar_2025.Commands.App.UI.AccountFormOpener());
            var form = Open<Busbar_2025.UserForms.LoginForm>();
            Field<TextBox>(form, "textBox1").Text = email;
            Field<TextBox>(form, "textBox2").Text = password;
            DismissingMessageBoxes(() => Field<Button>(form, "velverenButton1").PerformClick());
            form.Close();
        }

        /// <summary>What CreateI would have built, which Mono cannot run (it names WPF): the tab, the panel and the
        /// "Products" split button with one item per product group, made through the ribbon API as CreateI does.</summary>
        public void EnsureRibbon()
        {
            if (Autodesk.Windows.ComponentManager.Ribbon.Tabs.Any(t => t.Title == PlugIn_Info.Tab_Name)) return;
            Busbar_2025.Commands.App.UI.CreateInterface._ribbon_control = Autodesk.Windows.ComponentManager.Ribbon;
            UIControlledApplication.CreateRibbonTab(PlugIn_Info.Tab_Name);
            RibbonPanel panel = UIControlledApplication.CreateRibbonPanel(PlugIn_Info.Tab_Name, PlugIn_Info.Panel_Name);
            Helper.GetGeneralValues();
            var buttons = ImportantJsons.interfacebuttons["Busbar_PlugIn_Buttons"];
            var split = buttons.First(b => b["button_constructor"].ToString() == "SplitButtonData");
            var products = (SplitButton)panel.AddItem(new SplitButtonData(split["button_name"].ToString(), split["button_text"].ToString()));
            foreach (var b in buttons.Where(b => b["buttons_parent_id"].ToString() == split["id"].ToString()))
                products.AddPushButton(new PushButtonData(b["button_name"].ToString(), b["button_text"].ToString(), typeof(Busbar_2025.App).Assembly.Location, "Busbar_2025.Commands.App.UI." + b["button_cs"]));
            Busbar_2025.App.selectedproduct = ProductStandarts.Main_Group = products.GetItems()[0].ItemText;
        }

        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("session")]
    public class SessionCollection : ICollectionFixture<Session> { }
}
