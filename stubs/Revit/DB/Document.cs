// Part of the Revit stand-in: the in-memory Document, its transactions (with real undo) and its change tracking.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class Document : IDisposable
    {
        internal readonly SortedDictionary<long, Element> elements = new SortedDictionary<long, Element>();
        internal long nextId = 300000;
        internal readonly Application app;
        internal Transaction activeTx;
        internal TransactionGroup activeGroup;
        internal ForgeTypeId lengthUnit = UnitTypeId.Millimeters;
        internal Units units;
        internal Mechanical.DuctSizeSettings ductSizeSettings = new Mechanical.DuctSizeSettings();
        internal readonly Dictionary<string, long> paramIds = new Dictionary<string, long>();
        internal View activeView;
        internal ProjectInfo projectInfo;
        internal FamilyDef familyDef;            // family documents only
        internal Family editedFrom;              // family documents opened by EditFamily
        internal readonly Dictionary<ElementTypeGroup, ElementId> defaultTypes = new Dictionary<ElementTypeGroup, ElementId>();
        internal bool closed;
        internal bool modified;

        internal Document(Application app, bool isFamily)
        {
            this.app = app;
            IsFamilyDocument = isFamily;
            Settings = new Settings();
            Create = new Creation.Document(this);
            ParameterBindings = new BindingMap(this);
            units = new Units(UnitSystem.Metric);
        }

        public Application Application => app;
        public Creation.Document Create { get; }
        public Creation.FamilyItemFactory FamilyCreate => IsFamilyDocument ? new Creation.FamilyItemFactory(this) : null;
        public Settings Settings { get; }
        public string Title { get; internal set; } = "Project1";
        public string PathName { get; internal set; } = "";
        public bool IsFamilyDocument { get; }
        public bool IsModifiable => activeTx != null;
        public bool IsReadOnly => false;
        public bool IsModified => modified;
        public bool IsWorkshared => false;
        public bool IsLinked => false;
        public bool IsDetached => false;
        public bool IsValidObject => !closed;
        public View ActiveView => activeView;
        public ProjectInfo ProjectInformation => projectInfo;
        public BindingMap ParameterBindings { get; }
        public FamilyManager FamilyManager => IsFamilyDocument ? new FamilyManager(this) : null;
        public Family OwnerFamily => IsFamilyDocument ? ownerFamily : null;
        internal Family ownerFamily;
        public DisplayUnit DisplayUnitSystem => DisplayUnit.METRIC;
        public PhaseArray Phases => new PhaseArray();

        public Element GetElement(ElementId id)
        {
            if (id == null) return null;
            return elements.TryGetValue(id.Value, out Element e) && !e.deleted ? e : null;
        }
        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);
        public Element GetElement(string uniqueId) => AllElements.FirstOrDefault(e => e.UniqueId == uniqueId);

        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new List<ElementId> { elementId });
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            RequireTransaction();
            var gone = new List<Element>();
            foreach (ElementId id in elementIds)
            {
                Element e = GetElement(id);
                if (e == null) throw new Exceptions.ArgumentException("The element " + id + " does not exist in the document.");
                Collect(e, gone);
            }
            foreach (Element e in gone) RemoveElement(e);
            return gone.Select(e => e.Id).ToList();
        }

        private void Collect(Element e, List<Element> acc)
        {
            if (acc.Contains(e)) return;
            acc.Add(e);
            foreach (Element d in DependentsOf(e)) Collect(d, acc);
        }

        internal IEnumerable<Element> DependentsOf(Element e)
        {
            if (e is Family f) return AllElements.OfType<FamilySymbol>().Where(s => s.family == f).ToList();
            if (e is FamilySymbol fs) return AllElements.OfType<FamilyInstance>().Where(i => i.symbol == fs).ToList();
            if (e is Group g) return g.members.Select(GetElement).Where(x => x != null).ToList();
            if (e is View v) return AllElements.Where(x => x.ownerViewId == v.Id).ToList();
            if (e is ElementType t) return AllElements.Where(x => !(x is ElementType) && x.typeId == t.Id).ToList();
            return Enumerable.Empty<Element>();
        }

        public void Regenerate() { }
        public void AutoJoinElements() { }

        public ElementId GetDefaultElementTypeId(ElementTypeGroup defaultTypeId)
            => defaultTypes.TryGetValue(defaultTypeId, out ElementId id) ? id : ElementId.InvalidElementId;
        public void SetDefaultElementTypeId(ElementTypeGroup defaultTypeId, ElementId typeId) => defaultTypes[defaultTypeId] = typeId;
        public ElementId GetDefaultFamilyTypeId(ElementId familyCategoryId) => ElementId.InvalidElementId;

        public Units GetUnits() => units.Copy();
        public void SetUnits(Units newUnits)
        {
            RequireTransaction();
            Units old = units;
            LogUndo(() => { units = old; lengthUnit = old.LengthUnit; });
            units = newUnits.Copy();
            lengthUnit = units.LengthUnit;
        }

        public bool Export(string folder, string name, ICollection<ElementId> views, DWGExportOptions options)
        {
            if (activeTx != null) throw new Exceptions.InvalidOperationException("Export is not permitted while a transaction is open.");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase) ? name : name + ".dwg");
            using (var w = new StreamWriter(file))
            {
                w.WriteLine("DWG export of the Revit stand-in");
                foreach (ElementId vid in views)
                {
                    View v = GetElement(vid) as View;
                    w.WriteLine("VIEW " + vid + " " + v?.Name);
                    foreach (Element e in new FilteredElementCollector(this, vid).WhereElementIsNotElementType())
                        w.WriteLine("  " + e.Id + " " + e.GetType().Name + " " + e.Name);
                }
            }
            return true;
        }

        public void Save() { modified = false; }
        public void SaveAs(string filepath) { PathName = filepath; Title = Path.GetFileNameWithoutExtension(filepath); modified = false; }
        public bool Close() => Close(false);
        public bool Close(bool saveModified)
        {
            if (activeTx != null) throw new Exceptions.InvalidOperationException("The document has an open transaction.");
            closed = true;
            return true;
        }
        public void Dispose() { }

        // ---- families ----
        public bool LoadFamily(string filename) => LoadFamily(filename, null, out _);
        public bool LoadFamily(string filename, out Family family) => LoadFamily(filename, null, out family);
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            RequireTransaction();
            family = null;
            FamilyDef def = FamilyFile.TryRead(filename);
            if (def == null) return false;
            return FamilyFile.LoadInto(this, def, familyLoadOptions, out family, null, out _);
        }
        public Family LoadFamily(Document familyDocument) => LoadFamily(familyDocument, null);
        public Family LoadFamily(Document familyDocument, IFamilyLoadOptions familyLoadOptions)
        {
            if (IsFamilyDocument && familyDocument != null && !familyDocument.IsFamilyDocument)
            {   // Revit's form: called on the family document, loading it into the target document (in a transaction of its own)
                Document target = familyDocument;
                if (activeTx != null) throw new Exceptions.InvalidOperationException("The family document has an open transaction.");
                if (target.activeTx != null) throw new Exceptions.InvalidOperationException("The target document has an open transaction.");
                var tx = new Transaction(target, "Load Family"); tx.Start();
                Family loaded = target.LoadFamily(this.AsClosedCopy(), familyLoadOptions);
                tx.Commit();
                return loaded;
            }
            if (familyDocument == null || !familyDocument.IsFamilyDocument) throw new Exceptions.ArgumentException("The document is not a family document.");
            if (familyDocument.activeTx != null) throw new Exceptions.InvalidOperationException("The family document has an open transaction.");
            RequireTransaction();
            FamilyDef def = familyDocument.familyDef.Clone();
            FamilyFile.LoadInto(this, def, familyLoadOptions ?? new OverwriteAll(), out Family f, null, out _);
            return f ?? AllElements.OfType<Family>().FirstOrDefault(x => x.Name == def.Name);
        }
        public bool LoadFamilySymbol(string filename, string name) => LoadFamilySymbol(filename, name, null, out _);
        public bool LoadFamilySymbol(string filename, string name, out FamilySymbol symbol) => LoadFamilySymbol(filename, name, null, out symbol);
        public bool LoadFamilySymbol(string filename, string name, IFamilyLoadOptions familyLoadOptions, out FamilySymbol symbol)
        {
            RequireTransaction();
            symbol = null;
            FamilyDef def = FamilyFile.TryRead(filename);
            if (def == null) return false;
            if (!def.Symbols.Any(s => s.Name == name)) return false;
            return FamilyFile.LoadInto(this, def, familyLoadOptions, out _, name, out symbol);
        }

        private Document AsClosedCopy() => new Document(app, true) { familyDef = familyDef };
        public Document EditFamily(Family loadedFamily)
        {
            if (activeTx != null) throw new Exceptions.InvalidOperationException("EditFamily is not permitted while a transaction is open.");
            if (loadedFamily == null || loadedFamily.Document != this) throw new Exceptions.ArgumentException("The family is not in this document.");
            var fd = new Document(app, true) { familyDef = loadedFamily.def.Clone(), editedFrom = loadedFamily, Title = loadedFamily.Name };
            fd.ownerFamily = new Family(fd.familyDef) { doc = fd, id = new ElementId(fd.nextId++) };
            fd.elements[fd.ownerFamily.id.Value] = fd.ownerFamily;
            return fd;
        }

        private class OverwriteAll : IFamilyLoadOptions
        {
            public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues) { overwriteParameterValues = true; return true; }
            public bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues)
            { source = FamilySource.Family; overwriteParameterValues = true; return true; }
        }

        // ---- stand-in internals ----
        internal IEnumerable<Element> AllElements => elements.Values.Where(e => !e.deleted).ToList();

        internal void RequireTransaction()
        {
            if (activeTx == null) throw new Exceptions.ModificationOutsideTransactionException();
        }

        internal void LogUndo(Action undo) { activeTx?.undo.Add(undo); }

        internal long NewParamId(string key)
        {
            if (!paramIds.TryGetValue(key, out long v)) paramIds[key] = v = nextId++;
            return v;
        }

        /// <summary>Adds an element built by the stand-in; needs an open transaction unless building the document.</summary>
        internal ElementId AddElement(Element e, bool initial = false)
        {
            if (!initial) RequireTransaction();
            e.doc = this;
            e.id = new ElementId(nextId++);
            e.deleted = false;
            elements[e.id.Value] = e;
            foreach (Parameter p in e.parameters) p.owner = e;
            ParameterBindings.ApplyTo(e);
            if (!initial)
            {
                LogUndo(() => { e.deleted = true; elements.Remove(e.id.Value); });
                activeTx.added.Add(e.id.Value);
                modified = true;
            }
            return e.id;
        }

        internal void RemoveElement(Element e)
        {
            foreach (Connector c in ConnectorsOf(e)) c.DisconnectAll();
            foreach (View v in AllElements.OfType<View>()) v.hidden.Remove(e.id.Value);
            e.deleted = true;
            LogUndo(() => e.deleted = false);
            if (activeTx.added.Contains(e.id.Value)) activeTx.added.Remove(e.id.Value);
            else activeTx.deleted.Add(e.id.Value);
            activeTx.modified.Remove(e.id.Value);
            modified = true;
        }

        internal static IEnumerable<Connector> ConnectorsOf(Element e)
        {
            if (e is FamilyInstance fi) return fi.connectors;
            if (e is MEPCurve mc) return mc.connectors;
            return Enumerable.Empty<Connector>();
        }

        internal void MarkModified(Element e, ElementId parameterId, bool geometry = false)
        {
            if (activeTx == null || e == null || e.doc != this) return;
            modified = true;
            long id = e.id.Value;
            if (activeTx.added.Contains(id)) return;
            if (!activeTx.modified.TryGetValue(id, out ChangeInfo info)) activeTx.modified[id] = info = new ChangeInfo();
            if (geometry) info.geometry = true;
            if (parameterId != null) info.parameters.Add(parameterId.Value);
        }
    }

    internal class ChangeInfo
    {
        internal bool geometry;
        internal readonly HashSet<long> parameters = new HashSet<long>();
    }

    public enum DisplayUnit { IMPERIAL = 1, METRIC = 2 }

    public class PhaseArray : APIObject, System.Collections.IEnumerable
    {
        public int Size => 0;
        public bool IsEmpty => true;
        public System.Collections.IEnumerator GetEnumerator() { yield break; }
    }

    public interface IFamilyLoadOptions
    {
        bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues);
        bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues);
    }

    public class Transaction : IDisposable
    {
        private readonly Document doc;
        private string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        internal readonly List<Action> undo = new List<Action>();
        internal readonly HashSet<long> added = new HashSet<long>();
        internal readonly Dictionary<long, ChangeInfo> modified = new Dictionary<long, ChangeInfo>();
        internal readonly HashSet<long> deleted = new HashSet<long>();
        private FailureHandlingOptions failureOptions = new FailureHandlingOptions();

        public Transaction(Document document) { doc = document ?? throw new Exceptions.ArgumentNullException("document"); name = ""; }
        public Transaction(Document document, string name) { doc = document ?? throw new Exceptions.ArgumentNullException("document"); this.name = name ?? ""; }

        public bool IsValidObject => true;
        public string GetName() => name;
        public void SetName(string name) => this.name = name;
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public FailureHandlingOptions GetFailureHandlingOptions() => failureOptions;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => failureOptions = options;

        public TransactionStatus Start(string name) { this.name = name; return Start(); }
        public TransactionStatus Start()
        {
            if (status == TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has already been started.");
            if (string.IsNullOrEmpty(name)) throw new Exceptions.ArgumentException("The transaction's name cannot be empty.");
            if (doc.activeTx != null) throw new Exceptions.InvalidOperationException("Starting a new transaction is not permitted. It could be because another transaction already started and has not been completed yet, or the document is in a state in which it cannot start a new transaction (e.g. during failure handling or a read-only mode, which could be either permanent or temporary).");
            if (doc.closed) throw new Exceptions.InvalidOperationException("The document is closed.");
            undo.Clear(); added.Clear(); modified.Clear(); deleted.Clear(); // an ended transaction may be started again
            doc.activeTx = this;
            status = TransactionStatus.Started;
            return status;
        }

        public TransactionStatus Commit() => Commit(failureOptions);
        public TransactionStatus Commit(FailureHandlingOptions options)
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started yet (or has already been committed or rolled back).");
            if (doc.activeTx != this) throw new Exceptions.InvalidOperationException("A sub-transaction or another transaction is still open.");
            UpdaterRegistry.RunUpdaters(doc, this);
            doc.activeTx = null;
            status = TransactionStatus.Committed;
            doc.activeGroup?.undo.AddRange(undo);
            var args = new Events.DocumentChangedEventArgs(doc,
                added.Where(i => doc.GetElement(new ElementId(i)) != null).Select(i => new ElementId(i)).ToList(),
                modified.Keys.Where(i => doc.GetElement(new ElementId(i)) != null).Select(i => new ElementId(i)).ToList(),
                deleted.Select(i => new ElementId(i)).ToList(), name);
            if (added.Count + modified.Count + deleted.Count > 0) doc.app?.RaiseDocumentChanged(args);
            return status;
        }

        public TransactionStatus RollBack() => RollBack(failureOptions);
        public TransactionStatus RollBack(FailureHandlingOptions options)
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started yet (or has already been committed or rolled back).");
            for (int i = undo.Count - 1; i >= 0; i--) undo[i]();
            undo.Clear(); added.Clear(); modified.Clear(); deleted.Clear();
            doc.activeTx = null;
            status = TransactionStatus.RolledBack;
            return status;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started && doc.activeTx == this) RollBack();
        }
    }

    public class SubTransaction : IDisposable
    {
        private readonly Document doc;
        private int mark = -1;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        public SubTransaction(Document document) { doc = document; }
        public TransactionStatus Start()
        {
            doc.RequireTransaction();
            mark = doc.activeTx.undo.Count;
            status = TransactionStatus.Started;
            return status;
        }
        public TransactionStatus Commit() { status = TransactionStatus.Committed; return status; }
        public TransactionStatus RollBack()
        {
            var u = doc.activeTx.undo;
            for (int i = u.Count - 1; i >= mark; i--) { u[i](); u.RemoveAt(i); }
            status = TransactionStatus.RolledBack;
            return status;
        }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }

    public class TransactionGroup : IDisposable
    {
        private readonly Document doc;
        private string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        internal readonly List<Action> undo = new List<Action>();
        private TransactionGroup outer;
        public TransactionGroup(Document document) { doc = document; }
        public TransactionGroup(Document document, string name) { doc = document; this.name = name; }
        public bool IsValidObject => true;
        public TransactionStatus Start(string name) { this.name = name; return Start(); }
        public TransactionStatus Start()
        {
            if (doc.activeTx != null) throw new Exceptions.InvalidOperationException("A transaction is open.");
            outer = doc.activeGroup;
            doc.activeGroup = this;
            status = TransactionStatus.Started;
            return status;
        }
        public TransactionStatus Commit() => End(TransactionStatus.Committed);
        public TransactionStatus Assimilate() => End(TransactionStatus.Committed);
        public TransactionStatus RollBack()
        {
            for (int i = undo.Count - 1; i >= 0; i--) undo[i]();
            undo.Clear();
            doc.activeGroup = outer;
            status = TransactionStatus.RolledBack;
            return status;
        }
        private TransactionStatus End(TransactionStatus s)
        {
            doc.activeGroup = outer;
            outer?.undo.AddRange(undo);
            status = s;
            return s;
        }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }

    public class FailureHandlingOptions : IDisposable
    {
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) => this;
        public FailureHandlingOptions SetDelayedMiniWarnings(bool delayedMiniWarnings) => this;
        public FailureHandlingOptions SetForcedModalHandling(bool forcedModalHandling) => this;
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) => this;
        public void Dispose() { }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public enum FailureProcessingResult { Continue = 0, ProceedWithCommit = 1, WaitForUserInput = 2, ProceedWithRollBack = 3 }

    public class FailuresAccessor : APIObject
    {
        public IList<FailureMessageAccessor> GetFailureMessages() => new List<FailureMessageAccessor>();
        public void DeleteWarning(FailureMessageAccessor failure) { }
        public void DeleteAllWarnings() { }
    }

    public class FailureMessageAccessor : APIObject
    {
        public string GetDescriptionText() => "";
        public FailureSeverity GetSeverity() => FailureSeverity.Warning;
    }

    public enum FailureSeverity { None = 0, Warning = 1, Error = 2, DocumentCorruption = 3 }
}
