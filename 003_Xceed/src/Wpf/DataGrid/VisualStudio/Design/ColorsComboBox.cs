/*
 * A WPF combo box for picking a Color, filled by reflection with the named colors from Colors,
 * while the user can also type a color string. The Value dependency property is kept in step with
 * the list and the text box in both directions. A new Value selects the matching list entry, or
 * else shows the color as text. Parsable text and list selections each write back to Value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Reflection;
using System.Collections;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public class ColorsComboBox : ComboBox
  {
    public static readonly DependencyProperty ValueProperty;
    static ColorsComboBox()
    {
      // Value binds two-way by default, and every change runs ValueChangedCallback.
      ValueProperty = DependencyProperty.Register( "Value", typeof( Color ), typeof( ColorsComboBox ), new FrameworkPropertyMetadata( Color.FromArgb( 0, 0, 0, 0 ), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback( ValueChangedCallback ) ) );

      DefaultStyleKeyProperty.OverrideMetadata( typeof( ColorsComboBox ), new FrameworkPropertyMetadata( typeof( ColorsComboBox ) ) );
    }

    private ColorConverter m_colorConverter = new ColorConverter();

    public ColorsComboBox()
    {
      // Reflect over the Colors class to get all of the known colors.   
      PropertyInfo[] pInfos = typeof( Colors ).GetProperties( BindingFlags.Static | BindingFlags.Public );

      foreach( PropertyInfo pInfo in pInfos )
      {
        object value = pInfo.GetValue( null, null );

        if( value is Color )
        {
          // Each entry keeps the Color as Key and the color's name as Value, which the two paths
          // set below rely on.
          this.Items.Add( new DictionaryEntry( value, pInfo.Name ) );
        }
      }

      this.DisplayMemberPath = "Value";
      this.SelectedValuePath = "Key";

      IsEditable = true;
    }

    public Color Value
    {
      get
      {
        return ( Color )this.GetValue( ValueProperty );
      }
      set
      {
        this.SetValue( ValueProperty, value );
      }
    }

    private static void ValueChangedCallback( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      var colorsComboBox = ( ColorsComboBox )sender;
      var value = ( Color )e.NewValue;

      // Linear scan where the first entry with an equal color wins, so two names sharing one color
      // always select the earlier one.
      foreach( DictionaryEntry colorEntry in colorsComboBox.Items )
      {
        if( Color.Equals( value, ( Color )colorEntry.Key ) )
        {
          // The user chose one of the know colors from the dropdown list.   
          colorsComboBox.SelectedValue = colorEntry.Key;
          return;
        }
      }

      // The user typed in a color string. Show it in the text box.   
      colorsComboBox.Text = value.ToString();
    }

    protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
    {
      base.OnPropertyChanged( e );

      if( e.Property == ComboBox.TextProperty )
      {
        try
        {
          // Text that does not parse throws FormatException and leaves Value unchanged, so
          // half-typed input is ignored.
          Color value = ( Color )m_colorConverter.ConvertFrom( Text );
          Value = value;
        }
        catch( FormatException )
        {
          // No action required   
        }
      }
    }

    protected override void OnSelectionChanged( SelectionChangedEventArgs e )
    {
      base.OnSelectionChanged( e );

      // With nothing added, as when the selection is cleared, the entry holds the current Value so
      // the check below skips the write.
      DictionaryEntry selectedItem = ( e.AddedItems.Count > 0 ) ? ( DictionaryEntry )e.AddedItems[ 0 ] : new DictionaryEntry( Value, "no change" );

      // Skipping equal values stops a selection made by ValueChangedCallback from setting Value
      // again.
      if( !object.Equals( ( Color )selectedItem.Key, Value ) )
      {
        Value = ( Color )selectedItem.Key;
      }
    }
  }
}
