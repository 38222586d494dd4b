/*
 * Compares WPF brushes by their values rather than by reference. The Brush overload matches on the
 * exact runtime type of both brushes and sends gradient brushes to their own overloads. Those
 * overloads check their own geometry first, then share one check of gradient settings and stops.
 * Radii, opacity and stop offsets are compared with the DoubleUtil.AreClose tolerance, while
 * colors, points and enums must match exactly. Brushes of different types compare as not equal.
 */
using System.Windows.Media;
using System.Windows;
using System;
using Xceed.Utils.Math;

namespace Xceed.Utils.Wpf
{
  public static class Media
  {
    public static bool Equals( Brush brush1, Brush brush2 )
    {
      // Two nulls are equal, and a null against a brush is not.
      if( brush1 == null || brush2 == null )
        return ( brush1 == brush2 );

      bool areEqual = false;
      Type type = brush1.GetType();
      // GetType is compared for equality, so a brush whose type is derived from one of these does
      // not enter that branch. A type mismatch leaves areEqual false.
      if( type == typeof( SolidColorBrush ) )
      {
        if( brush2.GetType() == typeof( SolidColorBrush ) )
          areEqual = System.Windows.Media.Color.Equals( ( ( SolidColorBrush )brush1 ).Color, ( ( SolidColorBrush )brush2 ).Color );
      }
      else if( type == typeof( LinearGradientBrush ) )
      {
        if( brush2.GetType() == typeof( LinearGradientBrush ) )
          areEqual = Media.Equals( ( LinearGradientBrush )brush1, ( LinearGradientBrush )brush2 );
      }
      else if( type == typeof( RadialGradientBrush ) )
      {
        if( brush2.GetType() == typeof( RadialGradientBrush ) )
          areEqual = Media.Equals( ( RadialGradientBrush )brush1, ( RadialGradientBrush )brush2 );
      }
      else if( type == typeof( TileBrush ) )
      {
        areEqual = object.Equals( brush1, brush2 );
      }

      return areEqual;
    }

    public static bool Equals( LinearGradientBrush brush1, LinearGradientBrush brush2 )
    {
      if( brush1 == null || brush2 == null )
        return ( brush1 == brush2 );

      // Point.Equals compares the coordinates exactly, with no tolerance, unlike the radius and
      // offset checks.
      if( !Point.Equals( brush1.StartPoint, brush2.StartPoint ) )
        return false;

      if( !Point.Equals( brush1.EndPoint, brush2.EndPoint ) )
        return false;

      return ( Media.AreBaseGradientBrushesEqual( brush1, brush2 ) );
    }

    public static bool Equals( RadialGradientBrush brush1, RadialGradientBrush brush2 )
    {
      if( brush1 == null || brush2 == null )
        return ( brush1 == brush2 );

      if( !Point.Equals( brush1.Center, brush2.Center ) )
        return false;

      if( !Point.Equals( brush1.GradientOrigin, brush2.GradientOrigin ) )
        return false;

      if( !DoubleUtil.AreClose( brush1.RadiusX, brush2.RadiusX ) )
        return false;

      if( !DoubleUtil.AreClose( brush1.RadiusY, brush2.RadiusY ) )
        return false;

      return Media.AreBaseGradientBrushesEqual( brush1, brush2 );
    }

    /// <summary>
    /// Each caller has already returned on null, so these throws only guard direct misuse.
    /// </summary>
    private static bool AreBaseGradientBrushesEqual( GradientBrush brush1, GradientBrush brush2 )
    {
      if( brush1 == null )
        throw new ArgumentNullException( "brush1" );

      if( brush2 == null )
        throw new ArgumentNullException( "brush2" );

      if( brush1.ColorInterpolationMode != brush2.ColorInterpolationMode )
        return false;

      if( brush1.MappingMode != brush2.MappingMode )
        return false;

      if( !DoubleUtil.AreClose( brush1.Opacity, brush2.Opacity ) )
        return false;

      if( brush1.SpreadMethod != brush2.SpreadMethod )
        return false;

      // Stops are paired by index, so the same stops listed in a different order count as
      // different.
      if( brush1.GradientStops.Count != brush2.GradientStops.Count )
        return false;

      for( int index = 0; index < brush1.GradientStops.Count; index++ )
      {
        if( !System.Windows.Media.Color.Equals( brush1.GradientStops[ index ].Color, brush2.GradientStops[ index ].Color ) )
          return false;

        // Offsets of 0.5 and 0.5000001 differ by 1E-07, which is below the tolerance, so the two
        // stops still match.
        if( !DoubleUtil.AreClose( brush1.GradientStops[ index ].Offset, brush2.GradientStops[ index ].Offset ) )
          return false;
      }

      return true;
    }
  }
}
