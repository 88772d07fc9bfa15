// Part of the Revit stand-in: shared parameter files (Revit's tab-separated text format), bindings and the family manager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinitionCreationOptions : IDisposable
    {
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType) { Name = name; Type = dataType; }
        public string Name { get; set; }
        public ForgeTypeId Type { get; set; }
        public Guid GUID { get; set; } = Guid.Empty;
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
        public string Description { get; set; } = "";
        public bool HideWhenNoValue { get; set; }
        public void Dispose() { }
    }

    public class DefinitionFile : APIObject
    {
        internal readonly string path;
        internal readonly DefinitionGroups groups;
        private DefinitionFile(string path) { this.path = path; groups = new DefinitionGroups(this); }
        public string Filename => path;
        public DefinitionGroups Groups => groups;

        internal static DefinitionFile Open(Application app, string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string p = File.Exists(path) ? path : path.Replace('\\', '/');
            if (!File.Exists(p)) return null;
            var f = new DefinitionFile(p);
            var groupNames = new Dictionary<string, DefinitionGroup>();
            foreach (string line in File.ReadAllLines(p))
            {
                string[] c = line.Split('\t');
                if (c.Length >= 3 && c[0] == "GROUP")
                    groupNames[c[1]] = f.groups.Add(c[2]);
                else if (c.Length >= 6 && c[0] == "PARAM")
                {
                    if (!groupNames.TryGetValue(c[5], out DefinitionGroup g)) continue;
                    var d = new ExternalDefinition
                    {
                        Name = c[2], GUID = Guid.Parse(c[1]), OwnerGroup = g,
                        Visible = c.Length <= 6 || c[6] != "0",
                        Description = c.Length > 7 ? c[7] : "",
                        UserModifiable = c.Length <= 8 || c[8] != "0",
                    };
                    d.dataType = DataTypeFromFile(c[3]);
                    g.definitions.items.Add(d);
                }
            }
            return f;
        }

        private static ForgeTypeId DataTypeFromFile(string s)
        {
            switch (s)
            {
                case "TEXT": return SpecTypeId.String.Text;
                case "INTEGER": return SpecTypeId.Int.Integer;
                case "NUMBER": return SpecTypeId.Number;
                case "LENGTH": return SpecTypeId.Length;
                case "AREA": return SpecTypeId.Area;
                case "VOLUME": return SpecTypeId.Volume;
                case "ANGLE": return SpecTypeId.Angle;
                case "YESNO": return SpecTypeId.Boolean.YesNo;
                default: return new ForgeTypeId(s);
            }
        }

        private static string DataTypeToFile(ForgeTypeId t)
        {
            if (t == SpecTypeId.String.Text) return "TEXT";
            if (t == SpecTypeId.Int.Integer) return "INTEGER";
            if (t == SpecTypeId.Number) return "NUMBER";
            if (t == SpecTypeId.Length) return "LENGTH";
            if (t == SpecTypeId.Area) return "AREA";
            if (t == SpecTypeId.Volume) return "VOLUME";
            if (t == SpecTypeId.Angle) return "ANGLE";
            if (t == SpecTypeId.Boolean.YesNo) return "YESNO";
            return t?.TypeId ?? "TEXT";
        }

        internal void Save()
        {
            var sb = new StringBuilder();
            sb.Append("# This is a Revit shared parameter file.\r\n# Do not edit manually.\r\n");
            sb.Append("*META\tVERSION\tMINVERSION\r\nMETA\t2\t1\r\n");
            sb.Append("*GROUP\tID\tNAME\r\n");
            var groupList = groups.items;
            for (int i = 0; i < groupList.Count; i++) sb.Append("GROUP\t" + (i + 1) + "\t" + groupList[i].Name + "\r\n");
            sb.Append("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE\r\n");
            for (int i = 0; i < groupList.Count; i++)
                foreach (ExternalDefinition d in groupList[i].definitions.items)
                    sb.Append("PARAM\t" + d.GUID + "\t" + d.Name + "\t" + DataTypeToFile(d.GetDataType()) + "\t\t" + (i + 1) + "\t" + (d.Visible ? 1 : 0)
                              + "\t" + d.Description + "\t" + (d.UserModifiable ? 1 : 0) + "\t" + (d.HideWhenNoValue ? 1 : 0) + "\r\n");
            File.WriteAllText(path, sb.ToString(), Encoding.Unicode);
        }
    }

    public class DefinitionGroups : APIObject, IEnumerable<DefinitionGroup>
    {
        internal readonly DefinitionFile file;
        internal readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile file) { this.file = file; }
        internal DefinitionGroup Add(string name) { var g = new DefinitionGroup(this, name); items.Add(g); return g; }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        [IndexerName("ItemByName")]
        public DefinitionGroup this[string name] => get_Item(name);
        public DefinitionGroup get_Item(string name) => items.FirstOrDefault(g => g.Name == name);
        public bool Contains(DefinitionGroup g) => items.Contains(g);
        public DefinitionGroup Create(string name)
        {
            if (get_Item(name) != null) throw new Exceptions.ArgumentException("A group named \"" + name + "\" already exists.");
            DefinitionGroup g = Add(name);
            file.Save();
            return g;
        }
        public IEnumerator<DefinitionGroup> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class DefinitionGroup : APIObject
    {
        internal readonly DefinitionGroups owner;
        internal readonly Definitions definitions;
        internal DefinitionGroup(DefinitionGroups owner, string name) { this.owner = owner; Name = name; definitions = new Definitions(this); }
        public string Name { get; }
        public Definitions Definitions => definitions;
    }

    public class Definitions : APIObject, IEnumerable<Definition>
    {
        internal readonly DefinitionGroup group;
        internal readonly List<Definition> items = new List<Definition>();
        internal Definitions(DefinitionGroup group) { this.group = group; }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        [IndexerName("ItemByName")]
        public Definition this[string name] => get_Item(name);
        public Definition get_Item(string name) => items.FirstOrDefault(d => d.Name == name);
        public bool Contains(Definition d) => items.Contains(d);
        public Definition Create(ExternalDefinitionCreationOptions option)
        {
            if (get_Item(option.Name) != null) throw new Exceptions.ArgumentException("A definition named \"" + option.Name + "\" already exists in this group.");
            var d = new ExternalDefinition
            {
                Name = option.Name, GUID = option.GUID == Guid.Empty ? Guid.NewGuid() : option.GUID, OwnerGroup = group,
                Visible = option.Visible, UserModifiable = option.UserModifiable, Description = option.Description ?? "", HideWhenNoValue = option.HideWhenNoValue,
            };
            d.dataType = option.Type ?? SpecTypeId.String.Text;
            items.Add(d);
            group.owner.file.Save();
            return d;
        }
        public IEnumerator<Definition> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Binding : APIObject { internal Binding() { } }

    public class ElementBinding : Binding
    {
        internal ElementBinding(CategorySet categories) { Categories = categories ?? new CategorySet(); }
        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding() : base(new CategorySet()) { }
        public InstanceBinding(CategorySet categorySet) : base(categorySet) { }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding() : base(new CategorySet()) { }
        public TypeBinding(CategorySet categorySet) : base(categorySet) { }
    }

    public class DefinitionBindingMap : APIObject, IEnumerable
    {
        internal readonly List<(Definition def, ElementBinding binding, ForgeTypeId group)> entries = new List<(Definition, ElementBinding, ForgeTypeId)>();
        internal DefinitionBindingMap() { }
        public int Size => entries.Count;
        public bool IsEmpty => entries.Count == 0;
        public bool Contains(Definition key) => entries.Any(e => Same(e.def, key));
        public Binding get_Item(Definition key) => entries.FirstOrDefault(e => Same(e.def, key)).binding;
        internal static bool Same(Definition a, Definition b)
            => a == b || (a is ExternalDefinition ea && b is ExternalDefinition eb && ea.GUID == eb.GUID) || (a != null && b != null && a.Name == b.Name);
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(entries.Select(e => (e.def, (Binding)e.binding)).ToList());
        public DefinitionBindingMapIterator ReverseIterator() { var l = entries.Select(e => (e.def, (Binding)e.binding)).ToList(); l.Reverse(); return new DefinitionBindingMapIterator(l); }
        public IEnumerator GetEnumerator() => entries.Select(e => e.binding).GetEnumerator();
    }

    public class DefinitionBindingMapIterator : APIObject, IEnumerator
    {
        private readonly List<(Definition def, Binding binding)> items; private int pos = -1;
        internal DefinitionBindingMapIterator(List<(Definition, Binding)> items) { this.items = items; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public object Current => items[pos].binding;
        public Definition Key => items[pos].def;
    }

    public class BindingMap : DefinitionBindingMap
    {
        private readonly Document doc;
        internal BindingMap(Document doc) { this.doc = doc; }

        public bool Insert(Definition key, Binding item) => Insert(key, item, GroupTypeId.Data);
        public bool Insert(Definition key, Binding item, ForgeTypeId parameterGroup)
        {
            doc.RequireTransaction();
            if (!(key is ExternalDefinition)) throw new Exceptions.ArgumentException("Only shared parameter definitions can be bound here.");
            if (Contains(key)) return false;
            var entry = (key, (ElementBinding)item, parameterGroup);
            entries.Add(entry);
            doc.LogUndo(() => entries.Remove(entry));
            foreach (Element e in doc.AllElements) ApplyTo(e);
            return true;
        }
        public bool ReInsert(Definition key, Binding item) => ReInsert(key, item, GroupTypeId.Data);
        public bool ReInsert(Definition key, Binding item, ForgeTypeId parameterGroup)
        {
            doc.RequireTransaction();
            entries.RemoveAll(e => Same(e.def, key));
            entries.Add((key, (ElementBinding)item, parameterGroup));
            foreach (Element e in doc.AllElements) ApplyTo(e);
            return true;
        }
        public bool Remove(Definition key) { doc.RequireTransaction(); return entries.RemoveAll(e => Same(e.def, key)) > 0; }
        public void Clear() { doc.RequireTransaction(); entries.Clear(); }

        /// <summary>Gives an element the bound shared parameters its category takes.</summary>
        internal void ApplyTo(Element e)
        {
            Category c = e.Category;
            if (c == null) return;
            foreach (var entry in entries)
            {
                bool forTypes = entry.binding is TypeBinding;
                if (forTypes != (e is ElementType)) continue;
                if (!entry.binding.Categories.Contains(c)) continue;
                var ed = entry.def as ExternalDefinition;
                if (e.parameters.Any(p => p.guid == ed.GUID)) continue;
                StorageType st = StorageFor(ed.GetDataType());
                var p = new Parameter(e, ed, st, null) { guid = ed.GUID, userModifiable = ed.UserModifiable };
                e.parameters.Add(p);
                if (doc.activeTx != null) doc.LogUndo(() => e.parameters.Remove(p));
            }
        }

        internal static StorageType StorageFor(ForgeTypeId spec)
        {
            if (spec == SpecTypeId.String.Text || spec == SpecTypeId.String.MultilineText || spec == SpecTypeId.String.Url) return StorageType.String;
            if (spec == SpecTypeId.Int.Integer || spec == SpecTypeId.Boolean.YesNo) return StorageType.Integer;
            if (spec == SpecTypeId.Reference.Material) return StorageType.ElementId;
            return StorageType.Double;
        }
    }

    public class ParameterElement : Element
    {
        internal Definition definition;
        internal ParameterElement() { }
        public Definition GetDefinition() => definition;
    }

    public class SharedParameterElement : ParameterElement
    {
        internal SharedParameterElement() { }
        public Guid GuidValue => (definition as ExternalDefinition)?.GUID ?? Guid.Empty;
        public static SharedParameterElement Lookup(Document document, Guid guid)
            => document.AllElements.OfType<SharedParameterElement>().FirstOrDefault(s => s.GuidValue == guid);
    }

    public class FamilyParameter : APIObject
    {
        internal readonly ParamDef def;
        internal FamilyParameter(ParamDef def) { this.def = def; }
        public Definition Definition => new InternalDefinition(def.Name, BuiltInParameter.INVALID, def.Spec);
        public StorageType StorageType => def.StorageType;
        public bool IsInstance => def.Instance;
        public bool IsShared => false;
        public override bool IsReadOnly => false;
        public string Formula { get; internal set; }
        public ElementId Id => new ElementId((long)Math.Abs(def.Name.GetHashCode()));
    }

    public class FamilyType : APIObject
    {
        internal readonly FamilyDef fdef; internal readonly SymbolDef sdef;
        internal FamilyType(FamilyDef f, SymbolDef s) { fdef = f; sdef = s; }
        public string Name => sdef.Name;
        public bool HasValue(FamilyParameter p) => sdef.Values.ContainsKey(p.def.Name) || p.def.Value != null;
        private object Val(FamilyParameter p) => sdef.Values.TryGetValue(p.def.Name, out object v) ? v : p.def.Value;
        public double? AsDouble(FamilyParameter p) => Val(p) is double d ? d : (double?)null;
        public int? AsInteger(FamilyParameter p) => Val(p) is int i ? i : (int?)null;
        public string AsString(FamilyParameter p) => Val(p) as string;
        public ElementId AsElementId(FamilyParameter p) => Val(p) as ElementId;
        public string AsValueString(FamilyParameter p) => Convert.ToString(Val(p), System.Globalization.CultureInfo.InvariantCulture);
    }

    public class FamilyTypeSet : APIObject, IEnumerable
    {
        internal readonly List<FamilyType> items;
        internal FamilyTypeSet(List<FamilyType> items) { this.items = items; }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class FamilyParameterSet : APIObject, IEnumerable
    {
        internal readonly List<FamilyParameter> items;
        internal FamilyParameterSet(List<FamilyParameter> items) { this.items = items; }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>Edits the family definition of a family document (from Document.EditFamily).</summary>
    public class FamilyManager : APIObject
    {
        private readonly Document doc;
        internal FamilyManager(Document doc) { this.doc = doc; }
        private FamilyDef Def => doc.familyDef;
        private SymbolDef Current => currentName == null ? Def.Symbols.FirstOrDefault() : Def.Symbols.FirstOrDefault(s => s.Name == currentName) ?? Def.Symbols.FirstOrDefault();
        private static readonly Dictionary<Document, string> currentByDoc = new Dictionary<Document, string>();
        private string currentName { get => currentByDoc.TryGetValue(doc, out string n) ? n : null; set => currentByDoc[doc] = value; }

        public FamilyParameterSet Parameters => new FamilyParameterSet(Def.Params.Select(p => new FamilyParameter(p)).ToList());
        public IList<FamilyParameter> GetParameters() => Def.Params.Select(p => new FamilyParameter(p)).ToList();
        public FamilyParameter get_Parameter(string name)
        {
            ParamDef p = Def.Params.FirstOrDefault(x => x.Name == name);
            return p == null ? null : new FamilyParameter(p);
        }
        public FamilyParameter get_Parameter(Definition definition) => get_Parameter(definition?.Name);
        public FamilyTypeSet Types => new FamilyTypeSet(Def.Symbols.Select(s => new FamilyType(Def, s)).ToList());
        public FamilyType CurrentType
        {
            get { SymbolDef s = Current; return s == null ? null : new FamilyType(Def, s); }
            set => currentName = value?.Name;
        }
        public FamilyType NewType(string typeName)
        {
            doc.RequireTransaction();
            var s = Current?.Clone() ?? new SymbolDef();
            s.Name = typeName;
            Def.Symbols.Add(s);
            doc.LogUndo(() => Def.Symbols.Remove(s));
            currentName = typeName;
            return new FamilyType(Def, s);
        }

        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, ForgeTypeId groupTypeId, bool isInstance)
            => AddParameter(familyDefinition.Name, groupTypeId, familyDefinition.GetDataType(), isInstance);
        public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
        {
            doc.RequireTransaction();
            if (Def.Params.Any(p => p.Name == parameterName)) throw new Exceptions.InvalidOperationException("A parameter named \"" + parameterName + "\" already exists.");
            StorageType st = BindingMap.StorageFor(specTypeId);
            var pd = new ParamDef { Name = parameterName, StorageType = st, Instance = isInstance, Spec = specTypeId, Value = Parameter.DefaultFor(st) };
            Def.Params.Add(pd);
            doc.LogUndo(() => Def.Params.Remove(pd));
            return new FamilyParameter(pd);
        }
        public void RemoveParameter(FamilyParameter familyParameter) { doc.RequireTransaction(); Def.Params.Remove(familyParameter.def); }

        private void SetValue(FamilyParameter p, object v)
        {
            doc.RequireTransaction();
            if (p == null) throw new Exceptions.ArgumentNullException("familyParameter");
            SymbolDef s = Current;
            if (s == null) { p.def.Value = v; return; }
            bool had = s.Values.TryGetValue(p.def.Name, out object old);
            s.Values[p.def.Name] = v;
            doc.LogUndo(() => { if (had) s.Values[p.def.Name] = old; else s.Values.Remove(p.def.Name); });
        }
        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, value);
        public void Set(FamilyParameter familyParameter, int value) => SetValue(familyParameter, value);
        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, value);
        public void Set(FamilyParameter familyParameter, ElementId value) => SetValue(familyParameter, value);
        public void SetValueString(FamilyParameter familyParameter, string value) => SetValue(familyParameter, value);
        public void SetFormula(FamilyParameter familyParameter, string formula) { doc.RequireTransaction(); familyParameter.Formula = formula; }
        public void RenameParameter(FamilyParameter familyParameter, string name) { doc.RequireTransaction(); familyParameter.def.Name = name; }
    }
}
