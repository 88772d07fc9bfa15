using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>One add-in session for all tests, as Revit runs it: the server stand-in in-process, BUSBAR_SERVER
    /// pointing at it, a new empty project document, and Busbar_2025.App.OnStartup run once.</summary>
    public sealed class Session : IDisposable
    {
        public VelverenServer.Server Server { get; }
        public string BaseUrl { get; }
        public string WorkDir { get; }
        public Document Document { get; }
        public UIApplication UIApplication { get; }
        public UIControlledApplication UIControlledApplication { get; }
        public Result StartResult { get; private set; }
        public string StartOutput { get; }

        public Session()
        {
            WorkDir = Path.Combine(Path.GetTempPath(), "busbar-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(WorkDir);
            Environment.CurrentDirectory = WorkDir;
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
            TextReader oldIn = System.Console.In;
            TextWriter oldOut = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetIn(new StringReader(input));
            System.Console.SetOut(output);
            try { action(); }
            finally { System.Console.SetIn(oldIn); System.Console.SetOut(oldOut); }
            return output.ToString();
        }

        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("session")]
    public class SessionCollection : ICollectionFixture<Session> { }
}
