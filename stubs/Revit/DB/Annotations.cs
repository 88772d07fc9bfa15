// Part of the Revit stand-in: text notes, model curves, sketch and reference planes, groups, materials, project info.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class LineAndTextAttrSymbol : ElementType { internal LineAndTextAttrSymbol() { } }

    public class TextNoteType : TextElementType
    {
        internal TextNoteType() { bic = BuiltInCategory.OST_TextNotes; familyName = "Text"; }
        internal void AddTextParams(double size)
        {
            AddTypeNameParams();
            AddParam("Color", BuiltInParameter.LINE_COLOR, StorageType.Integer, 0);
            AddParam("Text Color", BuiltInParameter.TEXT_COLOR, StorageType.Integer, 0);
            AddParam("Line Weight", BuiltInParameter.LINE_PEN, StorageType.Integer, 1);
            AddParam("Background", BuiltInParameter.TEXT_BACKGROUND, StorageType.Integer, 1);
            AddParam("Show Border", BuiltInParameter.TEXT_BOX_VISIBILITY, StorageType.Integer, 0, SpecTypeId.Boolean.YesNo);
            AddParam("Leader Arrowhead", BuiltInParameter.LEADER_COLOR, StorageType.Integer, 0);
            AddParam("Leader/Border Offset", BuiltInParameter.LEADER_OFFSET_SHEET, StorageType.Double, 2.0 / 304.8, SpecTypeId.Length);
            AddParam("Text Font", BuiltInParameter.TEXT_FONT, StorageType.String, "Arial", SpecTypeId.String.Text);
            AddParam("Text Size", BuiltInParameter.TEXT_SIZE, StorageType.Double, size, SpecTypeId.Length);
            AddParam("Bold", BuiltInParameter.TEXT_STYLE_BOLD, StorageType.Integer, 0, SpecTypeId.Boolean.YesNo);
            AddParam("Italic", BuiltInParameter.TEXT_STYLE_ITALIC, StorageType.Integer, 0, SpecTypeId.Boolean.YesNo);
            AddParam("Underline", BuiltInParameter.TEXT_STYLE_UNDERLINE, StorageType.Integer, 0, SpecTypeId.Boolean.YesNo);
        }
    }

    public class TextElement : Element
    {
        internal string text = "";
        internal XYZ coord = XYZ.Zero;
        internal double width;
        internal TextElement() { bic = BuiltInCategory.OST_TextNotes; }
        public string Text
        {
            get => text;
            set { doc?.RequireTransaction(); string o = text; doc?.LogUndo(() => text = o); text = value ?? ""; doc?.MarkModified(this, null); }
        }
        public XYZ Coord
        {
            get => coord;
            set { doc?.RequireTransaction(); XYZ o = coord; doc?.LogUndo(() => coord = o); coord = value; doc?.MarkModified(this, null, geometry: true); }
        }
        public double Width { get => width; set { doc?.RequireTransaction(); double o = width; doc?.LogUndo(() => width = o); width = value; } }
        public XYZ BaseDirection => XYZ.BasisX;
        public XYZ UpDirection => XYZ.BasisY;
        public HorizontalTextAlignment HorizontalAlignment { get; set; } = HorizontalTextAlignment.Left;
        public VerticalTextAlignment VerticalAlignment { get; set; } = VerticalTextAlignment.Top;
        public TextElementType Symbol => doc?.GetElement(typeId) as TextElementType;
        public static double GetMinimumAllowedWidth(Document document, ElementId typeId) => 0.00625 / 12 * 12 * 0.1;
        public static double GetMaximumAllowedWidth(Document document, ElementId typeId) => 50.0;
        internal override void ApplyTransform(Transform t) { coord = t.OfPoint(coord); }
        internal override void CaptureState(List<Action> restore) { XYZ c = coord; restore.Add(() => coord = c); }
    }

    public class TextElementType : LineAndTextAttrSymbol { internal TextElementType() { } }

    public enum LeaderAtachement { TopLine = 0, Midpoint = 1, BottomLine = 2 }

    public class TextNote : TextElement, IPointPlaced
    {
        internal readonly List<Leader> leaders = new List<Leader>();
        internal TextNote() { }
        XYZ IPointPlaced.PlacePoint => coord;
        public TextNoteType TextNoteType => doc?.GetElement(typeId) as TextNoteType;
        public int LeaderCount => leaders.Count;
        public IList<Leader> GetLeaders() => leaders.ToList();
        public Leader AddLeader(TextNoteLeaderTypes leaderType)
        {
            doc?.RequireTransaction();
            var l = new Leader { Anchor = coord, Elbow = coord + new XYZ(-1, 0, 0), End = coord + new XYZ(-2, -1, 0) };
            leaders.Add(l);
            doc?.LogUndo(() => leaders.Remove(l));
            doc?.MarkModified(this, null);
            return l;
        }
        public void RemoveLeaders() { doc?.RequireTransaction(); var o = leaders.ToList(); leaders.Clear(); doc?.LogUndo(() => leaders.AddRange(o)); }
        public LeaderAtachement LeaderLeftAttachment { get; set; }
        public LeaderAtachement LeaderRightAttachment { get; set; }

        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, ElementId typeId)
            => Create(document, viewId, position, 0, text, new TextNoteOptions(typeId));
        public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, ElementId typeId)
            => Create(document, viewId, position, width, text, new TextNoteOptions(typeId));
        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, TextNoteOptions options)
            => Create(document, viewId, position, 0, text, options);
        public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, TextNoteOptions options)
        {
            document.RequireTransaction();
            if (!(document.GetElement(viewId) is View)) throw new Exceptions.ArgumentException("viewId is not a view.");
            if (!(document.GetElement(options.TypeId) is TextNoteType)) throw new Exceptions.ArgumentException("The type is not a text note type.");
            if (width != 0 && (width < GetMinimumAllowedWidth(document, options.TypeId) || width > GetMaximumAllowedWidth(document, options.TypeId)))
                throw new Exceptions.ArgumentOutOfRangeException("width");
            var t = new TextNote { text = text ?? "", coord = position, width = width, ownerViewId = viewId, typeId = options.TypeId };
            t.HorizontalAlignment = options.HorizontalAlignment; t.VerticalAlignment = options.VerticalAlignment;
            document.AddElement(t);
            return t;
        }
        public override Location Location => new LocationPoint(this);
    }

    public class TextNoteOptions : IDisposable
    {
        public TextNoteOptions() { TypeId = ElementId.InvalidElementId; }
        public TextNoteOptions(ElementId typeId) { TypeId = typeId; }
        public ElementId TypeId { get; set; }
        public HorizontalTextAlignment HorizontalAlignment { get; set; } = HorizontalTextAlignment.Left;
        public VerticalTextAlignment VerticalAlignment { get; set; } = VerticalTextAlignment.Top;
        public double Rotation { get; set; }
        public bool KeepRotatedTextReadable { get; set; }
        public void Dispose() { }
    }

    public class Leader : APIObject
    {
        internal Leader() { }
        public XYZ Anchor { get; internal set; }
        public XYZ Elbow { get; set; }
        public XYZ End { get; set; }
    }

    public class CurveElement : Element, ICurveOwner
    {
        internal Curve curve;
        internal ElementId sketchPlaneId = ElementId.InvalidElementId;
        internal CurveElement() { bic = BuiltInCategory.OST_Lines; }
        public Curve GeometryCurve => curve;
        public SketchPlane SketchPlane => doc?.GetElement(sketchPlaneId) as SketchPlane;
        public Element LineStyle { get; set; }
        public override Location Location => new LocationCurve(this);
        public void SetGeometryCurve(Curve c, bool overrideJoins) => ((ICurveOwner)this).SetCurve(c);
        Curve ICurveOwner.GetCurve() => curve;
        void ICurveOwner.SetCurve(Curve c)
        {
            doc?.RequireTransaction();
            Curve o = curve; doc?.LogUndo(() => curve = o);
            curve = c.Clone();
            doc?.MarkModified(this, null, geometry: true);
        }
        internal override void ApplyTransform(Transform t) { curve = curve.CreateTransformed(t); }
        internal override void CaptureState(List<Action> restore) { Curve c = curve; restore.Add(() => curve = c); }
        internal override GeometryElement BuildGeometry(Options options) => new GeometryElement(new GeometryObject[] { curve.Clone() });
    }

    public class ModelCurve : CurveElement { internal ModelCurve() { } }
    public class ModelLine : ModelCurve { internal ModelLine() { } }
    public class DetailCurve : CurveElement { internal DetailCurve() { } }

    public class SketchPlane : Element
    {
        internal Plane plane;
        internal SketchPlane() { }
        public Plane GetPlane() => plane;
        public static SketchPlane Create(Document document, Plane plane)
        {
            document.RequireTransaction();
            var s = new SketchPlane { plane = plane, name = "Sketch Plane" };
            document.AddElement(s);
            return s;
        }
        public static SketchPlane Create(Document document, ElementId levelId)
        {
            Level l = document.GetElement(levelId) as Level;
            var s = Create(document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, l?.Elevation ?? 0)));
            s.name = l?.Name ?? s.name;
            return s;
        }
    }

    public class ReferencePlane : Element
    {
        internal XYZ bubbleEnd, freeEnd, cutVec;
        internal ReferencePlane() { bic = BuiltInCategory.OST_CLines; }
        public XYZ BubbleEnd => bubbleEnd;
        public XYZ FreeEnd => freeEnd;
        public XYZ Direction => (freeEnd - bubbleEnd).Normalize();
        public XYZ Normal => Direction.CrossProduct(cutVec).Normalize();
        public Plane GetPlane() => Plane.CreateByNormalAndOrigin(Normal, bubbleEnd);
        internal override void ApplyTransform(Transform t) { bubbleEnd = t.OfPoint(bubbleEnd); freeEnd = t.OfPoint(freeEnd); cutVec = t.OfVector(cutVec); }
        internal override void CaptureState(List<Action> restore) { XYZ b = bubbleEnd, f = freeEnd, c = cutVec; restore.Add(() => { bubbleEnd = b; freeEnd = f; cutVec = c; }); }
    }

    public class GroupType : ElementType { internal GroupType() { } public GroupSet Groups => new GroupSet(); }
    public class GroupSet : APIObject, System.Collections.IEnumerable { public int Size => 0; public System.Collections.IEnumerator GetEnumerator() { yield break; } }

    public class Group : Element
    {
        internal List<ElementId> members = new List<ElementId>();
        internal Group() { }
        public GroupType GroupType => doc?.GetElement(typeId) as GroupType;
        public IList<ElementId> GetMemberIds() => members.ToList();
        public ICollection<ElementId> UngroupMembers()
        {
            doc.RequireTransaction();
            var ids = members.ToList();
            foreach (ElementId id in ids)
            {
                Element e = doc.GetElement(id);
                if (e == null) continue;
                ElementId o = e.groupId; e.groupId = ElementId.InvalidElementId; doc.LogUndo(() => e.groupId = o);
            }
            members.Clear();
            doc.LogUndo(() => members.AddRange(ids));
            doc.RemoveElement(this);
            return ids;
        }
        internal override void ApplyTransform(Transform t) { }
    }

    public class Material : Element
    {
        internal Color color = new Color(127, 127, 127);
        internal Material() { bic = BuiltInCategory.OST_Materials; }
        public Color Color { get => color; set { doc?.RequireTransaction(); Color o = color; doc?.LogUndo(() => color = o); color = value; doc?.MarkModified(this, null); } }
        public int Transparency { get; set; }
        public int Shininess { get; set; }
        public int Smoothness { get; set; }
        public string MaterialClass { get; set; } = "";
        public string MaterialCategory { get; set; } = "";
        public ElementId SurfaceForegroundPatternId { get; set; } = ElementId.InvalidElementId;
        public Color SurfaceForegroundPatternColor { get; set; } = new Color(0, 0, 0);
        public ElementId AppearanceAssetId { get; set; } = ElementId.InvalidElementId;
        public static ElementId Create(Document document, string name)
        {
            document.RequireTransaction();
            if (!IsNameUnique(document, name)) throw new Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
            var m = new Material { name = name };
            return document.AddElement(m);
        }
        public static bool IsNameUnique(Document document, string name) => !document.AllElements.OfType<Material>().Any(m => m.Name == name);
        public Material Duplicate(string name)
        {
            var m = (Material)CloneElement(); m.name = name; doc.AddElement(m); return m;
        }
    }

    public enum FillPatternTarget { Drafting = 0, Model = 1 }

    public class FillPattern : APIObject
    {
        internal FillPattern(string name, bool solid) { Name = name; IsSolidFill = solid; }
        public string Name { get; set; }
        public bool IsSolidFill { get; }
        public FillPatternTarget Target { get; set; } = FillPatternTarget.Drafting;
    }

    public class FillPatternElement : Element
    {
        internal FillPattern pattern;
        internal FillPatternElement() { }
        public FillPattern GetFillPattern() => pattern;
        public static FillPatternElement GetFillPatternElementByName(Document doc, FillPatternTarget target, string name)
            => doc.AllElements.OfType<FillPatternElement>().FirstOrDefault(f => f.Name == name);
    }

    public class ProjectInfo : Element
    {
        internal ProjectInfo() { bic = BuiltInCategory.OST_ProjectInformation; name = "Project Information"; }
        private string Get(BuiltInParameter p) => get_Parameter(p)?.AsString() ?? "";
        private void Put(BuiltInParameter p, string v) => get_Parameter(p)?.Set(v);
        public string Number { get => Get(BuiltInParameter.PROJECT_NUMBER); set => Put(BuiltInParameter.PROJECT_NUMBER, value); }
        public string ClientName { get => Get(BuiltInParameter.CLIENT_NAME); set => Put(BuiltInParameter.CLIENT_NAME, value); }
        public string Address { get => Get(BuiltInParameter.PROJECT_ADDRESS); set => Put(BuiltInParameter.PROJECT_ADDRESS, value); }
        public string Status { get => Get(BuiltInParameter.PROJECT_STATUS); set => Put(BuiltInParameter.PROJECT_STATUS, value); }
        public string IssueDate { get => Get(BuiltInParameter.PROJECT_ISSUE_DATE); set => Put(BuiltInParameter.PROJECT_ISSUE_DATE, value); }
        public string OrganizationName { get => Get(BuiltInParameter.PROJECT_ORGANIZATION_NAME); set => Put(BuiltInParameter.PROJECT_ORGANIZATION_NAME, value); }
        public string BuildingName { get => Get(BuiltInParameter.PROJECT_BUILDING_NAME); set => Put(BuiltInParameter.PROJECT_BUILDING_NAME, value); }
        public string Author { get => Get(BuiltInParameter.PROJECT_AUTHOR); set => Put(BuiltInParameter.PROJECT_AUTHOR, value); }
    }

    public class Settings : APIObject
    {
        internal Settings() { }
        public Categories Categories { get; } = new Categories();
    }
}
