// Part of the Revit stand-in: the Revit session (Application) and the add-in's view of it at start-up (ControlledApplication).
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { Unknown = -1, English_USA = 0, German = 1, Spanish = 2, French = 3, Italian = 4, Dutch = 5, Chinese_Simplified = 6, Chinese_Traditional = 7, Japanese = 8, Korean = 9, Russian = 10, Czech = 11, Polish = 12, Hungarian = 13, Brazilian_Portuguese = 14, English_GB = 15 }
    public enum ProductType { Unknown = 0, Revit = 1, MEP = 2, Architecture = 3, Structure = 4, LT = 5 }

    public class Application : IDisposable
    {
        internal static Application Current;
        internal readonly List<UpdaterEntry> updaters = new List<UpdaterEntry>();
        internal readonly List<Document> documents = new List<Document>();
        internal readonly Dictionary<string, DefinitionFile> sharedFiles = new Dictionary<string, DefinitionFile>();

        /// <summary>Stand-in only: starts a new Revit session (the host and tests create it; Revit has no public constructor).</summary>
        public Application() : this(LanguageType.English_USA) { }

        /// <summary>Stand-in only: starts a new Revit session in the given language.</summary>
        public Application(LanguageType language)
        {
            Language = language;
            Create = new Creation.Application();
            Current = this;
        }

        public string VersionNumber => "2025";
        public string VersionName => "Autodesk Revit 2025";
        public string VersionBuild => "25.0.2.419";
        public string SubVersionNumber => "2025.0";
        public ProductType Product => ProductType.Revit;
        public LanguageType Language { get; }
        public string Username { get; set; } = Environment.UserName;
        public bool IsValidObject => true;
        public double ShortCurveTolerance => 1.0 / 384.0;
        public double VertexTolerance => 0.0005233832795;
        public double AngleTolerance => 0.00174532925199433;
        public Creation.Application Create { get; }
        public string SharedParametersFilename { get; set; } = "";
        public string CurrentUsersDataFolderPath => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "Revit", "Autodesk Revit 2025");
        public string CurrentUsersAddinsDataFolderPath => System.IO.Path.Combine(CurrentUsersDataFolderPath, "Addins");
        public DocumentSet Documents => new DocumentSet(documents);
        public AddInId ActiveAddInId { get; internal set; } = new AddInId(Guid.NewGuid());

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;

        public Document NewProjectDocument(UnitSystem unitSystem)
        {
            Document d = ProjectTemplate.Build(this, unitSystem);
            documents.Add(d);
            DocumentCreated?.Invoke(this, new DocumentCreatedEventArgs(d));
            return d;
        }
        public Document NewProjectDocument(string templateFileName) => NewProjectDocument(UnitSystem.Metric);

        public DefinitionFile OpenSharedParameterFile() => DefinitionFile.Open(this, SharedParametersFilename);

        internal void RaiseDocumentChanged(DocumentChangedEventArgs args)
        {
            if (DocumentChanged == null) return;
            foreach (EventHandler<DocumentChangedEventArgs> h in DocumentChanged.GetInvocationList())
            {
                try { h(this, args); }
                catch (Exception ex) { Console.Error.WriteLine("[Revit] DocumentChanged handler threw " + ex.GetType().Name + ": " + ex.Message); }
            }
        }

        public void Dispose() { }
    }

    public class ControlledApplication
    {
        internal readonly Application app;
        internal ControlledApplication(Application app) { this.app = app; }
        public string VersionNumber => app.VersionNumber;
        public string VersionName => app.VersionName;
        public string VersionBuild => app.VersionBuild;
        public string SubVersionNumber => app.SubVersionNumber;
        public LanguageType Language => app.Language;
        public ProductType Product => app.Product;
        public string SharedParametersFilename { get => app.SharedParametersFilename; set => app.SharedParametersFilename = value; }
        public string CurrentUserAddinsLocation => app.CurrentUsersAddinsDataFolderPath;
        public bool IsLateAddinLoading => false;
        public AddInId ActiveAddInId => app.ActiveAddInId;
        public Creation.Application Create => app.Create;

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged { add => app.DocumentChanged += value; remove => app.DocumentChanged -= value; }
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add => app.DocumentOpened += value; remove => app.DocumentOpened -= value; }
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated { add => app.DocumentCreated += value; remove => app.DocumentCreated -= value; }
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing { add => app.DocumentClosing += value; remove => app.DocumentClosing -= value; }
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving { add => app.DocumentSaving += value; remove => app.DocumentSaving -= value; }
        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;
        internal void RaiseApplicationInitialized() => ApplicationInitialized?.Invoke(app, new ApplicationInitializedEventArgs());

        public DefinitionFile OpenSharedParameterFile() => app.OpenSharedParameterFile();
    }

    public class DocumentSet : APIObject, System.Collections.IEnumerable
    {
        private readonly List<Document> items;
        internal DocumentSet(List<Document> items) { this.items = new List<Document>(items); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
