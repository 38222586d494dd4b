// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid): the grid control, an items control
// with selection, a column collection, the grid-wide options as dependency properties and item
// editing through its item collection.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ViewBase = Xceed.Wpf.DataGrid.Views.ViewBase;

namespace Xceed.Wpf.DataGrid
{
  public class DataGridControl : MultiSelector
  {
    public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
      "View", typeof( ViewBase ), typeof( DataGridControl ), new FrameworkPropertyMetadata( null ) );

    public static readonly DependencyProperty AutoCreateColumnsProperty = DependencyProperty.Register(
      "AutoCreateColumns", typeof( bool ), typeof( DataGridControl ), new FrameworkPropertyMetadata( true ) );

    public static readonly DependencyProperty CellEditorDisplayConditionsProperty = DependencyProperty.Register(
      "CellEditorDisplayConditions", typeof( CellEditorDisplayConditions ), typeof( DataGridControl ),
      new FrameworkPropertyMetadata( CellEditorDisplayConditions.None ) );

    public static readonly DependencyProperty CellErrorStyleProperty = DependencyProperty.Register(
      "CellErrorStyle", typeof( Style ), typeof( DataGridControl ), new FrameworkPropertyMetadata( null ) );

    public static readonly DependencyProperty DefaultGroupConfigurationProperty = DependencyProperty.Register(
      "DefaultGroupConfiguration", typeof( object ), typeof( DataGridControl ), new FrameworkPropertyMetadata( null ) );

    public static readonly DependencyProperty EditTriggersProperty = DependencyProperty.Register(
      "EditTriggers", typeof( EditTriggers ), typeof( DataGridControl ),
      new FrameworkPropertyMetadata( EditTriggers.BeginEditCommand | EditTriggers.ClickOnCurrentCell | EditTriggers.ActivationGesture ) );

    public static readonly DependencyProperty IsDeleteCommandEnabledProperty = DependencyProperty.Register(
      "IsDeleteCommandEnabled", typeof( bool ), typeof( DataGridControl ), new FrameworkPropertyMetadata( false ) );

    public static readonly DependencyProperty ItemScrollingBehaviorProperty = DependencyProperty.Register(
      "ItemScrollingBehavior", typeof( ItemScrollingBehavior ), typeof( DataGridControl ),
      new FrameworkPropertyMetadata( ItemScrollingBehavior.Immediate ) );

    public static readonly DependencyProperty NavigationBehaviorProperty = DependencyProperty.Register(
      "NavigationBehavior", typeof( NavigationBehavior ), typeof( DataGridControl ),
      new FrameworkPropertyMetadata( NavigationBehavior.CellOnly ) );

    public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
      "ReadOnly", typeof( bool ), typeof( DataGridControl ), new FrameworkPropertyMetadata( false ) );

    public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
      "SelectionMode", typeof( SelectionMode ), typeof( DataGridControl ),
      new FrameworkPropertyMetadata( SelectionMode.Extended, OnSelectionModeChanged ) );

    public static readonly DependencyProperty UpdateSourceTriggerProperty = DependencyProperty.Register(
      "UpdateSourceTrigger", typeof( DataGridUpdateSourceTrigger ), typeof( DataGridControl ),
      new FrameworkPropertyMetadata( DataGridUpdateSourceTrigger.RowEndingEdit ) );

    public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
      "CurrentItem", typeof( object ), typeof( DataGridControl ), new FrameworkPropertyMetadata( null ) );

    public DataGridControl()
    {
      this.CanSelectMultipleItems = true;
    }

    public ViewBase View
    {
      get { return ( ViewBase )this.GetValue( ViewProperty ); }
      set { this.SetValue( ViewProperty, value ); }
    }

    public bool AutoCreateColumns
    {
      get { return ( bool )this.GetValue( AutoCreateColumnsProperty ); }
      set { this.SetValue( AutoCreateColumnsProperty, value ); }
    }

    public object CurrentItem
    {
      get { return this.GetValue( CurrentItemProperty ); }
      set { this.SetValue( CurrentItemProperty, value ); }
    }

    public ColumnCollection Columns
    {
      get { return m_columns; }
    }

    public bool HasValidationError
    {
      get { return Validation.GetHasError( this ); }
    }

    public bool IsBeingEdited
    {
      get { return ( ( IEditableCollectionView )this.Items ).IsEditingItem; }
    }

    public void EndEdit()
    {
      IEditableCollectionView items = this.Items;
      if( items.IsEditingItem )
      {
        items.CommitEdit();
      }
    }

    public void CancelEdit()
    {
      IEditableCollectionView items = this.Items;
      if( items.IsEditingItem && items.CanCancelEdit )
      {
        items.CancelEdit();
      }
    }

    private static void OnSelectionModeChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      ( ( DataGridControl )sender ).CanSelectMultipleItems = ( ( SelectionMode )e.NewValue != SelectionMode.Single );
    }

    private readonly ColumnCollection m_columns = new ColumnCollection();
  }
}
