// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Views): the print views, which share
// the table layout properties of TableView.
using System.Windows;
using System.Windows.Media;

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

    public Style PageStyle
    {
      get { return ( Style )this.GetValue( PageStyleProperty ); }
      set { this.SetValue( PageStyleProperty, value ); }
    }

    public DataTemplate ProgressWindowContentTemplate
    {
      get { return ( DataTemplate )this.GetValue( ProgressWindowContentTemplateProperty ); }
      set { this.SetValue( ProgressWindowContentTemplateProperty, value ); }
    }

    public Style ProgressWindowStyle
    {
      get { return ( Style )this.GetValue( ProgressWindowStyleProperty ); }
      set { this.SetValue( ProgressWindowStyleProperty, value ); }
    }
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

    public double DetailIndicatorWidth
    {
      get { return ( double )this.GetValue( DetailIndicatorWidthProperty ); }
      set { this.SetValue( DetailIndicatorWidthProperty, value ); }
    }

    public int FixedColumnCount
    {
      get { return ( int )this.GetValue( FixedColumnCountProperty ); }
      set { this.SetValue( FixedColumnCountProperty, value ); }
    }

    public double FixedColumnSplitterWidth
    {
      get { return ( double )this.GetValue( FixedColumnSplitterWidthProperty ); }
      set { this.SetValue( FixedColumnSplitterWidthProperty, value ); }
    }

    public double GroupLevelIndicatorWidth
    {
      get { return ( double )this.GetValue( GroupLevelIndicatorWidthProperty ); }
      set { this.SetValue( GroupLevelIndicatorWidthProperty, value ); }
    }

    public Brush HorizontalGridLineBrush
    {
      get { return ( Brush )this.GetValue( HorizontalGridLineBrushProperty ); }
      set { this.SetValue( HorizontalGridLineBrushProperty, value ); }
    }

    public double HorizontalGridLineThickness
    {
      get { return ( double )this.GetValue( HorizontalGridLineThicknessProperty ); }
      set { this.SetValue( HorizontalGridLineThicknessProperty, value ); }
    }

    public bool ShowFixedColumnSplitter
    {
      get { return ( bool )this.GetValue( ShowFixedColumnSplitterProperty ); }
      set { this.SetValue( ShowFixedColumnSplitterProperty, value ); }
    }

    public Brush VerticalGridLineBrush
    {
      get { return ( Brush )this.GetValue( VerticalGridLineBrushProperty ); }
      set { this.SetValue( VerticalGridLineBrushProperty, value ); }
    }

    public double VerticalGridLineThickness
    {
      get { return ( double )this.GetValue( VerticalGridLineThicknessProperty ); }
      set { this.SetValue( VerticalGridLineThicknessProperty, value ); }
    }
  }
}
