/*
 * Shows a flags enum as a list of check boxes and keeps them in step with SelectedValues in both
 * directions. The first change that brings a non-null old or new value fixes the enum type and
 * builds one EnumItem per distinct nonzero member as the items control's source. Later changes
 * only refresh each item's IsSet. Clicking a box sets or clears that member's bits and writes a
 * new enum value back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace Xceed.Utils.Wpf.Design
{
  /// <summary>
  /// Interaction logic for FlagsEnumCheckedList.xaml
  /// </summary>
  public partial class FlagsEnumCheckedList : UserControl
  {
    public static readonly DependencyProperty SelectedValuesProperty = 
      DependencyProperty.Register( "SelectedValues", typeof( object ), typeof( FlagsEnumCheckedList ) , 
      new UIPropertyMetadata( null, new PropertyChangedCallback( SelectedValuesChanged ) ) );

    /// <summary>
    /// Set once, on the first SelectedValues change with a non-null value, and not reset
    /// afterwards.
    /// </summary>
    private Type m_enumType;

    public FlagsEnumCheckedList()
    {
      InitializeComponent();
    }

    public object SelectedValues
    {
      get
      {
        return GetValue( SelectedValuesProperty );
      }
      set
      {
        SetValue( SelectedValuesProperty, value );
      }
    }

    private void CheckBox_Click( object sender, RoutedEventArgs e )
    {
      CheckBox checkBox = e.OriginalSource as CheckBox;

      if( checkBox != null && SelectedValues != null && checkBox.Content != null )
      {
        int currentValue = ( int )SelectedValues;

        // The box's content text is parsed as a member name of the enum type; checking ORs its
        // bits in and unchecking clears them, e.g. 5 with member 4 unchecked gives 5 & ~4 = 1.
        if( checkBox.IsChecked.GetValueOrDefault() )
        {
          currentValue |= ( int )Enum.Parse( m_enumType, checkBox.Content.ToString() );
        }
        else
        {
          currentValue &= ~( int )Enum.Parse( m_enumType, checkBox.Content.ToString() );
        }

        if( currentValue != ( ( int )SelectedValues ) )
        {
          // Formatting the int with "g" and parsing it back gives a boxed value of the enum type,
          // so SelectedValues keeps the enum type rather than becoming a plain int.
          SelectedValues = Enum.Parse( m_enumType, Enum.Format( m_enumType, currentValue, "g" ) );
        }
      }
    }

    private static void SelectedValuesChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      FlagsEnumCheckedList currentControl = ( FlagsEnumCheckedList )sender;

      if( currentControl.m_enumType == null )
      {
        currentControl.m_enumType = e.NewValue == null ? null : e.NewValue.GetType();

        if( currentControl.m_enumType == null && e.OldValue != null )
        {
          currentControl.m_enumType = e.OldValue.GetType();
        }

        if( currentControl.m_enumType != null )
        {
          ObservableCollection<EnumItem> items = new ObservableCollection<EnumItem>();

          foreach( object enumValue in Enum.GetValues( currentControl.m_enumType ) )
          {
            //Only add item once 
            bool alreadyExist = false;
            foreach( EnumItem item in items )
            {
              if( item.Value.Equals( enumValue ) )
              {
                alreadyExist = true;
              }

            }
            // Zero members have no bits to check, and aliases sharing one value yield a single
            // item.
            if( !alreadyExist && ( int )enumValue != 0 )
              items.Add( new EnumItem( enumValue.ToString(), ( int )e.NewValue, enumValue ) );
          }

          currentControl.itemsControl1.ItemsSource = items;
        }
      }
      else
      {
        foreach( EnumItem item in currentControl.itemsControl1.Items )
        {
          if( e.NewValue == null )
          {
            item.IsSet = false;
          }
          else
          {
            item.SetFromInt( (int)e.NewValue );
          }
        }
      }
    }
  }
}
