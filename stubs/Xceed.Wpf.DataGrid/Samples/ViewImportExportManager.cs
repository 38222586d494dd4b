// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Samples.Views3D): asks the user for
// a file to export view settings to, or for a XAML resource dictionary to import them from.
using System.IO;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Win32;

namespace Xceed.Wpf.DataGrid.Samples.Views3D
{
  public static class ViewImportExportManager
  {
    private const string XamlFilter = "XAML files (*.xaml)|*.xaml";

    // An empty string when the user cancels.
    public static string AskForExportFileName()
    {
      SaveFileDialog dialog = new SaveFileDialog();
      dialog.Filter = XamlFilter;
      dialog.DefaultExt = ".xaml";

      return ( dialog.ShowDialog() == true ) ? dialog.FileName : string.Empty;
    }

    // Null when the user cancels or the file holds no resource dictionary.
    public static ResourceDictionary AskForResourceDictionary()
    {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Filter = XamlFilter;

      if( dialog.ShowDialog() != true )
        return null;

      using( FileStream stream = File.OpenRead( dialog.FileName ) )
      {
        return XamlReader.Load( stream ) as ResourceDictionary;
      }
    }
  }
}
