/*
 * Feature connector for the surface provider. It publishes itself as the ISelectedModelItemChanged
 * service, so the policy can raise grid selection changes and every provider can subscribe to them
 * through the editing context.
 */
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public class DesignTimeSurfaceConnector : FeatureConnector<DesignTimeSurfaceProvider>, ISelectedModelItemChanged
  {
    public DesignTimeSurfaceConnector( FeatureManager manager )
      : base( manager )
    {
      this.Context.Services.Publish<ISelectedModelItemChanged>( this );
    }

    public void InvokeSelectedModelItemChanged( SelectedModelItemChangedEventArgs e )
    {
      // With no subscribers, nothing is raised.
      if( this.SelectedModelItemChanged != null )
      {
        this.SelectedModelItemChanged( this, e );
      }
    }

    public event System.EventHandler<SelectedModelItemChangedEventArgs> SelectedModelItemChanged;
  }
}
