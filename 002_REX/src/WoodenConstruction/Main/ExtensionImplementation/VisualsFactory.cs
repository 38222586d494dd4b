/*
 * Turns business elements into WPF shapes for display.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace REX.WoodenConstruction.Main.ExtensionImplementation
{
  static class VisualsFactory
  {
    public static Shape ConvertBusinessElement(Abstract.Element businessElement)
    {
      var points = GetGeometryPoints(businessElement);
      if (points.Count == 2)
      {
        Shape line = new Line()
        {
          X1 = points[0].X,
          X2 = points[1].X,
          Y1 = points[0].Y,
          Y2 = points[1].Y,
          Stroke = Brushes.Black,
          StrokeThickness = 1.0,
          StrokeStartLineCap = PenLineCap.Round,
          StrokeEndLineCap = PenLineCap.Round
        };
        return line;
      }

      throw new NotSupportedException();
    }

    private static List<Point> GetGeometryPoints(Abstract.Element businessElement)
    {
      var points = new List<Point>();
      // Elements that are not IExtractable give an empty list and so are rejected.
      if (businessElement is Interfaces.IExtractable)
        points = (businessElement as Interfaces.IExtractable).GetPoints();
      return points;
    }
  }
}
