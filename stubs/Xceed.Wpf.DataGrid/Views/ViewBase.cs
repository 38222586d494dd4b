// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Views): the base of the grid views,
// with their theme, glyph templates and the header/footer template collections. A view is a
// framework content element, so styles can target it.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.DataGrid.Views
{
  public abstract class ViewBase : FrameworkContentElement
  {
    public static readonly DependencyProperty ThemeProperty = DependencyProperty.Register(
      "Theme", typeof( Theme ), typeof( ViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty UseDefaultHeadersFootersProperty = DependencyProperty.Register(
      "UseDefaultHeadersFooters", typeof( bool ), typeof( ViewBase ), new PropertyMetadata( true ) );

    private static readonly DependencyPropertyKey FixedHeadersPropertyKey = DependencyProperty.RegisterReadOnly(
      "FixedHeaders", typeof( ObservableCollection<DataTemplate> ), typeof( ViewBase ), new PropertyMetadata( null ) );
    public static readonly DependencyProperty FixedHeadersProperty = FixedHeadersPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey HeadersPropertyKey = DependencyProperty.RegisterReadOnly(
      "Headers", typeof( ObservableCollection<DataTemplate> ), typeof( ViewBase ), new PropertyMetadata( null ) );
    public static readonly DependencyProperty HeadersProperty = HeadersPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey FootersPropertyKey = DependencyProperty.RegisterReadOnly(
      "Footers", typeof( ObservableCollection<DataTemplate> ), typeof( ViewBase ), new PropertyMetadata( null ) );
    public static readonly DependencyProperty FootersProperty = FootersPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey FixedFootersPropertyKey = DependencyProperty.RegisterReadOnly(
      "FixedFooters", typeof( ObservableCollection<DataTemplate> ), typeof( ViewBase ), new PropertyMetadata( null ) );
    public static readonly DependencyProperty FixedFootersProperty = FixedFootersPropertyKey.DependencyProperty;

    public static readonly DependencyProperty AscendingSortGlyphProperty = DependencyProperty.Register(
      "AscendingSortGlyph", typeof( DataTemplate ), typeof( ViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty DescendingSortGlyphProperty = DependencyProperty.Register(
      "DescendingSortGlyph", typeof( DataTemplate ), typeof( ViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty AutoFilterGlyphProperty = DependencyProperty.Register(
      "AutoFilterGlyph", typeof( DataTemplate ), typeof( ViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty CollapseGroupGlyphProperty = DependencyProperty.Register(
      "CollapseGroupGlyph", typeof( DataTemplate ), typeof( ViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty ExpandGroupGlyphProperty = DependencyProperty.Register(
      "ExpandGroupGlyph", typeof( DataTemplate ), typeof( ViewBase ), new PropertyMetadata( null ) );

    protected ViewBase()
    {
      this.SetValue( FixedHeadersPropertyKey, new ObservableCollection<DataTemplate>() );
      this.SetValue( HeadersPropertyKey, new ObservableCollection<DataTemplate>() );
      this.SetValue( FootersPropertyKey, new ObservableCollection<DataTemplate>() );
      this.SetValue( FixedFootersPropertyKey, new ObservableCollection<DataTemplate>() );
    }

    public Theme Theme
    {
      get { return ( Theme )this.GetValue( ThemeProperty ); }
      set { this.SetValue( ThemeProperty, value ); }
    }

    public bool UseDefaultHeadersFooters
    {
      get { return ( bool )this.GetValue( UseDefaultHeadersFootersProperty ); }
      set { this.SetValue( UseDefaultHeadersFootersProperty, value ); }
    }

    public ObservableCollection<DataTemplate> FixedHeaders
    {
      get { return ( ObservableCollection<DataTemplate> )this.GetValue( FixedHeadersProperty ); }
    }

    public ObservableCollection<DataTemplate> Headers
    {
      get { return ( ObservableCollection<DataTemplate> )this.GetValue( HeadersProperty ); }
    }

    public ObservableCollection<DataTemplate> Footers
    {
      get { return ( ObservableCollection<DataTemplate> )this.GetValue( FootersProperty ); }
    }

    public ObservableCollection<DataTemplate> FixedFooters
    {
      get { return ( ObservableCollection<DataTemplate> )this.GetValue( FixedFootersProperty ); }
    }
  }

  public abstract class UIViewBase : ViewBase
  {
    public static readonly DependencyProperty ShowScrollTipProperty = DependencyProperty.Register(
      "ShowScrollTip", typeof( bool ), typeof( UIViewBase ), new PropertyMetadata( false ) );

    public static readonly DependencyProperty ScrollTipContentTemplateProperty = DependencyProperty.Register(
      "ScrollTipContentTemplate", typeof( DataTemplate ), typeof( UIViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty ScrollTipContentTemplateSelectorProperty = DependencyProperty.Register(
      "ScrollTipContentTemplateSelector", typeof( DataTemplateSelector ), typeof( UIViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty AutoFilterDropDownGlyphProperty = DependencyProperty.Register(
      "AutoFilterDropDownGlyph", typeof( DataTemplate ), typeof( UIViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty CurrentItemGlyphProperty = DependencyProperty.Register(
      "CurrentItemGlyph", typeof( DataTemplate ), typeof( UIViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty EditingRowGlyphProperty = DependencyProperty.Register(
      "EditingRowGlyph", typeof( DataTemplate ), typeof( UIViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty InsertionRowGlyphProperty = DependencyProperty.Register(
      "InsertionRowGlyph", typeof( DataTemplate ), typeof( UIViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty ValidationErrorGlyphProperty = DependencyProperty.Register(
      "ValidationErrorGlyph", typeof( DataTemplate ), typeof( UIViewBase ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty DropMarkOrientationProperty = DependencyProperty.Register(
      "DropMarkOrientation", typeof( Orientation ), typeof( UIViewBase ), new PropertyMetadata( Orientation.Vertical ) );

    public static readonly DependencyProperty DropMarkPenProperty = DependencyProperty.Register(
      "DropMarkPen", typeof( Pen ), typeof( UIViewBase ), new PropertyMetadata( null ) );

    public bool ShowScrollTip
    {
      get { return ( bool )this.GetValue( ShowScrollTipProperty ); }
      set { this.SetValue( ShowScrollTipProperty, value ); }
    }
  }
}
