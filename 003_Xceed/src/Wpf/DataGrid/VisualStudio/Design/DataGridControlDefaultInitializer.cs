/*
 * Gives a data grid newly created in the designer a default size of 280 by 160 through its model
 * item's Width and Height properties.
 */
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using System.Windows;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public class DataGridControlDefaultInitializer : DefaultInitializer
  {
      public override void InitializeDefaults( ModelItem dataGridControl )
      {
          dataGridControl.Properties[ FrameworkElement.WidthProperty ].SetValue( 280d );
          dataGridControl.Properties[ FrameworkElement.HeightProperty ].SetValue( 160d );
      }
  }
}
