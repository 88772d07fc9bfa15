// Part of the Revit stand-in: XYZ, UV, Transform and ElementId, with real maths.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class APIObject : IDisposable
    {
        public virtual bool IsReadOnly => false;
        public void Dispose() { }
    }

    public class XYZ
    {
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int idx] => idx == 0 ? X : idx == 1 ? Y : idx == 2 ? Z : throw new ArgumentOutOfRangeException(nameof(idx));

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public XYZ Add(XYZ source) => new XYZ(X + source.X, Y + source.Y, Z + source.Z);
        public XYZ Subtract(XYZ source) => new XYZ(X - source.X, Y - source.Y, Z - source.Z);
        public XYZ Multiply(double value) => new XYZ(X * value, Y * value, Z * value);
        public XYZ Divide(double value) => new XYZ(X / value, Y / value, Z / value);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public XYZ Normalize()
        {
            double l = GetLength();
            return l < 1e-12 ? new XYZ(0, 0, 0) : new XYZ(X / l, Y / l, Z / l);
        }
        public double DistanceTo(XYZ source) => Subtract(source).GetLength();
        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        public double TripleProduct(XYZ middle, XYZ right) => DotProduct(middle.CrossProduct(right));
        public double AngleTo(XYZ source)
        {
            double l = GetLength() * source.GetLength();
            if (l < 1e-12) return 0;
            double c = Math.Max(-1, Math.Min(1, DotProduct(source) / l));
            return Math.Acos(c);
        }
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = Subtract(n.Multiply(DotProduct(n)));
            XYZ b = right.Subtract(n.Multiply(right.DotProduct(n)));
            double ang = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            if (ang < 0) ang += 2 * Math.PI;
            return ang;
        }
        public bool IsZeroLength() => GetLength() < 1e-9;
        public bool IsUnitLength() => Math.Abs(GetLength() - 1) < 1e-9;
        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, 1e-9);
        public bool IsAlmostEqualTo(XYZ source, double tolerance)
            => source != null && Math.Abs(X - source.X) <= tolerance && Math.Abs(Y - source.Y) <= tolerance && Math.Abs(Z - source.Z) <= tolerance;
        public static bool IsWithinLengthLimits(XYZ point) => point != null && Math.Abs(point.X) < 1e6 && Math.Abs(point.Y) < 1e6 && Math.Abs(point.Z) < 1e6;

        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double v) => a.Multiply(v);
        public static XYZ operator *(double v, XYZ a) => a.Multiply(v);
        public static XYZ operator /(XYZ a, double v) => a.Divide(v);

        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9}, {2:F9})", X, Y, Z);
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
        public static UV Zero => new UV(0, 0);
        public static UV BasisU => new UV(1, 0);
        public static UV BasisV => new UV(0, 1);
        public UV Add(UV s) => new UV(U + s.U, V + s.V);
        public UV Subtract(UV s) => new UV(U - s.U, V - s.V);
        public UV Multiply(double d) => new UV(U * d, V * d);
        public UV Divide(double d) => new UV(U / d, V / d);
        public double GetLength() => Math.Sqrt(U * U + V * V);
        public double DistanceTo(UV s) => Subtract(s).GetLength();
        public bool IsAlmostEqualTo(UV s) => Math.Abs(U - s.U) < 1e-9 && Math.Abs(V - s.V) < 1e-9;
        public static UV operator +(UV a, UV b) => a.Add(b);
        public static UV operator -(UV a, UV b) => a.Subtract(b);
        public static UV operator *(UV a, double d) => a.Multiply(d);
        public static UV operator /(UV a, double d) => a.Divide(d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9})", U, V);
    }

    /// <summary>Affine transform: point p maps to Origin + BasisX*p.X + BasisY*p.Y + BasisZ*p.Z.</summary>
    public class Transform : APIObject
    {
        public Transform(Transform source)
        {
            Origin = source.Origin; BasisX = source.BasisX; BasisY = source.BasisY; BasisZ = source.BasisZ; Scale = source.Scale;
        }
        internal Transform(XYZ origin, XYZ bx, XYZ by, XYZ bz) { Origin = origin; BasisX = bx; BasisY = by; BasisZ = bz; }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public double Scale { get; private set; } = 1.0;

        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ k = axis.Normalize();
            Func<XYZ, XYZ> rot = v => v.Multiply(Math.Cos(angle)) + k.CrossProduct(v).Multiply(Math.Sin(angle)) + k.Multiply(k.DotProduct(v) * (1 - Math.Cos(angle)));
            XYZ bx = rot(XYZ.BasisX), by = rot(XYZ.BasisY), bz = rot(XYZ.BasisZ);
            XYZ o = origin - rot(origin);
            return new Transform(o, bx, by, bz);
        }
        public static Transform CreateReflection(Plane plane)
        {
            XYZ n = plane.Normal.Normalize();
            Func<XYZ, XYZ> refl = v => v - n.Multiply(2 * v.DotProduct(n));
            XYZ o = plane.Origin;
            XYZ origin = n.Multiply(2 * o.DotProduct(n));
            return new Transform(origin, refl(XYZ.BasisX), refl(XYZ.BasisY), refl(XYZ.BasisZ));
        }

        public XYZ OfPoint(XYZ p) => Origin + BasisX * p.X + BasisY * p.Y + BasisZ * p.Z;
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public Transform Multiply(Transform right)
            => new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));
        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);
        public double Determinant => BasisX.DotProduct(BasisY.CrossProduct(BasisZ));
        public bool HasReflection => Determinant < 0;
        public bool IsIdentity => IsTranslation && Origin.IsZeroLength();
        public bool IsTranslation => BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public bool IsConformal => Math.Abs(BasisX.DotProduct(BasisY)) < 1e-9 && Math.Abs(BasisY.DotProduct(BasisZ)) < 1e-9 && Math.Abs(BasisX.DotProduct(BasisZ)) < 1e-9;
        public Transform Inverse
        {
            get
            {
                double det = Determinant;
                // rows of the inverse of the 3x3 basis matrix (columns BasisX, BasisY, BasisZ)
                XYZ r0 = BasisY.CrossProduct(BasisZ) / det;
                XYZ r1 = BasisZ.CrossProduct(BasisX) / det;
                XYZ r2 = BasisX.CrossProduct(BasisY) / det;
                XYZ bx = new XYZ(r0.X, r1.X, r2.X);
                XYZ by = new XYZ(r0.Y, r1.Y, r2.Y);
                XYZ bz = new XYZ(r0.Z, r1.Z, r2.Z);
                var inv = new Transform(XYZ.Zero, bx, by, bz);
                inv.Origin = -inv.OfVector(Origin);
                return inv;
            }
        }
        public bool AlmostEqual(Transform right)
            => Origin.IsAlmostEqualTo(right.Origin) && BasisX.IsAlmostEqualTo(right.BasisX) && BasisY.IsAlmostEqualTo(right.BasisY) && BasisZ.IsAlmostEqualTo(right.BasisZ);
        public Transform ScaleBasis(double scale) => new Transform(Origin, BasisX * scale, BasisY * scale, BasisZ * scale) { Scale = Scale * scale };
    }

    public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public ElementId(long id) { Value = id; }
        [Obsolete("Use ElementId(long).")]
        public ElementId(int id) { Value = id; }
        public ElementId(BuiltInCategory category) { Value = (long)category; }
        public ElementId(BuiltInParameter parameter) { Value = (long)parameter; }

        public long Value { get; }
        [Obsolete("Use Value.")]
        public int IntegerValue => (int)Value;
        public static ElementId InvalidElementId => new ElementId(-1L);

        public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
        public override bool Equals(object obj) => obj is ElementId e && e.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public int CompareTo(ElementId other) => other is null ? 1 : Value.CompareTo(other.Value);
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
        public static bool operator <(ElementId a, ElementId b) => a.Value < b.Value;
        public static bool operator >(ElementId a, ElementId b) => a.Value > b.Value;
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
        public static ElementId Parse(string s) => new ElementId(long.Parse(s, CultureInfo.InvariantCulture));
        public static bool TryParse(string s, out ElementId id)
        {
            id = null;
            if (!long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v)) return false;
            id = new ElementId(v); return true;
        }
    }

    public class Color : APIObject
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public bool IsValid { get; private set; }
        public static Color InvalidColorValue => new Color(0, 0, 0) { IsValid = false };
    }

    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() { TypeId = ""; }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
        public string TypeId { get; }
        public bool Empty() => TypeId.Length == 0;
        public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
        public override string ToString() => TypeId;
    }
}
