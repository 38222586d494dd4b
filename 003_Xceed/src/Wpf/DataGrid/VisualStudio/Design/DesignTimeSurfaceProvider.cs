/*
 * Adorns each item supplied by DesignTimeSurfacePolicy. The adornment is a background control and
 * a DesignTimeSurfaceControl stacked in one adorner panel that covers the adorned content. The
 * surface starts at reduced opacity. The provider subscribes to the ISelectedModelItemChanged
 * service published by DesignTimeSurfaceConnector and makes its surface fully opaque while its own
 * item is the announced selection. Deactivate unsubscribes and drops the surface and item
 * references.
 */
using System;
using System.Windows.Media;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Policies;
using System.Windows.Controls;
using System.Windows;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  [ UsesItemPolicy( typeof( DesignTimeSurfacePolicy ) ) ]
  [ FeatureConnector( typeof( DesignTimeSurfaceConnector ) ) ]
  public class DesignTimeSurfaceProvider : AdornerProvider
  {
    /// <summary>
    /// Opacity of the surface while its grid is not the announced selection.
    /// </summary>
    private static readonly double     UnselectedOpacity = 0.7;

    #region Members
    private ModelItem                                   m_modelItem;
    private DesignTimeSurfaceControl                    m_surface;
    private EventHandler<SelectedModelItemChangedEventArgs> m_selectedModelItemChangedHandler;
    /// <summary>
    /// Created with the provider and reused. Deactivate only clears its children.
    /// </summary>
    private AdornerPanel                               m_adornerPanel = new AdornerPanel();
    #endregion

    public DesignTimeSurfaceProvider()
      : base()
    {
    }

    protected override void Activate ( ModelItem item, System.Windows.DependencyObject view )
    {
      base.Activate( item, view );

      m_surface = new DesignTimeSurfaceControl( this.Context, item );
      m_surface.Opacity = UnselectedOpacity;

      DesignTimeSurfaceBackgroundControl backgroundControl = new DesignTimeSurfaceBackgroundControl();

      AdornerPlacementCollection placements = new AdornerPlacementCollection();
      // Size factors of 1.0 with zero offsets and positions at zero offsets make both controls
      // cover the adorned content exactly. Both share this one placement collection.
      placements.SizeRelativeToContentHeight( 1.0, 0.0 );
      placements.SizeRelativeToContentWidth( 1.0, 0.0 );
      placements.PositionRelativeToContentHeight( 0.0, 0.0 );
      placements.PositionRelativeToContentWidth( 0.0, 0.0 );
      AdornerPanel.SetPlacements( backgroundControl, placements );
      AdornerPanel.SetPlacements( m_surface, placements );

      AdornerPanel.SetHorizontalStretch( backgroundControl, AdornerStretch.Stretch );
      AdornerPanel.SetVerticalStretch( backgroundControl, AdornerStretch.Stretch );
      AdornerPanel.SetHorizontalStretch( m_surface, AdornerStretch.Stretch );
      AdornerPanel.SetVerticalStretch( m_surface, AdornerStretch.Stretch );

      // The background is added first, so the surface is drawn on top of it.
      m_adornerPanel.Children.Add( backgroundControl );
      m_adornerPanel.Children.Add( m_surface );
     
      this.Adorners.Add( m_adornerPanel );

      m_modelItem = item;

      // GetRequiredService throws if the connector has not published the service.
      ISelectedModelItemChanged selectedModelItemChanged = this.Context.Services.GetRequiredService<ISelectedModelItemChanged>();
      m_selectedModelItemChangedHandler = new System.EventHandler<SelectedModelItemChangedEventArgs>( this.OnSelectedModelItemChanged );
      selectedModelItemChanged.SelectedModelItemChanged += m_selectedModelItemChangedHandler;
    }

    protected override void Deactivate ()
    {
      base.Deactivate();

      // GetService is used here, so deactivation continues even when the service is no longer
      // available.
      ISelectedModelItemChanged selectedModelItemChanged = this.Context.Services.GetService<ISelectedModelItemChanged>();

      if( selectedModelItemChanged != null )
      {
        selectedModelItemChanged.SelectedModelItemChanged -= m_selectedModelItemChangedHandler;
      }

      m_selectedModelItemChangedHandler = null;

      m_adornerPanel.Children.Clear();
      m_surface = null;
      m_modelItem = null;
    }

    private void OnSelectedModelItemChanged ( object sender, SelectedModelItemChangedEventArgs e )
    {
      if( m_surface != null )
      {
        // Reference comparison. A null selection, or another grid, falls to the unselected
        // opacity.
        if( e.SelectedModelItem == m_modelItem )
        {
          m_surface.Opacity = 1.0;
        }
        else
        {
          m_surface.Opacity = DesignTimeSurfaceProvider.UnselectedOpacity;
        }
      }
    }
  }
}
