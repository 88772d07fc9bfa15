// Part of the Revit stand-in: dynamic model updaters, run when a transaction commits.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class AddInId : IDisposable
    {
        private readonly Guid guid;
        public AddInId(Guid val) { guid = val; }
        public Guid GetGUID() => guid;
        public string GetAddInName() => "";
        public string GetAddInNameFromDocument(Document document) => "";
        public void Dispose() { }
    }

    public class UpdaterId : IDisposable
    {
        private readonly AddInId addInId; private readonly Guid guid;
        public UpdaterId(AddInId addInId, Guid updaterGuid) { this.addInId = addInId; guid = updaterGuid; }
        public AddInId GetAddInId() => addInId;
        public Guid GetGUID() => guid;
        public override bool Equals(object obj) => obj is UpdaterId u && u.guid == guid;
        public override int GetHashCode() => guid.GetHashCode();
        public void Dispose() { }
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        ChangePriority GetChangePriority();
        string GetUpdaterName();
        string GetAdditionalInformation();
    }

    public class ChangeType : IDisposable
    {
        internal enum Kind { Any, Addition, Deletion, Geometry, Parameter }
        internal readonly Kind kind; internal readonly ElementId parameterId;
        private ChangeType(Kind k, ElementId p) { kind = k; parameterId = p; }
        internal static ChangeType Any => new ChangeType(Kind.Any, null);
        internal static ChangeType Addition => new ChangeType(Kind.Addition, null);
        internal static ChangeType Deletion => new ChangeType(Kind.Deletion, null);
        internal static ChangeType Geometry => new ChangeType(Kind.Geometry, null);
        internal static ChangeType ForParameter(ElementId id) => new ChangeType(Kind.Parameter, id);
        public static ChangeType ConcatenateChangeTypes(ChangeType ct1, ChangeType ct2) => ct1;
        public void Dispose() { }
    }

    public class UpdaterData : IDisposable
    {
        private readonly Document doc;
        private readonly List<ElementId> added, modified, deleted;
        private readonly Dictionary<long, ChangeInfo> changes;
        internal UpdaterData(Document doc, List<ElementId> added, List<ElementId> modified, List<ElementId> deleted, Dictionary<long, ChangeInfo> changes)
        {
            this.doc = doc; this.added = added; this.modified = modified; this.deleted = deleted; this.changes = changes;
        }
        public Document GetDocument() => doc;
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
        public bool IsChangeTriggered(ElementId id, ChangeType type)
        {
            switch (type.kind)
            {
                case ChangeType.Kind.Addition: return added.Contains(id);
                case ChangeType.Kind.Deletion: return deleted.Contains(id);
                case ChangeType.Kind.Any: return modified.Contains(id);
                case ChangeType.Kind.Geometry: return changes.TryGetValue(id.Value, out var g) && g.geometry;
                case ChangeType.Kind.Parameter: return changes.TryGetValue(id.Value, out var p) && p.parameters.Contains(type.parameterId.Value);
            }
            return false;
        }
        public void Dispose() { }
    }

    internal class UpdaterEntry
    {
        internal IUpdater updater;
        internal Document doc;             // null: all documents
        internal bool enabled = true;
        internal readonly List<(Document doc, ElementFilter filter, ICollection<ElementId> ids, ChangeType type)> triggers = new List<(Document, ElementFilter, ICollection<ElementId>, ChangeType)>();
    }

    public static class UpdaterRegistry
    {
        private static List<UpdaterEntry> Entries => Application.Current?.updaters ?? fallback;
        private static readonly List<UpdaterEntry> fallback = new List<UpdaterEntry>();

        private static UpdaterEntry Find(UpdaterId id) => Entries.FirstOrDefault(e => e.updater.GetUpdaterId().Equals(id));
        private static UpdaterEntry Need(UpdaterId id) => Find(id) ?? throw new Exceptions.ArgumentException("The updater is not registered.");

        public static void RegisterUpdater(IUpdater updater) => RegisterUpdater(updater, null, false);
        public static void RegisterUpdater(IUpdater updater, bool isOptional) => RegisterUpdater(updater, null, isOptional);
        public static void RegisterUpdater(IUpdater updater, Document document) => RegisterUpdater(updater, document, false);
        public static void RegisterUpdater(IUpdater updater, Document document, bool isOptional)
        {
            if (updater == null) throw new Exceptions.ArgumentNullException("updater");
            if (Find(updater.GetUpdaterId()) != null) throw new Exceptions.ArgumentException("The updater with the same id is already registered.");
            Entries.Add(new UpdaterEntry { updater = updater, doc = document });
        }
        public static void UnregisterUpdater(UpdaterId id) => Entries.Remove(Need(id));
        public static void UnregisterUpdater(UpdaterId id, Document document) => Entries.Remove(Need(id));
        public static bool IsUpdaterRegistered(UpdaterId id) => Find(id) != null;
        public static bool IsUpdaterRegistered(UpdaterId id, Document document) => Find(id) != null;
        public static void EnableUpdater(UpdaterId id) => Need(id).enabled = true;
        public static void DisableUpdater(UpdaterId id) => Need(id).enabled = false;
        public static bool IsUpdaterEnabled(UpdaterId id) => Need(id).enabled;
        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) => Need(id).triggers.Add((null, filter, null, change));
        public static void AddTrigger(UpdaterId id, Document document, ElementFilter filter, ChangeType change) => Need(id).triggers.Add((document, filter, null, change));
        public static void AddTrigger(UpdaterId id, Document document, ICollection<ElementId> elements, ChangeType change) => Need(id).triggers.Add((document, null, elements.ToList(), change));
        public static void RemoveAllTriggers(UpdaterId id) => Need(id).triggers.Clear();
        public static void RemoveDocumentTriggers(UpdaterId id, Document document) => Need(id).triggers.RemoveAll(t => t.doc == document);
        public static IList<UpdaterInfo> GetRegisteredUpdaterInfos() => Entries.Select(e => new UpdaterInfo(e.updater)).ToList();

        /// <summary>Runs each enabled updater once for the changes of the committing transaction.</summary>
        internal static void RunUpdaters(Document doc, Transaction tx)
        {
            var entries = Entries.Where(e => e.enabled && (e.doc == null || e.doc == doc))
                                 .OrderBy(e => e.updater.GetChangePriority()).ToList();
            foreach (UpdaterEntry entry in entries)
            {
                var added = new List<ElementId>(); var modified = new List<ElementId>(); var deleted = new List<ElementId>();
                foreach (var t in entry.triggers.Where(t => t.doc == null || t.doc == doc))
                {
                    Func<ElementId, bool> matches = id =>
                    {
                        if (t.ids != null) return t.ids.Contains(id);
                        Element e = doc.GetElement(id);
                        return t.filter == null || (e != null && t.filter.Passes(e));
                    };
                    switch (t.type.kind)
                    {
                        case ChangeType.Kind.Addition:
                            added.AddRange(tx.added.Select(i => new ElementId(i)).Where(i => doc.GetElement(i) != null && matches(i)));
                            break;
                        case ChangeType.Kind.Deletion:
                            deleted.AddRange(tx.deleted.Select(i => new ElementId(i)).Where(i => t.ids == null ? t.filter == null || PassesDeleted(doc, i, t.filter) : t.ids.Contains(i)));
                            break;
                        case ChangeType.Kind.Any:
                            modified.AddRange(tx.modified.Keys.Select(i => new ElementId(i)).Where(matches));
                            break;
                        case ChangeType.Kind.Geometry:
                            modified.AddRange(tx.modified.Where(kv => kv.Value.geometry).Select(kv => new ElementId(kv.Key)).Where(matches));
                            break;
                        case ChangeType.Kind.Parameter:
                            modified.AddRange(tx.modified.Where(kv => kv.Value.parameters.Contains(t.type.parameterId.Value)).Select(kv => new ElementId(kv.Key)).Where(matches));
                            break;
                    }
                }
                added = added.Distinct().ToList(); modified = modified.Distinct().ToList(); deleted = deleted.Distinct().ToList();
                if (added.Count + modified.Count + deleted.Count == 0) continue;
                try
                {
                    entry.updater.Execute(new UpdaterData(doc, added, modified, deleted, new Dictionary<long, ChangeInfo>(tx.modified)));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("[Revit] Updater \"" + entry.updater.GetUpdaterName() + "\" threw " + ex.GetType().Name + ": " + ex.Message);
                }
            }
        }

        private static bool PassesDeleted(Document doc, ElementId id, ElementFilter filter)
        {
            doc.elements.TryGetValue(id.Value, out Element e);
            return e != null && filter.Passes(e);
        }
    }

    public class UpdaterInfo
    {
        internal UpdaterInfo(IUpdater u) { UpdaterName = u.GetUpdaterName(); AdditionalInformation = u.GetAdditionalInformation(); }
        public string UpdaterName { get; }
        public string AdditionalInformation { get; }
        public string ApplicationName => "";
    }
}

