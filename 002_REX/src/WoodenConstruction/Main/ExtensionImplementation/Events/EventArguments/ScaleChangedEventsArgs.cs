/*
 * Event arguments that carry a viewer scale value; the value can also be changed after
 * construction.
 */
using System;

namespace REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments
{
  class ScaleChangedEventsArgs : EventArgs
  {
    #region Properties
    public double CurrentScale { get; set; }
    #endregion
    public ScaleChangedEventsArgs(double currentScale)
    {
      CurrentScale = currentScale;
    }
  }
}
