/*
 * Event data holding the model item announced as selected. The policy may pass null, or an item
 * that is not a grid, when a selected grid loses the selection.
 */
using System;
using Microsoft.Windows.Design.Model;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public class SelectedModelItemChangedEventArgs : EventArgs
  {
    private ModelItem m_selectedModelItem;

    public SelectedModelItemChangedEventArgs( ModelItem selectedModelItem )
    {
      m_selectedModelItem = selectedModelItem;
    }

    public ModelItem SelectedModelItem
    {
      get
      {
        return m_selectedModelItem;
      }
      set
      {
        m_selectedModelItem = value;
      }
    }
  }
}
