// Part of the Revit stand-in: moving, rotating, copying and mirroring elements for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class ElementTransformUtils
    {
        private static void Apply(Document document, Element e, Transform t)
        {
            document.RequireTransaction();
            if (e is ElementType || e is View || e is Family) throw new Exceptions.ArgumentException("The element " + e.Id + " cannot be moved.");
            if (e.Pinned) throw new Exceptions.ArgumentException("The element " + e.Id + " is pinned.");
            var restore = new List<Action>();
            e.CaptureState(restore);
            document.LogUndo(() => restore.ForEach(a => a()));
            e.ApplyTransform(t);
            document.MarkModified(e, null, geometry: true);
            if (e is Group g)
                foreach (Element m in g.members.Select(document.GetElement).Where(x => x != null)) Apply(document, m, t);
        }

        private static Element Need(Document document, ElementId id)
            => document.GetElement(id) ?? throw new Exceptions.ArgumentException("The element " + id + " does not exist in the document.");

        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation)
            => Apply(document, Need(document, elementToMove), Transform.CreateTranslation(translation));

        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            foreach (ElementId id in elementsToMove) MoveElement(document, id, translation);
        }

        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle)
        {
            if (!axis.IsBound) throw new Exceptions.ArgumentException("The axis must be a bound line.");
            Apply(document, Need(document, elementToRotate), Transform.CreateRotationAtPoint(axis.Direction, angle, axis.GetEndPoint(0)));
        }

        public static void RotateElements(Document document, ICollection<ElementId> elementsToRotate, Line axis, double angle)
        {
            foreach (ElementId id in elementsToRotate) RotateElement(document, id, axis, angle);
        }

        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation)
            => CopyElements(document, new List<ElementId> { elementToCopy }, translation);

        public static ICollection<ElementId> CopyElements(Document document, ICollection<ElementId> elementsToCopy, XYZ translation)
            => CopyWith(document, elementsToCopy, Transform.CreateTranslation(translation));

        public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementsToCopy, Document destinationDocument, Transform transform, CopyPasteOptions options)
        {
            if (sourceDocument != destinationDocument) throw new Exceptions.InvalidOperationException("Copying between documents is not supported by the stand-in.");
            return CopyWith(sourceDocument, elementsToCopy, transform ?? Transform.Identity);
        }

        private static ICollection<ElementId> CopyWith(Document document, ICollection<ElementId> ids, Transform t)
        {
            document.RequireTransaction();
            var result = new List<ElementId>();
            foreach (ElementId id in ids)
            {
                Element src = Need(document, id);
                Element copy = src.CloneElement();
                copy.ApplyTransform(t);
                document.AddElement(copy);
                result.Add(copy.Id);
            }
            return result;
        }

        public static bool CanMirrorElement(Document document, ElementId elemId) => !(document.GetElement(elemId) is ElementType);
        public static bool CanMirrorElements(Document document, ICollection<ElementId> elemIds) => elemIds.All(i => CanMirrorElement(document, i));

        public static void MirrorElement(Document document, ElementId elementToMirror, Plane plane)
            => MirrorElements(document, new List<ElementId> { elementToMirror }, plane, true);

        public static IList<ElementId> MirrorElements(Document document, ICollection<ElementId> elementsToMirror, Plane plane, bool mirrorCopies)
        {
            document.RequireTransaction();
            Transform r = Transform.CreateReflection(plane);
            var result = new List<ElementId>();
            foreach (ElementId id in elementsToMirror)
            {
                Element src = Need(document, id);
                if (mirrorCopies)
                {
                    Element copy = src.CloneElement();
                    copy.ApplyTransform(r);
                    document.AddElement(copy);
                    result.Add(copy.Id);
                }
                else
                {
                    Apply(document, src, r);
                }
            }
            return result;
        }

        public static Transform GetTransformFromViewToView(View sourceView, View destinationView) => Transform.Identity;
    }

    public class CopyPasteOptions : IDisposable
    {
        public void SetDuplicateTypeNamesHandler(IDuplicateTypeNamesHandler handler) { }
        public void Dispose() { }
    }

    public interface IDuplicateTypeNamesHandler { }
}
