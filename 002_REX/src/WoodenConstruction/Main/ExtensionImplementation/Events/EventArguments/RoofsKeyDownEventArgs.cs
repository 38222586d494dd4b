/*
 * Key-down event arguments that also carry the BusinessElementType the key press concerns, passing
 * device, source, timestamp and key straight to KeyEventArgs.
 */
using System.Windows;
using System.Windows.Input;

namespace REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments {
    internal class RoofsKeyDownEventArgs : KeyEventArgs {

        public BusinessElementType ElementType {
            get;
            set;
        }

        public RoofsKeyDownEventArgs(BusinessElementType type, KeyboardDevice device, PresentationSource source, int timeStamp, Key key) : base(device, source, timeStamp, key) {
            this.ElementType = type;
        }
    }
}
