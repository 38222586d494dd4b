using System;
namespace REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments {
    /// <summary>
    /// General-parameter overload of EventArgs
    /// </summary>
    internal class EventArgs<T> : EventArgs {
        /// <summary>
        /// Event's value
        /// </summary>
        public T Value {
            // Holds default(T) until set, as with the parameterless constructor.
            get;
            // Handlers may replace Value, and later handlers and the raiser see the change.
            set; 
        }
        /// <summary>
        /// Default Const.
        /// </summary>
        public EventArgs() {
        }
        /// <summary>
        /// Const with val init.
        /// </summary>
        public EventArgs(T val) {
            this.Value = val;
        }
    }
}
