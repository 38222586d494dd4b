// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Views): the print views, which share
// the table layout properties of TableView.
using System.Windows;

namespace Xceed.Wpf.DataGrid.Views
{
  public abstract class PrintViewBase : ViewBase
  {
    public static readonly DependencyProperty PageStyleProperty = DependencyProperty.Register(
      "PageStyle", typeof( Style ), typeof( PrintViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty ProgressWindowContentTemplateProperty = DependencyProperty.Register(
      "ProgressWindowContentTemplate", typeof( DataTemplate ), typeof( PrintViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty ProgressWindowStyleProperty = DependencyProperty.Register(
      "ProgressWindowStyle", typeof( Style ), typeof( PrintViewBase ), new PropertyMetadata( null ) );
  }

  public class PrintTableView : PrintViewBase
  {
    public static readonly DependencyProperty DetailIndicatorWidthProperty = TableView.DetailIndicatorWidthProperty.AddOwner( typeof( PrintTableView ) );
    public static readonly DependencyProperty FixedColumnCountProperty = TableView.FixedColumnCountProperty.AddOwner( typeof( PrintTableView ) );
    public static readonly DependencyProperty FixedColumnSplitterWidthProperty = TableView.FixedColumnSplitterWidthProperty.AddOwner( typeof( PrintTableView ) );
    public static readonly DependencyProperty GroupLevelIndicatorWidthProperty = TableView.GroupLevelIndicatorWidthProperty.AddOwner( typeof( PrintTableView ) );
    public static readonly DependencyProperty HorizontalGridLineBrushProperty = TableView.HorizontalGridLineBrushProperty.AddOwner( typeof( PrintTableView ) );
    public static readonly DependencyProperty HorizontalGridLineThicknessProperty = TableView.HorizontalGridLineThicknessProperty.AddOwner( typeof( PrintTableView ) );
    public static readonly DependencyProperty ShowFixedColumnSplitterProperty = TableView.ShowFixedColumnSplitterProperty.AddOwner( typeof( PrintTableView ) );
    public static readonly DependencyProperty VerticalGridLineBrushProperty = TableView.VerticalGridLineBrushProperty.AddOwner( typeof( PrintTableView ) );
    public static readonly DependencyProperty VerticalGridLineThicknessProperty = TableView.VerticalGridLineThicknessProperty.AddOwner( typeof( PrintTableView ) );
  }
}
