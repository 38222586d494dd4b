// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Views): the card views.
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.DataGrid.Views
{
  public class CardView : UIViewBase
  {
    public static readonly DependencyProperty AllowCardResizeProperty = DependencyProperty.Register(
      "AllowCardResize", typeof( bool ), typeof( CardView ), new PropertyMetadata( true ) );

    public static readonly DependencyProperty CardWidthProperty = DependencyProperty.Register(
      "CardWidth", typeof( double ), typeof( CardView ), new PropertyMetadata( 200d ) );

    public static readonly DependencyProperty CardTitleBackgroundProperty = DependencyProperty.Register(
      "CardTitleBackground", typeof( Brush ), typeof( CardView ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty CardTitleForegroundProperty = DependencyProperty.Register(
      "CardTitleForeground", typeof( Brush ), typeof( CardView ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty CardTitleTemplateProperty = DependencyProperty.Register(
      "CardTitleTemplate", typeof( DataTemplate ), typeof( CardView ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty InsertionCardTitleTemplateProperty = DependencyProperty.Register(
      "InsertionCardTitleTemplate", typeof( DataTemplate ), typeof( CardView ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty StatCardTitleTemplateProperty = DependencyProperty.Register(
      "StatCardTitleTemplate", typeof( DataTemplate ), typeof( CardView ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty HideEmptyCellsProperty = DependencyProperty.Register(
      "HideEmptyCells", typeof( bool ), typeof( CardView ), new PropertyMetadata( false ) );

    public static readonly DependencyProperty SeparatorLinePenProperty = DependencyProperty.Register(
      "SeparatorLinePen", typeof( Pen ), typeof( CardView ), new PropertyMetadata( null ) );

    public bool AllowCardResize
    {
      get { return ( bool )this.GetValue( AllowCardResizeProperty ); }
      set { this.SetValue( AllowCardResizeProperty, value ); }
    }

    public double CardWidth
    {
      get { return ( double )this.GetValue( CardWidthProperty ); }
      set { this.SetValue( CardWidthProperty, value ); }
    }

    public Brush CardTitleBackground
    {
      get { return ( Brush )this.GetValue( CardTitleBackgroundProperty ); }
      set { this.SetValue( CardTitleBackgroundProperty, value ); }
    }

    public Brush CardTitleForeground
    {
      get { return ( Brush )this.GetValue( CardTitleForegroundProperty ); }
      set { this.SetValue( CardTitleForegroundProperty, value ); }
    }

    public bool HideEmptyCells
    {
      get { return ( bool )this.GetValue( HideEmptyCellsProperty ); }
      set { this.SetValue( HideEmptyCellsProperty, value ); }
    }

    public Pen SeparatorLinePen
    {
      get { return ( Pen )this.GetValue( SeparatorLinePenProperty ); }
      set { this.SetValue( SeparatorLinePenProperty, value ); }
    }
  }

  public class CompactCardView : CardView
  {
  }
}
