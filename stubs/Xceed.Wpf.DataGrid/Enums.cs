// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid): the grid's option enums.
using System;

namespace Xceed.Wpf.DataGrid
{
  [Flags]
  public enum CellEditorDisplayConditions
  {
    None = 0,
    RowIsBeingEdited = 1,
    MouseOverCell = 2,
    MouseOverRow = 4,
    RowIsCurrent = 8,
    CellIsCurrent = 16,
    Always = 32
  }

  [Flags]
  public enum EditTriggers
  {
    None = 0,
    BeginEditCommand = 1,
    ClickOnCurrentCell = 2,
    SingleClick = 4,
    CellIsCurrent = 8,
    ActivationGesture = 16,
    RowIsCurrent = 32
  }

  public enum NavigationBehavior
  {
    None,
    RowOnly,
    CellOnly,
    RowOrCell
  }

  public enum ItemScrollingBehavior
  {
    Immediate,
    Deferred
  }

  public enum DataGridUpdateSourceTrigger
  {
    RowEndingEdit,
    CellEndingEdit,
    CellContentChanged
  }

  public enum AutoFilterMode
  {
    None,
    And
  }
}
