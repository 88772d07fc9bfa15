// Part of the Revit stand-in: curves, planes, box solids and geometry containers, with real maths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class GeometryObject : APIObject
    {
        public ElementId GraphicsStyleId => ElementId.InvalidElementId;
        public bool IsElementGeometry => true;
        public int Id { get; internal set; } = -1;
        public Visibility Visibility => Visibility.Visible;
    }

    public enum Visibility { Invisible = 0, Visible = 1 }

    public enum SetComparisonResult { Disjoint = 8, Overlap = 4, Subset = 2, Superset = 16, Equal = 64 }

    public class IntersectionResult : APIObject
    {
        public XYZ XYZPoint { get; internal set; }
        public double Parameter { get; internal set; }
        public double Distance { get; internal set; }
        public UV UVPoint { get; internal set; }
    }

    public abstract class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);
        public abstract double Length { get; }
        public abstract bool IsBound { get; }
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract Curve CreateTransformed(Transform transform);
        public double ApproximateLength => Length;
        public Reference Reference => null;
        public Reference GetEndPointReference(int index) => null;
        public abstract IntersectionResult Project(XYZ point);
        public double Distance(XYZ point) => Project(point).Distance;
        public abstract double GetEndParameter(int index);
        public abstract Curve CreateReversed();
        public IList<XYZ> Tessellate() => new List<XYZ> { GetEndPoint(0), GetEndPoint(1) };
        public abstract Curve Clone();
    }

    public class Line : Curve
    {
        private readonly XYZ origin;
        private readonly XYZ direction; // unit
        private readonly double length; // < 0 for unbound

        private Line(XYZ origin, XYZ direction, double length) { this.origin = origin; this.direction = direction.Normalize(); this.length = length; }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            double len = endpoint1.DistanceTo(endpoint2);
            if (len < 1.0 / 384.0) // Application.ShortCurveTolerance, as Revit
                throw new Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
            return new Line(endpoint1, endpoint2 - endpoint1, len);
        }
        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, direction, -1);

        public XYZ Origin => origin;
        public XYZ Direction => direction;
        public override bool IsBound => length >= 0;
        public override double Length => IsBound ? length : double.PositiveInfinity;
        public override XYZ GetEndPoint(int index)
        {
            if (!IsBound) throw new Exceptions.InvalidOperationException("The curve is unbound.");
            if (index == 0) return origin;
            if (index == 1) return origin + direction * length;
            throw new Exceptions.ArgumentOutOfRangeException("index");
        }
        public override double GetEndParameter(int index) => index == 0 ? 0 : length;
        public override XYZ Evaluate(double parameter, bool normalized)
            => origin + direction * (normalized ? parameter * length : parameter);
        public override Curve CreateTransformed(Transform t)
        {
            if (IsBound) return CreateBound(t.OfPoint(GetEndPoint(0)), t.OfPoint(GetEndPoint(1)));
            return CreateUnbound(t.OfPoint(origin), t.OfVector(direction));
        }
        public override IntersectionResult Project(XYZ point)
        {
            double p = (point - origin).DotProduct(direction);
            if (IsBound) p = Math.Max(0, Math.Min(length, p));
            XYZ q = origin + direction * p;
            return new IntersectionResult { XYZPoint = q, Parameter = p, Distance = q.DistanceTo(point) };
        }
        public override Curve CreateReversed() => CreateBound(GetEndPoint(1), GetEndPoint(0));
        public override Curve Clone() => new Line(origin, direction, length);
    }

    public class Surface : GeometryObject { }

    public class Plane : Surface
    {
        private Plane(XYZ normal, XYZ origin)
        {
            Normal = normal.Normalize(); Origin = origin;
            XYZ seed = Math.Abs(Normal.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX;
            if (Normal.IsAlmostEqualTo(XYZ.BasisZ)) { XVec = XYZ.BasisX; YVec = XYZ.BasisY; }
            else { XVec = seed.CrossProduct(Normal).Normalize(); YVec = Normal.CrossProduct(XVec).Normalize(); }
        }
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);
        public static Plane CreateByThreePoints(XYZ p1, XYZ p2, XYZ p3) => new Plane((p2 - p1).CrossProduct(p3 - p1), p1);
        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY)
            => new Plane(basisX.CrossProduct(basisY), origin) { XVec = basisX.Normalize(), YVec = basisY.Normalize() };
        public XYZ Normal { get; }
        public XYZ Origin { get; }
        public XYZ XVec { get; private set; }
        public XYZ YVec { get; private set; }
    }

    public class BoundingBoxXYZ : APIObject
    {
        public BoundingBoxXYZ() { Min = XYZ.Zero; Max = XYZ.Zero; Transform = Transform.Identity; }
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class BoundingBoxUV : APIObject
    {
        public BoundingBoxUV() { Min = UV.Zero; Max = UV.Zero; }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; set; }
        public UV Max { get; set; }
    }

    public class Outline : APIObject
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint)
        {
            MinimumPoint = new XYZ(Math.Min(minimumPoint.X, maximumPoint.X), Math.Min(minimumPoint.Y, maximumPoint.Y), Math.Min(minimumPoint.Z, maximumPoint.Z));
            MaximumPoint = new XYZ(Math.Max(minimumPoint.X, maximumPoint.X), Math.Max(minimumPoint.Y, maximumPoint.Y), Math.Max(minimumPoint.Z, maximumPoint.Z));
        }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
        public bool IsEmpty => MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z;
        public bool Contains(XYZ p, double tolerance)
            => p.X >= MinimumPoint.X - tolerance && p.Y >= MinimumPoint.Y - tolerance && p.Z >= MinimumPoint.Z - tolerance
            && p.X <= MaximumPoint.X + tolerance && p.Y <= MaximumPoint.Y + tolerance && p.Z <= MaximumPoint.Z + tolerance;
        public bool Intersects(Outline o, double tolerance)
            => MinimumPoint.X <= o.MaximumPoint.X + tolerance && MaximumPoint.X >= o.MinimumPoint.X - tolerance
            && MinimumPoint.Y <= o.MaximumPoint.Y + tolerance && MaximumPoint.Y >= o.MinimumPoint.Y - tolerance
            && MinimumPoint.Z <= o.MaximumPoint.Z + tolerance && MaximumPoint.Z >= o.MinimumPoint.Z - tolerance;
    }

    public class Options : APIObject
    {
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
    }

    public abstract class Face : GeometryObject
    {
        public abstract double Area { get; }
        public abstract BoundingBoxUV GetBoundingBox();
        public abstract XYZ ComputeNormal(UV point);
        public abstract XYZ Evaluate(UV point);
        public Reference Reference => null;
        public ElementId MaterialElementId => ElementId.InvalidElementId;
    }

    /// <summary>A rectangle face: Origin + u*XVector + v*YVector, u in [0,SizeU], v in [0,SizeV].</summary>
    public class PlanarFace : Face
    {
        private readonly double sizeU, sizeV;
        internal PlanarFace(XYZ origin, XYZ xVector, XYZ yVector, double sizeU, double sizeV)
        {
            Origin = origin; XVector = xVector.Normalize(); YVector = yVector.Normalize(); this.sizeU = sizeU; this.sizeV = sizeV;
            FaceNormal = XVector.CrossProduct(YVector).Normalize();
        }
        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ FaceNormal { get; }
        public override double Area => sizeU * sizeV;
        public override BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, sizeU, sizeV);
        public override XYZ ComputeNormal(UV point) => FaceNormal;
        public override XYZ Evaluate(UV point) => Origin + XVector * point.U + YVector * point.V;
        internal PlanarFace Transformed(Transform t) => new PlanarFace(t.OfPoint(Origin), t.OfVector(XVector), t.OfVector(YVector), sizeU, sizeV);
        internal IEnumerable<XYZ> Corners() { yield return Origin; yield return Evaluate(new UV(sizeU, 0)); yield return Evaluate(new UV(0, sizeV)); yield return Evaluate(new UV(sizeU, sizeV)); }
    }

    public class FaceArray : APIObject, IEnumerable
    {
        internal readonly List<Face> items = new List<Face>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Face get_Item(int index) => items[index];
        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public Face this[int index] => items[index];
        public void Append(Face face) => items.Add(face);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public FaceArrayIterator ForwardIterator() => new FaceArrayIterator(items);
    }

    public class FaceArrayIterator : APIObject, IEnumerator
    {
        private readonly List<Face> items; private int pos = -1;
        internal FaceArrayIterator(List<Face> items) { this.items = items; }
        public bool MoveNext() => ++pos < items.Count;
        public void Reset() => pos = -1;
        public object Current => items[pos];
    }

    public class EdgeArray : APIObject, IEnumerable
    {
        public int Size => 0;
        public bool IsEmpty => true;
        public IEnumerator GetEnumerator() { yield break; }
    }

    /// <summary>An axis-aligned box in its own frame, placed by a transform.</summary>
    public class Solid : GeometryObject
    {
        internal Solid(XYZ min, XYZ max, Transform placement)
        {
            Min = min; Max = max; Placement = placement ?? Transform.Identity;
            double dx = max.X - min.X, dy = max.Y - min.Y, dz = max.Z - min.Z;
            var local = new List<PlanarFace>
            {
                new PlanarFace(new XYZ(min.X, min.Y, min.Z), XYZ.BasisY, XYZ.BasisX, dy, dx), // bottom, normal -Z
                new PlanarFace(new XYZ(min.X, min.Y, max.Z), XYZ.BasisX, XYZ.BasisY, dx, dy), // top, +Z
                new PlanarFace(new XYZ(min.X, min.Y, min.Z), XYZ.BasisX, XYZ.BasisZ, dx, dz), // front, -Y
                new PlanarFace(new XYZ(min.X, max.Y, min.Z), XYZ.BasisZ, XYZ.BasisX, dz, dx), // back, +Y
                new PlanarFace(new XYZ(min.X, min.Y, min.Z), XYZ.BasisZ, XYZ.BasisY, dz, dy), // left, -X
                new PlanarFace(new XYZ(max.X, min.Y, min.Z), XYZ.BasisY, XYZ.BasisZ, dy, dz), // right, +X
            };
            foreach (var f in local) Faces.Append(f.Transformed(Placement));
            Volume = Math.Abs(dx * dy * dz);
            SurfaceArea = 2 * (dx * dy + dy * dz + dx * dz);
        }
        /// <summary>A solid given by its faces alone (a family's marker faces), in its own frame, placed by a transform.</summary>
        internal Solid(List<PlanarFace> faces, Transform placement)
        {
            sheet = faces; Placement = placement ?? Transform.Identity;
            BoundingBoxXYZ b = Element.BoxOf(faces.SelectMany(f => f.Corners()));
            Min = b.Min; Max = b.Max;
            foreach (var f in faces) Faces.Append(f.Transformed(Placement));
            SurfaceArea = faces.Sum(f => f.Area);
        }
        private readonly List<PlanarFace> sheet;
        internal XYZ Min { get; }
        internal XYZ Max { get; }
        internal Transform Placement { get; }
        public FaceArray Faces { get; } = new FaceArray();
        public EdgeArray Edges { get; } = new EdgeArray();
        public double Volume { get; }
        public double SurfaceArea { get; }
        public XYZ ComputeCentroid() => Placement.OfPoint((Min + Max) / 2);
        public BoundingBoxXYZ GetBoundingBox() => new BoundingBoxXYZ { Min = Min, Max = Max, Transform = new Transform(Placement) };
        internal IEnumerable<XYZ> Corners()
        {
            foreach (double x in new[] { Min.X, Max.X })
                foreach (double y in new[] { Min.Y, Max.Y })
                    foreach (double z in new[] { Min.Z, Max.Z })
                        yield return Placement.OfPoint(new XYZ(x, y, z));
        }
        internal Solid Transformed(Transform t) => sheet != null ? new Solid(sheet, t.Multiply(Placement)) : new Solid(Min, Max, t.Multiply(Placement));
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal readonly List<GeometryObject> items = new List<GeometryObject>();
        internal GeometryElement(IEnumerable<GeometryObject> objects) { items.AddRange(objects); }
        public IEnumerator<GeometryObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        public GeometryElement GetTransformed(Transform transform)
            => new GeometryElement(items.Select(o => o is Solid s ? s.Transformed(transform) : o));
        public BoundingBoxXYZ GetBoundingBox() => Element.BoxOf(items.OfType<Solid>().SelectMany(s => s.Corners()));
    }

    public class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement symbolGeometry;
        internal GeometryInstance(GeometryElement symbolGeometry, Transform transform) { this.symbolGeometry = symbolGeometry; Transform = transform; }
        public Transform Transform { get; }
        public GeometryElement GetInstanceGeometry() => symbolGeometry.GetTransformed(Transform);
        public GeometryElement GetInstanceGeometry(Transform coordinateTransform) => symbolGeometry.GetTransformed(coordinateTransform.Multiply(Transform));
        public GeometryElement GetSymbolGeometry() => symbolGeometry;
        public GeometryElement SymbolGeometry => symbolGeometry;
    }

    public class Reference : APIObject
    {
        public Reference(Element element) { ElementId = element.Id; }
        internal Reference(ElementId id, XYZ point) { ElementId = id; GlobalPoint = point; }
        public ElementId ElementId { get; }
        public ElementId LinkedElementId => ElementId.InvalidElementId;
        public XYZ GlobalPoint { get; internal set; }
        public UV UVPoint { get; internal set; }
        public string ConvertToStableRepresentation(Document document) => document.GetElement(ElementId)?.UniqueId ?? ElementId.ToString();
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }
}
