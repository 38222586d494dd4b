// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid): the grid's collection view over a
// list (grouping, sorting, filtering and editing from ListCollectionView), with one item property
// per property of the source's items, and its group description.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace Xceed.Wpf.DataGrid
{
  public class DataGridCollectionView : ListCollectionView
  {
    public DataGridCollectionView( IEnumerable collection )
      : base( ( IList )collection )
    {
      ITypedList typedList = collection as ITypedList;
      PropertyDescriptorCollection properties =
        ( typedList != null ) ? typedList.GetItemProperties( null )
        : ( this.Count > 0 ) ? TypeDescriptor.GetProperties( this.GetItemAt( 0 ) )
        : PropertyDescriptorCollection.Empty;

      foreach( PropertyDescriptor property in properties )
      {
        m_itemProperties.Add( new DataGridItemProperty( property.Name ) );
      }
    }

    public AutoFilterMode AutoFilterMode
    {
      get;
      set;
    }

    public ObservableCollection<DataGridItemProperty> ItemProperties
    {
      get { return m_itemProperties; }
    }

    private readonly ObservableCollection<DataGridItemProperty> m_itemProperties = new ObservableCollection<DataGridItemProperty>();
  }

  public class DataGridItemProperty
  {
    public DataGridItemProperty( string name )
    {
      this.Name = name;
      this.CalculateDistinctValues = true;
    }

    public string Name
    {
      get;
      private set;
    }

    public bool CalculateDistinctValues
    {
      get;
      set;
    }
  }

  public class DataGridGroupDescription : PropertyGroupDescription
  {
    public DataGridGroupDescription( string propertyName )
      : base( propertyName )
    {
    }
  }
}
