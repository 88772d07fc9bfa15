// Part of the Revit stand-in: the creation factories (doc.Create, app.Create).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        internal Application() { }
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
        public InstanceBinding NewInstanceBinding() => new InstanceBinding(new CategorySet());
        public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
        public TypeBinding NewTypeBinding() => new TypeBinding(new CategorySet());
        public XYZ NewXYZ(double x, double y, double z) => new XYZ(x, y, z);
        public ElementSet NewElementSet() => new ElementSet();
    }

    public class ItemFactoryBase
    {
        internal readonly DB.Document doc;
        internal ItemFactoryBase(DB.Document doc) { this.doc = doc; }

        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane)
        {
            doc.RequireTransaction();
            var mc = new ModelCurve { curve = geometryCurve.Clone(), sketchPlaneId = sketchPlane?.Id ?? ElementId.InvalidElementId };
            mc.AddComputed("Length", BuiltInParameter.CURVE_ELEM_LENGTH, StorageType.Double, () => mc.curve.Length, null, SpecTypeId.Length);
            doc.AddElement(mc);
            return mc;
        }

        public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
        {
            doc.RequireTransaction();
            var dc = new DetailCurve { curve = geometryCurve.Clone(), ownerViewId = view.Id };
            doc.AddElement(dc);
            return dc;
        }

        public Group NewGroup(ICollection<ElementId> elementIds)
        {
            doc.RequireTransaction();
            var gt = new GroupType { name = "Group " + (doc.AllElements.OfType<GroupType>().Count() + 1), familyName = "Model Group", bic = BuiltInCategory.OST_IOSModelGroups };
            gt.AddTypeNameParams();
            doc.AddElement(gt);
            var g = new Group { typeId = gt.Id, members = elementIds.ToList(), bic = BuiltInCategory.OST_IOSModelGroups };
            g.name = gt.Name;
            g.AddCommonModelParams();
            doc.AddElement(g);
            foreach (ElementId id in g.members)
            {
                Element e = doc.GetElement(id);
                if (e == null) continue;
                ElementId old = e.groupId;
                e.groupId = g.Id;
                doc.LogUndo(() => e.groupId = old);
                doc.MarkModified(e, null);
            }
            return g;
        }

        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView)
        {
            doc.RequireTransaction();
            var rp = new ReferencePlane { bubbleEnd = bubbleEnd, freeEnd = freeEnd, cutVec = cutVec };
            doc.AddElement(rp);
            return rp;
        }

        public ReferencePlane NewReferencePlane2(XYZ bubbleEnd, XYZ freeEnd, XYZ thirdPnt, View pView)
            => NewReferencePlane(bubbleEnd, freeEnd, thirdPnt - bubbleEnd, pView);
    }

    public class Document : ItemFactoryBase
    {
        internal Document(DB.Document doc) : base(doc) { }

        private static Transform Place(XYZ location, XYZ referenceDirection)
        {
            XYZ x = referenceDirection == null ? XYZ.BasisX : new XYZ(referenceDirection.X, referenceDirection.Y, 0);
            if (x.IsZeroLength()) x = XYZ.BasisX;
            x = x.Normalize();
            XYZ z = XYZ.BasisZ;
            XYZ y = z.CrossProduct(x).Normalize();
            return new Transform(location, x, y, z);
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType)
            => Stamp(FamilyFile.Place(doc, symbol, Place(location, null), null, null), structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType)
            => Stamp(FamilyFile.Place(doc, symbol, Place(location, null), level, null), structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType)
            => Stamp(FamilyFile.Place(doc, symbol, Place(location, null), host as Level, host is Level ? null : host), structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType)
            => Stamp(FamilyFile.Place(doc, symbol, Place(location, null), level, host), structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType)
            => Stamp(FamilyFile.Place(doc, symbol, Place(location, referenceDirection), host as Level, host is Level ? null : host), structuralType);

        public FamilyInstance NewFamilyInstance(Line line, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            XYZ p0 = line.GetEndPoint(0);
            return Stamp(FamilyFile.Place(doc, symbol, Place(p0, line.Direction), level, null), structuralType);
        }

        private static FamilyInstance Stamp(FamilyInstance fi, StructuralType st) { fi.structuralType = st; return fi; }

        public TextNote NewTextNote(View view, XYZ origin, XYZ baseVec, XYZ upVec, double lineWidth, TextAlignFlags textAlign, string text)
            => TextNote.Create(doc, view.Id, origin, text, doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType));
    }

    [Flags]
    public enum TextAlignFlags { TEF_ALIGN_TOP = 0, TEF_ALIGN_LEFT = 0, TEF_ALIGN_BOTTOM = 1, TEF_ALIGN_CENTER = 2, TEF_ALIGN_RIGHT = 4, TEF_ALIGN_MIDDLE = 8 }

    public class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(DB.Document doc) : base(doc) { }
    }
}
