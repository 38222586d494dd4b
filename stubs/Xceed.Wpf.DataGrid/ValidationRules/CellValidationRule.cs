// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.ValidationRules): cell validation
// rules and the context they get.
using System.Globalization;
using System.Windows.Controls;

namespace Xceed.Wpf.DataGrid.ValidationRules
{
  public abstract class CellValidationRule
  {
    public abstract ValidationResult Validate( object value, CultureInfo culture, CellValidationContext context );
  }

  public class CellValidationContext
  {
    public CellValidationContext( DataCell cell )
    {
      this.Cell = cell;
    }

    public DataCell Cell
    {
      get;
      private set;
    }
  }
}
