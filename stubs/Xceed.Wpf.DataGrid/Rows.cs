// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid): rows, cells and the header/footer
// elements a grid view shows (column manager row, group-by controls, insertion row, scroll tip).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.DataGrid
{
  public abstract class Row : Control
  {
    public bool HasValidationError
    {
      get { return Validation.GetHasError( this ); }
    }
  }

  public class ColumnManagerRow : Row
  {
    public static readonly DependencyProperty AllowAutoFilterProperty = DependencyProperty.Register(
      "AllowAutoFilter", typeof( bool ), typeof( ColumnManagerRow ), new FrameworkPropertyMetadata( true ) );

    public static readonly DependencyProperty AllowColumnReorderProperty = DependencyProperty.Register(
      "AllowColumnReorder", typeof( bool ), typeof( ColumnManagerRow ), new FrameworkPropertyMetadata( true ) );

    public static readonly DependencyProperty AllowColumnResizeProperty = DependencyProperty.Register(
      "AllowColumnResize", typeof( bool ), typeof( ColumnManagerRow ), new FrameworkPropertyMetadata( true ) );

    public static readonly DependencyProperty AllowSortProperty = DependencyProperty.Register(
      "AllowSort", typeof( bool ), typeof( ColumnManagerRow ), new FrameworkPropertyMetadata( true ) );

    public bool AllowAutoFilter
    {
      get { return ( bool )this.GetValue( AllowAutoFilterProperty ); }
      set { this.SetValue( AllowAutoFilterProperty, value ); }
    }

    public bool AllowColumnReorder
    {
      get { return ( bool )this.GetValue( AllowColumnReorderProperty ); }
      set { this.SetValue( AllowColumnReorderProperty, value ); }
    }

    public bool AllowColumnResize
    {
      get { return ( bool )this.GetValue( AllowColumnResizeProperty ); }
      set { this.SetValue( AllowColumnResizeProperty, value ); }
    }

    public bool AllowSort
    {
      get { return ( bool )this.GetValue( AllowSortProperty ); }
      set { this.SetValue( AllowSortProperty, value ); }
    }
  }

  public class InsertionRow : Row
  {
  }

  public class DataCell : ContentControl
  {
    // The row is the nearest Row among the cell's visual ancestors.
    public Row ParentRow
    {
      get
      {
        DependencyObject parent = VisualTreeHelper.GetParent( this );
        while( ( parent != null ) && !( parent is Row ) )
        {
          parent = VisualTreeHelper.GetParent( parent );
        }

        return ( Row )parent;
      }
    }

    public bool HasValidationError
    {
      get { return Validation.GetHasError( this ); }
    }
  }

  public class GroupByControl : Control
  {
    public static readonly DependencyProperty AllowGroupingModificationProperty = DependencyProperty.Register(
      "AllowGroupingModification", typeof( bool ), typeof( GroupByControl ), new FrameworkPropertyMetadata( true ) );

    public static readonly DependencyProperty AllowSortProperty = ColumnManagerRow.AllowSortProperty.AddOwner( typeof( GroupByControl ) );

    public static readonly DependencyProperty NoGroupContentProperty = DependencyProperty.Register(
      "NoGroupContent", typeof( object ), typeof( GroupByControl ),
      new FrameworkPropertyMetadata( "No groups" ) );

    public bool AllowGroupingModification
    {
      get { return ( bool )this.GetValue( AllowGroupingModificationProperty ); }
      set { this.SetValue( AllowGroupingModificationProperty, value ); }
    }

    public bool AllowSort
    {
      get { return ( bool )this.GetValue( AllowSortProperty ); }
      set { this.SetValue( AllowSortProperty, value ); }
    }

    public object NoGroupContent
    {
      get { return this.GetValue( NoGroupContentProperty ); }
      set { this.SetValue( NoGroupContentProperty, value ); }
    }
  }

  public class HierarchicalGroupByControl : Control
  {
    public static readonly DependencyProperty AllowGroupingModificationProperty = GroupByControl.AllowGroupingModificationProperty.AddOwner( typeof( HierarchicalGroupByControl ) );

    public static readonly DependencyProperty AllowSortProperty = ColumnManagerRow.AllowSortProperty.AddOwner( typeof( HierarchicalGroupByControl ) );

    public static readonly DependencyProperty NoGroupContentProperty = GroupByControl.NoGroupContentProperty.AddOwner( typeof( HierarchicalGroupByControl ) );

    public bool AllowGroupingModification
    {
      get { return ( bool )this.GetValue( AllowGroupingModificationProperty ); }
      set { this.SetValue( AllowGroupingModificationProperty, value ); }
    }

    public bool AllowSort
    {
      get { return ( bool )this.GetValue( AllowSortProperty ); }
      set { this.SetValue( AllowSortProperty, value ); }
    }

    public object NoGroupContent
    {
      get { return this.GetValue( NoGroupContentProperty ); }
      set { this.SetValue( NoGroupContentProperty, value ); }
    }
  }

  public class ScrollTip : ContentControl
  {
  }
}
