// Part of the Revit stand-in: Element and its locations, the base of everything a Document holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Element : IDisposable
    {
        internal Document doc;
        internal ElementId id = ElementId.InvalidElementId;
        internal string name = "";
        internal BuiltInCategory bic = BuiltInCategory.INVALID;
        internal List<Parameter> parameters = new List<Parameter>();
        internal ElementId typeId = ElementId.InvalidElementId;
        internal ElementId levelId = ElementId.InvalidElementId;
        internal ElementId ownerViewId = ElementId.InvalidElementId;
        internal ElementId groupId = ElementId.InvalidElementId;
        internal bool deleted;
        internal string uniqueId = Guid.NewGuid().ToString();
        internal bool pinned;

        internal Element() { }

        public ElementId Id => id;
        public Document Document => doc;
        public string UniqueId => uniqueId + "-" + id.Value.ToString("x8");
        public bool IsValidObject => !deleted && doc != null;
        public virtual string Name
        {
            get => name;
            set
            {
                if (doc != null)
                {
                    doc.RequireTransaction();
                    string old = name;
                    doc.LogUndo(() => name = old);
                    doc.MarkModified(this, null);
                }
                name = value ?? "";
            }
        }
        public virtual Category Category => bic == BuiltInCategory.INVALID ? null : doc?.Settings.Categories.get_Item(bic);
        public virtual Location Location => null;
        public ElementId LevelId => levelId;
        public ElementId OwnerViewId => ownerViewId;
        public ElementId GroupId => groupId;
        public bool ViewSpecific => ownerViewId != ElementId.InvalidElementId;
        public bool Pinned
        {
            get => pinned;
            set { doc?.RequireTransaction(); bool old = pinned; doc?.LogUndo(() => pinned = old); pinned = value; }
        }
        public ElementId GetTypeId() => typeId;
        public bool IsValidType(ElementId typeId) => doc?.GetElement(typeId) is ElementType;
        public virtual void ChangeTypeId(ElementId newTypeId)
        {
            doc.RequireTransaction();
            ElementId old = typeId;
            doc.LogUndo(() => typeId = old);
            typeId = newTypeId;
            doc.MarkModified(this, null);
        }

        public ParameterSet Parameters => new ParameterSet(parameters);
        public IList<Parameter> GetOrderedParameters() => parameters.ToList();
        public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public IList<Parameter> GetParameters(string name) => parameters.Where(p => p.Definition.Name == name).ToList();
        public Parameter get_Parameter(BuiltInParameter parameterId)
            => parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId);
        public Parameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.guid == guid);
        public Parameter get_Parameter(Definition definition)
            => parameters.FirstOrDefault(p => p.Definition == definition)
               ?? (definition is ExternalDefinition ed ? get_Parameter(ed.GUID) : parameters.FirstOrDefault(p => p.Definition.Name == definition?.Name));
        public Parameter GetParameter(ForgeTypeId parameterTypeId) => null;

        public GeometryElement get_Geometry(Options options) => BuildGeometry(options ?? new Options());
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            GeometryElement g = BuildGeometry(new Options());
            if (g == null) return null;
            var corners = new List<XYZ>();
            foreach (GeometryObject o in g)
            {
                if (o is Solid s) corners.AddRange(s.Corners());
                else if (o is GeometryInstance gi) corners.AddRange(gi.GetInstanceGeometry().OfType<Solid>().SelectMany(x => x.Corners()));
            }
            return corners.Count == 0 ? null : BoxOf(corners);
        }

        internal static BoundingBoxXYZ BoxOf(IEnumerable<XYZ> points)
        {
            var list = points.ToList();
            if (list.Count == 0) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(list.Min(p => p.X), list.Min(p => p.Y), list.Min(p => p.Z)),
                Max = new XYZ(list.Max(p => p.X), list.Max(p => p.Y), list.Max(p => p.Z)),
            };
        }

        public bool CanBeHidden(View view) => !(this is ElementType) && !(this is View) && Category != null && Category.CategoryType != CategoryType.Internal;
        public bool IsHidden(View view) => view != null && view.hidden.Contains(id.Value);
        public bool CanBeLocked() => false;
        public ICollection<ElementId> GetDependentElements(ElementFilter filter)
            => doc == null ? new List<ElementId>() : doc.DependentsOf(this).Where(e => filter == null || filter.Passes(e)).Select(e => e.Id).ToList();
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) => new List<ElementId>();
        public ElementId CreatedPhaseId => ElementId.InvalidElementId;
        public WorksetId WorksetId => new WorksetId(0);

        public static ChangeType GetChangeTypeAny() => ChangeType.Any;
        public static ChangeType GetChangeTypeElementAddition() => ChangeType.Addition;
        public static ChangeType GetChangeTypeElementDeletion() => ChangeType.Deletion;
        public static ChangeType GetChangeTypeGeometry() => ChangeType.Geometry;
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) => ChangeType.ForParameter(parameterId);
        public static ChangeType GetChangeTypeParameter(Parameter parameter) => ChangeType.ForParameter(parameter.Id);

        public void Dispose() { }

        // ---- stand-in internals ----
        internal virtual GeometryElement BuildGeometry(Options options) => null;

        /// <summary>Applies a rigid (or mirroring) transform to the element's placement.</summary>
        internal virtual void ApplyTransform(Transform t) { }

        internal virtual void OnParameterChanged(Parameter p) { }

        /// <summary>A copy of this element not yet in any document.</summary>
        internal virtual Element CloneElement()
        {
            var e = (Element)MemberwiseClone();
            e.doc = null; e.id = ElementId.InvalidElementId; e.deleted = false;
            e.uniqueId = Guid.NewGuid().ToString();
            e.parameters = parameters.Select(p => p.CloneFor(e)).ToList();
            e.AfterClone(this);
            return e;
        }

        internal virtual void AfterClone(Element source) { }

        internal virtual void CaptureState(List<Action> restore) { }

        internal Parameter AddParam(string pname, BuiltInParameter bip, StorageType st, object initial, ForgeTypeId spec = null)
        {
            Parameter p = new Parameter(this, new InternalDefinition(pname, bip, spec), st, initial);
            parameters.Add(p);
            return p;
        }

        internal Parameter AddComputed(string pname, BuiltInParameter bip, StorageType st, Func<object> getter, Action<object> setter = null, ForgeTypeId spec = null)
        {
            Parameter p = new Parameter(this, new InternalDefinition(pname, bip, spec), st, null) { getter = getter, setter = setter };
            parameters.Add(p);
            return p;
        }

        internal void AddCommonModelParams()
        {
            AddParam("Comments", BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, StorageType.String, null, SpecTypeId.String.Text);
            AddParam("Mark", BuiltInParameter.ALL_MODEL_MARK, StorageType.String, null, SpecTypeId.String.Text);
        }

        public override string ToString() => GetType().FullName;
    }

    public class WorksetId
    {
        public WorksetId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
    }

    public class Location : APIObject
    {
        internal Element owner;
        public virtual bool Move(XYZ translation)
        {
            ElementTransformUtils.MoveElement(owner.Document, owner.Id, translation);
            return true;
        }
        public virtual bool Rotate(Line axis, double angle)
        {
            ElementTransformUtils.RotateElement(owner.Document, owner.Id, axis, angle);
            return true;
        }
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(Element owner) { this.owner = owner; }
        public XYZ Point
        {
            get => owner is FamilyInstance fi ? fi.transform.Origin : (owner as IPointPlaced)?.PlacePoint ?? XYZ.Zero;
            set
            {
                XYZ cur = Point;
                ElementTransformUtils.MoveElement(owner.Document, owner.Id, value - cur);
            }
        }
        public double Rotation
        {
            get
            {
                if (!(owner is FamilyInstance fi)) return 0;
                XYZ bx = fi.transform.BasisX;
                double a = Math.Atan2(bx.Y, bx.X);
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }
    }

    internal interface IPointPlaced { XYZ PlacePoint { get; } }

    public class LocationCurve : Location
    {
        internal LocationCurve(Element owner) { this.owner = owner; }
        public Curve Curve
        {
            get => (owner as ICurveOwner)?.GetCurve();
            set => (owner as ICurveOwner)?.SetCurve(value);
        }
        public ElementArray get_ElementsAtJoin(int end)
        {
            var arr = new ElementArray();
            if (owner is MEPCurve mc)
                foreach (Connector c in mc.ConnectorManager.Connectors)
                    if (c.Id == end)
                        foreach (Connector r in c.AllRefs) arr.Append(r.Owner);
            return arr;
        }
    }

    internal interface ICurveOwner
    {
        Curve GetCurve();
        void SetCurve(Curve c);
    }

    public class ElementArray : APIObject, System.Collections.IEnumerable
    {
        internal readonly List<Element> items = new List<Element>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Append(Element e) => items.Add(e);
        public Element get_Item(int i) => items[i];
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ElementSet : APIObject, System.Collections.IEnumerable
    {
        internal readonly List<Element> items = new List<Element>();
        public ElementSet() { }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Element e) { if (items.Contains(e)) return false; items.Add(e); return true; }
        public bool Contains(Element e) => items.Contains(e);
        public int Erase(Element e) => items.Remove(e) ? 1 : 0;
        public void Clear() => items.Clear();
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
        public ElementSetIterator ForwardIterator() => new ElementSetIterator(items);
    }

    public class ElementSetIterator : APIObject, System.Collections.IEnumerator
    {
        private readonly List<Element> items; private int pos = -1;
        internal ElementSetIterator(List<Element> items) { this.items = items; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public object Current => items[pos];
    }
}