namespace Autodesk.Revit.DB.Events
{
    public enum UndoOperation { TransactionCommitted = 0, TransactionUndone = 1, TransactionRedone = 2, TransactionGroupRolledBack = 3, TransactionRolledBack = 4 }
    public enum RevitAPIEventStatus { Cancelled = -1, Succeeded = 0, Failed = 1 }

    public class RevitAPIEventArgs : EventArgs
    {
        public bool Cancellable => false;
        public bool IsCancelled() => false;
    }
    public class RevitAPISingleEventArgs : RevitAPIEventArgs { }
    public class RevitAPIPreEventArgs : RevitAPIEventArgs { public void Cancel() { } }
    public class RevitAPIPostEventArgs : RevitAPIEventArgs { public RevitAPIEventStatus Status => RevitAPIEventStatus.Succeeded; }

    public class DocumentChangedEventArgs : RevitAPISingleEventArgs
    {
        private readonly Document doc;
        private readonly List<ElementId> added, modified, deleted;
        private readonly string txName;
        internal DocumentChangedEventArgs(Document doc, List<ElementId> added, List<ElementId> modified, List<ElementId> deleted, string txName)
        {
            this.doc = doc; this.added = added; this.modified = modified; this.deleted = deleted; this.txName = txName;
        }
        public Document GetDocument() => doc;
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
        public ICollection<ElementId> GetAddedElementIds(ElementFilter filter) => added.Where(i => filter.PassesFilter(doc, i)).ToList();
        public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
        public ICollection<ElementId> GetModifiedElementIds(ElementFilter filter) => modified.Where(i => filter.PassesFilter(doc, i)).ToList();
        public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
        public IList<string> GetTransactionNames() => new List<string> { txName };
        public UndoOperation Operation => UndoOperation.TransactionCommitted;
        public bool IsChangeTriggered(ElementId id, ChangeType type) => added.Contains(id) || modified.Contains(id) || deleted.Contains(id);
    }

    public class DocumentOpenedEventArgs : RevitAPIPostEventArgs
    {
        internal DocumentOpenedEventArgs(Document d) { Document = d; }
        public Document Document { get; }
    }

    public class DocumentCreatedEventArgs : RevitAPIPostEventArgs
    {
        internal DocumentCreatedEventArgs(Document d) { Document = d; }
        public Document Document { get; }
    }

    public class DocumentClosingEventArgs : RevitAPIPreEventArgs
    {
        internal DocumentClosingEventArgs(Document d) { Document = d; }
        public Document Document { get; }
    }

    public class DocumentSavingEventArgs : RevitAPIPreEventArgs
    {
        internal DocumentSavingEventArgs(Document d) { Document = d; }
        public Document Document { get; }
    }

    public class ApplicationInitializedEventArgs : RevitAPISingleEventArgs { }
}
