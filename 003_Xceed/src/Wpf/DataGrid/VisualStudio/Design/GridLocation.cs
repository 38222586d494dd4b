/*
 * Names fixed and plain header and footer grid regions, or None.
 */
namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public enum GridLocation
  {
    None,
    FixedHeaders,
    Headers,
    Footers,
    FixedFooters,
  }
}
