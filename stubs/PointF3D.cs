// Stands in for the canvas library's PointF3D: a point or vector in 3D space.
using System;
using System.Globalization;

namespace OpenGLCanvasBase
{
    public struct PointF3D
    {
        public PointF3D(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; }
        public float Y { get; }
        public float Z { get; }

        public float Length => (float)Math.Sqrt(X * X + Y * Y + Z * Z);

        public static PointF3D operator +(PointF3D a, PointF3D b) => new PointF3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static PointF3D operator -(PointF3D a, PointF3D b) => new PointF3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static PointF3D operator *(PointF3D a, float factor) => new PointF3D(a.X * factor, a.Y * factor, a.Z * factor);

        public static PointF3D operator /(PointF3D a, float divisor) => new PointF3D(a.X / divisor, a.Y / divisor, a.Z / divisor);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
    }
}
