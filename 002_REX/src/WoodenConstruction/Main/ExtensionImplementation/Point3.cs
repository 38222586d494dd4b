/*
 * A mutable 3D point compared by exact X, Y and Z. It can be built from raw coordinates, from a
 * Revit XYZ plus a cast direction, or from an XYZHelper, and it also carries a signed Horizontal
 * distance. XVisual and YVisual give the coordinates shifted by the viewer offsets.
 */
using Autodesk.Revit.DB;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;
using System;

namespace REX.WoodenConstruction.Main.ExtensionImplementation
{
    public class Point3
    {
        #region Fields

        private double x;
        private double y;
        private double z;

        #endregion Fields

        #region Constructors

        public Point3()
        {
        }

        internal Point3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Horizontal is taken from the point cast onto castDirection.
        /// </summary>
        internal Point3(XYZ xyz, XYZ castDirection)
        {
            x = xyz.X;
            y = xyz.Y;
            z = xyz.Z;
            Horizontal = xyz.CastPointOnVector(castDirection);
        }

        internal Point3(XYZHelper helper)
        {
            x = helper.Point.X;
            y = helper.Point.Y;
            z = helper.Point.Z;
            Horizontal = helper.Horizontal;
        }
        #endregion Constructors

        #region Properties

        /// <summary> Величина отложенная от базовой точки по горизонтали вдоль направления. Может быть отрицательным числом.</summary>
        internal double Horizontal { get; set; }

        public double Z { get => z; set => z = value; }
        public double Y { get => y; set => y = value; }
        public double X { get => x; set => x = value; }

        public double XVisual
        {
            // The getter subtracts the offset and the setter adds it back, so values round-trip.
            // With an offset of 10, setting 5 stores 15 and reading gives 5. The offset is read on
            // every access.
            get => x - Viewer.XOffset;


            set => x = value + Viewer.XOffset;
        }

        public double YVisual
        {
            get => y - Viewer.YOffset;


            set => y = value + Viewer.YOffset;
        }

        #endregion Properties

        #region Methods

        internal double SquaredDistanceXY(double x, double y)
        {
            // Z is ignored and no square root is taken. For the point (3,4) and the query (0,0)
            // the result is 25.
            return Math.Abs((X - x) * (X - x) + (Y - y) * (Y - y));
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Point3))
            {
                return false;
            }
            else
            {
                // Floating values are compared exactly, and Horizontal is left out.
                return (this.x == (obj as Point3).x)
                    && (this.y == (obj as Point3).y)
                    && (this.z == (obj as Point3).z);
            }
        }

        public override int GetHashCode()
        {
            // Unchecked arithmetic lets the multiplications wrap on overflow instead of throwing.
            // The hash uses the same fields as Equals.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + x.GetHashCode();
                hash = hash * 31 + y.GetHashCode();
                hash = hash * 31 + z.GetHashCode();
                return hash;
            }
        }

        #endregion Methods
    }
}
