// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Views): the multi-surface views,
// the card-flow 3D view with its camera and card layout properties, and the surfaces a surface
// configuration applies to.
using System;
using System.Windows;

namespace Xceed.Wpf.DataGrid.Views
{
  [Flags]
  public enum CardflowView3DSurfaces
  {
    None = 0,
    Left = 1,
    Center = 2,
    Right = 4,
    Back = 8,
    LeftSurface = Left,
    CenterSurface = Center,
    RightSurface = Right,
    BackSurface = Back
  }

  public abstract class MultiSurfaceViewBase : UIViewBase
  {
  }

  public class CardflowView3D : MultiSurfaceViewBase
  {
    public static readonly DependencyProperty SurfacesProperty = DependencyProperty.RegisterAttached(
      "Surfaces", typeof( CardflowView3DSurfaces ), typeof( CardflowView3D ), new PropertyMetadata( CardflowView3DSurfaces.None ) );

    public static readonly DependencyProperty IsCardFlippingEnabledProperty = DependencyProperty.Register(
      "IsCardFlippingEnabled", typeof( bool ), typeof( CardflowView3D ), new PropertyMetadata( true ) );

    public static readonly DependencyProperty CameraLooksAtOriginOnXProperty = DependencyProperty.Register(
      "CameraLooksAtOriginOnX", typeof( bool ), typeof( CardflowView3D ), new PropertyMetadata( false ) );

    public static readonly DependencyProperty CameraLooksAtOriginOnYProperty = DependencyProperty.Register(
      "CameraLooksAtOriginOnY", typeof( bool ), typeof( CardflowView3D ), new PropertyMetadata( false ) );

