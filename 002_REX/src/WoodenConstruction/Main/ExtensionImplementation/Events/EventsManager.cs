using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;

namespace REX.WoodenConstruction.Main.ExtensionImplementation.Events
{
    /// <summary>
    /// Events shared by the tabs and their viewers. Each On* method raises its event when it has
    /// subscribers.
    /// </summary>
    class EventsManager
    {
        public event EventHandler<EventArgs<Shape>> ElementSelectionChanged;
        public event EventHandler<EventArgs<Shape>> ElementMouseDown;
        public event EventHandler<EventArgs<Shape>> ElementMouseUp;
        public event EventHandler<ScaleChangedEventsArgs> ScaleChanged;
        public event EventHandler<RoofsMouseWheelEventArgs> MouseWheel;
        public event EventHandler<RoofsKeyDownEventArgs> KeyDown;
        public event EventHandler GlobalMouseUp;
        public event EventHandler CollarsRefreshed;

        internal void OnElementSelectionChanged(Shape shape)
        {
            if (ElementSelectionChanged != null)
                ElementSelectionChanged(this, new EventArgs<Shape>(shape));
        }

        internal void OnElementMouseDown(Shape shape)
        {
            if (ElementMouseDown != null)
                ElementMouseDown(this, new EventArgs<Shape>(shape));
        }

        internal void OnElementMouseUp(Shape shape)
        {
            if (ElementMouseUp != null)
                ElementMouseUp(this, new EventArgs<Shape>(shape));
        }

        /// <summary>
        /// The viewer whose scale changed is the sender.
        /// </summary>
        internal void OnScaleChanged(double scale, Viewer viewer)
        {
            if (ScaleChanged != null)
                ScaleChanged(viewer, new ScaleChangedEventsArgs(scale));
        }

        /// <summary>
        /// The viewer of the tab that got the wheel is the sender.
        /// </summary>
        internal void OnMouseWheel(BusinessElementType type, MouseDevice device, int timeStamp, int delta, Viewer viewer)
        {
            if (MouseWheel != null)
                MouseWheel(viewer, new RoofsMouseWheelEventArgs(type, device, timeStamp, delta));
        }

        internal void OnKeyDown(BusinessElementType type, KeyboardDevice device, PresentationSource source, int timeStamp, Key key)
        {
            if (KeyDown != null)
                KeyDown(this, new RoofsKeyDownEventArgs(type, device, source, timeStamp, key));
        }

        internal void OnGlobalMouseUp()
        {
            if (GlobalMouseUp != null)
                GlobalMouseUp(this, EventArgs.Empty);
        }

        internal void OnCollarsRefreshed()
        {
            if (CollarsRefreshed != null)
                CollarsRefreshed(this, EventArgs.Empty);
        }
    }
}
