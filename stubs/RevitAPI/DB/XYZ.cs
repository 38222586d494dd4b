// Stand-in for the host CAD program's API (Autodesk.Revit.DB): an immutable 3D point/vector with real vector math.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        private readonly double x, y, z;

        public XYZ() { }

        public XYZ(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double X { get { return x; } }
        public double Y { get { return y; } }
        public double Z { get { return z; } }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new ArgumentOutOfRangeException("index");
                }
            }
        }

        public double GetLength()
        {
            return Math.Sqrt(x * x + y * y + z * z);
        }

        public bool IsZeroLength()
        {
            return GetLength() < 1e-9;
        }

        /// <summary>Returns the unit vector; the vector itself is not changed.</summary>
        public XYZ Normalize()
        {
            double length = GetLength();
            return length == 0 ? new XYZ() : this / length;
        }

        public double DotProduct(XYZ source)
        {
            return x * source.x + y * source.y + z * source.z;
        }

        public XYZ CrossProduct(XYZ source)
        {
            return new XYZ(y * source.z - z * source.y, z * source.x - x * source.z, x * source.y - y * source.x);
        }

        /// <summary>Angle between the two vectors, from 0 to pi.</summary>
        public double AngleTo(XYZ source)
        {
            return Math.Atan2(CrossProduct(source).GetLength(), DotProduct(source));
        }

        /// <summary>True when the two points lie within 1e-9 of each other.</summary>
        public bool IsAlmostEqualTo(XYZ source)
        {
            return (this - source).GetLength() <= 1e-9;
        }

        public XYZ Multiply(double value)
        {
            return new XYZ(x * value, y * value, z * value);
        }

        public static XYZ operator +(XYZ left, XYZ right)
        {
            return new XYZ(left.x + right.x, left.y + right.y, left.z + right.z);
        }

        public static XYZ operator -(XYZ left, XYZ right)
        {
            return new XYZ(left.x - right.x, left.y - right.y, left.z - right.z);
        }

        public static XYZ operator -(XYZ source)
        {
            return new XYZ(-source.x, -source.y, -source.z);
        }

        public static XYZ operator /(XYZ left, double value)
        {
            return new XYZ(left.x / value, left.y / value, left.z / value);
        }
    }
}
