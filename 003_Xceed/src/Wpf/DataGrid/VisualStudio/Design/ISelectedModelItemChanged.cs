/*
 * Contract for raising SelectedModelItemChanged, which callers can trigger through
 * InvokeSelectedModelItemChanged.
 */
using System;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public interface ISelectedModelItemChanged
  {
    void InvokeSelectedModelItemChanged( SelectedModelItemChangedEventArgs e );
    event EventHandler<SelectedModelItemChangedEventArgs> SelectedModelItemChanged;
  }
}
