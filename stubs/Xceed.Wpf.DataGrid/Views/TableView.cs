// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Views): the table view and its
// column stretch modes.
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.DataGrid.Views
{
  public enum ColumnStretchMode
  {
    None,
    First,
    Last,
    All
  }

  public class TableView : UIViewBase
  {
    public static readonly DependencyProperty CanScrollHorizontallyProperty = DependencyProperty.RegisterAttached(
      "CanScrollHorizontally", typeof( bool ), typeof( TableView ), new FrameworkPropertyMetadata( true ) );

    public static readonly DependencyProperty ColumnStretchModeProperty = DependencyProperty.Register(
      "ColumnStretchMode", typeof( ColumnStretchMode ), typeof( TableView ), new PropertyMetadata( ColumnStretchMode.None ) );

    public static readonly DependencyProperty ColumnStretchMinWidthProperty = DependencyProperty.Register(
      "ColumnStretchMinWidth", typeof( double ), typeof( TableView ), new PropertyMetadata( 50d ) );

    public static readonly DependencyProperty DetailIndicatorWidthProperty = DependencyProperty.Register(
      "DetailIndicatorWidth", typeof( double ), typeof( TableView ), new PropertyMetadata( 20d ) );

    public static readonly DependencyProperty FixedColumnCountProperty = DependencyProperty.Register(
      "FixedColumnCount", typeof( int ), typeof( TableView ), new PropertyMetadata( 0 ) );

    public static readonly DependencyProperty FixedColumnDropMarkPenProperty = DependencyProperty.Register(
      "FixedColumnDropMarkPen", typeof( Pen ), typeof( TableView ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty FixedColumnSplitterWidthProperty = DependencyProperty.Register(
      "FixedColumnSplitterWidth", typeof( double ), typeof( TableView ), new PropertyMetadata( 5d ) );

    public static readonly DependencyProperty GroupLevelIndicatorWidthProperty = DependencyProperty.Register(
      "GroupLevelIndicatorWidth", typeof( double ), typeof( TableView ), new PropertyMetadata( 20d ) );

    public static readonly DependencyProperty HorizontalGridLineBrushProperty = DependencyProperty.Register(
      "HorizontalGridLineBrush", typeof( Brush ), typeof( TableView ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty HorizontalGridLineThicknessProperty = DependencyProperty.Register(
      "HorizontalGridLineThickness", typeof( double ), typeof( TableView ), new PropertyMetadata( 1d ) );

    public static readonly DependencyProperty IsAlternatingRowStyleEnabledProperty = DependencyProperty.Register(
      "IsAlternatingRowStyleEnabled", typeof( bool ), typeof( TableView ), new PropertyMetadata( false ) );

    public static readonly DependencyProperty RowSelectorPaneWidthProperty = DependencyProperty.Register(
      "RowSelectorPaneWidth", typeof( double ), typeof( TableView ), new PropertyMetadata( 20d ) );

    public static readonly DependencyProperty ShowFixedColumnSplitterProperty = DependencyProperty.Register(
      "ShowFixedColumnSplitter", typeof( bool ), typeof( TableView ), new PropertyMetadata( true ) );

    public static readonly DependencyProperty ShowRowSelectorPaneProperty = DependencyProperty.Register(
      "ShowRowSelectorPane", typeof( bool ), typeof( TableView ), new PropertyMetadata( true ) );

    public static readonly DependencyProperty VerticalGridLineBrushProperty = DependencyProperty.Register(
      "VerticalGridLineBrush", typeof( Brush ), typeof( TableView ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty VerticalGridLineThicknessProperty = DependencyProperty.Register(
      "VerticalGridLineThickness", typeof( double ), typeof( TableView ), new PropertyMetadata( 1d ) );

    public static void SetCanScrollHorizontally( DependencyObject obj, bool value )
    {
      obj.SetValue( CanScrollHorizontallyProperty, value );
    }

    public ColumnStretchMode ColumnStretchMode
    {
      get { return ( ColumnStretchMode )this.GetValue( ColumnStretchModeProperty ); }
      set { this.SetValue( ColumnStretchModeProperty, value ); }
    }

    public double ColumnStretchMinWidth
    {
      get { return ( double )this.GetValue( ColumnStretchMinWidthProperty ); }
      set { this.SetValue( ColumnStretchMinWidthProperty, value ); }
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

    public bool IsAlternatingRowStyleEnabled
    {
      get { return ( bool )this.GetValue( IsAlternatingRowStyleEnabledProperty ); }
      set { this.SetValue( IsAlternatingRowStyleEnabledProperty, value ); }
    }

    public double RowSelectorPaneWidth
    {
      get { return ( double )this.GetValue( RowSelectorPaneWidthProperty ); }
      set { this.SetValue( RowSelectorPaneWidthProperty, value ); }
    }

    public bool ShowFixedColumnSplitter
    {
      get { return ( bool )this.GetValue( ShowFixedColumnSplitterProperty ); }
      set { this.SetValue( ShowFixedColumnSplitterProperty, value ); }
    }

    public bool ShowRowSelectorPane
    {
      get { return ( bool )this.GetValue( ShowRowSelectorPaneProperty ); }
      set { this.SetValue( ShowRowSelectorPaneProperty, value ); }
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
