// Part of the Revit stand-in: element types, families, family symbols and placed family instances.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementType : Element
    {
        internal string familyName = "";
        internal ElementType() { }
        public virtual string FamilyName => familyName;
        public bool CanBeDeleted => true;
        public bool CanBeRenamed => true;
        public virtual ElementType Duplicate(string name)
        {
            if (doc == null) throw new Exceptions.InvalidOperationException("The type is not in a document.");
            doc.RequireTransaction();
            if (doc.AllElements.OfType<ElementType>().Any(t => t.GetType() == GetType() && t.FamilyName == FamilyName && t.Name == name))
                throw new Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
            var copy = (ElementType)CloneElement();
            copy.name = name;
            doc.AddElement(copy);
            return copy;
        }
        internal void AddTypeNameParams()
        {
            AddComputed("Type Name", BuiltInParameter.SYMBOL_NAME_PARAM, StorageType.String, () => Name);
            AddComputed("Type Name", BuiltInParameter.ALL_MODEL_TYPE_NAME, StorageType.String, () => Name);
            AddComputed("Family Name", BuiltInParameter.ALL_MODEL_FAMILY_NAME, StorageType.String, () => FamilyName);
            AddComputed("Family Name", BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM, StorageType.String, () => FamilyName);
            AddParam("Type Comments", BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, StorageType.String, null, SpecTypeId.String.Text);
            AddParam("Description", BuiltInParameter.ALL_MODEL_DESCRIPTION, StorageType.String, null, SpecTypeId.String.Text);
        }
    }

    public class InsertableObject : ElementType { internal InsertableObject() { } }

    public class FamilyBase : Element { internal FamilyBase() { } }

    public class Family : Element
    {
        internal FamilyDef def;
        internal Family(FamilyDef def) { this.def = def; name = def.Name; }
        public Category FamilyCategory
        {
            get => doc?.Settings.Categories.get_Item(def.Category);
            set { if (value != null) def.Category = value.BuiltInCategory; }
        }
        public ElementId FamilyCategoryId => new ElementId(def.Category);
        public override Category Category => null;
        public bool IsEditable => true;
        public bool IsInPlace => false;
        public bool IsUserCreated => true;
        public bool IsOwnerFamily => false;
        public ISet<ElementId> GetFamilySymbolIds()
            => new HashSet<ElementId>(doc.AllElements.OfType<FamilySymbol>().Where(s => s.family == this).Select(s => s.Id));
        internal override Element CloneElement() => throw new Exceptions.InvalidOperationException("Families cannot be copied.");
    }

    public class FamilySymbol : InsertableObject
    {
        internal Family family;
        internal bool active;
        internal FamilySymbol() { }
        public Family Family => family;
        public override string FamilyName => family?.Name ?? "";
        public override Category Category => family?.FamilyCategory;
        public bool IsActive => active;
        public void Activate()
        {
            if (active) return;
            doc?.RequireTransaction();
            active = true;
            doc?.LogUndo(() => active = false);
        }
        public override ElementType Duplicate(string name)
        {
            var copy = (FamilySymbol)base.Duplicate(name);
            copy.active = false;
            return copy;
        }
        internal override void AfterClone(Element source) { bic = ((FamilySymbol)source).bic; }
        public ElementId GetThermalProperties() => ElementId.InvalidElementId;
    }

    public class AnnotationSymbolType : FamilySymbol { internal AnnotationSymbolType() { } }

    public class Instance : Element
    {
        internal Transform transform = Transform.Identity;
        internal Instance() { }
        public Transform GetTransform() => new Transform(transform);
        public Transform GetTotalTransform() => new Transform(transform);
        internal override void CaptureState(List<Action> restore)
        {
            Transform t = new Transform(transform);
            restore.Add(() => transform = t);
        }
        internal override void ApplyTransform(Transform t) { transform = t.Multiply(transform); }
    }

    public class FamilyInstance : Instance
    {
        internal FamilySymbol symbol;
        internal Element host;
        internal List<Connector> connectors = new List<Connector>();
        internal Structure.StructuralType structuralType = Structure.StructuralType.NonStructural;
        internal FamilyInstance() { }

        public FamilySymbol Symbol
        {
            get => symbol;
            set => ChangeTypeId(value.Id);
        }
        public override string Name { get => symbol?.Name ?? name; set => throw new Exceptions.InvalidOperationException("The name of a family instance cannot be set."); }
        public override Category Category => symbol?.Category;
        public override Location Location => new LocationPoint(this);
        public Element Host => host;
        public Reference HostFace => null;
        public MEPModel MEPModel => symbol?.family?.def?.Category == BuiltInCategory.OST_DuctFitting ? new Mechanical.MechanicalFitting(this) : new MEPModel(this);
        public XYZ FacingOrientation => transform.BasisY.Normalize();
        public XYZ HandOrientation => transform.BasisX.Normalize();
        public bool Mirrored => transform.HasReflection;
        public bool FacingFlipped { get; private set; }
        public bool HandFlipped { get; private set; }
        public bool CanFlipFacing => true;
        public bool CanFlipHand => true;
        public bool CanRotate => true;
        public bool flipFacing()
        {
            doc.RequireTransaction();
            var restore = new List<Action>(); CaptureState(restore); bool old = FacingFlipped;
            doc.LogUndo(() => { restore.ForEach(a => a()); FacingFlipped = old; });
            transform = new Transform(transform) { BasisY = -transform.BasisY, BasisZ = transform.BasisZ };
            FacingFlipped = !FacingFlipped;
            doc.MarkModified(this, null, geometry: true);
            return true;
        }
        public bool flipHand()
        {
            doc.RequireTransaction();
            var restore = new List<Action>(); CaptureState(restore); bool old = HandFlipped;
            doc.LogUndo(() => { restore.ForEach(a => a()); HandFlipped = old; });
            transform = new Transform(transform) { BasisX = -transform.BasisX };
            HandFlipped = !HandFlipped;
            doc.MarkModified(this, null, geometry: true);
            return true;
        }
        public Structure.StructuralType StructuralType => structuralType;
        public Element SuperComponent => null;
        public ICollection<ElementId> GetSubComponentIds() => new List<ElementId>();
        public Room Room => null;
        public Room FromRoom => null;
        public Room ToRoom => null;

        public override void ChangeTypeId(ElementId newTypeId)
        {
            FamilySymbol s = doc.GetElement(newTypeId) as FamilySymbol ?? throw new Exceptions.ArgumentException("The type is not a family symbol.");
            FamilySymbol old = symbol;
            base.ChangeTypeId(newTypeId);
            symbol = s;
            doc.LogUndo(() => symbol = old);
        }

        internal override void AfterClone(Element source)
        {
            var src = (FamilyInstance)source;
            transform = new Transform(src.transform);
            connectors = src.connectors.Select(c => c.CloneFor(this)).ToList();
        }

        internal Parameter FindValue(string pname)
            => LookupParameter(pname) ?? symbol?.LookupParameter(pname);

        internal override GeometryElement BuildGeometry(Options options)
        {
            FamilyDef def = symbol?.family?.def;
            XYZ min, max;
            if (def != null && def.BoxMin != null) { min = def.BoxMin; max = def.BoxMax; }
            else
            {
                var pts = new List<XYZ>();
                foreach (Connector c in connectors)
                {
                    Transform cs = c.LocalFrame();
                    double hw = c.Shape == ConnectorProfileType.Round ? c.Radius : c.Width / 2;
                    double hh = c.Shape == ConnectorProfileType.Round ? c.Radius : c.Height / 2;
                    foreach (double sx in new[] { -hw, hw })
                        foreach (double sy in new[] { -hh, hh })
                            pts.Add(cs.Origin + cs.BasisX * sx + cs.BasisY * sy);
                }
                if (pts.Count == 0) { pts.Add(new XYZ(-0.5, -0.5, 0)); pts.Add(new XYZ(0.5, 0.5, 1)); }
                BoundingBoxXYZ b = BoxOf(pts);
                min = b.Min; max = b.Max;
                const double t = 0.1; // keep a little thickness in every direction
                if (max.X - min.X < t) { min = new XYZ(min.X - t / 2, min.Y, min.Z); max = new XYZ(max.X + t / 2, max.Y, max.Z); }
                if (max.Y - min.Y < t) { min = new XYZ(min.X, min.Y - t / 2, min.Z); max = new XYZ(max.X, max.Y + t / 2, max.Z); }
                if (max.Z - min.Z < t) { min = new XYZ(min.X, min.Y, min.Z - t / 2); max = new XYZ(max.X, max.Y, max.Z + t / 2); }
            }
            var solids = new List<GeometryObject> { new Solid(min, max, Transform.Identity) };
            if (def != null && def.Faces.Count > 0) solids.Add(new Solid(def.Faces, Transform.Identity));
            var symbolGeometry = new GeometryElement(solids);
            return new GeometryElement(new GeometryObject[] { new GeometryInstance(symbolGeometry, new Transform(transform)) });
        }
    }

    public class Room : Element { internal Room() { } public double Area => 0; public string Number => ""; }

    public class Level : Element
    {
        internal double elevation;
        internal Level() { bic = BuiltInCategory.OST_Levels; }
        public double Elevation
        {
            get => elevation;
            set
            {
                doc?.RequireTransaction();
                double old = elevation;
                doc?.LogUndo(() => elevation = old);
                elevation = value;
                doc?.MarkModified(this, new ElementId(BuiltInParameter.LEVEL_ELEV));
            }
        }
        public double ProjectElevation => elevation;
        public static Level Create(Document document, double elevation)
        {
            document.RequireTransaction();
            var l = new Level { elevation = elevation };
            int n = document.AllElements.OfType<Level>().Count() + 1;
            string nm = "Level " + n;
            while (document.AllElements.OfType<Level>().Any(x => x.Name == nm)) nm = "Level " + (++n);
            l.name = nm;
            l.AddComputed("Elevation", BuiltInParameter.LEVEL_ELEV, StorageType.Double, () => l.elevation, v => l.elevation = (double)v, SpecTypeId.Length);
            document.AddElement(l);
            return l;
        }
    }
}
