// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid): grid columns, their collection
// (indexed by position or by field name) and the column width value.
using System.Collections.ObjectModel;
using System.Windows;
using Xceed.Wpf.DataGrid.ValidationRules;

namespace Xceed.Wpf.DataGrid
{
  public struct ColumnWidth
  {
    public ColumnWidth( double value )
    {
      m_value = value;
    }

    public double Value
    {
      get { return m_value; }
    }

    private readonly double m_value;
  }

  public class ColumnCollection : ObservableCollection<Column>
  {
    public Column this[ string fieldName ]
    {
      get
      {
        foreach( Column column in this )
        {
          if( column.FieldName == fieldName )
            return column;
        }

        return null;
      }
    }
  }

  public class Column : DependencyObject
  {
    public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(
      "FieldName", typeof( string ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
      "Title", typeof( object ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty TitleTemplateProperty = DependencyProperty.Register(
      "TitleTemplate", typeof( DataTemplate ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty TitleTemplateSelectorProperty = DependencyProperty.Register(
      "TitleTemplateSelector", typeof( System.Windows.Controls.DataTemplateSelector ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
      "Visible", typeof( bool ), typeof( Column ), new PropertyMetadata( true ) );

    public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
      "Width", typeof( ColumnWidth ), typeof( Column ), new PropertyMetadata( new ColumnWidth( 125d ) ) );

    public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register(
      "MinWidth", typeof( double ), typeof( Column ), new PropertyMetadata( 0d ) );

    public static readonly DependencyProperty MaxWidthProperty = DependencyProperty.Register(
      "MaxWidth", typeof( double ), typeof( Column ), new PropertyMetadata( double.PositiveInfinity ) );

    public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
      "ReadOnly", typeof( bool ), typeof( Column ), new PropertyMetadata( false ) );

    public static readonly DependencyProperty IsMainColumnProperty = DependencyProperty.Register(
      "IsMainColumn", typeof( bool ), typeof( Column ), new PropertyMetadata( false ) );

    public static readonly DependencyProperty ShowInColumnChooserProperty = DependencyProperty.Register(
      "ShowInColumnChooser", typeof( bool ), typeof( Column ), new PropertyMetadata( true ) );

    public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register(
      "TextTrimming", typeof( TextTrimming ), typeof( Column ), new PropertyMetadata( TextTrimming.None ) );

    public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(
      "TextWrapping", typeof( TextWrapping ), typeof( Column ), new PropertyMetadata( TextWrapping.NoWrap ) );

    public static readonly DependencyProperty CellContentTemplateProperty = DependencyProperty.Register(
      "CellContentTemplate", typeof( DataTemplate ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty CellContentTemplateSelectorProperty = DependencyProperty.Register(
      "CellContentTemplateSelector", typeof( System.Windows.Controls.DataTemplateSelector ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty CellEditorProperty = DependencyProperty.Register(
      "CellEditor", typeof( object ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty CellErrorStyleProperty = DependencyProperty.Register(
      "CellErrorStyle", typeof( Style ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty GroupValueTemplateProperty = DependencyProperty.Register(
      "GroupValueTemplate", typeof( DataTemplate ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty AutoFilterControlStyleProperty = DependencyProperty.Register(
      "AutoFilterControlStyle", typeof( Style ), typeof( Column ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty GroupValueTemplateSelectorProperty = DependencyProperty.Register(
      "GroupValueTemplateSelector", typeof( System.Windows.Controls.DataTemplateSelector ), typeof( Column ), new PropertyMetadata( null ) );

    public string FieldName
    {
      get { return ( string )this.GetValue( FieldNameProperty ); }
      set { this.SetValue( FieldNameProperty, value ); }
    }

    public object Title
    {
      get { return this.GetValue( TitleProperty ); }
      set { this.SetValue( TitleProperty, value ); }
    }

    public bool Visible
    {
      get { return ( bool )this.GetValue( VisibleProperty ); }
      set { this.SetValue( VisibleProperty, value ); }
    }

    public ColumnWidth Width
    {
      get { return ( ColumnWidth )this.GetValue( WidthProperty ); }
      set { this.SetValue( WidthProperty, value ); }
    }

    public double MinWidth
    {
      get { return ( double )this.GetValue( MinWidthProperty ); }
      set { this.SetValue( MinWidthProperty, value ); }
    }

    public double MaxWidth
    {
      get { return ( double )this.GetValue( MaxWidthProperty ); }
      set { this.SetValue( MaxWidthProperty, value ); }
    }

    public bool ReadOnly
    {
      get { return ( bool )this.GetValue( ReadOnlyProperty ); }
      set { this.SetValue( ReadOnlyProperty, value ); }
    }

    public bool IsMainColumn
    {
      get { return ( bool )this.GetValue( IsMainColumnProperty ); }
      set { this.SetValue( IsMainColumnProperty, value ); }
    }

    public bool ShowInColumnChooser
    {
      get { return ( bool )this.GetValue( ShowInColumnChooserProperty ); }
      set { this.SetValue( ShowInColumnChooserProperty, value ); }
    }

    public TextTrimming TextTrimming
    {
      get { return ( TextTrimming )this.GetValue( TextTrimmingProperty ); }
      set { this.SetValue( TextTrimmingProperty, value ); }
    }

    public TextWrapping TextWrapping
    {
      get { return ( TextWrapping )this.GetValue( TextWrappingProperty ); }
      set { this.SetValue( TextWrappingProperty, value ); }
    }

    public DataTemplate CellContentTemplate
    {
      get { return ( DataTemplate )this.GetValue( CellContentTemplateProperty ); }
      set { this.SetValue( CellContentTemplateProperty, value ); }
    }

    public Collection<CellValidationRule> CellValidationRules
    {
      get { return m_cellValidationRules; }
    }

    private readonly Collection<CellValidationRule> m_cellValidationRules = new Collection<CellValidationRule>();
  }
}
