/*
 * Design-time surface drawn over a data grid. It shows the executing assembly's version and flags
 * when its default content no longer fits. Its Configure button opens the configuration form for
 * the grid. The editing context and grid item passed to the constructor are kept only for that
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using System.Reflection;
using Xceed.Utils.Wpf;
using Microsoft.Windows.Design;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  /// <summary> 
  /// Interaction logic for DesignTimeSurfaceControl.xaml
  /// </summary>
  public partial class DesignTimeSurfaceControl : UserControl
  {
    #region Members
    private EditingContext m_editingContext;
    private ModelItem    m_gridModelItem;
    #endregion

    #region Static members
    /// <summary>
    /// Defaults to false. It is recomputed on every render size change.
    /// </summary>
    public static readonly DependencyProperty ShowAlternativeContentProperty =
      DependencyProperty.Register( "ShowAlternativeContent", typeof( bool ), typeof( DesignTimeSurfaceControl ), new UIPropertyMetadata( false ) );
    #endregion

    #region Constructors
    public DesignTimeSurfaceControl ( EditingContext editingContext, ModelItem gridModelItem )
    {
      this.InitializeComponent();

      m_editingContext = editingContext;
      m_gridModelItem  = gridModelItem;
      
      // The text is "v" followed directly by the version from the assembly's name.
      versionNoTextBlock.Text = string.Concat( "v", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version );
    }
    #endregion

    #region Public Properties
    public bool ShowAlternativeContent
    {
      get
      {
        return (bool)GetValue( DesignTimeSurfaceControl.ShowAlternativeContentProperty );
      }
      set
      {
        SetValue( DesignTimeSurfaceControl.ShowAlternativeContentProperty, value );
      }
    }
    #endregion

    protected override void OnRenderSizeChanged ( SizeChangedInfo sizeInfo )
    {
      base.OnRenderSizeChanged( sizeInfo );

      // The default content's current rendered size is compared with the new size. If either
      // dimension is larger, the alternative content is flagged. Example: content 200 wide in a
      // control resized to 150 sets the flag to true.
      if (   ( this.defaultContent.ActualHeight > sizeInfo.NewSize.Height )
          || ( this.defaultContent.ActualWidth > sizeInfo.NewSize.Width ) )
      {
        this.ShowAlternativeContent = true;
        return;
      }

      this.ShowAlternativeContent = false;
    }

    private void Configure_Click( object sender, RoutedEventArgs e )
    {
      // The grid becomes the only selection before the form opens. ShowDialog blocks until the
      // form closes.
      SelectionOperations.SelectOnly( m_editingContext, m_gridModelItem );
      ConfigurationForm configurationForm = new ConfigurationForm( m_editingContext, m_gridModelItem );
      configurationForm.ShowDialog();
    }
  }
}
