/*
 * Holds a Revit line and caches its two end points, so that direction and equality checked within
 * a tolerance can be worked out from plain coordinates.
 */
using System;
using Autodesk.Revit.DB;

namespace REX.WoodenConstruction
{
  /// <summary>
  /// Keeps a model line together with its end points.
  /// </summary>
  public class LineWrapper : IEquatable<LineWrapper>
  {
    private Line _line;
    private XYZ _startPoint;
    private XYZ _endPoint;

    public LineWrapper(Line line)
    {
      _line = line;
      // A null line leaves both points null, so StartXYZ and EndXYZ return null.
      if (_line != null)
      {
        _startPoint = _line.get_EndPoint(0);
        _endPoint = _line.get_EndPoint(1);
      }
    }

    public XYZ Direction
    {
      // The vector is not normalized, so its length equals the line length; reversing the ends
      // flips its sign.
      get { return EndXYZ - StartXYZ; }
    }

    public XYZ StartXYZ
    {
      get { return _startPoint; }
    }

    public XYZ EndXYZ
    {
      get { return _endPoint; }
    }

    public Line NativeLine
    {
      get { return _line; }
    }

    public bool Equals(LineWrapper other)
    {
      // Each coordinate of each end must differ by less than 0.0001 in the model's units. Ends are
      // matched start to start, so a reversed copy of a line is not equal to it.
      const double tolerance = 0.0001;
      bool equal = true;

      equal &= Math.Abs(other.EndXYZ.X - EndXYZ.X) < tolerance;
      equal &= Math.Abs(other.EndXYZ.Y - EndXYZ.Y) < tolerance;
      equal &= Math.Abs(other.EndXYZ.Z - EndXYZ.Z) < tolerance;
      equal &= Math.Abs(other.StartXYZ.X - StartXYZ.X) < tolerance;
      equal &= Math.Abs(other.StartXYZ.Y - StartXYZ.Y) < tolerance;
      equal &= Math.Abs(other.StartXYZ.Z - StartXYZ.Z) < tolerance;

      return equal;
    }
  }
}
