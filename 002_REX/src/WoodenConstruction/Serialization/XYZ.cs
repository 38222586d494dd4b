/*
 * Serializable copy of a Revit XYZ's three coordinates, which converts back to a new Revit XYZ
 * implicitly; a null instance converts to null.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace REX.WoodenConstruction.Serialization
{
  [Serializable]
  public class XYZ
  {
    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }

    public XYZ(Autodesk.Revit.DB.XYZ xyz)
    {
      X = xyz.X;
      Y = xyz.Y;
      Z = xyz.Z;
    }

    public static implicit operator Autodesk.Revit.DB.XYZ(XYZ xyz)
    {
      if (xyz != null)
        return new Autodesk.Revit.DB.XYZ(xyz.X, xyz.Y, xyz.Z);
      else
        return null;
    }
  }
}
