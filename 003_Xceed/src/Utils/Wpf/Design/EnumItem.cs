/*
 * Wraps one enum value as a WPF dependency object with a display name and an IsSet flag, so
 * bindings can show whether all of that value's bits are present in a combined flags value passed
 * as an int.
 */
using System.Windows;

namespace Xceed.Utils.Wpf.Design
{
  public class EnumItem : DependencyObject
  {
    public static readonly DependencyProperty NameProperty = 
      DependencyProperty.Register( "Name", typeof( string ), typeof( EnumItem ), new UIPropertyMetadata( null ) );
    public static readonly DependencyProperty IsSetProperty = 
      DependencyProperty.Register( "IsSet", typeof( bool ), typeof( EnumItem ), new UIPropertyMetadata( false ) );
    public static readonly DependencyProperty ValueProperty = 
      DependencyProperty.Register( "Value", typeof( object ), typeof( EnumItem ), new UIPropertyMetadata( null ) );

    public EnumItem( string name, int currentEnumValueForIsSet, object value )
    {
      SetValue( NameProperty, name );
      // Value must be stored before SetFromInt runs, since SetFromInt unboxes Value as an int.
      SetValue( ValueProperty, value );

      SetFromInt( currentEnumValueForIsSet );

    }

    public string Name
    {
      get
      {
        return ( string )GetValue( EnumItem.NameProperty );
      }
      set
      {
        SetValue( NameProperty, value );
      }
    }

    public bool IsSet
    {
      get
      {
        return ( bool )GetValue( EnumItem.IsSetProperty );
      }
      set
      {
        SetValue( IsSetProperty, value );
      }
    }

    public void SetFromInt( int newValue )
    {
      int currentValue = ( int )this.Value;

      // IsSet is true only when every bit of Value is in newValue: Value 4 with newValue 6 gives 6
      // & 4 = 4, true; newValue 3 gives 0, false; a Value of 0 is always set.
      SetValue( IsSetProperty, ( ( newValue & currentValue ) == currentValue ) );
    }

    public object Value
    {
      get
      {
        return GetValue( ValueProperty );
      }
      set
      {
        SetValue( ValueProperty, value );
      }
    }
  }
}
