// Part of the Revit stand-in: Autodesk.Revit.UI.Selection; picks are asked on the console.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }

    [Flags]
    public enum ObjectSnapTypes
    {
        None = 0, Endpoints = 1, Midpoints = 2, Nearest = 4, WorkPlaneGrid = 8, Intersections = 16, Centers = 32,
        Perpendicular = 64, Tangents = 128, Quadrants = 256, Points = 512, CodePoints = 1024
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection : IDisposable
    {
        private readonly Document document;
        private readonly List<ElementId> selected;

        internal Selection(Document document, List<ElementId> selected)
        {
            this.document = document;
            this.selected = selected;
        }

        public ICollection<ElementId> GetElementIds() => selected.ToList();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            selected.Clear();
            if (elementIds != null) selected.AddRange(elementIds.Distinct());
        }

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, null, null);
        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter) => PickObject(objectType, selectionFilter, null);

        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (true)
            {
                string line = UiConsole.Ask((statusPrompt ?? "Select an element") + " [element id; empty line = cancel]");
                if (line == null) throw new Autodesk.Revit.Exceptions.OperationCanceledException();
                List<Element> elements = ParseElements(line, selectionFilter);
                if (elements != null && elements.Count == 1) return new Reference(elements[0]);
                if (elements != null) Console.Out.WriteLine("[Revit] Give one element id.");
            }
        }

        public IList<Reference> PickObjects(ObjectType objectType) => PickObjects(objectType, null, null);
        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt);
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter) => PickObjects(objectType, selectionFilter, null);

        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (true)
            {
                string line = UiConsole.Ask((statusPrompt ?? "Select elements") + " [element ids separated by spaces; empty line = cancel]");
                if (line == null) throw new Autodesk.Revit.Exceptions.OperationCanceledException();
                List<Element> elements = ParseElements(line, selectionFilter);
                if (elements != null) return elements.Select(e => new Reference(e)).ToList();
            }
        }

        public IList<Element> PickElementsByRectangle() => PickElementsByRectangle(null, null);
        public IList<Element> PickElementsByRectangle(string statusPrompt) => PickElementsByRectangle(null, statusPrompt);
        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter) => PickElementsByRectangle(selectionFilter, null);

        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (true)
            {
                string line = UiConsole.Ask((statusPrompt ?? "Select elements by rectangle") + " [element ids separated by spaces; empty line = cancel]");
                if (line == null) throw new Autodesk.Revit.Exceptions.OperationCanceledException();
                List<Element> elements = ParseElements(line, selectionFilter);
                if (elements != null) return elements;
            }
        }

        public XYZ PickPoint() => PickPoint(ObjectSnapTypes.None, null);
        public XYZ PickPoint(string statusPrompt) => PickPoint(ObjectSnapTypes.None, statusPrompt);
        public XYZ PickPoint(ObjectSnapTypes snapSettings) => PickPoint(snapSettings, null);

        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt)
        {
            XYZ point = UiConsole.AskPoint(statusPrompt ?? "Pick a point");
            if (point == null) throw new Autodesk.Revit.Exceptions.OperationCanceledException();
            return point;
        }

        public void Dispose() { }

        // Element ids separated by spaces/commas; null (after saying why) when one is not an element of the document or is refused by the filter.
        private List<Element> ParseElements(string line, ISelectionFilter filter)
        {
            var result = new List<Element>();
            foreach (string part in line.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!long.TryParse(part, out long id))
                {
                    Console.Out.WriteLine("[Revit] Not an element id: " + part);
                    return null;
                }
                Element element = document.GetElement(new ElementId(id));
                if (element == null)
                {
                    Console.Out.WriteLine("[Revit] No element with id " + part);
                    return null;
                }
                if (filter != null && !filter.AllowElement(element))
                {
                    Console.Out.WriteLine("[Revit] Element " + part + " cannot be selected here");
                    return null;
                }
                if (!result.Contains(element)) result.Add(element);
            }
            return result;
        }
    }
}
