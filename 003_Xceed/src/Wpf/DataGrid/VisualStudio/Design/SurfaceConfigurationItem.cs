/*
 * Holds the designer-side editing state for one surface configuration of a 3D cardflow view. That
 * state covers the surfaces it applies to (left, center, right, back), the regions it uses (image,
 * title, data) and the theme-specific title-region position and orientation. The constructor
 * decodes the surfaces flags and the configuration's type from an optional model item into boolean
 * properties, then loads theme values for the current theme from the shared
 * DataGridConfigurationData. When that data object reports a ThemeType change, the theme values
 * are reloaded and the dirty flags cleared. UpdateSurfaceConfigurationMI later writes only the
 * edited theme values back to a model item.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Windows.Design.Model;
using System.Collections.Generic;
using Xceed.Wpf.DataGrid.Views;
using Xceed.Wpf.DataGrid.Views.Surfaces;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public class SurfaceConfigurationItem : INotifyPropertyChanged
  {
    bool                                      m_isBackSurface = false;
    bool                                      m_isCenterSurface = false;
    bool                                      m_isLeftSurface = false;
    bool                                      m_isRightSurface = false;
    /// <summary>
    /// Set by the TitleRegionOrientation and TitleRegionPosition setters and reset by
    /// InitializeThemeProperties; UpdateSurfaceConfigurationMI writes a theme value only while its
    /// flag is set.
    /// </summary>
    bool                                      m_titleRegionOrientationDirty = false;
    bool                                      m_titleRegionPositionDirty = false;
    bool                                      m_useDataRegion = false;
    bool                                      m_useImageRegion = false;
    bool                                      m_useTitleRegion = false;
    DataGridConfigurationData                 m_data;
    /// <summary>
    /// Null when built with the one-argument constructor, in which case theme values always come
    /// from dependency property defaults.
    /// </summary>
    Microsoft.Windows.Design.Model.ModelItem m_surfaceConfigurationMI;
    /// <summary>
    /// Null means the value is unknown, which IsTitleRegionOrientationUnknown reports.
    /// </summary>
    ChameleonTitleRegionOrientation?          m_titleRegionOrientation = null;
    /// <summary>
    /// Stored as int so one field can hold either an ElementalTitleRegionPosition or a
    /// ChameleonTitleRegionPosition; the theme decides which enum it is cast back to.
    /// </summary>
    int?                                      m_titleRegionPosition = null;
    string                                    m_name = "";
    Visibility                                m_titleRegionOrientationVisibility = Visibility.Collapsed;

    /// <summary>
    /// Without a model item all surface and region flags stay false, Name stays empty and theme
    /// values take their defaults.
    /// </summary>
    public SurfaceConfigurationItem( DataGridConfigurationData dataGridConfigurationData )
      : this( dataGridConfigurationData, null )
    {
    }

    public SurfaceConfigurationItem( DataGridConfigurationData dataGridConfigurationData, ModelItem surfaceConfigurationMI )
    {
      m_data = dataGridConfigurationData;
      // Subscribed before anything is read so that later ThemeType changes rerun
      // InitializeThemeProperties.
      m_data.PropertyChanged += m_data_PropertyChanged;

      if( surfaceConfigurationMI != null )
      {
        m_surfaceConfigurationMI = surfaceConfigurationMI;

        // Surfaces is tested bit by bit below. For example a value with LeftSurface and
        // RightSurface set yields IsLeftSurface and IsRightSurface true and Name "Left, Right".
        CardflowView3DSurfaces surfaces = ( CardflowView3DSurfaces )surfaceConfigurationMI.Properties[ CardflowView3D.SurfacesProperty ].Value.GetCurrentValue();

        // Each surface setter rebuilds Name, so after these four assignments Name lists every set
        // surface.
        this.IsBackSurface = ( ( surfaces & CardflowView3DSurfaces.BackSurface ) == CardflowView3DSurfaces.BackSurface );
        this.IsLeftSurface = ( ( surfaces & CardflowView3DSurfaces.LeftSurface ) == CardflowView3DSurfaces.LeftSurface );
        this.IsCenterSurface = ( ( surfaces & CardflowView3DSurfaces.CenterSurface ) == CardflowView3DSurfaces.CenterSurface );
        this.IsRightSurface = ( ( surfaces & CardflowView3DSurfaces.RightSurface ) == CardflowView3DSurfaces.RightSurface );

        // Compared with ==, so only these exact types set regions; any other item type leaves all
        // three region flags false.
        if( surfaceConfigurationMI.ItemType == typeof( ImageSurfaceConfiguration ) )
        {
          this.UseImageRegion = true;
        }
        else if( surfaceConfigurationMI.ItemType == typeof( TitleSurfaceConfiguration ) )
        {
          this.UseTitleRegion = true;
        }
        else if( surfaceConfigurationMI.ItemType == typeof( DataSurfaceConfiguration ) )
        {
          this.UseDataRegion = true;
        }
        else if( surfaceConfigurationMI.ItemType == typeof( ImageAndDataSurfaceConfiguration ) )
        {
          this.UseImageRegion = true;
          this.UseDataRegion = true;
        }
        else if( surfaceConfigurationMI.ItemType == typeof( ImageAndTitleSurfaceConfiguration ) )
        {
          this.UseImageRegion = true;
          this.UseTitleRegion = true;
        }
        else if( surfaceConfigurationMI.ItemType == typeof( TitleAndDataSurfaceConfiguration ) )
        {
          this.UseTitleRegion = true;
          this.UseDataRegion = true;
        }
        else if( surfaceConfigurationMI.ItemType == typeof( CompleteSurfaceConfiguration ) )
        {
          this.UseDataRegion = true;
          this.UseImageRegion = true;
          this.UseTitleRegion = true;
        }
      }

      // Runs after the region flags are set, so its ShouldEnableTitleRegionPosition notification
      // already reflects them.
      InitializeThemeProperties();
    }

    /// <summary>
    /// Derived from the three region flags; their setters raise the notification through
    /// UpdateHasRegions.
    /// </summary>
    public bool HasRegions
    {
      get
      {
        return this.UseDataRegion || this.UseImageRegion || this.UseTitleRegion;
      }
    }

    void UpdateHasRegions()
    {
      OnPropertyChanged( "HasRegions" );
    }

    public bool IsBackSurface
    {
      get
      {
        return m_isBackSurface;
      }
      set
      {
        m_isBackSurface = value;
        UpdateName();
        OnPropertyChanged( "IsBackSurface" );
      }
    }

    public bool IsCenterSurface
    {
      get
      {
        return m_isCenterSurface;
      }
      set
      {
        m_isCenterSurface = value;
        UpdateName();
        OnPropertyChanged( "IsCenterSurface" );
      }
    }

    public bool IsLeftSurface
    {
      get
      {
        return m_isLeftSurface;
      }
      set
      {
        m_isLeftSurface = value;
        UpdateName();
        OnPropertyChanged( "IsLeftSurface" );
      }
    }

    public bool IsRightSurface
    {
      get
      {
        return m_isRightSurface;
      }
      set
      {
        m_isRightSurface = value;
        UpdateName();
        OnPropertyChanged( "IsRightSurface" );
      }
    }
    /// <summary>
    /// Shared by all instances and built on first read; the names are the display text for each
    /// orientation.
    /// </summary>
    private static Dictionary<ChameleonTitleRegionOrientation, String> s_chameleonTitleRegionOrientationList;

    public Dictionary<ChameleonTitleRegionOrientation, String> TitleRegionOrientationList
    {
      get
      {
        if( s_chameleonTitleRegionOrientationList == null )
        {
          s_chameleonTitleRegionOrientationList = new Dictionary<ChameleonTitleRegionOrientation, String>();
          s_chameleonTitleRegionOrientationList.Add( ChameleonTitleRegionOrientation.Upward, "Upward" );
          s_chameleonTitleRegionOrientationList.Add( ChameleonTitleRegionOrientation.Downward, "Downward" );
        }

        return s_chameleonTitleRegionOrientationList;
      }
    }

    /// <summary>
    /// Marks the value dirty on every set, even when it is unchanged, so it will be written back.
    /// </summary>
    public ChameleonTitleRegionOrientation? TitleRegionOrientation
    {
      get
      {
        return m_titleRegionOrientation;
      }
      set
      {
        m_titleRegionOrientation = value;
        m_titleRegionOrientationDirty = true;
        OnPropertyChanged( "TitleRegionOrientation" );
      }
    }

    public bool IsTitleRegionOrientationUnknown
    {
      get
      {
        return !this.TitleRegionOrientation.HasValue;
      }
    }

    public Visibility TitleRegionOrientationVisibility
    {
      get
      {
        return m_titleRegionOrientationVisibility;
      }
    }

    /// <summary>
    /// The orientation editor is shown only when the current theme derives from ChameleonTheme.
    /// </summary>
    void UpdateTitleRegionOrientationVisibility()
    {
      if( typeof( ChameleonTheme ).IsAssignableFrom( m_data.GetValidThemeType() ) )
      {
        m_titleRegionOrientationVisibility = Visibility.Visible;
      }
      else
      {
        m_titleRegionOrientationVisibility = Visibility.Collapsed;
      }
      OnPropertyChanged( "TitleRegionOrientationVisibility" );
    }

    private static Dictionary<int, String> s_chameleonTitleRegionPositionList;
    private static Dictionary<int, String> s_elementalTitleRegionPositionList;

    /// <summary>
    /// Default theme and the three Elemental themes get Top/Middle/Bottom, Chameleon-derived themes
    /// get Left/Right, and any other theme gets null. Keys are the enum values as int so they match
    /// TitleRegionPosition.
    /// </summary>
    public Dictionary<int, String> TitleRegionPositionList
    {
      get
      {
        Type themeType = m_data.GetValidThemeType();

        if( ( themeType == ViewManager.DefaultThemeType) || typeof( ElementalBlackTheme ).IsAssignableFrom( themeType ) || typeof( ElementalBlueTheme ).IsAssignableFrom( themeType ) || typeof( ElementalSilverTheme ).IsAssignableFrom( themeType ) )
        {
          if( s_elementalTitleRegionPositionList == null )
          {
            s_elementalTitleRegionPositionList = new Dictionary<int, string>();
            s_elementalTitleRegionPositionList.Add( ( int )ElementalTitleRegionPosition.Top, "Top" );
            s_elementalTitleRegionPositionList.Add( ( int )ElementalTitleRegionPosition.Middle, "Middle" );
            s_elementalTitleRegionPositionList.Add( ( int )ElementalTitleRegionPosition.Bottom, "Bottom" );
          }
          return s_elementalTitleRegionPositionList;
        }
        else if( typeof( ChameleonTheme ).IsAssignableFrom( themeType ) )
        {
          if( s_chameleonTitleRegionPositionList == null )
          {
            s_chameleonTitleRegionPositionList = new Dictionary<int, string>();
            s_chameleonTitleRegionPositionList.Add( ( int )ChameleonTitleRegionPosition.Left, "Left" );
            s_chameleonTitleRegionPositionList.Add( ( int )ChameleonTitleRegionPosition.Right, "Right" );
          }
          return s_chameleonTitleRegionPositionList;
        }

        return null;
      }
    }

    /// <summary>
    /// Marked dirty on every set, like TitleRegionOrientation.
    /// </summary>
    public int? TitleRegionPosition
    {
      get
      {
        return m_titleRegionPosition;
      }
      set
      {
        m_titleRegionPosition = value;
        m_titleRegionPositionDirty = true;
        OnPropertyChanged( "TitleRegionPosition" );
      }
    }

    public bool IsTitleRegionPositionUnknown
    {
      get
      {
        return !this.TitleRegionPosition.HasValue;
      }
    }

    /// <summary>
    /// Requires the title region; for themes not derived from ChameleonTheme it also requires that
    /// the data region is off. Example: title plus data gives false under an Elemental theme and
    /// true under Chameleon.
    /// </summary>
    public bool ShouldEnableTitleRegionPosition
    {
      get
      {
        bool shouldEnableTitleRegionPosition = this.UseTitleRegion;
        if( shouldEnableTitleRegionPosition && !typeof( ChameleonTheme ).IsAssignableFrom( this.m_data.GetValidThemeType() ) )
        {
          shouldEnableTitleRegionPosition = !this.UseDataRegion;
        }
        return shouldEnableTitleRegionPosition;
      }
    }

    public bool UseDataRegion
    {
      get
      {
        return m_useDataRegion;
      }
      set
      {
        m_useDataRegion = value;
        UpdateHasRegions();
        OnPropertyChanged( "UseDataRegion" );
        // ShouldEnableTitleRegionPosition reads UseDataRegion, so its notification follows;
        // UseImageRegion is not read there and raises no such notification.
        OnPropertyChanged( "ShouldEnableTitleRegionPosition" );
      }
    }

    public bool UseImageRegion
    {
      get
      {
        return m_useImageRegion;
      }
      set
      {
        m_useImageRegion = value;
        UpdateHasRegions();
        OnPropertyChanged( "UseImageRegion" );
      }
    }

    public bool UseTitleRegion
    {
      get
      {
        return m_useTitleRegion;
      }
      set
      {
        m_useTitleRegion = value;
        UpdateHasRegions();
        OnPropertyChanged( "UseTitleRegion" );
        OnPropertyChanged( "ShouldEnableTitleRegionPosition" );
      }
    }

    public string Name
    {
      get
      {
        return m_name;
      }
    }

    /// <summary>
    /// Builds a comma-separated list in the fixed order Left, Center, Right, Back, whatever order
    /// the flags were set in.
    /// </summary>
    private void UpdateName()
    {
      m_name = "";

      if( m_isLeftSurface ) m_name += "Left, ";
      if( m_isCenterSurface ) m_name += "Center, ";
      if( m_isRightSurface ) m_name += "Right, ";
      if( m_isBackSurface ) m_name += "Back, ";

      // Drops the trailing ", ". Example: center and back give "Center, Back, " and then "Center,
      // Back"; no surfaces leaves "".
      if( m_name.Length > 0 ) m_name = m_name.Substring( 0, m_name.Length - 2 );

      OnPropertyChanged( "Name" );
    }

    /// <summary>
    /// Writes to the item passed in, not to the stored one. Themes are checked in the order Black,
    /// Blue, Silver, Chameleon and the first assignable one wins; the stored int is cast back to
    /// that theme's enum. Returns true when at least one property was set; themes matching none
    /// write nothing and return false. Dirty flags are not reset here.
    /// </summary>
    public bool UpdateSurfaceConfigurationMI( Microsoft.Windows.Design.Model.ModelItem surfaceConfigurationMI )
    {
      bool bDirty = false;

      Type themeType = m_data.GetValidThemeType();

      if( typeof( ElementalBlackTheme ).IsAssignableFrom( themeType ) )
      {
        if( m_titleRegionPositionDirty )
        {
          surfaceConfigurationMI.Properties[ ElementalBlackTheme.TitleRegionPositionProperty ].SetValue( ( ElementalTitleRegionPosition )this.TitleRegionPosition );
          bDirty = true;
        }
      }
      else if( typeof( ElementalBlueTheme ).IsAssignableFrom( themeType ) )
      {
        if( m_titleRegionPositionDirty )
        {
          surfaceConfigurationMI.Properties[ ElementalBlueTheme.TitleRegionPositionProperty ].SetValue( ( ElementalTitleRegionPosition )this.TitleRegionPosition );
          bDirty = true;
        }
      }
      else if( typeof( ElementalSilverTheme ).IsAssignableFrom( themeType ) )
      {
        if( m_titleRegionPositionDirty )
        {
          surfaceConfigurationMI.Properties[ ElementalSilverTheme.TitleRegionPositionProperty ].SetValue( ( ElementalTitleRegionPosition )this.TitleRegionPosition );
          bDirty = true;
        }
      }
      else if( typeof( ChameleonTheme ).IsAssignableFrom( themeType ) )
      {
        if( m_titleRegionPositionDirty )
        {
          surfaceConfigurationMI.Properties[ ChameleonTheme.TitleRegionPositionProperty ].SetValue( ( ChameleonTitleRegionPosition )this.TitleRegionPosition );
          bDirty = true;
        }
        if( m_titleRegionOrientationDirty )
        {
          surfaceConfigurationMI.Properties[ ChameleonTheme.TitleRegionOrientationProperty ].SetValue( this.TitleRegionOrientation.Value );
          bDirty = true;
        }
      }

      return bDirty;
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Copied into nothing; the handler is read twice, once for the null test and once for the
    /// call.
    /// </summary>
    protected void OnPropertyChanged( string propertyName )
    {
      if( PropertyChanged != null )
        PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
    }
    /// <summary>
    /// Only ThemeType matters, because the position list, the visibility and both theme values
    /// depend on it. Reinitializing resets the dirty flags, so edits not yet written are dropped.
    /// </summary>
    void m_data_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      if( e.PropertyName == "ThemeType" )
      {
        OnPropertyChanged( "TitleRegionPositionList" );
        this.InitializeThemeProperties();
      }
    }

    /// <summary>
    /// Clears both values and dirty flags, then loads them either from dependency property defaults
    /// or from the stored model item's current object, and finally raises notifications for
    /// everything derived from the theme.
    /// </summary>
    private void InitializeThemeProperties()
    {
      Type themeType = m_data.GetValidThemeType();

      ModelItem surfaceConfigurationMI = m_surfaceConfigurationMI;

      if( themeType == ViewManager.DefaultThemeType )
      {
        // The default theme takes the defaults branch. The field keeps the model item, so later
        // theme changes read it again.
        surfaceConfigurationMI = null;
      }

      m_titleRegionOrientation = null;
      m_titleRegionOrientationDirty = false;
      m_titleRegionPosition = null;
      m_titleRegionPositionDirty = false;

      if( surfaceConfigurationMI == null )
      {
        // The default theme uses the ElementalBlackTheme default; a theme matching no branch keeps
        // both values null (unknown).
        if( typeof( ElementalBlackTheme ).IsAssignableFrom( themeType ) || ( themeType == ViewManager.DefaultThemeType) )
        {
          m_titleRegionPosition = ( int )ElementalBlackTheme.TitleRegionPositionProperty.DefaultMetadata.DefaultValue;
        }
        else if( typeof( ElementalBlueTheme ).IsAssignableFrom( themeType ) )
        {
          m_titleRegionPosition = ( int )ElementalBlueTheme.TitleRegionPositionProperty.DefaultMetadata.DefaultValue;
        }
        else if( typeof( ElementalSilverTheme ).IsAssignableFrom( themeType ) )
        {
          m_titleRegionPosition = ( int )ElementalSilverTheme.TitleRegionPositionProperty.DefaultMetadata.DefaultValue;
        }
        else if( typeof( ChameleonTheme ).IsAssignableFrom( themeType ) )
        {
          m_titleRegionPosition = ( int )ChameleonTheme.TitleRegionPositionProperty.DefaultMetadata.DefaultValue;
          m_titleRegionOrientation = ( ChameleonTitleRegionOrientation )ChameleonTheme.TitleRegionOrientationProperty.DefaultMetadata.DefaultValue;
        }
      }
      else
      {
        // If the current value is not a DependencyObject, or an attached value has an unexpected
        // type, the value stays null and is shown as unknown.
        DependencyObject surfaceConfigurationDO = surfaceConfigurationMI.GetCurrentValue() as DependencyObject;
        if( surfaceConfigurationDO != null )
        {
          object propertyValue;
          if( typeof( ElementalBlackTheme ).IsAssignableFrom( themeType ) )
          {
            propertyValue = ElementalBlackTheme.GetTitleRegionPosition( surfaceConfigurationDO );
            if( propertyValue is ElementalTitleRegionPosition )
            {
              m_titleRegionPosition = ( int )propertyValue;
            }
          }
          else if( typeof( ElementalBlueTheme ).IsAssignableFrom( themeType ) )
          {
            propertyValue = ElementalBlueTheme.GetTitleRegionPosition( surfaceConfigurationDO );
            if( propertyValue is ElementalTitleRegionPosition )
            {
              m_titleRegionPosition = ( int )propertyValue;
            }
          }
          else if( typeof( ElementalSilverTheme ).IsAssignableFrom( themeType ) )
          {
            propertyValue = ElementalSilverTheme.GetTitleRegionPosition( surfaceConfigurationDO );
            if( propertyValue is ElementalTitleRegionPosition )
            {
              m_titleRegionPosition = ( int )propertyValue;
            }
          }
          else if( typeof( ChameleonTheme ).IsAssignableFrom( themeType ) )
          {
            propertyValue = ChameleonTheme.GetTitleRegionPosition( surfaceConfigurationDO );
            if( propertyValue is ChameleonTitleRegionPosition )
            {
              m_titleRegionPosition = ( int )propertyValue;
            }
            propertyValue = ChameleonTheme.GetTitleRegionOrientation( surfaceConfigurationDO );
            if( propertyValue is ChameleonTitleRegionOrientation )
            {
              m_titleRegionOrientation = ( ChameleonTitleRegionOrientation )propertyValue;
            }
          }
        }
      }

      // Raised after all fields are loaded so listeners read consistent values.
      UpdateTitleRegionOrientationVisibility();

      OnPropertyChanged( "TitleRegionPosition" );
      OnPropertyChanged( "TitleRegionOrientation" );
      OnPropertyChanged( "ShouldEnableTitleRegionPosition" );
    }
  }
}
