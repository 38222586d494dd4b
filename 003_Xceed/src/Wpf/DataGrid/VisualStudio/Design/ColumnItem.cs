/*
 * Holds one column's design-time settings as raw, untyped values and checks their type only when
 * they are read. Each typed getter returns the stored value only if it has the expected type
 * (string, bool, double, ColumnWidth, or text that parses as the enum) and returns null otherwise.
 * The paired "Is…Unknown" flag is true when a non-null value fails that check, so callers can tell
 * "not set" apart from "set to something not understood". Every setter stores the value unchanged
 * and then raises PropertyChanged for both the property and its flag.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public class ColumnItem : INotifyPropertyChanged
  {
    /// <summary>
    /// These fields keep whatever was assigned, including values of unexpected types.
    /// </summary>
    private object m_fieldName;
    private object m_isMainColumn;
    private object m_maxWidth;
    private object m_minWidth;
    private object m_readOnly;
    private object m_showInColumnChooser;
    private object m_textTrimming;
    private object m_textWrapping;
    private object m_title;
    private object m_visible;
    private object m_width;

    #region Properties

    public object FieldName
      { get { return m_fieldName as string; }
        set { m_fieldName = value; OnPropertyChanged("FieldName"); } }

    /// <summary>
    /// Returns the stored field name even when it is not a string. For example, after FieldName is
    /// set to 5, FieldName reads null, this returns 5, and IsFieldNameUnknown is true.
    /// </summary>
    public object GetRawFieldName()
    { return m_fieldName; }

    public bool IsFieldNameUnknown
      { get { return m_fieldName != null && ! ( m_fieldName is string ); } }

    public object IsMainColumn
      { get { return m_isMainColumn is bool ? m_isMainColumn : null; }
        set { m_isMainColumn = value; OnPropertyChanged("IsMainColumn"); } }

    public bool IsIsMainColumnUnknown
      { get { return m_isMainColumn != null && !(m_isMainColumn is bool); } }

    public object MaxWidth
      { get { return m_maxWidth is double ? m_maxWidth : null; }
        set { m_maxWidth = value; OnPropertyChanged("MaxWidth"); } }

    public bool IsMaxWidthUnknown
      { get { return m_maxWidth != null && ! ( m_maxWidth is double ); } }

    public object MinWidth
      { get { return m_minWidth is double ? m_minWidth : null; }
        set { m_minWidth = value; OnPropertyChanged("MinWidth"); } }

    public bool IsMinWidthUnknown
      { get { return m_minWidth != null && ! ( m_minWidth is double ); } }

    public object ReadOnly
      { get { return m_readOnly is bool ? m_readOnly : null; }
        set { m_readOnly = value; OnPropertyChanged("ReadOnly"); } }

    public bool IsReadOnlyUnknown
      { get { return m_readOnly != null && ! ( m_readOnly is bool ); } }

    public object ShowInColumnChooser
      { get { return m_showInColumnChooser is bool ? m_showInColumnChooser : null; }
        set { m_showInColumnChooser = value; OnPropertyChanged("ShowInColumnChooser"); } }

    public bool IsShowInColumnChooserUnknown
      { get { return m_showInColumnChooser != null && ! ( m_showInColumnChooser is bool ); } }

    /// <summary>
    /// Parses the stored value's ToString text, ignoring case. For example, "wordellipsis" yields
    /// TextTrimming.WordEllipsis, and unparseable text yields null through the caught
    /// ArgumentException.
    /// </summary>
    public object TextTrimming
    { get
      { try
        { if ( m_textTrimming == null )
            return null;
          else
            return Enum.Parse( typeof(TextTrimming), m_textTrimming.ToString(), true );
        }
        catch ( ArgumentException )
        { return null;
        }
      }
      set { m_textTrimming = value; OnPropertyChanged("TextTrimming"); }
    }

    public bool IsTextTrimmingUnknown
    { get
      { if ( m_textTrimming == null )
          return false;
        // The parse result is thrown away; only success or failure matters here, so this flag
        // always agrees with whether the getter returns null.
        try
        { Enum.Parse( typeof(TextTrimming), m_textTrimming.ToString(), true );
          return false;
        }
        catch ( ArgumentException )
        { return true;
        }
      }
    }

     /// <summary>
     /// Uses the same parse-or-null scheme as TextTrimming, but against the TextWrapping enum.
     /// </summary>
     public object TextWrapping
    { get
      { try
        { if ( m_textWrapping == null )
            return null;
          else
            return Enum.Parse( typeof(TextWrapping), m_textWrapping.ToString(), true );
        }
        catch ( ArgumentException )
        { return null;
        }
      }
      set { m_textWrapping = value; OnPropertyChanged("TextWrapping"); }
    }

    public bool IsTextWrappingUnknown
    { get
      { if ( m_textWrapping == null )
          return false;
        try
        { Enum.Parse( typeof(TextWrapping), m_textWrapping.ToString(), true );
          return false;
        }
        catch ( ArgumentException )
        { return true;
        }
      }
    }

    public object Title
      { get { return m_title as string; }
        set { m_title = value; OnPropertyChanged("Title"); } }

    public bool IsTitleUnknown
      { get { return m_title != null && ! ( m_title is string ); } }

    public object Visible
      { get { return m_visible is bool ? m_visible : null; }
        set { m_visible = value; OnPropertyChanged("Visible"); } }

    public bool IsVisibleUnknown
      { get { return m_visible != null && ! ( m_visible is bool ); } }

    /// <summary>
    /// Only a ColumnWidth instance counts here. For example, a stored double 100 makes Width read
    /// null and IsWidthUnknown read true.
    /// </summary>
    public object Width
      { get { return m_width is ColumnWidth ? m_width : null; }
        set { m_width = value; OnPropertyChanged("Width"); } }

    public bool IsWidthUnknown
      { get { return m_width != null && ! ( m_width is ColumnWidth ); } }
    #endregion Properties

    #region Event propertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifications go out only when there are subscribers. The second name is built as "Is" +
    /// name + "Unknown", so "MaxWidth" becomes "IsMaxWidthUnknown" and "IsMainColumn" becomes
    /// "IsIsMainColumnUnknown". Renaming a flag property without matching this pattern stops its
    /// change notices.
    /// </summary>
    protected void OnPropertyChanged( string propertyName )
    {
      if ( this.PropertyChanged != null )
      { this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        this.PropertyChanged( this, new PropertyChangedEventArgs( "Is" + propertyName + "Unknown" ) );
      }
    }
    #endregion
  }
}
