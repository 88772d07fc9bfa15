// Part of the Revit stand-in: FilteredElementCollector and the element filters, evaluated over the document's elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private readonly Document doc;
        private readonly ElementId viewId;
        private readonly List<Func<Element, bool>> filters = new List<Func<Element, bool>>();
        private readonly List<Element> fixedSet;

        public FilteredElementCollector(Document document)
        {
            doc = document ?? throw new Exceptions.ArgumentNullException("document");
        }
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            doc = document ?? throw new Exceptions.ArgumentNullException("document");
            if (!(doc.GetElement(viewId) is View)) throw new Exceptions.ArgumentException("viewId is not a view.");
            this.viewId = viewId;
        }
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            doc = document ?? throw new Exceptions.ArgumentNullException("document");
            fixedSet = elementIds.Select(doc.GetElement).Where(e => e != null).ToList();
        }

        public bool IsValidObject => true;

        private FilteredElementCollector Add(Func<Element, bool> f) { filters.Add(f); return this; }

        public FilteredElementCollector OfClass(Type type) => Add(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Add(e => e.Category != null && e.Category.BuiltInCategory == category);
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => Add(e => e.Category != null && e.Category.Id == categoryId);
        public FilteredElementCollector WhereElementIsElementType() => Add(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Add(e => !(e is ElementType));
        public FilteredElementCollector WhereElementIsViewIndependent() => Add(e => e.ownerViewId == ElementId.InvalidElementId);
        public FilteredElementCollector WhereElementIsCurveDriven() => Add(e => e.Location is LocationCurve);
        public FilteredElementCollector OwnedByView(ElementId viewId) => Add(e => e.ownerViewId == viewId);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Add(filter.Passes);
        public FilteredElementCollector Excluding(ICollection<ElementId> idsToExclude)
        {
            var set = new HashSet<ElementId>(idsToExclude);
            return Add(e => !set.Contains(e.Id));
        }
        public FilteredElementCollector UnionWith(FilteredElementCollector other)
        {
            var mine = ToElements().ToList();
            var ids = new HashSet<ElementId>(mine.Select(e => e.Id).Concat(other.ToElementIds()));
            filters.Clear();
            return Add(e => ids.Contains(e.Id));
        }
        public FilteredElementCollector IntersectWith(FilteredElementCollector other)
        {
            var ids = new HashSet<ElementId>(other.ToElementIds());
            return Add(e => ids.Contains(e.Id));
        }

        private IEnumerable<Element> Run()
        {
            // a collector of a view's visible elements is filtered already (by visibility in the view)
            if (filters.Count == 0 && fixedSet == null && viewId == null)
                throw new Exceptions.InvalidOperationException("The collector does not have a filter applied.  Extraction or iteration of elements is not permitted without a filter.");
            IEnumerable<Element> src = fixedSet ?? doc.AllElements;
            if (viewId != null)
            {
                View v = doc.GetElement(viewId) as View;
                src = src.Where(e => !(e is ElementType) && !(e is View) && !(e is Family) && e.Category != null && (e.ownerViewId == ElementId.InvalidElementId || e.ownerViewId == viewId)
                                     && v != null && !v.IsElementHiddenInView(e));
            }
            foreach (Element e in src.ToList())
                if (!e.deleted && filters.All(f => f(e))) yield return e;
        }

        public IList<Element> ToElements() => Run().ToList();
        public ICollection<ElementId> ToElementIds() => Run().Select(e => e.Id).ToList();
        public Element FirstElement() => Run().FirstOrDefault();
        public ElementId FirstElementId() => Run().FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => Run().Count();
        public FilteredElementIdIterator GetElementIdIterator() => new FilteredElementIdIterator(ToElementIds().ToList());
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(ToElements().ToList());
        public IEnumerator<Element> GetEnumerator() => Run().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public class FilteredElementIdIterator : IEnumerator<ElementId>
    {
        private readonly List<ElementId> items; private int pos = -1;
        internal FilteredElementIdIterator(List<ElementId> items) { this.items = items; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public ElementId Current => items[pos];
        object IEnumerator.Current => Current;
        public void Dispose() { }
    }

    public class FilteredElementIterator : IEnumerator<Element>
    {
        private readonly List<Element> items; private int pos = -1;
        internal FilteredElementIterator(List<Element> items) { this.items = items; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public Element Current => items[pos];
        object IEnumerator.Current => Current;
        public void Dispose() { }
    }

    public abstract class ElementFilter : IDisposable
    {
        protected internal bool inverted;
        internal ElementFilter() { }
        public bool Inverted => inverted;
        public bool IsValidObject => true;
        internal bool Passes(Element e) => Test(e) != inverted;
        internal abstract bool Test(Element e);
        public bool PassesFilter(Element element) => Passes(element);
        public bool PassesFilter(Document document, ElementId elementId)
        {
            Element e = document.GetElement(elementId);
            return e != null && Passes(e);
        }
        public void Dispose() { }
    }

    public abstract class ElementQuickFilter : ElementFilter { internal ElementQuickFilter() { } }
    public abstract class ElementSlowFilter : ElementFilter { internal ElementSlowFilter() { } }
    public abstract class ElementLogicalFilter : ElementFilter
    {
        internal readonly List<ElementFilter> filters;
        internal ElementLogicalFilter(IEnumerable<ElementFilter> f) { filters = f.ToList(); }
        public IList<ElementFilter> GetFilters() => filters.ToList();
    }

    public class ElementCategoryFilter : ElementQuickFilter
    {
        private readonly ElementId categoryId;
        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category), false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(new ElementId(category), inverted) { }
        public ElementCategoryFilter(ElementId categoryId) : this(categoryId, false) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted) { this.categoryId = categoryId; this.inverted = inverted; }
        public ElementId CategoryId => categoryId;
        internal override bool Test(Element e) => e.Category != null && e.Category.Id == categoryId;
    }

    public class ElementMulticategoryFilter : ElementQuickFilter
    {
        private readonly HashSet<ElementId> ids;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : this(categories, false) { }
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted) { ids = new HashSet<ElementId>(categories.Select(c => new ElementId(c))); this.inverted = inverted; }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) : this(categoryIds, false) { }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds, bool inverted) { ids = new HashSet<ElementId>(categoryIds); this.inverted = inverted; }
        internal override bool Test(Element e) => e.Category != null && ids.Contains(e.Category.Id);
    }

    public class ElementClassFilter : ElementQuickFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) { this.type = type; this.inverted = inverted; }
        internal override bool Test(Element e) => type.IsInstanceOfType(e);
    }

    public class ElementMulticlassFilter : ElementQuickFilter
    {
        private readonly List<Type> types;
        public ElementMulticlassFilter(IList<Type> typeList) : this(typeList, false) { }
        public ElementMulticlassFilter(IList<Type> typeList, bool inverted) { types = typeList.ToList(); this.inverted = inverted; }
        internal override bool Test(Element e) => types.Any(t => t.IsInstanceOfType(e));
    }

    public class ElementIsElementTypeFilter : ElementQuickFilter
    {
        public ElementIsElementTypeFilter() { }
        public ElementIsElementTypeFilter(bool inverted) { this.inverted = inverted; }
        internal override bool Test(Element e) => e is ElementType;
    }

    public class ElementLevelFilter : ElementQuickFilter
    {
        private readonly ElementId levelId;
        public ElementLevelFilter(ElementId levelId) : this(levelId, false) { }
        public ElementLevelFilter(ElementId levelId, bool inverted) { this.levelId = levelId; this.inverted = inverted; }
        internal override bool Test(Element e) => e.LevelId == levelId;
    }

    public class ElementOwnerViewFilter : ElementQuickFilter
    {
        private readonly ElementId viewId;
        public ElementOwnerViewFilter(ElementId viewId) : this(viewId, false) { }
        public ElementOwnerViewFilter(ElementId viewId, bool inverted) { this.viewId = viewId; this.inverted = inverted; }
        internal override bool Test(Element e) => e.OwnerViewId == viewId;
    }

    public class ExclusionFilter : ElementQuickFilter
    {
        private readonly HashSet<ElementId> ids;
        public ExclusionFilter(ICollection<ElementId> idsToExclude) { ids = new HashSet<ElementId>(idsToExclude); }
        internal override bool Test(Element e) => !ids.Contains(e.Id);
    }

    public class FamilySymbolFilter : ElementQuickFilter
    {
        private readonly ElementId familyId;
        public FamilySymbolFilter(ElementId familyId) { this.familyId = familyId; }
        internal override bool Test(Element e) => e is FamilySymbol s && s.family?.Id == familyId;
    }

    public class FamilyInstanceFilter : ElementSlowFilter
    {
        private readonly ElementId symbolId;
        public FamilyInstanceFilter(Document document, ElementId familySymbolId) { symbolId = familySymbolId; }
        internal override bool Test(Element e) => e is FamilyInstance fi && fi.symbol?.Id == symbolId;
    }

    public class BoundingBoxIntersectsFilter : ElementQuickFilter
    {
        private readonly Outline outline; private readonly double tolerance;
        public BoundingBoxIntersectsFilter(Outline outline) : this(outline, 0, false) { }
        public BoundingBoxIntersectsFilter(Outline outline, bool inverted) : this(outline, 0, inverted) { }
        public BoundingBoxIntersectsFilter(Outline outline, double tolerance) : this(outline, tolerance, false) { }
        public BoundingBoxIntersectsFilter(Outline outline, double tolerance, bool inverted) { this.outline = outline; this.tolerance = tolerance; this.inverted = inverted; }
        internal override bool Test(Element e)
        {
            BoundingBoxXYZ b = e.get_BoundingBox(null);
            return b != null && outline.Intersects(new Outline(b.Min, b.Max), tolerance);
        }
    }

    public class BoundingBoxIsInsideFilter : ElementQuickFilter
    {
        private readonly Outline outline; private readonly double tolerance;
        public BoundingBoxIsInsideFilter(Outline outline) : this(outline, 0, false) { }
        public BoundingBoxIsInsideFilter(Outline outline, bool inverted) : this(outline, 0, inverted) { }
        public BoundingBoxIsInsideFilter(Outline outline, double tolerance, bool inverted) { this.outline = outline; this.tolerance = tolerance; this.inverted = inverted; }
        internal override bool Test(Element e)
        {
            BoundingBoxXYZ b = e.get_BoundingBox(null);
            return b != null && outline.Contains(b.Min, tolerance) && outline.Contains(b.Max, tolerance);
        }
    }

    public class BoundingBoxContainsPointFilter : ElementQuickFilter
    {
        private readonly XYZ point; private readonly double tolerance;
        public BoundingBoxContainsPointFilter(XYZ point) : this(point, 0, false) { }
        public BoundingBoxContainsPointFilter(XYZ point, double tolerance, bool inverted) { this.point = point; this.tolerance = tolerance; this.inverted = inverted; }
        internal override bool Test(Element e)
        {
            BoundingBoxXYZ b = e.get_BoundingBox(null);
            return b != null && new Outline(b.Min, b.Max).Contains(point, tolerance);
        }
    }

    public class LogicalOrFilter : ElementLogicalFilter
    {
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        public LogicalOrFilter(IList<ElementFilter> filters) : base(filters) { }
        internal override bool Test(Element e) => filters.Any(f => f.Passes(e));
    }

    public class LogicalAndFilter : ElementLogicalFilter
    {
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        public LogicalAndFilter(IList<ElementFilter> filters) : base(filters) { }
        internal override bool Test(Element e) => filters.All(f => f.Passes(e));
    }

    public class ElementParameterFilter : ElementSlowFilter
    {
        private readonly List<FilterRule> rules;
        public ElementParameterFilter(FilterRule rule) : this(new List<FilterRule> { rule }, false) { }
        public ElementParameterFilter(FilterRule rule, bool inverted) : this(new List<FilterRule> { rule }, inverted) { }
        public ElementParameterFilter(IList<FilterRule> rules) : this(rules, false) { }
        public ElementParameterFilter(IList<FilterRule> rules, bool inverted) { this.rules = rules.ToList(); this.inverted = inverted; }
        public IList<FilterRule> GetRules() => rules.ToList();
        internal override bool Test(Element e) => rules.All(r => r.Evaluate(e));
    }

    public abstract class FilterRule : IDisposable
    {
        internal ElementId parameterId;
        internal FilterRule() { }
        public ElementId GetRuleParameter() => parameterId;
        internal Parameter Find(Element e) => e.parameters.FirstOrDefault(p => p.Id == parameterId)
                                             ?? (e is FamilyInstance fi ? fi.symbol?.parameters.FirstOrDefault(p => p.Id == parameterId) : null);
        internal abstract bool Evaluate(Element e);
        public bool ElementPasses(Element element) => Evaluate(element);
        public void Dispose() { }
    }

    public class FilterStringRule : FilterRule
    {
        private readonly string value; private readonly Func<string, string, bool> op;
        internal FilterStringRule(ElementId param, string value, Func<string, string, bool> op) { parameterId = param; this.value = value; this.op = op; }
        public string RuleString => value;
        internal override bool Evaluate(Element e)
        {
            Parameter p = Find(e);
            if (p == null) return false;
            string s = p.StorageType == StorageType.String ? p.AsString() : p.AsValueString();
            return op(s ?? "", value ?? "");
        }
    }

    public class FilterNumericRule : FilterRule
    {
        private readonly double value; private readonly double eps; private readonly Func<double, double, double, bool> op;
        internal FilterNumericRule(ElementId param, double value, double eps, Func<double, double, double, bool> op) { parameterId = param; this.value = value; this.eps = eps; this.op = op; }
        internal override bool Evaluate(Element e)
        {
            Parameter p = Find(e);
            if (p == null) return false;
            double v = p.StorageType == StorageType.Double ? p.AsDouble() : p.StorageType == StorageType.Integer ? p.AsInteger()
                     : p.StorageType == StorageType.ElementId ? p.AsElementId().Value : double.NaN;
            return !double.IsNaN(v) && op(v, value, eps);
        }
    }

    public static class ParameterFilterRuleFactory
    {
        private static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        public static FilterRule CreateEqualsRule(ElementId parameter, string value) => new FilterStringRule(parameter, value, Eq);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, string value) => new FilterStringRule(parameter, value, (a, b) => !Eq(a, b));
        public static FilterRule CreateContainsRule(ElementId parameter, string value) => new FilterStringRule(parameter, value, (a, b) => a.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0);
        public static FilterRule CreateNotContainsRule(ElementId parameter, string value) => new FilterStringRule(parameter, value, (a, b) => a.IndexOf(b, StringComparison.OrdinalIgnoreCase) < 0);
        public static FilterRule CreateBeginsWithRule(ElementId parameter, string value) => new FilterStringRule(parameter, value, (a, b) => a.StartsWith(b, StringComparison.OrdinalIgnoreCase));
        public static FilterRule CreateEndsWithRule(ElementId parameter, string value) => new FilterStringRule(parameter, value, (a, b) => a.EndsWith(b, StringComparison.OrdinalIgnoreCase));
        public static FilterRule CreateEqualsRule(ElementId parameter, int value) => new FilterNumericRule(parameter, value, 0, (a, b, e) => a == b);
        public static FilterRule CreateEqualsRule(ElementId parameter, double value, double epsilon) => new FilterNumericRule(parameter, value, epsilon, (a, b, e) => Math.Abs(a - b) <= e);
        public static FilterRule CreateEqualsRule(ElementId parameter, ElementId value) => new FilterNumericRule(parameter, value.Value, 0, (a, b, e) => a == b);
        public static FilterRule CreateGreaterRule(ElementId parameter, double value, double epsilon) => new FilterNumericRule(parameter, value, epsilon, (a, b, e) => a > b + e);
        public static FilterRule CreateLessRule(ElementId parameter, double value, double epsilon) => new FilterNumericRule(parameter, value, epsilon, (a, b, e) => a < b - e);
        public static FilterRule CreateGreaterRule(ElementId parameter, int value) => new FilterNumericRule(parameter, value, 0, (a, b, e) => a > b);
        public static FilterRule CreateLessRule(ElementId parameter, int value) => new FilterNumericRule(parameter, value, 0, (a, b, e) => a < b);
    }
}
