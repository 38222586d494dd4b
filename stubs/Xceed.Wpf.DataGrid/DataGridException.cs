// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid): the grid's exception type.
using System;

namespace Xceed.Wpf.DataGrid
{
  public class DataGridException : Exception
  {
  }
}
