// Part of the Revit stand-in: views, sheets, schedules, graphic overrides and view filters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewFamily { Invalid = -1, ThreeDimensional = 102, FloorPlan = 109, CeilingPlan = 110, Elevation = 111, Section = 113, Sheet = 114, Schedule = 115, Drafting = 119, Legend = 116 }

    public class ViewFamilyType : ElementType
    {
        internal ViewFamily viewFamily;
        internal ViewFamilyType() { }
        public ViewFamily ViewFamily => viewFamily;
        public ElementId DefaultTemplateId { get; set; } = ElementId.InvalidElementId;
    }

    public class View : Element
    {
        internal ViewType viewType = ViewType.Undefined;
        internal readonly HashSet<long> hidden = new HashSet<long>();
        internal readonly HashSet<long> hiddenCategories = new HashSet<long>();
        internal readonly Dictionary<long, OverrideGraphicSettings> overrides = new Dictionary<long, OverrideGraphicSettings>();
        internal readonly Dictionary<long, OverrideGraphicSettings> filterOverrides = new Dictionary<long, OverrideGraphicSettings>();
        internal readonly List<ElementId> filters = new List<ElementId>();
        internal int scale = 100;
        internal ViewDetailLevel detailLevel = ViewDetailLevel.Coarse;
        internal DisplayStyle displayStyle = DisplayStyle.HLR;
        internal ElementId sketchPlaneId = ElementId.InvalidElementId;
        internal View() { bic = BuiltInCategory.OST_Views; }

        public ViewType ViewType => viewType;
        public bool IsTemplate => false;
        public bool CanBePrinted => true;
        public string Title => Name;
        public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;
        public Level GenLevel => doc?.GetElement(levelId) as Level;
        public XYZ Origin => XYZ.Zero;
        public virtual XYZ ViewDirection => XYZ.BasisZ;
        public virtual XYZ UpDirection => XYZ.BasisY;
        public virtual XYZ RightDirection => XYZ.BasisX;
        public BoundingBoxXYZ CropBox { get; set; } = new BoundingBoxXYZ { Min = new XYZ(-100, -100, -100), Max = new XYZ(100, 100, 100) };
        public bool CropBoxActive { get; set; }
        public bool CropBoxVisible { get; set; }
        public int Scale { get => scale; set { Change(); int o = scale; doc?.LogUndo(() => scale = o); scale = value; } }
        public ViewDetailLevel DetailLevel { get => detailLevel; set { Change(); var o = detailLevel; doc?.LogUndo(() => detailLevel = o); detailLevel = value; } }
        public DisplayStyle DisplayStyle { get => displayStyle; set { Change(); var o = displayStyle; doc?.LogUndo(() => displayStyle = o); displayStyle = value; } }
        public SketchPlane SketchPlane
        {
            get => doc?.GetElement(sketchPlaneId) as SketchPlane;
            set { Change(); var o = sketchPlaneId; doc?.LogUndo(() => sketchPlaneId = o); sketchPlaneId = value?.Id ?? ElementId.InvalidElementId; }
        }

        private void Change() { doc?.RequireTransaction(); doc?.MarkModified(this, null); }

        internal bool IsElementHiddenInView(Element e)
            => hidden.Contains(e.Id.Value) || (e.Category != null && hiddenCategories.Contains(e.Category.Id.Value));

        public void HideElements(ICollection<ElementId> elementIdSet)
        {
            Change();
            var added = elementIdSet.Where(i => hidden.Add(i.Value)).ToList();
            doc?.LogUndo(() => added.ForEach(i => hidden.Remove(i.Value)));
        }
        public void UnhideElements(ICollection<ElementId> elementIdSet)
        {
            Change();
            var removed = elementIdSet.Where(i => hidden.Remove(i.Value)).ToList();
            doc?.LogUndo(() => removed.ForEach(i => hidden.Add(i.Value)));
        }
        public void HideCategoryTemporary(ElementId categoryId) { }
        public void DisableTemporaryViewMode(TemporaryViewMode mode) { }
        public void IsolateElementsTemporary(ICollection<ElementId> elementIds) { }
        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId.Value);
        public bool CanCategoryBeHidden(ElementId categoryId) => true;
        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            Change();
            bool was = hiddenCategories.Contains(categoryId.Value);
            if (hide) hiddenCategories.Add(categoryId.Value); else hiddenCategories.Remove(categoryId.Value);
            doc?.LogUndo(() => { if (was) hiddenCategories.Add(categoryId.Value); else hiddenCategories.Remove(categoryId.Value); });
        }
        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            Change();
            overrides.TryGetValue(elementId.Value, out var old);
            doc?.LogUndo(() => { if (old == null) overrides.Remove(elementId.Value); else overrides[elementId.Value] = old; });
            overrides[elementId.Value] = overrideGraphicSettings.Copy();
        }
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId)
            => overrides.TryGetValue(elementId.Value, out var o) ? o.Copy() : new OverrideGraphicSettings();
        public void SetCategoryOverrides(ElementId categoryId, OverrideGraphicSettings s) => SetElementOverrides(categoryId, s);
        public OverrideGraphicSettings GetCategoryOverrides(ElementId categoryId) => GetElementOverrides(categoryId);
        public bool IsFilterApplied(ElementId filterElementId) => filters.Contains(filterElementId);
        public void AddFilter(ElementId filterElementId)
        {
            Change();
            if (filters.Contains(filterElementId)) return;
            filters.Add(filterElementId);
            doc?.LogUndo(() => filters.Remove(filterElementId));
        }
        public void RemoveFilter(ElementId filterElementId) { Change(); filters.Remove(filterElementId); }
        public ICollection<ElementId> GetFilters() => filters.ToList();
        public void SetFilterOverrides(ElementId filterElementId, OverrideGraphicSettings s)
        {
            Change();
            filterOverrides.TryGetValue(filterElementId.Value, out var old);
            doc?.LogUndo(() => { if (old == null) filterOverrides.Remove(filterElementId.Value); else filterOverrides[filterElementId.Value] = old; });
            filterOverrides[filterElementId.Value] = s.Copy();
        }
        public OverrideGraphicSettings GetFilterOverrides(ElementId filterElementId)
            => filterOverrides.TryGetValue(filterElementId.Value, out var o) ? o.Copy() : new OverrideGraphicSettings();
        public void SetFilterVisibility(ElementId filterElementId, bool visibility) { }
        public bool GetFilterVisibility(ElementId filterElementId) => true;
        public void HideActiveWorkPlane() { }
        public void ShowActiveWorkPlane() { }
        public bool CanViewBeDuplicated(ViewDuplicateOption option) => !(this is ViewSheet) || option == ViewDuplicateOption.Duplicate;
        public ElementId Duplicate(ViewDuplicateOption duplicateOption)
        {
            doc.RequireTransaction();
            var copy = (View)CloneElement();
            string baseName = Name + " Copy ";
            int n = 1;
            while (doc.AllElements.OfType<View>().Any(v => v.Name == baseName + n)) n++;
            copy.name = baseName + n;
            doc.AddElement(copy);
            return copy.Id;
        }
    }

    public enum TemporaryViewMode { TemporaryHideIsolate = 1, RevealHiddenElements = 2, WorksharingDisplay = 3, RevealConstraints = 4 }

    public class ViewPlan : View
    {
        internal ViewPlan() { viewType = ViewType.FloorPlan; }
        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
        {
            document.RequireTransaction();
            var lvl = document.GetElement(levelId) as Level ?? throw new Exceptions.ArgumentException("levelId is not a level.");
            var v = new ViewPlan { levelId = levelId, typeId = viewFamilyTypeId, name = lvl.Name };
            int n = 1; while (document.AllElements.OfType<View>().Any(x => x.Name == v.name)) v.name = lvl.Name + " (" + (n++) + ")";
            document.AddElement(v);
            return v;
        }
    }

    public class ViewOrientation3D : IDisposable
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection) { EyePosition = eyePosition; UpDirection = upDirection; ForwardDirection = forwardDirection; }
        public XYZ EyePosition { get; set; }
        public XYZ UpDirection { get; set; }
        public XYZ ForwardDirection { get; set; }
        public void Dispose() { }
    }

    public class View3D : View
    {
        internal ViewOrientation3D orientation = new ViewOrientation3D(new XYZ(-100, -100, 100), new XYZ(0.408, 0.408, 0.816), new XYZ(0.577, 0.577, -0.577));
        internal bool locked;
        internal View3D() { viewType = ViewType.ThreeD; displayStyle = DisplayStyle.HLR; }
        public bool IsPerspective => false;
        public bool IsLocked => locked;
        public bool CanBeLocked() => true;
        public bool IsSectionBoxActive { get; set; }
        public override XYZ ViewDirection => -orientation.ForwardDirection;
        public override XYZ UpDirection => orientation.UpDirection;
        public override XYZ RightDirection => orientation.ForwardDirection.CrossProduct(orientation.UpDirection).Normalize();
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            document.RequireTransaction();
            if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType vft) || vft.ViewFamily != ViewFamily.ThreeDimensional)
                throw new Exceptions.ArgumentException("viewFamilyTypeId is not a 3D view family type.");
            var v = new View3D { typeId = viewFamilyTypeId };
            int n = 1; v.name = "3D View " + n;
            while (document.AllElements.OfType<View>().Any(x => x.Name == v.name)) v.name = "3D View " + (++n);
            document.AddElement(v);
            return v;
        }
        public static View3D CreatePerspective(Document document, ElementId viewFamilyTypeId) => CreateIsometric(document, viewFamilyTypeId);
        public void SetOrientation(ViewOrientation3D newViewOrientation3D)
        {
            if (locked) throw new Exceptions.InvalidOperationException("The view is locked.");
            doc?.RequireTransaction();
            var o = orientation; doc?.LogUndo(() => orientation = o);
            orientation = new ViewOrientation3D(newViewOrientation3D.EyePosition, newViewOrientation3D.UpDirection, newViewOrientation3D.ForwardDirection);
        }
        public ViewOrientation3D GetOrientation() => new ViewOrientation3D(orientation.EyePosition, orientation.UpDirection, orientation.ForwardDirection);
        public void SaveOrientationAndLock() { doc?.RequireTransaction(); bool o = locked; doc?.LogUndo(() => locked = o); locked = true; }
        public void SaveOrientation() { }
        public void Unlock() { doc?.RequireTransaction(); locked = false; }
        public BoundingBoxXYZ GetSectionBox() => CropBox;
        public void SetSectionBox(BoundingBoxXYZ box) { CropBox = box; }
    }

    public class ViewSheet : View
    {
        internal string sheetNumber = "";
        internal ViewSheet() { viewType = ViewType.DrawingSheet; bic = BuiltInCategory.OST_Sheets; }
        public string SheetNumber
        {
            get => sheetNumber;
            set
            {
                doc?.RequireTransaction();
                if (doc != null && doc.AllElements.OfType<ViewSheet>().Any(s => s != this && s.sheetNumber == value))
                    throw new Exceptions.ArgumentException("Sheet number \"" + value + "\" is already in use.");
                string o = sheetNumber; doc?.LogUndo(() => sheetNumber = o); sheetNumber = value;
                doc?.MarkModified(this, new ElementId(BuiltInParameter.SHEET_NUMBER));
            }
        }
        public static ViewSheet Create(Document document, ElementId titleBlockTypeId)
        {
            document.RequireTransaction();
            var s = new ViewSheet { name = "Unnamed" };
            int n = 101; while (document.AllElements.OfType<ViewSheet>().Any(x => x.sheetNumber == "A" + n)) n++;
            s.sheetNumber = "A" + n;
            s.AddComputed("Sheet Number", BuiltInParameter.SHEET_NUMBER, StorageType.String, () => s.sheetNumber, v => s.sheetNumber = (string)v);
            s.AddComputed("Sheet Name", BuiltInParameter.SHEET_NAME, StorageType.String, () => s.name, v => s.name = (string)v);
            s.AddParam("Designed By", BuiltInParameter.SHEET_DESIGNED_BY, StorageType.String, "Designer");
            s.AddParam("Checked By", BuiltInParameter.SHEET_CHECKED_BY, StorageType.String, "Checker");
            s.AddParam("Approved By", BuiltInParameter.SHEET_APPROVED_BY, StorageType.String, "Approver");
            s.AddParam("Drawn By", BuiltInParameter.SHEET_DRAWN_BY, StorageType.String, "Author");
            document.AddElement(s);
            // the title block of the given type, drawn on the sheet
            if (document.GetElement(titleBlockTypeId) is FamilySymbol titleBlock)
                FamilyFile.Place(document, titleBlock, Transform.Identity, null, null).ownerViewId = s.Id;
            return s;
        }
        public ISet<ElementId> GetAllPlacedViews()
            => new HashSet<ElementId>(doc.AllElements.OfType<Viewport>().Where(v => v.SheetId == Id).Select(v => v.ViewId));
        public ICollection<ElementId> GetAllViewports()
            => doc.AllElements.OfType<Viewport>().Where(v => v.SheetId == Id).Select(v => v.Id).ToList();
    }

    public class TableView : View { internal TableView() { } }

    public class ViewSchedule : TableView
    {
        internal ScheduleDefinition definition;
        internal ViewSchedule() { viewType = ViewType.Schedule; bic = BuiltInCategory.OST_Schedules; }
        public ScheduleDefinition Definition => definition;
        public static ViewSchedule CreateSchedule(Document document, ElementId categoryId)
        {
            document.RequireTransaction();
            Category c = document.Settings.Categories.ById(categoryId);
            var v = new ViewSchedule { name = (c?.Name ?? "Multi-Category") + " Schedule" };
            int n = 2; string nm = v.name; while (document.AllElements.OfType<ViewSchedule>().Any(x => x.name == v.name)) v.name = nm + " " + (n++);
            v.definition = new ScheduleDefinition(v, categoryId);
            document.AddElement(v);
            return v;
        }
        public TableData GetTableData() => new TableData(this);
        public static bool IsValidCategoryForSchedule(ElementId categoryId) => true;
    }

    public class TableData : APIObject
    {
        private readonly ViewSchedule v;
        internal TableData(ViewSchedule v) { this.v = v; }
        public TableSectionData GetSectionData(SectionType sectionType) => new TableSectionData(v, sectionType);
    }

    public enum SectionType { None = -1, Header = 0, Body = 1, Summary = 2, Footer = 3 }

    public class TableSectionData : APIObject
    {
        private readonly ViewSchedule v; private readonly SectionType st;
        internal TableSectionData(ViewSchedule v, SectionType st) { this.v = v; this.st = st; }
        private List<Element> Rows() => st != SectionType.Body ? new List<Element>() : v.definition.Rows().ToList();
        public int NumberOfRows => st == SectionType.Body ? Rows().Count + 1 : 0;
        public int NumberOfColumns => v.definition.fields.Count;
        public string GetCellText(int row, int column)
        {
            ScheduleField f = v.definition.fields[column];
            if (row == 0) return f.ColumnHeading;
            Element e = Rows()[row - 1];
            Parameter p = e.LookupParameter(f.name) ?? (e is FamilyInstance fi ? fi.symbol?.LookupParameter(f.name) : null);
            return p == null ? "" : p.StorageType == StorageType.String ? p.AsString() ?? "" : p.AsValueString() ?? "";
        }
    }

    public class ScheduleFieldId : IEquatable<ScheduleFieldId>
    {
        internal readonly int value;
        internal ScheduleFieldId(int v) { value = v; }
        public int IntegerValue => value;
        public bool Equals(ScheduleFieldId other) => other != null && other.value == value;
        public override bool Equals(object obj) => Equals(obj as ScheduleFieldId);
        public override int GetHashCode() => value;
    }

    public enum ScheduleFieldType { Instance = 0, ElementType = 1, Count = 2, ViewBased = 3, Formula = 4 }

    public class SchedulableField : APIObject
    {
        internal readonly string name; internal readonly ElementId parameterId;
        internal SchedulableField(string name, ElementId parameterId) { this.name = name; this.parameterId = parameterId; }
        public SchedulableField() : this("Count", ElementId.InvalidElementId) { }
        public ElementId ParameterId => parameterId;
        public ScheduleFieldType FieldType => ScheduleFieldType.Instance;
        public string GetName(Document document) => name;
    }

    public class ScheduleField : APIObject
    {
        internal readonly string name; internal readonly ScheduleFieldId fieldId; internal readonly ElementId parameterId;
        internal ScheduleField(string name, ScheduleFieldId id, ElementId parameterId) { this.name = name; fieldId = id; this.parameterId = parameterId; ColumnHeading = name; }
        public ScheduleFieldId FieldId => fieldId;
        public ElementId ParameterId => parameterId;
        public string GetName() => name;
        public string ColumnHeading { get; set; }
        public double SheetColumnWidth { get; set; } = 0.1;
        public bool IsHidden { get; set; }
        public ScheduleFieldType FieldType => ScheduleFieldType.Instance;
        public ScheduleHorizontalAlignment HorizontalAlignment { get; set; }
    }

    public enum ScheduleHorizontalAlignment { Left = 0, Center = 1, Right = 2 }

    public class ScheduleFilter : APIObject
    {
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, string value) { FieldId = fieldId; FilterType = filterType; Value = value; }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, double value) { FieldId = fieldId; FilterType = filterType; Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, int value) { FieldId = fieldId; FilterType = filterType; Value = value.ToString(); }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType) { FieldId = fieldId; FilterType = filterType; }
        public ScheduleFieldId FieldId { get; set; }
        public ScheduleFilterType FilterType { get; set; }
        public string Value { get; }
    }

    public class ScheduleSortGroupField : APIObject
    {
        public ScheduleSortGroupField(ScheduleFieldId fieldId) { FieldId = fieldId; }
        public ScheduleSortGroupField(ScheduleFieldId fieldId, ScheduleSortOrder sortOrder) { FieldId = fieldId; SortOrder = sortOrder; }
        public ScheduleFieldId FieldId { get; set; }
        public ScheduleSortOrder SortOrder { get; set; }
    }

    public enum ScheduleSortOrder { Ascending = 0, Descending = 1 }

    public class ScheduleDefinition : APIObject
    {
        private readonly ViewSchedule owner;
        private readonly ElementId categoryId;
        internal readonly List<ScheduleField> fields = new List<ScheduleField>();
        internal readonly List<ScheduleFilter> filters = new List<ScheduleFilter>();
        internal readonly List<ScheduleSortGroupField> sorts = new List<ScheduleSortGroupField>();
        private int nextField;
        internal ScheduleDefinition(ViewSchedule owner, ElementId categoryId) { this.owner = owner; this.categoryId = categoryId; }

        public ElementId CategoryId => categoryId;
        public bool IsItemized { get; set; } = true;
        public bool ShowGrandTotal { get; set; }
        public bool ShowHeaders { get; set; } = true;
        public int GetFieldCount() => fields.Count;
        public int GetFilterCount() => filters.Count;
        public IList<ScheduleFieldId> GetFieldOrder() => fields.Select(f => f.FieldId).ToList();
        public ScheduleField GetField(ScheduleFieldId fieldId) => fields.FirstOrDefault(f => f.FieldId.Equals(fieldId)) ?? throw new Exceptions.ArgumentException("fieldId is not a field of this schedule.");
        public ScheduleField GetField(int index) => fields[index];
        public IList<SchedulableField> GetSchedulableFields()
        {
            var names = new Dictionary<string, ElementId>();
            foreach (Element e in owner.Document.AllElements.Where(e => !(e is ElementType) && e.Category != null && (categoryId == ElementId.InvalidElementId || e.Category.Id == categoryId)))
            {
                foreach (Parameter p in e.parameters) if (!names.ContainsKey(p.Definition.Name)) names[p.Definition.Name] = p.Id;
                if (e is FamilyInstance fi && fi.symbol != null)
                    foreach (Parameter p in fi.symbol.parameters) if (!names.ContainsKey(p.Definition.Name)) names[p.Definition.Name] = p.Id;
            }
            foreach (var b in owner.Document.ParameterBindings.entries)
                if (!names.ContainsKey(b.def.Name)) names[b.def.Name] = new ElementId(owner.Document.NewParamId("shared:" + (b.def as ExternalDefinition)?.GUID));
            if (!names.ContainsKey("Count")) names["Count"] = ElementId.InvalidElementId;
            return names.Select(kv => new SchedulableField(kv.Key, kv.Value)).ToList();
        }
        public ScheduleField AddField(SchedulableField schedulableField)
        {
            owner.Document?.RequireTransaction();
            var f = new ScheduleField(schedulableField.name, new ScheduleFieldId(nextField++), schedulableField.parameterId);
            fields.Add(f);
            return f;
        }
        public ScheduleField AddField(ScheduleFieldType fieldType, ElementId parameterId)
            => AddField(new SchedulableField(owner.Document.AllElements.SelectMany(e => e.parameters).FirstOrDefault(p => p.Id == parameterId)?.Definition.Name ?? parameterId.ToString(), parameterId));
        public void RemoveField(ScheduleFieldId fieldId) => fields.RemoveAll(f => f.FieldId.Equals(fieldId));
        public void AddFilter(ScheduleFilter filter) { owner.Document?.RequireTransaction(); filters.Add(filter); }
        public IList<ScheduleFilter> GetFilters() => filters.ToList();
        public void AddSortGroupField(ScheduleSortGroupField sortGroupField) => sorts.Add(sortGroupField);

        internal IEnumerable<Element> Rows()
        {
            foreach (Element e in owner.Document.AllElements.Where(e => !(e is ElementType) && e.Category != null && (categoryId == ElementId.InvalidElementId || e.Category.Id == categoryId)))
            {
                bool ok = true;
                foreach (ScheduleFilter f in filters)
                {
                    ScheduleField field = fields.FirstOrDefault(x => x.FieldId.Equals(f.FieldId));
                    if (field == null) continue;
                    Parameter p = e.LookupParameter(field.name) ?? (e is FamilyInstance fi ? fi.symbol?.LookupParameter(field.name) : null);
                    string s = p == null ? "" : p.StorageType == StorageType.String ? p.AsString() ?? "" : p.AsValueString() ?? "";
                    if (f.FilterType == ScheduleFilterType.Equal && s != f.Value) ok = false;
                    if (f.FilterType == ScheduleFilterType.NotEqual && s == f.Value) ok = false;
                    if (f.FilterType == ScheduleFilterType.Contains && !s.Contains(f.Value ?? "")) ok = false;
                }
                if (ok) yield return e;
            }
        }
    }

    public class Viewport : Element
    {
        internal ElementId sheetId, viewId; internal XYZ center;
        internal Viewport() { bic = BuiltInCategory.OST_Viewports; }
        public ElementId SheetId => sheetId;
        public ElementId ViewId => viewId;
        public XYZ GetBoxCenter() => center;
        public void SetBoxCenter(XYZ p) { doc?.RequireTransaction(); var o = center; doc?.LogUndo(() => center = o); center = p; }
        public static bool CanAddViewToSheet(Document document, ElementId viewSheetId, ElementId viewId)
            => !document.AllElements.OfType<Viewport>().Any(v => v.viewId == viewId);
        public static Viewport Create(Document document, ElementId viewSheetId, ElementId viewId, XYZ point)
        {
            document.RequireTransaction();
            if (!(document.GetElement(viewSheetId) is ViewSheet)) throw new Exceptions.ArgumentException("viewSheetId is not a sheet.");
            if (!(document.GetElement(viewId) is View)) throw new Exceptions.ArgumentException("viewId is not a view.");
            if (!CanAddViewToSheet(document, viewSheetId, viewId)) throw new Exceptions.ArgumentException("The view cannot be added to the sheet.");
            var vp = new Viewport { sheetId = viewSheetId, viewId = viewId, center = point, ownerViewId = viewSheetId };
            document.AddElement(vp);
            return vp;
        }
    }

    public class ScheduleSheetInstance : Element
    {
        internal ElementId scheduleId; internal XYZ point;
        internal ScheduleSheetInstance() { bic = BuiltInCategory.OST_ScheduleGraphics; }
        public ElementId ScheduleId => scheduleId;
        public XYZ Point { get => point; set { doc?.RequireTransaction(); var o = point; doc?.LogUndo(() => point = o); point = value; } }
        public static ScheduleSheetInstance Create(Document document, ElementId viewSheetId, ElementId scheduleId, XYZ origin)
        {
            document.RequireTransaction();
            if (!(document.GetElement(viewSheetId) is ViewSheet)) throw new Exceptions.ArgumentException("viewSheetId is not a sheet.");
            if (!(document.GetElement(scheduleId) is ViewSchedule)) throw new Exceptions.ArgumentException("scheduleId is not a schedule.");
            var s = new ScheduleSheetInstance { scheduleId = scheduleId, point = origin, ownerViewId = viewSheetId };
            document.AddElement(s);
            return s;
        }
    }

    public class OverrideGraphicSettings : IDisposable
    {
        public OverrideGraphicSettings() { }
        public OverrideGraphicSettings(OverrideGraphicSettings other) { if (other != null) CopyFrom(other); }
        public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public int ProjectionLineWeight { get; private set; } = -1;
        public ElementId ProjectionLinePatternId { get; private set; } = ElementId.InvalidElementId;
        public Color CutLineColor { get; private set; } = Color.InvalidColorValue;
        public ElementId SurfaceForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public Color SurfaceForegroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public bool IsSurfaceForegroundPatternVisible { get; private set; } = true;
        public ElementId SurfaceBackgroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public Color SurfaceBackgroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public ElementId CutForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public Color CutForegroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public int Transparency { get; private set; }
        public bool Halftone { get; private set; }
        public ViewDetailLevel DetailLevel { get; private set; } = ViewDetailLevel.Undefined;
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
        public OverrideGraphicSettings SetProjectionLineWeight(int weight) { ProjectionLineWeight = weight; return this; }
        public OverrideGraphicSettings SetProjectionLinePatternId(ElementId id) { ProjectionLinePatternId = id; return this; }
        public OverrideGraphicSettings SetCutLineColor(Color color) { CutLineColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId id) { SurfaceForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color color) { SurfaceForegroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternVisible(bool visible) { IsSurfaceForegroundPatternVisible = visible; return this; }
        public OverrideGraphicSettings SetSurfaceBackgroundPatternId(ElementId id) { SurfaceBackgroundPatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceBackgroundPatternColor(Color color) { SurfaceBackgroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternId(ElementId id) { CutForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternColor(Color color) { CutForegroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceTransparency(int transparency) { Transparency = transparency; return this; }
        public OverrideGraphicSettings SetHalftone(bool halftone) { Halftone = halftone; return this; }
        public OverrideGraphicSettings SetDetailLevel(ViewDetailLevel level) { DetailLevel = level; return this; }
        internal OverrideGraphicSettings Copy() => new OverrideGraphicSettings(this);
        private void CopyFrom(OverrideGraphicSettings o)
        {
            ProjectionLineColor = o.ProjectionLineColor; ProjectionLineWeight = o.ProjectionLineWeight; ProjectionLinePatternId = o.ProjectionLinePatternId;
            CutLineColor = o.CutLineColor; SurfaceForegroundPatternId = o.SurfaceForegroundPatternId; SurfaceForegroundPatternColor = o.SurfaceForegroundPatternColor;
            IsSurfaceForegroundPatternVisible = o.IsSurfaceForegroundPatternVisible; SurfaceBackgroundPatternId = o.SurfaceBackgroundPatternId;
            SurfaceBackgroundPatternColor = o.SurfaceBackgroundPatternColor; CutForegroundPatternId = o.CutForegroundPatternId;
            CutForegroundPatternColor = o.CutForegroundPatternColor; Transparency = o.Transparency; Halftone = o.Halftone; DetailLevel = o.DetailLevel;
        }
        public void Dispose() { }
    }

    public class FilterElement : Element { internal FilterElement() { } }

    public class ParameterFilterElement : FilterElement
    {
        internal List<ElementId> categories = new List<ElementId>();
        internal ElementFilter filter;
        internal ParameterFilterElement() { }
        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories)
        {
            document.RequireTransaction();
            if (!IsNameUnique(document, name)) throw new Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
            var f = new ParameterFilterElement { name = name, categories = categories.ToList() };
            document.AddElement(f);
            return f;
        }
        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories, ElementFilter elementFilter)
        {
            var f = Create(document, name, categories); f.filter = elementFilter; return f;
        }
        public static bool IsNameUnique(Document document, string name) => !document.AllElements.OfType<FilterElement>().Any(x => x.Name == name);
        public void SetElementFilter(ElementFilter elementFilter) { doc?.RequireTransaction(); var o = filter; doc?.LogUndo(() => filter = o); filter = elementFilter; }
        public ElementFilter GetElementFilter() => filter;
        public ICollection<ElementId> GetCategories() => categories.ToList();
        public void SetCategories(ICollection<ElementId> c) { doc?.RequireTransaction(); categories = c.ToList(); }
    }

    public class BaseExportOptions : IDisposable
    {
        public string LayerMapping { get; set; } = "";
        public bool HideScopeBox { get; set; }
        public bool HideReferencePlane { get; set; }
        public bool HideUnreferenceViewTags { get; set; }
        public void Dispose() { }
    }

    public enum ExportUnit { Default = 0, Foot = 1, Inch = 2, Meter = 3, Centimeter = 4, Millimeter = 5 }

    public class DWGExportOptions : BaseExportOptions
    {
        public DWGExportOptions() { }
        public SolidGeometry ExportOfSolids { get; set; } = SolidGeometry.Polymesh;
        public bool MergedViews { get; set; }
        public ExportUnit TargetUnit { get; set; } = ExportUnit.Default;
        public bool SharedCoords { get; set; }
        public static DWGExportOptions GetPredefinedOptions(Document document, string setupName) => new DWGExportOptions();
    }
}
