// Stand-in for the CAD host's Geometry API: only the vector that a view's direction is, and the
// one test on it that GarreBex makes.
using System;

namespace ZwSoft.ZwCAD.Geometry
{
    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        /// <summary>
        /// True when both vectors have a length and point the same way, whatever their lengths.
        /// </summary>
        public bool IsCodirectionalTo(Vector3d vector)
        {
            double lengths = Length * vector.Length;
            double dot = X * vector.X + Y * vector.Y + Z * vector.Z;
            return (lengths > 0) && (Math.Abs(lengths - dot) <= 1e-10 * lengths);
        }
    }
}
