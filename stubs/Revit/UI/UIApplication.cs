// Part of the Revit stand-in: UIApplication, UIControlledApplication, UIDocument, commands and external events of Autodesk.Revit.UI.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using AW = Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    public enum Result { Cancelled = 1, Succeeded = 0, Failed = -1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class ExternalCommandData
    {
        /// <summary>The host creates it (Revit does so before calling a command).</summary>
        public ExternalCommandData() { }
        public ExternalCommandData(UIApplication application) { Application = application; }

        /// <summary>Settable for the host; Revit's is read-only.</summary>
        public UIApplication Application { get; set; }
        public IDictionary<string, string> JournalData { get; set; } = new Dictionary<string, string>();
        public View View => Application?.ActiveUIDocument?.ActiveView;
    }

    // ---------- external events ----------

    public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }

    public class ExternalEvent : IDisposable
    {
        private static readonly List<ExternalEvent> pending = new List<ExternalEvent>();
        private readonly IExternalEventHandler handler;
        private bool disposed;

        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            if (handler == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("handler");
            return new ExternalEvent(handler);
        }

        public bool IsPending { get { lock (pending) return pending.Contains(this); } }

        public ExternalEventRequest Raise()
        {
            if (disposed) return ExternalEventRequest.Denied;
            lock (pending)
            {
                if (pending.Contains(this)) return ExternalEventRequest.Pending;
                pending.Add(this);
            }
            return ExternalEventRequest.Accepted;
        }

        public void Dispose()
        {
            disposed = true;
            lock (pending) pending.Remove(this);
        }

        /// <summary>Not Revit API: how many raised events wait to run.</summary>
        public static int PendingCount { get { lock (pending) return pending.Count; } }

        /// <summary>
        /// Not Revit API: runs the events raised so far (not those raised while they run), in the order raised, each
        /// handler's Execute getting the current UIApplication, as Revit does when idle. A handler's exception is
        /// printed and the others still run. Returns the number run.
        /// </summary>
        public static int RunPending()
        {
            List<ExternalEvent> now;
            lock (pending)
            {
                now = pending.ToList();
                pending.Clear();
            }
            foreach (ExternalEvent e in now)
            {
                try { e.handler.Execute(UIApplication.Current); }
                catch (Exception ex) { Console.Out.WriteLine("[Revit] External event handler " + SafeName(e.handler) + " failed: " + ex); }
                // as Revit when the handler returns: a transaction it left open is rolled back
                foreach (Document d in UIApplication.Current?.Application.documents.Where(d => d.activeTx != null).ToList() ?? new List<Document>())
                {
                    d.activeTx.RollBack();
                    Console.Out.WriteLine("[Revit] A transaction was opened but not closed by " + SafeName(e.handler) + "; its changes are discarded.");
                }
            }
            return now.Count;
        }

        private static string SafeName(IExternalEventHandler h)
        {
            try { return h.GetName(); } catch { return h.GetType().FullName; }
        }
    }

    // ---------- commands ----------

    public enum PostableCommand
    {
        LinearDuct = 33001, FlexDuct, DuctFitting, DuctAccessory, AirTerminal, Pipe, CableTray, Conduit,
        CreateSimilar = 33101, Copy, Move, Rotate, Mirror, Delete, Align, Split, TrimExtendToCorner,
        PlaceAComponent = 33201, Default3DView, CloseInactiveViews, Undo, Redo, Save, Print, ExportCADFormats
    }

    public class RevitCommandId
    {
        private RevitCommandId(int id, string name, PostableCommand? postable)
        {
            Id = id;
            Name = name;
            Postable = postable;
        }

        public int Id { get; }
        public string Name { get; }
        public bool CanHaveBinding => Postable.HasValue;
        public bool HasBinding => false;
        internal PostableCommand? Postable { get; }

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand)
            => new RevitCommandId((int)postableCommand, "ID_" + postableCommand.ToString().ToUpperInvariant(), postableCommand);

        public static RevitCommandId LookupCommandId(string name)
        {
            foreach (PostableCommand p in Enum.GetValues(typeof(PostableCommand)))
                if (string.Equals("ID_" + p.ToString().ToUpperInvariant(), name, StringComparison.OrdinalIgnoreCase))
                    return LookupPostableCommandId(p);
            return null;
        }
    }

    // ---------- applications ----------

    public class UIApplication : IDisposable
    {
        private static readonly List<(UIApplication App, RevitCommandId Command)> posted = new List<(UIApplication, RevitCommandId)>();
        private UIDocument active;

        public UIApplication(Autodesk.Revit.ApplicationServices.Application application)
        {
            Application = application ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("application");
            Current = this;
        }

        /// <summary>Not Revit API: the last UIApplication made (the one external events and posted commands run against).</summary>
        public static UIApplication Current { get; set; }

        public event EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs> Idling;

        /// <summary>Not Revit API: the host calls it when Revit would be idle.</summary>
        public static void RaiseIdling()
        {
            Current?.Idling?.Invoke(Current, new Autodesk.Revit.UI.Events.IdlingEventArgs());
        }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }

        /// <summary>
        /// The last document the session opened or created (Revit's active window); settable for the host and tests
        /// (Revit's is read-only). Null when the session has no document.
        /// </summary>
        public UIDocument ActiveUIDocument
        {
            get
            {
                List<Document> docs = Application.documents;
                if (active == null || (docs.Count > 0 && !docs.Contains(active.Document)))
                    active = docs.Count > 0 ? new UIDocument(docs[docs.Count - 1], this) : null;
                return active;
            }
            set => active = value;
        }

        public bool CanPostCommand(RevitCommandId commandId) => commandId != null && commandId.Postable.HasValue;

        /// <summary>Queues the command; it runs when the host is idle (see RunPostedCommands), as in Revit after the API call returns.</summary>
        public void PostCommand(RevitCommandId commandId)
        {
            if (commandId == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("commandId");
            if (!CanPostCommand(commandId)) throw new Autodesk.Revit.Exceptions.ArgumentException("The command cannot be posted.");
            lock (posted) posted.Add((this, commandId));
        }

        /// <summary>
        /// Not Revit API: runs the commands posted so far. LinearDuct asks points on the console and draws ducts from
        /// point to point; CreateSimilar does the same with the selected element's type (a duct, or a family instance
        /// placed at each point); other commands are only printed. Returns the number run.
        /// </summary>
        public static int RunPostedCommands()
        {
            List<(UIApplication App, RevitCommandId Command)> now;
            lock (posted)
            {
                now = posted.ToList();
                posted.Clear();
            }
            foreach (var p in now)
            {
                try { p.App.RunPosted(p.Command); }
                catch (Exception ex) { Console.Out.WriteLine("[Revit] Command " + p.Command.Name + " failed: " + ex); }
            }
            return now.Count;
        }

        private void RunPosted(RevitCommandId command)
        {
            UIDocument uidoc = ActiveUIDocument;
            Console.Out.WriteLine("[Revit] Running " + command.Name);
            if (uidoc == null) { Console.Out.WriteLine("[Revit] No active document."); return; }
            Document doc = uidoc.Document;
            switch (command.Postable)
            {
                case PostableCommand.LinearDuct:
                    {
                        ElementId typeId = FirstOf<Autodesk.Revit.DB.Mechanical.DuctType>(doc);
                        DrawDucts(doc, typeId, DuctSystemType(doc, null), FirstOf<Level>(doc), null);
                        break;
                    }
                case PostableCommand.CreateSimilar:
                    {
                        ElementId selectedId = uidoc.Selection.GetElementIds().FirstOrDefault();
                        Element source = selectedId == null ? null : doc.GetElement(selectedId);
                        if (source is Duct duct)
                            DrawDucts(doc, duct.GetTypeId(), DuctSystemType(doc, duct), duct.LevelId, duct);
                        else if (source is FamilyInstance instance)
                            uidoc.PlaceInstances(instance.Symbol);
                        else
                            Console.Out.WriteLine("[Revit] Create Similar: select one element first.");
                        break;
                    }
                default:
                    Console.Out.WriteLine("[Revit] (nothing to do for " + command.Name + " in the stand-in)");
                    break;
            }
        }

        private static ElementId FirstOf<T>(Document doc) where T : Element
            => new FilteredElementCollector(doc).OfClass(typeof(T)).FirstOrDefault()?.Id ?? ElementId.InvalidElementId;

        private static ElementId DuctSystemType(Document doc, Duct like)
        {
            ElementId id = like?.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM)?.AsElementId();
            if (id != null && id != ElementId.InvalidElementId) return id;
            return FirstOf<MEPSystemType>(doc);
        }

        // Draws ducts from point to point until an empty line; the size of 'like' is copied onto each new duct.
        private static void DrawDucts(Document doc, ElementId typeId, ElementId systemTypeId, ElementId levelId, Duct like)
        {
            XYZ start = UiConsole.AskPoint("Duct: start point", "finish");
            Duct previous = null;
            while (start != null)
            {
                XYZ end = UiConsole.AskPoint("Duct: end point", "finish");
                if (end == null) break;
                if (end.IsAlmostEqualTo(start)) { Console.Out.WriteLine("[Revit] The end point is the start point."); continue; }
                Connector from = null;
                if (previous != null)
                    UIDocument.InTransaction(doc, "Elbow", () => from = PlaceElbow(doc, typeId, previous, ref start, end));
                UIDocument.InTransaction(doc, "Duct", () =>
                {
                    Duct created = Duct.Create(doc, systemTypeId, typeId, levelId, start, end);
                    foreach (BuiltInParameter bip in new[] { BuiltInParameter.RBS_CURVE_WIDTH_PARAM, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, BuiltInParameter.RBS_CURVE_DIAMETER_PARAM })
                    {
                        Parameter source = (like ?? previous)?.get_Parameter(bip), to = created.get_Parameter(bip);
                        if (source != null && source.HasValue && to != null && !to.IsReadOnly) to.Set(source.AsDouble());
                    }
                    from?.ConnectTo(created.ConnectorManager.Lookup(0));
                    Console.Out.WriteLine("[Revit] Duct " + created.Id + " drawn.");
                    previous = created;
                });
                start = end;
            }
        }

        /// <summary>At a right-angle bend, Revit's duct tool puts in the elbow the duct type's routing preferences name:
        /// the previous duct is cut back to the elbow and joined to it; the next duct starts at the elbow's other end.</summary>
        private static Connector PlaceElbow(Document doc, ElementId typeId, Duct previous, ref XYZ corner, XYZ end)
        {
            var routing = (doc.GetElement(typeId) as MEPCurveType)?.RoutingPreferenceManager;
            var elbow = routing != null && routing.GetNumberOfRules(RoutingPreferenceRuleGroupType.Elbows) > 0
                ? doc.GetElement(routing.GetRule(RoutingPreferenceRuleGroupType.Elbows, 0).MEPPartId) as FamilySymbol : null;
            Line before = (Line)((LocationCurve)previous.Location).Curve;
            XYZ dirIn = before.Direction, dirOut = (end - corner).Normalize();
            if (elbow == null || Math.Abs(dirIn.DotProduct(dirOut)) > 1e-9 || elbow.family?.def?.Connectors.Count != 2) return previous.ConnectorManager.Lookup(1);
            ConnectorDef c0 = elbow.family.def.Connectors[0], c1 = elbow.family.def.Connectors[1];
            var instance = doc.Create.NewFamilyInstance(corner, elbow, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            foreach (string name in new[] { c0.WidthParam, c1.WidthParam })
                if (name != null) instance.LookupParameter(name)?.Set(previous.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsDouble());
            foreach (string name in new[] { c0.HeightParam, c1.HeightParam })
                if (name != null) instance.LookupParameter(name)?.Set(previous.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).AsDouble());
            XYZ origin = corner - dirIn.Multiply(c1.Origin.X) - dirOut.Multiply(c0.Origin.Y);
            instance.transform = new Transform(Transform.Identity) { Origin = origin, BasisX = dirIn, BasisY = dirOut, BasisZ = dirIn.CrossProduct(dirOut) };
            Connector[] ends = instance.MEPModel.ConnectorManager.Connectors.Cast<Connector>().OrderBy(c => c.Id).ToArray();
            ((LocationCurve)previous.Location).Curve = Line.CreateBound(before.GetEndPoint(0), ends[0].Origin);
            previous.ConnectorManager.Lookup(1).ConnectTo(ends[0]);
            corner = ends[1].Origin;
            Console.Out.WriteLine("[Revit] Elbow " + instance.Id + " placed.");
            return ends[1];
        }

        public void Dispose() { }
    }

    public class UIControlledApplication
    {
        private readonly UIApplication uiApplication;
        private Autodesk.Revit.ApplicationServices.ControlledApplication controlled;

        /// <summary>For the host (Revit makes it itself).</summary>
        public UIControlledApplication(UIApplication application)
        {
            uiApplication = application ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("application");
        }

        public Autodesk.Revit.ApplicationServices.ControlledApplication ControlledApplication
            => controlled ?? (controlled = new Autodesk.Revit.ApplicationServices.ControlledApplication(uiApplication.Application));

        public Autodesk.Revit.DB.AddInId ActiveAddInId => ControlledApplication.ActiveAddInId;

        public const string AddInsTabName = "Add-Ins";

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("tabName is empty.");
            if (Tab(tabName) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("Tab " + tabName + " already exists.");
            AW.ComponentManager.Ribbon.Tabs.Add(new AW.RibbonTab { Id = tabName, Name = tabName, Title = tabName });
        }

        public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel(Tab(AddInsTabName) ?? NewTab(AddInsTabName), panelName);

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            AW.RibbonTab tab = Tab(tabName) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("Tab " + tabName + " does not exist.");
            return CreateRibbonPanel(tab, panelName);
        }

        public List<RibbonPanel> GetRibbonPanels() => Tab(AddInsTabName)?.RevitPanels.ToList() ?? new List<RibbonPanel>();

        public List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            AW.RibbonTab tab = Tab(tabName) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("Tab " + tabName + " does not exist.");
            return tab.RevitPanels.ToList();
        }

        private static AW.RibbonTab Tab(string name) => AW.ComponentManager.Ribbon.Tabs.FirstOrDefault(t => t.Id == name);

        private static AW.RibbonTab NewTab(string name)
        {
            var tab = new AW.RibbonTab { Id = name, Name = name, Title = name };
            AW.ComponentManager.Ribbon.Tabs.Add(tab);
            return tab;
        }

        private static RibbonPanel CreateRibbonPanel(AW.RibbonTab tab, string panelName)
        {
            if (string.IsNullOrEmpty(panelName)) throw new Autodesk.Revit.Exceptions.ArgumentException("panelName is empty.");
            if (tab.RevitPanels.Any(p => p.Name == panelName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("Panel " + panelName + " already exists in tab " + tab.Title + ".");
            var mirror = new AW.RibbonPanel { Tab = tab };
            mirror.Source.Id = "CustomCtrl_%" + tab.Id + "%" + panelName;
            mirror.Source.Name = panelName;
            mirror.Source.Title = panelName;
            var panel = new RibbonPanel(tab.Id, panelName, mirror);
            tab.RevitPanels.Add(panel);
            tab.Panels.Add(mirror);
            return panel;
        }
    }

    // ---------- documents and views ----------

    public class UIDocument : IDisposable
    {
        private static readonly ConditionalWeakTable<Document, List<ElementId>> selections = new ConditionalWeakTable<Document, List<ElementId>>();
        private readonly UIApplication application;

        public UIDocument(Document document) : this(document, UIApplication.Current) { }

        internal UIDocument(Document document, UIApplication application)
        {
            Document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            this.application = application;
            Selection = new Selection.Selection(document, selections.GetValue(document, d => new List<ElementId>()));
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
        public UIApplication Application => application ?? UIApplication.Current;

        public View ActiveView
        {
            get => Document.ActiveView;
            set => Document.activeView = value ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("view");
        }

        public View ActiveGraphicalView => ActiveView;

        public IList<UIView> GetOpenUIViews()
        {
            View view = ActiveView;
            return view == null ? new List<UIView>() : new List<UIView> { new UIView(view.Id) };
        }

        public void RefreshActiveView() { }
        public void UpdateAllOpenViews() { }

        public void ShowElements(ElementId elementId) => ShowElements(new List<ElementId> { elementId });
        public void ShowElements(ICollection<ElementId> elementIds) { Console.Out.WriteLine("[Revit] Showing " + string.Join(", ", elementIds)); }
        public void ShowElements(Element element) => ShowElements(element.Id);

        /// <summary>
        /// Places instances of the type at points read from the console, one per line, until an empty line (Revit's
        /// placement until Esc); each in its own transaction through Document.Create.NewFamilyInstance. Done before
        /// returning, so DocumentChanged handlers attached around the call see the new instances.
        /// </summary>
        public void PostRequestForElementTypePlacement(ElementType elementType)
        {
            if (elementType == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("elementType");
            if (elementType is FamilySymbol symbol) PlaceInstances(symbol);
            else Console.Out.WriteLine("[Revit] Placement of " + elementType.Name + " is not supported by the stand-in.");
        }

        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol) => PlaceInstances(familySymbol);

        internal void PlaceInstances(FamilySymbol symbol)
        {
            string label = (symbol.FamilyName ?? "") + ": " + symbol.Name;
            while (true)
            {
                XYZ point = UiConsole.AskPoint("Place " + label + ": insertion point", "finish");
                if (point == null) break;
                InTransaction(Document, "Place " + label, () =>
                {
                    if (!symbol.IsActive) symbol.Activate();
                    FamilyInstance instance = Document.Create.NewFamilyInstance(point, symbol, StructuralType.NonStructural);
                    Console.Out.WriteLine("[Revit] " + label + " placed: " + instance.Id);
                });
            }
        }

        // Runs the action in its own transaction, or inside the open one when the document is already modifiable.
        internal static void InTransaction(Document doc, string name, Action action)
        {
            if (doc.IsModifiable) { action(); return; }
            using (var t = new Transaction(doc, name))
            {
                t.Start();
                try { action(); t.Commit(); }
                catch { if (t.GetStatus() == TransactionStatus.Started) t.RollBack(); throw; }
            }
        }

        public void Dispose() { }
    }

    public class UIView : IDisposable
    {
        internal UIView(ElementId viewId) { ViewId = viewId; }
        public ElementId ViewId { get; }
        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2) { }
        public void ZoomToFit() { }
        public void Zoom(double zoomFactor) { }
        public IList<XYZ> GetZoomCorners() => new List<XYZ> { XYZ.Zero, XYZ.Zero };
        public void Close() { }
        public void Dispose() { }
    }
}
