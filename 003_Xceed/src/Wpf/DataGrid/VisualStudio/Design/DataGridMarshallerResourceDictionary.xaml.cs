/*
 * Loads the resources declared in its XAML through InitializeComponent, so an instance is ready to
 * merge or look up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Windows.Design.Metadata;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  /// <summary>
  /// Interaction logic for DataGridMarshallerResourceDictionary.xaml
  /// </summary>
  public partial class DataGridMarshallerResourceDictionary : ResourceDictionary
  {
      public DataGridMarshallerResourceDictionary()
      {
          this.InitializeComponent();
      }
  }
}
