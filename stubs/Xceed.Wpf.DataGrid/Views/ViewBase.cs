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

    public DataTemplate AscendingSortGlyph
    {
      get { return ( DataTemplate )this.GetValue( AscendingSortGlyphProperty ); }
      set { this.SetValue( AscendingSortGlyphProperty, value ); }
    }

    public DataTemplate DescendingSortGlyph
    {
      get { return ( DataTemplate )this.GetValue( DescendingSortGlyphProperty ); }
      set { this.SetValue( DescendingSortGlyphProperty, value ); }
    }

    public DataTemplate AutoFilterGlyph
    {
      get { return ( DataTemplate )this.GetValue( AutoFilterGlyphProperty ); }
      set { this.SetValue( AutoFilterGlyphProperty, value ); }
    }

    public DataTemplate CollapseGroupGlyph
    {
      get { return ( DataTemplate )this.GetValue( CollapseGroupGlyphProperty ); }
      set { this.SetValue( CollapseGroupGlyphProperty, value ); }
    }

    public DataTemplate ExpandGroupGlyph
    {
      get { return ( DataTemplate )this.GetValue( ExpandGroupGlyphProperty ); }
      set { this.SetValue( ExpandGroupGlyphProperty, value ); }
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

    public DataTemplate ScrollTipContentTemplate
    {
      get { return ( DataTemplate )this.GetValue( ScrollTipContentTemplateProperty ); }
      set { this.SetValue( ScrollTipContentTemplateProperty, value ); }
    }

    public DataTemplateSelector ScrollTipContentTemplateSelector
    {
      get { return ( DataTemplateSelector )this.GetValue( ScrollTipContentTemplateSelectorProperty ); }
      set { this.SetValue( ScrollTipContentTemplateSelectorProperty, value ); }
    }

    public DataTemplate AutoFilterDropDownGlyph
    {
      get { return ( DataTemplate )this.GetValue( AutoFilterDropDownGlyphProperty ); }
      set { this.SetValue( AutoFilterDropDownGlyphProperty, value ); }
    }

    public DataTemplate CurrentItemGlyph
    {
      get { return ( DataTemplate )this.GetValue( CurrentItemGlyphProperty ); }
      set { this.SetValue( CurrentItemGlyphProperty, value ); }
    }

    public DataTemplate EditingRowGlyph
    {
      get { return ( DataTemplate )this.GetValue( EditingRowGlyphProperty ); }
      set { this.SetValue( EditingRowGlyphProperty, value ); }
    }

    public DataTemplate InsertionRowGlyph
    {
      get { return ( DataTemplate )this.GetValue( InsertionRowGlyphProperty ); }
      set { this.SetValue( InsertionRowGlyphProperty, value ); }
    }

    public DataTemplate ValidationErrorGlyph
    {
      get { return ( DataTemplate )this.GetValue( ValidationErrorGlyphProperty ); }
      set { this.SetValue( ValidationErrorGlyphProperty, value ); }
    }

    public Orientation DropMarkOrientation
    {
      get { return ( Orientation )this.GetValue( DropMarkOrientationProperty ); }
      set { this.SetValue( DropMarkOrientationProperty, value ); }
    }

    public Pen DropMarkPen
    {
      get { return ( Pen )this.GetValue( DropMarkPenProperty ); }
      set { this.SetValue( DropMarkPenProperty, value ); }
    }
  }
}
