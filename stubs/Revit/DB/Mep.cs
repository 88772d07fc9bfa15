// Part of the Revit stand-in: connectors, MEP curves and types; connectors follow their owner's placement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Connector : APIObject
    {
        internal Element owner;
        internal int index;
        internal XYZ localOrigin;       // family/element coordinates
        internal XYZ localDirection;    // outward, family/element coordinates
        internal ConnectorProfileType shape = ConnectorProfileType.Rectangular;
        internal Func<double> width = () => 0, height = () => 0, radius = () => 0;
        internal Action<double> setWidth, setHeight, setRadius;
        internal Func<Transform> placement;  // element -> world
        internal Func<XYZ> originFunc, directionFunc; // element-driven ends (MEP curves)
        internal readonly List<Connector> refs = new List<Connector>();
        internal ConnectorType connectorType = ConnectorType.End;
        internal Domain domain = Domain.DomainHvac;

        internal Connector(Element owner, int index) { this.owner = owner; this.index = index; }

        internal Connector CloneFor(Element newOwner)
        {
            var c = new Connector(newOwner, index)
            {
                localOrigin = localOrigin, localDirection = localDirection, shape = shape,
                connectorType = connectorType, domain = domain,
            };
            if (newOwner is FamilyInstance fi) ConnectorFactory.BindFamilySizes(c, fi, sizeSpec);
            else { c.width = width; c.height = height; c.radius = radius; }
            if (newOwner is Instance inst) c.placement = () => inst.transform;
            return c;
        }
        internal ConnectorDef sizeSpec;

        /// <summary>The connector's frame in element coordinates: Z outward, X along the width, Y along the height.</summary>
        internal Transform LocalFrame()
        {
            XYZ z = (directionFunc != null ? directionFunc() : localDirection).Normalize();
            XYZ up = Math.Abs(z.Z) < 0.99 ? XYZ.BasisZ : XYZ.BasisX;
            XYZ x = up.CrossProduct(z).Normalize();
            XYZ y = z.CrossProduct(x).Normalize();
            return new Transform(originFunc != null ? originFunc() : localOrigin, x, y, z);
        }

        public int Id => index;
        public Element Owner => owner;
        public ConnectorManager ConnectorManager => owner is MEPCurve mc ? mc.ConnectorManager : owner is FamilyInstance fi ? fi.MEPModel.ConnectorManager : null;
        public Transform CoordinateSystem
        {
            get
            {
                Transform local = LocalFrame();
                Transform p = placement != null ? placement() : Transform.Identity;
                Transform w = p.Multiply(local);
                return new Transform(w.Origin, w.BasisX.Normalize(), w.BasisY.Normalize(), w.BasisZ.Normalize());
            }
        }
        public XYZ Origin
        {
            get
            {
                XYZ o = originFunc != null ? originFunc() : localOrigin;
                return placement != null ? placement().OfPoint(o) : o;
            }
            set
            {
                if (owner is MEPCurve mc) mc.MoveEnd(index, value);
                else throw new Exceptions.InvalidOperationException("The connector's origin cannot be set.");
            }
        }
        public ConnectorProfileType Shape => shape;
        public ConnectorType ConnectorType => connectorType;
        public Domain Domain => domain;
        public double Width
        {
            get => width();
            set { if (setWidth == null) throw new Exceptions.InvalidOperationException("The width cannot be set."); setWidth(value); }
        }
        public double Height
        {
            get => height();
            set { if (setHeight == null) throw new Exceptions.InvalidOperationException("The height cannot be set."); setHeight(value); }
        }
        public double Radius
        {
            get => radius();
            set { if (setRadius == null) throw new Exceptions.InvalidOperationException("The radius cannot be set."); setRadius(value); }
        }
        public double Angle => 0;
        public string Description => "";
        public FlowDirectionType Direction => FlowDirectionType.Bidirectional;
        public MEPSystem MEPSystem => null;
        public bool IsConnected => refs.Count > 0;
        public ConnectorSet AllRefs => new ConnectorSet(refs);
        public bool IsConnectedTo(Connector other) => other != null && refs.Contains(other);
        public void ConnectTo(Connector connector)
        {
            if (connector == null) throw new Exceptions.ArgumentNullException("connector");
            if (connector == this || connector.owner == owner) throw new Exceptions.InvalidOperationException("A connector cannot be connected to its own element.");
            if (refs.Contains(connector)) return;
            Document d = owner.Document;
            d?.RequireTransaction();
            refs.Add(connector); connector.refs.Add(this);
            d?.LogUndo(() => { refs.Remove(connector); connector.refs.Remove(this); });
            d?.MarkModified(owner, null); d?.MarkModified(connector.owner, null);
        }
        public void DisconnectFrom(Connector connector)
        {
            if (connector == null || !refs.Contains(connector)) throw new Exceptions.InvalidOperationException("The connectors are not connected.");
            Document d = owner.Document;
            d?.RequireTransaction();
            refs.Remove(connector); connector.refs.Remove(this);
            d?.LogUndo(() => { refs.Add(connector); connector.refs.Add(this); });
            d?.MarkModified(owner, null); d?.MarkModified(connector.owner, null);
        }
        internal void DisconnectAll()
        {
            foreach (var r in refs.ToList()) DisconnectFrom(r);
        }
    }

    internal static class ConnectorFactory
    {
        internal static void BindFamilySizes(Connector c, FamilyInstance fi, ConnectorDef d)
        {
            c.sizeSpec = d;
            if (d == null) return;
            c.width = Size(fi, d.Width, d.WidthParam);
            c.height = Size(fi, d.Height, d.HeightParam);
            c.radius = Size(fi, d.Radius, d.RadiusParam);
            if (d.WidthParam != null) c.setWidth = v => fi.FindValue(d.WidthParam)?.Set(v);
            if (d.HeightParam != null) c.setHeight = v => fi.FindValue(d.HeightParam)?.Set(v);
            if (d.RadiusParam != null) c.setRadius = v => fi.FindValue(d.RadiusParam)?.Set(v);
            if (d.OriginParams != null)
                c.originFunc = () => new XYZ(Size(fi, d.Origin.X, d.OriginParams[0])(), Size(fi, d.Origin.Y, d.OriginParams[1])(), Size(fi, d.Origin.Z, d.OriginParams[2])());
        }

        private static Func<double> Size(FamilyInstance fi, double fixedValue, string param)
        {
            if (param == null) return () => fixedValue;
            // "<parameter>*<factor>": the parameter's value times the factor (e.g. "A custom*-0.5")
            int star = param.LastIndexOf('*');
            double factor = star > 0 ? double.Parse(param.Substring(star + 1), System.Globalization.CultureInfo.InvariantCulture) : 1;
            string name = star > 0 ? param.Substring(0, star) : param;
            return () =>
            {
                Parameter p = fi.FindValue(name);
                return p != null && p.StorageType == StorageType.Double ? p.AsDouble() * factor : fixedValue;
            };
        }
    }

    public class ConnectorSet : APIObject, IEnumerable
    {
        internal readonly List<Connector> items = new List<Connector>();
        public ConnectorSet() { }
        internal ConnectorSet(IEnumerable<Connector> c) { items.AddRange(c); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(Connector c) => items.Contains(c);
        public bool Insert(Connector c) { if (items.Contains(c)) return false; items.Add(c); return true; }
        public int Erase(Connector c) => items.Remove(c) ? 1 : 0;
        public void Clear() => items.Clear();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(items);
        public ConnectorSetIterator ReverseIterator() { var l = items.ToList(); l.Reverse(); return new ConnectorSetIterator(l); }
    }

    public class ConnectorSetIterator : APIObject, IEnumerator
    {
        private readonly List<Connector> items; private int pos = -1;
        internal ConnectorSetIterator(List<Connector> items) { this.items = items; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public object Current => pos >= 0 && pos < items.Count ? items[pos] : null;
    }

    public class ConnectorManager : APIObject
    {
        internal readonly Element owner;
        internal readonly Func<IEnumerable<Connector>> source;
        internal ConnectorManager(Element owner, Func<IEnumerable<Connector>> source) { this.owner = owner; this.source = source; }
        public ConnectorSet Connectors => new ConnectorSet(source());
        public ConnectorSet UnusedConnectors => new ConnectorSet(source().Where(c => !c.IsConnected));
        public Element Owner => owner;
        public Connector Lookup(int index) => source().FirstOrDefault(c => c.Id == index);
    }

    public class MEPModel : APIObject
    {
        internal readonly FamilyInstance owner;
        internal MEPModel(FamilyInstance owner) { this.owner = owner; }
        public ConnectorManager ConnectorManager
            => owner.connectors.Count == 0 ? null : new ConnectorManager(owner, () => owner.connectors);
        public ElementSet GetElectricalSystems() => new ElementSet();
        public ISet<ElementId> GetAssignedElectricalSystems() => new HashSet<ElementId>();
    }

    public class HostObject : Element { internal HostObject() { } }
    public class Wall : HostObject { internal Wall() { bic = BuiltInCategory.OST_Walls; } }
    public class Floor : HostObject { internal Floor() { bic = BuiltInCategory.OST_Floors; } }

    /// <summary>A straight MEP curve between two points, with end connectors 0 (start) and 1 (end).</summary>
    public class MEPCurve : HostObject, ICurveOwner
    {
        internal XYZ start, end;
        internal List<Connector> connectors = new List<Connector>();
        internal ElementId systemTypeId = ElementId.InvalidElementId;
        internal MEPCurve() { }

        public override Location Location => new LocationCurve(this);
        public ConnectorManager ConnectorManager => new ConnectorManager(this, () => connectors);
        public MEPSystem MEPSystem => null;
        public Level ReferenceLevel
        {
            get => doc?.GetElement(levelId) as Level;
            set { doc?.RequireTransaction(); ElementId old = levelId; doc?.LogUndo(() => levelId = old); levelId = value?.Id ?? ElementId.InvalidElementId; }
        }
        public double LevelOffset => (start.Z + end.Z) / 2 - (ReferenceLevel?.Elevation ?? 0);
        public double Width
        {
            get => get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM)?.AsDouble() ?? 0;
            set => get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM)?.Set(value);
        }
        public double Height
        {
            get => get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)?.AsDouble() ?? 0;
            set => get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)?.Set(value);
        }
        public double Diameter
        {
            get => get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM)?.AsDouble() ?? 0;
            set => get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM)?.Set(value);
        }
        public double Length => start.DistanceTo(end);

        Curve ICurveOwner.GetCurve() => Line.CreateBound(start, end);
        void ICurveOwner.SetCurve(Curve c)
        {
            doc?.RequireTransaction();
            var restore = new List<Action>(); CaptureState(restore);
            doc?.LogUndo(() => restore.ForEach(a => a()));
            start = c.GetEndPoint(0); end = c.GetEndPoint(1);
            doc?.MarkModified(this, null, geometry: true);
        }

        internal void MoveEnd(int index, XYZ p)
        {
            Line l = index == 0 ? Line.CreateBound(p, end) : Line.CreateBound(start, p);
            ((ICurveOwner)this).SetCurve(l);
        }

        internal override void CaptureState(List<Action> restore)
        {
            XYZ s = start, e = end;
            restore.Add(() => { start = s; end = e; });
        }

        internal override void ApplyTransform(Transform t) { start = t.OfPoint(start); end = t.OfPoint(end); }

        internal XYZ Axis => (end - start).Normalize();

        internal void Init(XYZ s, XYZ e, ConnectorProfileType shape)
        {
            start = s; end = e;
            for (int i = 0; i < 2; i++)
            {
                int idx = i;
                var c = new Connector(this, idx) { shape = shape };
                BindConnector(c);
                connectors.Add(c);
            }
        }

        internal void BindConnector(Connector c)
        {
            int idx = c.index;
            c.placement = () => Transform.Identity;
            c.width = () => Width; c.height = () => Height; c.radius = () => Diameter / 2;
            c.setWidth = v => Width = v; c.setHeight = v => Height = v; c.setRadius = v => Diameter = v * 2;
            c.localOrigin = null;
            c.originFunc = () => idx == 0 ? start : end;
            c.directionFunc = () => idx == 0 ? -Axis : Axis;
        }

        internal override void AfterClone(Element source)
        {
            var src = (MEPCurve)source;
            connectors = src.connectors.Select(c => { var n = new Connector(this, c.index) { shape = c.shape, domain = c.domain }; BindConnector(n); return n; }).ToList();
        }

        internal override GeometryElement BuildGeometry(Options options)
        {
            XYZ x = Axis;
            XYZ up = Math.Abs(x.Z) < 0.99 ? XYZ.BasisZ : XYZ.BasisX;
            XYZ y = up.CrossProduct(x).Normalize();
            XYZ z = x.CrossProduct(y).Normalize();
            double w = shapeIsRound ? Diameter : Width, h = shapeIsRound ? Diameter : Height;
            if (w <= 0) w = 0.1; if (h <= 0) h = 0.1;
            var placement = new Transform(start, x, y, z);
            return new GeometryElement(new GeometryObject[] { new Solid(new XYZ(0, -w / 2, -h / 2), new XYZ(Length, w / 2, h / 2), placement) });
        }
        internal bool shapeIsRound => connectors.Count > 0 && connectors[0].shape == ConnectorProfileType.Round;

        internal void AddCurveParams(bool round)
        {
            AddCommonModelParams();
            if (round) AddParam("Diameter", BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, StorageType.Double, 1.0, SpecTypeId.DuctSize);
            else
            {
                AddParam("Width", BuiltInParameter.RBS_CURVE_WIDTH_PARAM, StorageType.Double, 1.0, SpecTypeId.DuctSize);
                AddParam("Height", BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, StorageType.Double, 0.5, SpecTypeId.DuctSize);
            }
            AddComputed("Length", BuiltInParameter.CURVE_ELEM_LENGTH, StorageType.Double, () => Length, null, SpecTypeId.Length);
            AddComputed("Reference Level", BuiltInParameter.RBS_START_LEVEL_PARAM, StorageType.ElementId, () => levelId);
            AddComputed("Middle Elevation", BuiltInParameter.RBS_OFFSET_PARAM, StorageType.Double, () => LevelOffset, null, SpecTypeId.Length);
            AddComputed("System Type", BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, StorageType.ElementId, () => systemTypeId,
                v => systemTypeId = (ElementId)v);
            AddComputed("System Classification", BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, StorageType.String,
                () => (doc?.GetElement(systemTypeId) as MEPSystemType)?.SystemClassification.ToString() ?? "");
            AddComputed("Size", BuiltInParameter.RBS_CALCULATED_SIZE, StorageType.String, () =>
            {
                double mm = 304.8;
                return round ? Math.Round(Diameter * mm) + "ø" : Math.Round(Width * mm) + "x" + Math.Round(Height * mm);
            });
            AddComputed("Type", BuiltInParameter.ELEM_TYPE_PARAM, StorageType.ElementId, () => typeId);
        }
    }

    public class MEPCurveType : ElementType
    {
        internal ConnectorProfileType shape = ConnectorProfileType.Rectangular;
        internal MEPCurveType() { }
        public ConnectorProfileType Shape => shape;
        public RoutingPreferenceManager RoutingPreferenceManager { get; internal set; } = new RoutingPreferenceManager();
        public double Roughness { get; set; } = 0.0003;
        internal override void AfterClone(Element source)
        {
            RoutingPreferenceManager = ((MEPCurveType)source).RoutingPreferenceManager.Clone();
        }
    }

    public class MEPSystem : Element
    {
        internal MEPSystem() { }
        public ConnectorManager ConnectorManager => new ConnectorManager(this, () => Enumerable.Empty<Connector>());
        public ElementSet Elements => new ElementSet();
        public Element BaseEquipment => null;
    }

    public class MEPSystemType : ElementType
    {
        internal MEPSystemClassification classification;
        internal MEPSystemType() { }
        public MEPSystemClassification SystemClassification => classification;
        public string Abbreviation { get; set; } = "";
        public Color LineColor { get; set; } = new Color(0, 0, 0);
    }

    public class RoutingPreferenceRule : APIObject
    {
        public RoutingPreferenceRule(ElementId MEPPartId, string description) { this.MEPPartId = MEPPartId; Description = description; }
        public ElementId MEPPartId { get; set; }
        public string Description { get; set; }
    }

    public class RoutingPreferenceManager : APIObject
    {
        internal readonly Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> rules = new Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>();
        internal RoutingPreferenceManager() { }
        public PreferredJunctionType PreferredJunctionType { get; set; } = PreferredJunctionType.Tee;
        private List<RoutingPreferenceRule> Group(RoutingPreferenceRuleGroupType g)
        {
            if (!rules.TryGetValue(g, out var l)) rules[g] = l = new List<RoutingPreferenceRule>();
            return l;
        }
        public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule) => Group(groupType).Add(rule);
        public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule, int index) => Group(groupType).Insert(Math.Min(index, Group(groupType).Count), rule);
        public int GetNumberOfRules(RoutingPreferenceRuleGroupType groupType) => Group(groupType).Count;
        public RoutingPreferenceRule GetRule(RoutingPreferenceRuleGroupType groupType, int index) => Group(groupType)[index];
        public void RemoveRule(RoutingPreferenceRuleGroupType groupType, int index) => Group(groupType).RemoveAt(index);
        internal RoutingPreferenceManager Clone()
        {
            var m = new RoutingPreferenceManager { PreferredJunctionType = PreferredJunctionType };
            foreach (var kv in rules) m.rules[kv.Key] = kv.Value.ToList();
            return m;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public class MEPSize : IDisposable
    {
        public MEPSize(double nominalDiameter, double innerDiameter, double outerDiameter, bool usedInSizeLists, bool usedInSizing)
        {
            NominalDiameter = nominalDiameter; InnerDiameter = innerDiameter; OuterDiameter = outerDiameter; UsedInSizeLists = usedInSizeLists; UsedInSizing = usedInSizing;
        }
        public double NominalDiameter { get; }
        public double InnerDiameter { get; }
        public double OuterDiameter { get; }
        public bool UsedInSizeLists { get; }
        public bool UsedInSizing { get; }
        public void Dispose() { }
    }

}

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctShape { Rectangular = 0, Round = 1, Oval = 2 }
    public enum DuctSystemType { UndefinedSystemType = 0, SupplyAir = 1, ReturnAir = 2, ExhaustAir = 3, OtherAir = 4, Fitting = 5, Global = 6 }

    public class DuctType : MEPCurveType { internal DuctType() { bic = BuiltInCategory.OST_DuctCurves; } }
    public class FlexDuctType : MEPCurveType { internal FlexDuctType() { bic = BuiltInCategory.OST_FlexDuctCurves; } }
    public class MechanicalSystemType : MEPSystemType { internal MechanicalSystemType() { bic = BuiltInCategory.OST_DuctSystem; } }
    public class MechanicalSystem : MEPSystem { internal MechanicalSystem() { bic = BuiltInCategory.OST_DuctSystem; } }
    public class MechanicalFitting : MEPModel
    {
        internal MechanicalFitting(FamilyInstance o) : base(o) { }
        public PartType PartType => owner.symbol?.family?.def?.PartType ?? PartType.Undefined;
    }

    public class Duct : MEPCurve
    {
        internal Duct() { bic = BuiltInCategory.OST_DuctCurves; }
        /// <summary>As in Revit, a duct's name is its type's name.</summary>
        public override string Name { get => DuctType?.Name ?? base.Name; set => base.Name = value; }
        public DuctType DuctType
        {
            get => doc?.GetElement(typeId) as DuctType;
            set => ChangeTypeId(value.Id);
        }

        public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            document.RequireTransaction();
            if (!(document.GetElement(ductTypeId) is DuctType dt)) throw new Exceptions.ArgumentException("The ductTypeId is not a valid duct type.");
            if (!(document.GetElement(systemTypeId) is MechanicalSystemType)) throw new Exceptions.ArgumentException("The systemTypeId is not a valid mechanical system type.");
            if (!(document.GetElement(levelId) is Level)) throw new Exceptions.ArgumentException("The levelId is not a valid level.");
            if (startPoint.DistanceTo(endPoint) < document.Application.ShortCurveTolerance)
                throw new Exceptions.ArgumentsInconsistentException("The points are too close to each other.");
            var d = new Duct { typeId = ductTypeId, levelId = levelId, systemTypeId = systemTypeId };
            bool round = dt.Shape == ConnectorProfileType.Round;
            d.AddCurveParams(round);
            d.Init(startPoint, endPoint, dt.Shape);
            document.AddElement(d);
            return d;
        }

        public static Duct Create(Document document, ElementId ductTypeId, ElementId levelId, Connector startConnector, Connector endConnector)
        {
            ElementId sys = document.AllElements.OfType<MechanicalSystemType>().Select(s => s.Id).FirstOrDefault() ?? ElementId.InvalidElementId;
            Duct d = Create(document, sys, ductTypeId, levelId, startConnector.Origin, endConnector.Origin);
            Connector c0 = d.connectors[0], c1 = d.connectors[1];
            if (startConnector.Shape == ConnectorProfileType.Rectangular) { d.Width = startConnector.Width; d.Height = startConnector.Height; }
            c0.ConnectTo(startConnector); c1.ConnectTo(endConnector);
            return d;
        }

        public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, Connector startConnector, XYZ endPoint)
        {
            Duct d = Create(document, systemTypeId, ductTypeId, levelId, startConnector.Origin, endPoint);
            if (startConnector.Shape == ConnectorProfileType.Rectangular) { d.Width = startConnector.Width; d.Height = startConnector.Height; }
            d.connectors[0].ConnectTo(startConnector);
            return d;
        }

        public static bool IsDuctTypeId(Document document, ElementId ductTypeId) => document.GetElement(ductTypeId) is DuctType;
    }

    public class FlexDuct : MEPCurve
    {
        internal List<XYZ> points = new List<XYZ>();
        internal FlexDuct() { bic = BuiltInCategory.OST_FlexDuctCurves; }
        public IList<XYZ> Points => points.ToList();
        public FlexDuctType FlexDuctType => doc?.GetElement(typeId) as FlexDuctType;
        public static FlexDuct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, IList<XYZ> points)
        {
            document.RequireTransaction();
            if (points == null || points.Count < 2) throw new Exceptions.ArgumentException("At least two points are needed.");
            var dt = document.GetElement(ductTypeId) as FlexDuctType ?? throw new Exceptions.ArgumentException("The ductTypeId is not a valid flex duct type.");
            var d = new FlexDuct { typeId = ductTypeId, levelId = levelId, systemTypeId = systemTypeId, points = points.ToList() };
            d.AddCurveParams(dt.Shape == ConnectorProfileType.Round);
            d.Init(points[0], points[points.Count - 1], dt.Shape);
            document.AddElement(d);
            return d;
        }
    }

    public class DuctSizes : APIObject, IEnumerable
    {
        internal readonly List<MEPSize> items = new List<MEPSize>();
        public int Count => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class DuctSizeSettings : APIObject, IEnumerable
    {
        internal readonly Dictionary<DuctShape, DuctSizes> sizes = new Dictionary<DuctShape, DuctSizes>
        {
            [DuctShape.Rectangular] = new DuctSizes(), [DuctShape.Round] = new DuctSizes(), [DuctShape.Oval] = new DuctSizes(),
        };
        internal DuctSizeSettings() { }
        public static DuctSizeSettings GetDuctSizeSettings(Document document) => document.ductSizeSettings;
        public void AddSize(DuctShape ductShape, MEPSize sizeInfo)
        {
            var l = sizes[ductShape].items;
            l.RemoveAll(s => Math.Abs(s.NominalDiameter - sizeInfo.NominalDiameter) < 1e-9);
            l.Add(sizeInfo);
            l.Sort((a, b) => a.NominalDiameter.CompareTo(b.NominalDiameter));
        }
        public int GetSizeCount(DuctShape ductShape) => sizes[ductShape].items.Count;
        public IEnumerator GetEnumerator() => sizes.GetEnumerator();
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : MEPCurveType { internal PipeType() { bic = BuiltInCategory.OST_PipeCurves; shape = ConnectorProfileType.Round; } }
    public class PipingSystemType : MEPSystemType { internal PipingSystemType() { bic = BuiltInCategory.OST_PipingSystem; } }

    public class Pipe : MEPCurve
    {
        internal Pipe() { bic = BuiltInCategory.OST_PipeCurves; }
        public PipeType PipeType => doc?.GetElement(typeId) as PipeType;
        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            document.RequireTransaction();
            if (!(document.GetElement(pipeTypeId) is PipeType)) throw new Exceptions.ArgumentException("The pipeTypeId is not a valid pipe type.");
            var p = new Pipe { typeId = pipeTypeId, levelId = levelId, systemTypeId = systemTypeId };
            p.AddCurveParams(true);
            p.Init(startPoint, endPoint, ConnectorProfileType.Round);
            foreach (var c in p.connectors) c.domain = Domain.DomainPiping;
            document.AddElement(p);
            return p;
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalSystem : MEPSystem { internal ElectricalSystem() { bic = BuiltInCategory.OST_ElectricalCircuit; } }
}
