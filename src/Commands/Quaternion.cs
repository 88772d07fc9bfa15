/*
 * Quaternion type that turns a rotation given as three basis columns into an axis and an angle,
 * and provides the Hamilton product and the inverse for combining rotations. The components are
 * mutable, and QuaternionToAxisAngle normalizes the quaternion passed to it in place.
 */
using Autodesk.Revit.DB;
using System;

namespace Busbar_2025.Commands
{
    public class Quaternion
    {
        public double W { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Quaternion(double w, double x, double y, double z)
        {
            W = w;
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The conjugate divided by the squared norm, so q * q.Inverse() gives (1, 0, 0, 0). A zero
        /// quaternion divides 0 by 0 and yields NaN components.
        /// </summary>
        public Quaternion Inverse()
        {
            double magSquared = W * W + X * X + Y * Y + Z * Z;
            return new Quaternion(W / magSquared, -X / magSquared, -Y / magSquared, -Z / magSquared);
        }

        /// <summary>
        /// Hamilton product; in general q1 * q2 differs from q2 * q1.
        /// </summary>
        public static Quaternion operator *(Quaternion q1, Quaternion q2)
        {
            return new Quaternion(
                q1.W * q2.W - q1.X * q2.X - q1.Y * q2.Y - q1.Z * q2.Z,
                q1.W * q2.X + q1.X * q2.W + q1.Y * q2.Z - q1.Z * q2.Y,
                q1.W * q2.Y - q1.X * q2.Z + q1.Y * q2.W + q1.Z * q2.X,
                q1.W * q2.Z + q1.X * q2.Y - q1.Y * q2.X + q1.Z * q2.W
            );
        }

        /// <summary>
        /// Converts the matrix whose columns are the given vectors. If the trace is positive it
        /// uses that branch; otherwise it uses the largest diagonal element, so the square root and
        /// the divisor are not near zero. For the identity matrix, trace 3 gives scale 0.25, w = 1
        /// and x = y = z = 0.
        /// </summary>
        public static Quaternion FromRotationMatrix(XYZ xColumn, XYZ yColumn, XYZ zColumn)
        {
            double m00 = xColumn.X;
            double m01 = yColumn.X;
            double m02 = zColumn.X;

            double m10 = xColumn.Y;
            double m11 = yColumn.Y;
            double m12 = zColumn.Y;

            double m20 = xColumn.Z;
            double m21 = yColumn.Z;
            double m22 = zColumn.Z;

            double w, x, y, z;

            double trace = m00 + m11 + m22;
            if (trace > 0)
            {
                double scale = 0.5 / Math.Sqrt(trace + 1.0);
                w = 0.25 / scale;
                x = (m21 - m12) * scale;
                y = (m02 - m20) * scale;
                z = (m10 - m01) * scale;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double scale = 2.0 * Math.Sqrt(1.0 + m00 - m11 - m22);
                w = (m21 - m12) / scale;
                x = 0.25 * scale;
                y = (m01 + m10) / scale;
                z = (m02 + m20) / scale;
            }
            else if (m11 > m22)
            {
                double scale = 2.0 * Math.Sqrt(1.0 + m11 - m00 - m22);
                w = (m02 - m20) / scale;
                x = (m01 + m10) / scale;
                y = 0.25 * scale;
                z = (m12 + m21) / scale;
            }
            else
            {
                double scale = 2.0 * Math.Sqrt(1.0 + m22 - m00 - m11);
                w = (m10 - m01) / scale;
                x = (m02 + m20) / scale;
                y = (m12 + m21) / scale;
                z = 0.25 * scale;
            }

            return new Quaternion(w, x, y, z);
        }


        /// <summary>
        /// Overwrites q's components with their normalized values and returns the angle in radians,
        /// from 0 to 2π. For a 90° turn about Z, q = (0.7071, 0, 0, 0.7071) gives angle π/2 and
        /// axis (0, 0, 1).
        /// </summary>
        public static void QuaternionToAxisAngle(Quaternion q, out XYZ axis, out double angle)
        {
            // Normalize the quaternion
            double mag = Math.Sqrt(q.W * q.W + q.X * q.X + q.Y * q.Y + q.Z * q.Z);
            q.W /= mag;
            q.X /= mag;
            q.Y /= mag;
            q.Z /= mag;

            // Compute the angle
            angle = 2 * Math.Acos(q.W);

            // Compute the axis
            double sqrtOneMinusWSquared = Math.Sqrt(1.0 - q.W * q.W);
            // The value is sin(angle/2), so this threshold covers angles below about 0.002
            // radians, where dividing by it would magnify rounding errors.
            if (sqrtOneMinusWSquared < 0.001)
            {
                // Rotation is close to none, so the vector part is used as is
                axis = new XYZ(q.X, q.Y, q.Z);
            }
            else
            {
                // Dividing the vector part by sin(angle/2) gives a unit-length axis.
                axis = new XYZ(q.X / sqrtOneMinusWSquared, q.Y / sqrtOneMinusWSquared, q.Z / sqrtOneMinusWSquared);
            }
        }
    }
}