    public static readonly DependencyProperty CameraRevolutionXAngleProperty = DependencyProperty.Register(
      "CameraRevolutionXAngle", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty CameraRevolutionYAngleProperty = DependencyProperty.Register(
      "CameraRevolutionYAngle", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty CameraXOffsetProperty = DependencyProperty.Register(
      "CameraXOffset", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty CameraYOffsetProperty = DependencyProperty.Register(
      "CameraYOffset", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty CameraZOffsetProperty = DependencyProperty.Register(
      "CameraZOffset", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty CardHeightToViewportRatioProperty = DependencyProperty.Register(
      "CardHeightToViewportRatio", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0.5 ) );

    public static readonly DependencyProperty CenterCardXAngleProperty = DependencyProperty.Register(
      "CenterCardXAngle", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty CenterCardYAngleProperty = DependencyProperty.Register(
      "CenterCardYAngle", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty FieldOfViewProperty = DependencyProperty.Register(
      "FieldOfView", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 45d ) );

    public static readonly DependencyProperty ShowReflectionsProperty = DependencyProperty.Register(
      "ShowReflections", typeof( bool ), typeof( CardflowView3D ), new PropertyMetadata( true ) );

    public static readonly DependencyProperty SideCardsCountProperty = DependencyProperty.Register(
      "SideCardsCount", typeof( int ), typeof( CardflowView3D ), new PropertyMetadata( 3 ) );

    public static readonly DependencyProperty SideCardsXAngleProperty = DependencyProperty.Register(
      "SideCardsXAngle", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty SideCardsXOffsetProperty = DependencyProperty.Register(
      "SideCardsXOffset", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty SideCardsXSpacingProperty = DependencyProperty.Register(
      "SideCardsXSpacing", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0.5 ) );

    public static readonly DependencyProperty SideCardsYAngleProperty = DependencyProperty.Register(
      "SideCardsYAngle", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 45d ) );

    public static readonly DependencyProperty SideCardsZOffsetProperty = DependencyProperty.Register(
      "SideCardsZOffset", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty SideCardsZSpacingProperty = DependencyProperty.Register(
      "SideCardsZSpacing", typeof( double ), typeof( CardflowView3D ), new PropertyMetadata( 0d ) );

    public static void SetSurfaces( DependencyObject obj, CardflowView3DSurfaces value )
    {
      obj.SetValue( SurfacesProperty, value );
    }

    public bool IsCardFlippingEnabled
    {
      get { return ( bool )this.GetValue( IsCardFlippingEnabledProperty ); }
      set { this.SetValue( IsCardFlippingEnabledProperty, value ); }
    }

    public bool CameraLooksAtOriginOnX
    {
      get { return ( bool )this.GetValue( CameraLooksAtOriginOnXProperty ); }
      set { this.SetValue( CameraLooksAtOriginOnXProperty, value ); }
    }

    public bool CameraLooksAtOriginOnY
    {
      get { return ( bool )this.GetValue( CameraLooksAtOriginOnYProperty ); }
      set { this.SetValue( CameraLooksAtOriginOnYProperty, value ); }
    }

    public double CameraRevolutionXAngle
    {
      get { return ( double )this.GetValue( CameraRevolutionXAngleProperty ); }
      set { this.SetValue( CameraRevolutionXAngleProperty, value ); }
    }

    public double CameraRevolutionYAngle
    {
      get { return ( double )this.GetValue( CameraRevolutionYAngleProperty ); }
      set { this.SetValue( CameraRevolutionYAngleProperty, value ); }
    }

    public double CameraXOffset
    {
      get { return ( double )this.GetValue( CameraXOffsetProperty ); }
      set { this.SetValue( CameraXOffsetProperty, value ); }
    }

    public double CameraYOffset
    {
      get { return ( double )this.GetValue( CameraYOffsetProperty ); }
      set { this.SetValue( CameraYOffsetProperty, value ); }
    }

    public double CameraZOffset
    {
      get { return ( double )this.GetValue( CameraZOffsetProperty ); }
      set { this.SetValue( CameraZOffsetProperty, value ); }
    }

    public double CardHeightToViewportRatio
    {
      get { return ( double )this.GetValue( CardHeightToViewportRatioProperty ); }
      set { this.SetValue( CardHeightToViewportRatioProperty, value ); }
    }

    public double CenterCardXAngle
    {
      get { return ( double )this.GetValue( CenterCardXAngleProperty ); }
      set { this.SetValue( CenterCardXAngleProperty, value ); }
    }

    public double CenterCardYAngle
    {
      get { return ( double )this.GetValue( CenterCardYAngleProperty ); }
      set { this.SetValue( CenterCardYAngleProperty, value ); }
    }

    public double FieldOfView
    {
      get { return ( double )this.GetValue( FieldOfViewProperty ); }
      set { this.SetValue( FieldOfViewProperty, value ); }
    }

    public bool ShowReflections
    {
      get { return ( bool )this.GetValue( ShowReflectionsProperty ); }
      set { this.SetValue( ShowReflectionsProperty, value ); }
    }

    public int SideCardsCount
    {
      get { return ( int )this.GetValue( SideCardsCountProperty ); }
      set { this.SetValue( SideCardsCountProperty, value ); }
    }

    public double SideCardsXAngle
    {
      get { return ( double )this.GetValue( SideCardsXAngleProperty ); }
      set { this.SetValue( SideCardsXAngleProperty, value ); }
    }

    public double SideCardsXOffset
    {
      get { return ( double )this.GetValue( SideCardsXOffsetProperty ); }
      set { this.SetValue( SideCardsXOffsetProperty, value ); }
    }

    public double SideCardsXSpacing
    {
      get { return ( double )this.GetValue( SideCardsXSpacingProperty ); }
      set { this.SetValue( SideCardsXSpacingProperty, value ); }
    }

    public double SideCardsYAngle
    {
      get { return ( double )this.GetValue( SideCardsYAngleProperty ); }
      set { this.SetValue( SideCardsYAngleProperty, value ); }
    }

    public double SideCardsZOffset
    {
      get { return ( double )this.GetValue( SideCardsZOffsetProperty ); }
      set { this.SetValue( SideCardsZOffsetProperty, value ); }
    }

    public double SideCardsZSpacing
    {
      get { return ( double )this.GetValue( SideCardsZSpacingProperty ); }
      set { this.SetValue( SideCardsZSpacingProperty, value ); }
    }
  }
}
