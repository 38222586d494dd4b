/*
 * WPF helpers that keep canvas shapes and labels readable at the current zoom of
 * Storehouse.Instance.CurrentViewer. Each size is a base value divided by CurrentScale, so it
 * stays the same size on screen. RefreshStroke also colours shapes by the selection state of the
 * BusinessElementAndType stored in their Tag. RefreshLabelPosition turns a label to the angle of a
 * line and places it near the line's midpoint.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;

namespace REX.WoodenConstruction.Main.ExtensionImplementation
{
  static class ExtensionMethods
  {
    /// <summary>
    /// Shapes without a BusinessElementAndType tag are left unchanged. Any exception is swallowed,
    /// which can leave a shape only partly updated.
    /// </summary>
    public static void RefreshStroke(this Shape shape, bool selectable)
    {
      if (shape.Tag == null || !(shape.Tag is BusinessElementAndType))
        return;

      try
      {
        var bet = shape.Tag as BusinessElementAndType;

        // The 2.3 factor for selected elements is used only for ellipses.
        var isSelectedModificator = bet.IsSelected ? 2.3:1;
        if (shape is Line)
        {

          // At scale 2 a line gets 2.8/2 = 1.4. Lines are coloured red or grey whatever the value
          // of selectable.
          shape.StrokeThickness = 2.8 / Storehouse.Instance.CurrentViewer.CurrentScale;
          if (bet.IsSelected)
          {

            shape.Stroke = Brushes.Red;
          }
          else
          {
            shape.Stroke = new SolidColorBrush(Color.FromRgb(127, 127, 127));
          }
        }
        else if (shape is Ellipse)
        {
          // The ellipse marks a BeamSystemFace; if the element is not a face, face is null and the
          // exception that follows is caught below. A selected ellipse at scale 1 gets 3/1*2.3 =
          // 6.9, and it is kept centred on the face's NaviPoint, shifted by the viewer offsets.
          var sourceShape = shape as Ellipse;
          var face = (sourceShape.Tag as BusinessElementAndType).Element as BeamSystemFace;
          sourceShape.StrokeThickness = 3 / Storehouse.Instance.CurrentViewer.CurrentScale * isSelectedModificator;
          Canvas.SetLeft(sourceShape, face.NaviPoint.X - Viewer.XOffset - sourceShape.Width / 2);
          Canvas.SetTop(sourceShape, face.NaviPoint.Y - Viewer.YOffset - sourceShape.Height / 2);
        }
        else
        {
          // Colours change only when selectable is true. Modified roof openings use blue shades,
          // and selected shapes get z-index -1 so they sit above unselected shapes at -2.
          shape.StrokeThickness = 1.3 / Storehouse.Instance.CurrentViewer.CurrentScale;
          if (selectable)
          {
            if (bet.IsSelected)
            {
              if(bet.Element is MainEdgeLoop.RoofOpening && (bet.Element as MainEdgeLoop.RoofOpening).IsModified)
                  shape.Stroke = Brushes.Blue;
              else
                  shape.Stroke = Brushes.Red;
              Panel.SetZIndex(shape, -1);
            }
            else
            {
              if (bet.Element is MainEdgeLoop.RoofOpening && (bet.Element as MainEdgeLoop.RoofOpening).IsModified)
                  shape.Stroke = Brushes.DarkBlue;
              else
                 shape.Stroke = new SolidColorBrush(Color.FromRgb(127, 127, 127));
              Panel.SetZIndex(shape, -2);
            }
          }
        }
      }

      catch (Exception)
      {
      }

    }

    public static void RefreshSize(this TextBlock tb)
    {
      // Skipped when the scale is zero or negative; at scale 1.5 the font becomes 9/1.5 = 6.
      if (Storehouse.Instance.CurrentViewer.CurrentScale > 0)
        tb.FontSize = 9 / Storehouse.Instance.CurrentViewer.CurrentScale;
    }

    public static void RefreshLabelPosition(this TextBlock tb, Line underlyingShape)
    {
      // Runs only once the label is loaded, because it needs ActualWidth and ActualHeight.
      if (tb.IsLoaded)
      {
        double left = 0;
        double top = 0;

        // This branch handles lines drawn left to right, or vertical lines whose Y1 is greater
        // than Y2.
        if (underlyingShape.X1 < underlyingShape.X2 || (underlyingShape.X1 == underlyingShape.X2 && underlyingShape.Y1 > underlyingShape.Y2))
        {
          // For a vertical line the slope is ±infinity, so Atan gives ±90 degrees. The label needs
          // a RotateTransform inside its TransformGroup.
          var angleInDegrees = MathHelper.GetDegrees(Math.Atan((underlyingShape.Y2 - underlyingShape.Y1) / (underlyingShape.X2 - underlyingShape.X1)));
          (((tb.RenderTransform as TransformGroup).Children.Where(child => child is RotateTransform)).ToList()[0] as RotateTransform).Angle = -angleInDegrees;
          Point center = new Point
          {
            X = (underlyingShape.X1 + underlyingShape.X2) / 2,
            Y = (underlyingShape.Y1 + underlyingShape.Y2) / 2
          };
          // With width 40 and height 10: at 0 degrees xDelta is 20 and yDelta is 0; at 45 degrees
          // xDelta is 10 and yDelta is 2.5; at 90 degrees xDelta is 0.
          double xDelta = (tb.ActualWidth/2) * ((90 - Math.Abs(angleInDegrees)) / 90);
          double yDelta = (tb.ActualHeight/2) * (angleInDegrees / 90);

          Point offset = new Point
          {
            X = center.X + xDelta,
            Y = center.Y + yDelta
          };

          left = offset.X;
          top = offset.Y;
        }
        else
        {
          // Lines drawn right to left, and vertical lines with Y1 not greater than Y2, land here.
          var angleInDegrees = MathHelper.GetDegrees(Math.Atan((underlyingShape.Y2 - underlyingShape.Y1) / (underlyingShape.X2 - underlyingShape.X1)));
          (((tb.RenderTransform as TransformGroup).Children.Where(child => child is RotateTransform)).ToList()[0] as RotateTransform).Angle = -angleInDegrees;
          Point center = new Point
          {
            X = (underlyingShape.X1 + underlyingShape.X2) / 2,
            Y = (underlyingShape.Y1 + underlyingShape.Y2) / 2
          };
          double xDelta = (tb.ActualWidth/2) * ((90 - Math.Abs(angleInDegrees)) / 90);
          double yDelta = (tb.ActualHeight/2) * (angleInDegrees / 90);
          Point offset = new Point
          {
            X = center.X + xDelta,
            Y = center.Y + yDelta
          };

          left = offset.X;
          top = offset.Y;
        }

        // The label's top-left corner is placed at the midpoint shifted by the deltas.
        Canvas.SetLeft(tb, left);
        Canvas.SetTop(tb, top);
      }
    }
  }
}
