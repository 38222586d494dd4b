/*
 * Wraps a Revit point together with two scalar values obtained by casting it on a vertical vector
 * and a horizontal vector. It is serializable and converts implicitly back to the point.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;

namespace REX.WoodenConstruction
{
    [System.Serializable]
    class XYZHelper : ISerializable
    {
        internal double Horizontal { get; set; }

        internal double Vertical { get; set; }

        /// <summary>
        /// Point is set only by the constructors, while Horizontal and Vertical can be recomputed
        /// or assigned at any time.
        /// </summary>
        internal XYZ Point { get; private set; }

        internal XYZHelper(XYZ xyz)
        {
            this.Point = xyz;
        }

        #region ISerializable Members

        protected XYZHelper(SerializationInfo info, StreamingContext context)
        {
            Horizontal = info.GetDouble("Horizontal");
            Vertical = info.GetDouble("Vertical");
            // The point is read through the Serialization.XYZ wrapper, matching how GetObjectData
            // writes it.
            Point = (info.GetValue("Point", typeof(Serialization.XYZ)) as Serialization.XYZ);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Horizontal", Horizontal);
            info.AddValue("Vertical", Vertical);
            info.AddValue("Point", new Serialization.XYZ(Point));
        }

        #endregion       

        /// <summary>
        /// Recomputes both values from the stored point. The single-axis methods below update only
        /// one and leave the other unchanged.
        /// </summary>
        internal void CastPointOnVector(XYZ verticalVector, XYZ horizontalVector)
        {
            Vertical = Point.CastPointOnVector(verticalVector);
            Horizontal = Point.CastPointOnVector(horizontalVector);
        }

        internal void CastPointOnVerticalVector(XYZ verticalVector)
        {
            Vertical = Point.CastPointOnVector(verticalVector);
        }

        internal void CastPointOnHorizontalVector(XYZ horizontalVector)
        {
            Horizontal = Point.CastPointOnVector(horizontalVector);
        }

        /// <summary>
        /// Lets a helper be passed wherever an XYZ is expected, yielding the wrapped point.
        /// </summary>
        public static implicit operator XYZ(XYZHelper xyzHelper)
        {
            return xyzHelper.Point;
        }
    }
}
