// Part of the Revit stand-in: parameters, definitions and categories, stored per element.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class Definition : APIObject
    {
        public string Name { get; internal set; }
        internal ForgeTypeId dataType = new ForgeTypeId();
        public ForgeTypeId GetDataType() => dataType;
        public ForgeTypeId GetGroupTypeId() => groupTypeId ?? new ForgeTypeId();
        internal ForgeTypeId groupTypeId;
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, BuiltInParameter bip, ForgeTypeId spec) { Name = name; BuiltInParameter = bip; dataType = spec ?? new ForgeTypeId(); }
        public BuiltInParameter BuiltInParameter { get; }
        public bool Visible => true;
        public ElementId Id => new ElementId(BuiltInParameter);
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition() { }
        public Guid GUID { get; internal set; }
        public DefinitionGroup OwnerGroup { get; internal set; }
        public bool Visible { get; internal set; } = true;
        public bool UserModifiable { get; internal set; } = true;
        public string Description { get; internal set; } = "";
        public bool HideWhenNoValue { get; internal set; }
    }

    public class Parameter : APIObject
    {
        internal Element owner;
        internal Definition definition;
        internal StorageType storageType;
        internal object value;          // double, int, string, ElementId
        internal bool hasValue;
        internal bool readOnly;
        internal Func<object> getter;   // computed value
        internal Action<object> setter; // computed, settable value
        internal string formula;        // a family formula (FamilyFile.Evaluate): computed from the owner's parameters
        internal long paramId;          // id of a non-built-in parameter
        internal Guid guid = Guid.Empty;
        internal bool userModifiable = true;

        internal Parameter(Element owner, Definition def, StorageType st, object initial)
        {
            this.owner = owner; definition = def; storageType = st;
            value = initial ?? DefaultFor(st);
            hasValue = initial != null;
        }

        internal static object DefaultFor(StorageType st)
        {
            switch (st)
            {
                case StorageType.Double: return 0.0;
                case StorageType.Integer: return 0;
                case StorageType.ElementId: return ElementId.InvalidElementId;
                default: return null;
            }
        }

        internal Parameter CloneFor(Element newOwner)
        {
            var p = (Parameter)MemberwiseClone();
            p.owner = newOwner;
            return p;
        }

        public Definition Definition => definition;
        public StorageType StorageType => storageType;
        public override bool IsReadOnly => readOnly || formula != null || (getter != null && setter == null);
        public bool UserModifiable => userModifiable;
        public bool HasValue => getter != null || formula != null || hasValue;
        public bool IsShared => guid != Guid.Empty;
        public Guid GUID => guid != Guid.Empty ? guid : throw new Exceptions.InvalidOperationException("The parameter is not a shared parameter.");
        public Element Element => owner;
        public ElementId Id
        {
            get
            {
                if (definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID) return new ElementId(d.BuiltInParameter);
                if (paramId <= 0 && owner?.doc != null)
                    paramId = owner.doc.NewParamId((guid != Guid.Empty ? "shared:" + guid : "family:" + definition.Name));
                return new ElementId(paramId);
            }
        }
        public ForgeTypeId GetUnitTypeId() => UnitTypeId.Millimeters;

        internal object Raw => getter != null ? getter() : formula != null ? FamilyFile.Evaluate(owner, formula) : value;

        public double AsDouble()
        {
            object v = Raw;
            if (storageType == StorageType.Double && v is double d) return d;
            return 0.0;
        }
        public int AsInteger()
        {
            object v = Raw;
            if (storageType == StorageType.Integer && v is int i) return i;
            return 0;
        }
        public string AsString()
        {
            if (storageType != StorageType.String) return null;
            return Raw as string;
        }
        public ElementId AsElementId()
        {
            if (storageType != StorageType.ElementId) return ElementId.InvalidElementId;
            return Raw as ElementId ?? ElementId.InvalidElementId;
        }

        internal bool IsLength => definition.GetDataType().TypeId.Contains("length") || definition.GetDataType().TypeId.Contains("ductSize")
                                  || definition.GetDataType().Empty();
        internal bool IsAngle => definition.GetDataType().TypeId.Contains("angle");
        internal bool IsYesNo => definition.GetDataType().TypeId.Contains("yesNo");

        public string AsValueString()
        {
            if (!HasValue && storageType != StorageType.Double && storageType != StorageType.Integer) return null;
            switch (storageType)
            {
                case StorageType.Double:
                    {
                        double d = AsDouble();
                        if (IsAngle) return (d * 180 / Math.PI).ToString("0.00", CultureInfo.CurrentCulture) + "°";
                        if (IsLength)
                        {
                            ForgeTypeId unit = owner?.doc?.lengthUnit ?? UnitTypeId.Millimeters;
                            double shown = UnitUtils.ConvertFromInternalUnits(d, unit);
                            return Math.Round(shown, 0).ToString("0", CultureInfo.CurrentCulture);
                        }
                        return d.ToString("0.##", CultureInfo.CurrentCulture);
                    }
                case StorageType.Integer:
                    if (IsYesNo) return AsInteger() != 0 ? "Yes" : "No";
                    return AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.String: return AsString();
                case StorageType.ElementId:
                    {
                        ElementId id = AsElementId();
                        if (id == ElementId.InvalidElementId) return "<None>";
                        Element e = owner?.doc?.GetElement(id);
                        return e != null ? e.Name : id.ToString();
                    }
            }
            return null;
        }

        public bool SetValueString(string valueString)
        {
            if (valueString == null) return false;
            switch (storageType)
            {
                case StorageType.Double:
                    {
                        string s = valueString.Trim().TrimEnd('°').Replace("mm", "").Trim();
                        if (!double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out double v)
                            && !double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return false;
                        if (IsAngle) v = v * Math.PI / 180;
                        else if (IsLength) v = UnitUtils.ConvertToInternalUnits(v, owner?.doc?.lengthUnit ?? UnitTypeId.Millimeters);
                        return Set(v);
                    }
                case StorageType.Integer:
                    if (IsYesNo && (valueString == "Yes" || valueString == "No")) return Set(valueString == "Yes" ? 1 : 0);
                    return int.TryParse(valueString.Trim(), out int i) && Set(i);
                case StorageType.String: return Set(valueString);
            }
            return false;
        }

        public bool Set(double value) => storageType == StorageType.Double && Store(value);
        public bool Set(int value) => storageType == StorageType.Integer && Store(value);
        public bool Set(string value) => storageType == StorageType.String && Store(value);
        public bool Set(ElementId value) => storageType == StorageType.ElementId && Store(value ?? ElementId.InvalidElementId);
        public bool ClearValue()
        {
            if (IsReadOnly) return false;
            Store(DefaultFor(storageType));
            hasValue = false;
            return true;
        }

        private bool Store(object v)
        {
            if (IsReadOnly) throw new Exceptions.InvalidOperationException("The parameter is read-only.");
            if (owner != null && owner.doc != null)
            {
                owner.doc.RequireTransaction();
                object oldValue = value; bool oldHas = hasValue;
                if (setter != null)
                {
                    object oldComputed = getter();
                    setter(v);
                    owner.doc.LogUndo(() => setter(oldComputed));
                }
                else
                {
                    value = v; hasValue = true;
                    owner.doc.LogUndo(() => { value = oldValue; hasValue = oldHas; });
                }
                owner.doc.MarkModified(owner, Id);
                owner.OnParameterChanged(this);
            }
            else
            {
                if (setter != null) setter(v); else { value = v; hasValue = true; }
            }
            return true;
        }
    }

    public class ParameterSet : APIObject, IEnumerable
    {
        internal readonly List<Parameter> items = new List<Parameter>();
        internal ParameterSet(IEnumerable<Parameter> ps) { items.AddRange(ps); }
        public ParameterSet() { }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(Parameter p) => items.Contains(p);
        public bool Insert(Parameter p) { if (items.Contains(p)) return false; items.Add(p); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public ParameterSetIterator ForwardIterator() => new ParameterSetIterator(items);
    }

    public class ParameterSetIterator : APIObject, IEnumerator
    {
        private readonly List<Parameter> items; private int pos = -1;
        internal ParameterSetIterator(List<Parameter> items) { this.items = items; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public object Current => items[pos];
    }

    public enum CategoryType { Invalid = 0, Model = 1, Annotation = 2, Internal = 3, AnalyticalModel = 4 }

    public class Category : APIObject
    {
        internal Category(BuiltInCategory bic, string name, CategoryType type) { BuiltInCategory = bic; Name = name; CategoryType = type; }
        public ElementId Id => new ElementId(BuiltInCategory);
        public string Name { get; internal set; }
        public BuiltInCategory BuiltInCategory { get; }
        public CategoryType CategoryType { get; }
        public Category Parent => null;
        public bool AllowsBoundParameters => CategoryType == CategoryType.Model;
        public bool IsTagCategory => false;
        public bool CanAddSubcategory => true;
        public Color LineColor { get; set; } = new Color(0, 0, 0);
        public Material Material { get; set; }
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();
        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories.get_Item(categoryId);
        public static Category GetCategory(Document document, ElementId categoryId) => document.Settings.Categories.ById(categoryId);

        internal static string DefaultName(BuiltInCategory bic)
        {
            switch (bic)
            {
                case BuiltInCategory.OST_DuctCurves: return "Ducts";
                case BuiltInCategory.OST_TitleBlocks: return "Title Blocks";
                case BuiltInCategory.OST_DuctFitting: return "Duct Fittings";
                case BuiltInCategory.OST_DuctAccessory: return "Duct Accessories";
                case BuiltInCategory.OST_DuctTerminal: return "Air Terminals";
                case BuiltInCategory.OST_DuctSystem: return "Duct Systems";
                case BuiltInCategory.OST_FlexDuctCurves: return "Flex Ducts";
                case BuiltInCategory.OST_DuctInsulations: return "Duct Insulations";
                case BuiltInCategory.OST_PlaceHolderDucts: return "Duct Placeholders";
                case BuiltInCategory.OST_ElectricalEquipment: return "Electrical Equipment";
                case BuiltInCategory.OST_ElectricalFixtures: return "Electrical Fixtures";
                case BuiltInCategory.OST_MechanicalEquipment: return "Mechanical Equipment";
                case BuiltInCategory.OST_GenericModel: return "Generic Models";
                case BuiltInCategory.OST_TextNotes: return "Text Notes";
                case BuiltInCategory.OST_Levels: return "Levels";
                case BuiltInCategory.OST_Views: return "Views";
                case BuiltInCategory.OST_Sheets: return "Sheets";
                case BuiltInCategory.OST_Lines: return "Lines";
                case BuiltInCategory.OST_Materials: return "Materials";
                case BuiltInCategory.OST_ProjectInformation: return "Project Information";
                case BuiltInCategory.OST_Schedules: return "Schedules";
                case BuiltInCategory.OST_IOSModelGroups: return "Model Groups";
                case BuiltInCategory.OST_CLines: return "Reference Planes";
                case BuiltInCategory.OST_PipeCurves: return "Pipes";
                case BuiltInCategory.OST_PipeFitting: return "Pipe Fittings";
                case BuiltInCategory.OST_Walls: return "Walls";
                case BuiltInCategory.OST_Floors: return "Floors";
                default: return bic.ToString().Replace("OST_", "");
            }
        }

        internal static CategoryType TypeOf(BuiltInCategory bic)
        {
            switch (bic)
            {
                case BuiltInCategory.OST_TextNotes:
                case BuiltInCategory.OST_Views:
                case BuiltInCategory.OST_Sheets:
                case BuiltInCategory.OST_Viewports:
                case BuiltInCategory.OST_Schedules:
                case BuiltInCategory.OST_ScheduleGraphics:
                case BuiltInCategory.OST_CLines:
                    return CategoryType.Annotation;
                case BuiltInCategory.OST_ProjectInformation:
                case BuiltInCategory.OST_Materials:
                case BuiltInCategory.OST_DuctSystem:
                case BuiltInCategory.OST_PipingSystem:
                    return CategoryType.Internal;
                default: return CategoryType.Model;
            }
        }
    }

    public class CategoryNameMap : APIObject, IEnumerable
    {
        internal readonly Dictionary<string, Category> items = new Dictionary<string, Category>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(string key) => items.ContainsKey(key);
        public Category get_Item(string key) => items.TryGetValue(key, out var c) ? c : null;
        public IEnumerator GetEnumerator() => items.Values.GetEnumerator();
    }

    public class Categories : APIObject, IEnumerable
    {
        internal readonly Dictionary<BuiltInCategory, Category> items = new Dictionary<BuiltInCategory, Category>();
        internal Categories()
        {
            foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
                if (bic != BuiltInCategory.INVALID && !items.ContainsKey(bic))
                    items[bic] = new Category(bic, Category.DefaultName(bic), Category.TypeOf(bic));
        }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Category get_Item(BuiltInCategory categoryId) => items.TryGetValue(categoryId, out var c) ? c : null;
        public Category get_Item(string name) => items.Values.FirstOrDefault(c => c.Name == name);
        internal Category ById(ElementId id) => id == null ? null : get_Item((BuiltInCategory)id.Value);
        public bool Contains(string name) => get_Item(name) != null;
        public Category NewSubcategory(Category parentCategory, string name)
        {
            var c = new Category(parentCategory.BuiltInCategory, name, parentCategory.CategoryType);
            parentCategory.SubCategories.items[name] = c;
            return c;
        }
        public IEnumerator GetEnumerator() => items.Values.GetEnumerator();
        public CategoryNameMapIterator ForwardIterator() => new CategoryNameMapIterator(items.Values.ToList());
    }

    public class CategoryNameMapIterator : APIObject, IEnumerator
    {
        private readonly List<Category> items; private int pos = -1;
        internal CategoryNameMapIterator(List<Category> items) { this.items = items; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public object Current => items[pos];
    }

    public class CategorySet : APIObject, IEnumerable
    {
        internal readonly List<Category> items = new List<Category>();
        public CategorySet() { }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Category category)
        {
            if (category == null || items.Any(c => c.Id == category.Id)) return false;
            items.Add(category); return true;
        }
        public bool Contains(Category category) => category != null && items.Any(c => c.Id == category.Id);
        public bool Erase(Category category) => items.RemoveAll(c => c.Id == category.Id) > 0;
        public void Clear() => items.Clear();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
