// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Views): view themes. System themes
// go with the flat views; multi-surface themes, which carry surface configurations, go with the
// multi-surface views.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.DataGrid.Views.Surfaces;

namespace Xceed.Wpf.DataGrid.Views
{
  public enum ChameleonTitleRegionOrientation
  {
    Upward,
    Downward
  }

  public enum ChameleonTitleRegionPosition
  {
    Left,
    Right
  }

  public enum ElementalTitleRegionPosition
  {
    Top,
    Middle,
    Bottom
  }

  public abstract class Theme : DependencyObject
  {
    public static bool IsViewSupported( Type viewType, Type themeType )
    {
      if( !typeof( Theme ).IsAssignableFrom( themeType ) || !typeof( UIViewBase ).IsAssignableFrom( viewType ) )
        return false;

      return typeof( MultiSurfaceTheme ).IsAssignableFrom( themeType ) == typeof( MultiSurfaceViewBase ).IsAssignableFrom( viewType );
    }
  }

  public class ClassicSystemColorTheme : Theme
  {
  }

  public class LunaNormalColorTheme : Theme
  {
  }

  public class LunaHomesteadTheme : Theme
  {
  }

  public class LunaMetallicTheme : Theme
  {
  }

  public class AeroNormalColorTheme : Theme
  {
  }

  public class RoyaleNormalColorTheme : Theme
  {
  }

  public class ZuneNormalColorTheme : Theme
  {
  }

  public abstract class MultiSurfaceTheme : Theme
  {
    public ObservableCollection<SurfaceConfiguration> SurfaceConfigurations
    {
      get { return m_surfaceConfigurations; }
    }

    private readonly ObservableCollection<SurfaceConfiguration> m_surfaceConfigurations = new ObservableCollection<SurfaceConfiguration>();
  }

  public class ChameleonTheme : MultiSurfaceTheme
  {
    public static readonly DependencyProperty GradientDarkColorProperty = DependencyProperty.Register(
      "GradientDarkColor", typeof( Color ), typeof( ChameleonTheme ), new PropertyMetadata( Colors.Black ) );

    public static readonly DependencyProperty GradientLightColorProperty = DependencyProperty.Register(
      "GradientLightColor", typeof( Color ), typeof( ChameleonTheme ), new PropertyMetadata( Colors.White ) );

    public static readonly DependencyProperty TitleRegionOrientationProperty = DependencyProperty.RegisterAttached(
      "TitleRegionOrientation", typeof( ChameleonTitleRegionOrientation ), typeof( ChameleonTheme ),
      new PropertyMetadata( ChameleonTitleRegionOrientation.Upward ) );

    public static readonly DependencyProperty TitleRegionPositionProperty = DependencyProperty.RegisterAttached(
      "TitleRegionPosition", typeof( ChameleonTitleRegionPosition ), typeof( ChameleonTheme ),
      new PropertyMetadata( ChameleonTitleRegionPosition.Left ) );

    public Color GradientDarkColor
    {
      get { return ( Color )this.GetValue( GradientDarkColorProperty ); }
      set { this.SetValue( GradientDarkColorProperty, value ); }
    }

    public Color GradientLightColor
    {
      get { return ( Color )this.GetValue( GradientLightColorProperty ); }
      set { this.SetValue( GradientLightColorProperty, value ); }
    }

    public static ChameleonTitleRegionOrientation GetTitleRegionOrientation( DependencyObject obj )
    {
      return ( ChameleonTitleRegionOrientation )obj.GetValue( TitleRegionOrientationProperty );
    }

    public static ChameleonTitleRegionPosition GetTitleRegionPosition( DependencyObject obj )
    {
      return ( ChameleonTitleRegionPosition )obj.GetValue( TitleRegionPositionProperty );
    }
  }

  // The elemental themes differ only in colours; they share the title position of their surfaces.
  public abstract class ElementalTheme : MultiSurfaceTheme
  {
    public static readonly DependencyProperty TitleRegionPositionProperty = DependencyProperty.RegisterAttached(
      "TitleRegionPosition", typeof( ElementalTitleRegionPosition ), typeof( ElementalTheme ),
      new PropertyMetadata( ElementalTitleRegionPosition.Top ) );

    public static ElementalTitleRegionPosition GetTitleRegionPosition( DependencyObject obj )
    {
      return ( ElementalTitleRegionPosition )obj.GetValue( TitleRegionPositionProperty );
    }
  }

  public class ElementalBlackTheme : ElementalTheme
  {
  }

  public class ElementalBlueTheme : ElementalTheme
  {
  }

  public class ElementalSilverTheme : ElementalTheme
  {
  }
}
