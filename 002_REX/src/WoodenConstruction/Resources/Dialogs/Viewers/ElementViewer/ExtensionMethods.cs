/*
 * Helpers for shapes in the element viewer. They find the extreme coordinates of Line and Polygon
 * shapes, shift those shapes, copy a rafter's visual endpoints onto its line, and colour numeric
 * text boxes by validity. Shapes other than Line and Polygon make the geometry helpers throw
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using REX.WoodenConstruction.Main.ConcreteElements;
using Xceed.Wpf.Controls;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer
{
    public static class ExtensionMethods
    {

        /// <summary>
        /// Leftmost X: the smaller endpoint X of a line, or the minimum X over the polygon points.
        /// An empty polygon makes Enumerable.Min throw InvalidOperationException.
        /// </summary>
        public static double GetMostLeftCoordinate(this Shape arg)
        {
            if (arg is Line)
            {
                return Math.Min((arg as Line).X2, (arg as Line).X1);
            }
            else if (arg is Polygon)
            {
                return (arg as Polygon).Points.Min(point => point.X);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The WPF Y axis points down, so the top is the smallest Y.
        /// </summary>
        public static double GetMostTopCoordinate(this Shape arg)
        {
            if (arg is Line)
            {
                return Math.Min((arg as Line).Y2, (arg as Line).Y1);
            }
            else if (arg is Polygon)
            {
                return (arg as Polygon).Points.Min(point => point.Y);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static double GetMostRightCoordinate(this Shape arg)
        {
            if (arg is Line)
            {
                return Math.Max((arg as Line).X2, (arg as Line).X1);
            }
            else if (arg is Polygon)
            {
                return (arg as Polygon).Points.Max(point => point.X);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// With Y growing downward, the bottom is the largest Y. For a line from (0,5) to (3,2),
        /// the top is 2 and the bottom is 5.
        /// </summary>
        public static double GetMostBottomCoordinate(this Shape arg)
        {
            if (arg is Line)
            {
                return Math.Max((arg as Line).Y2, (arg as Line).Y1);
            }
            else if (arg is Polygon)
            {
                return (arg as Polygon).Points.Max(point => point.Y);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// When set, Tag must be a BusinessElementAndType, because the `as` cast is dereferenced
        /// directly. Only lines tagged with a RafterPosition are updated, using its VisualStart and
        /// VisualEnd. Other tagged shapes are left unchanged.
        /// </summary>
        public static void RefreshCoordinates(this Shape arg)
        {
            // пока только для линии
            if (arg.Tag != null)
            {
                if (((arg.Tag as BusinessElementAndType).Element is RafterPosition) && (arg is Line))
                {
                    (arg as Line).X1 = ((arg.Tag as BusinessElementAndType).Element as RafterPosition).VisualStart.X;
                    (arg as Line).Y1 = ((arg.Tag as BusinessElementAndType).Element as RafterPosition).VisualStart.Y;

                    (arg as Line).X2 = ((arg.Tag as BusinessElementAndType).Element as RafterPosition).VisualEnd.X;
                    (arg as Line).Y2 = ((arg.Tag as BusinessElementAndType).Element as RafterPosition).VisualEnd.Y;
                }
            }
        }

        /// <summary>
        /// A line moves both endpoints. A polygon gets a new PointCollection with every point
        /// shifted: with offsets (3,-1), the point (1,2) becomes (4,1).
        /// </summary>
        public static void MoveElement(this Shape shape, double xOffset, double yOffset)
        {
            if (shape is Line)
            {
                (shape as Line).X1 += xOffset;
                (shape as Line).X2 += xOffset;
                (shape as Line).Y1 += yOffset;
                (shape as Line).Y2 += yOffset;
                return;
            }
            if (shape is Polygon)
            {
                List<Point> points = (shape as Polygon).Points.ToList();
                (shape as Polygon).Points = new PointCollection(points.Select(p => new Point(p.X + xOffset, p.Y + yOffset)));
                return;
            }
            throw new NotImplementedException();
        }

        public static void MoveRevitPoint(this Autodesk.Revit.DB.XYZ shape, double xOffset, double yOffset)
        {
            shape += new Autodesk.Revit.DB.XYZ(xOffset, yOffset, 0);
        }

        /// <summary>
        /// Sets a fixed reddish background. A null box is ignored.
        /// </summary>
        public static void PaintAsInvalid(this NumericTextBox tb)
        {
            if (tb != null)
            {
                tb.Background = new SolidColorBrush(Color.FromRgb(240, 128, 128));
            }
        }

        /// <summary>
        /// Unlike PaintAsInvalid, this has no null check, so the box must not be null.
        /// </summary>
        public static void PaintAsValid(this NumericTextBox tb)
        {
            tb.Background = Brushes.LightGreen;
        }
    }
}
