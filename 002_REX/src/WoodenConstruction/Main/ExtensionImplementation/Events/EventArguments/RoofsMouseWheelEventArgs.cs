/*
 * WPF mouse-wheel event arguments that carry a BusinessElementType in addition to the device,
 * timestamp and wheel delta passed to the base.
 */
using System.Windows.Input;
using System.Windows;
using Autodesk.Revit.UI.Selection;

namespace REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments
{
  class RoofsMouseWheelEventArgs : MouseWheelEventArgs
  {
    #region Properties
    public BusinessElementType ElementType { get; set; }
    #endregion
    public RoofsMouseWheelEventArgs(BusinessElementType ElementType, MouseDevice device, int timeStamp, int delta) : base(device, timeStamp, delta)
    {
      this.ElementType = ElementType;
    }
  }
}
