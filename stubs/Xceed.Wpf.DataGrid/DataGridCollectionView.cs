// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid): the grid's collection view over a
// typed list such as a data view (grouping, sorting, filtering and editing from ListCollectionView),
// with one item property per property the list gives its items, and its group description.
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
      foreach( PropertyDescriptor property in ( ( ITypedList )collection ).GetItemProperties( null ) )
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
