/*
 * Keeps one shared Storehouse for runtime objects. Init creates a new EventsManager, and Close
 * disposes the current viewer and clears both references, so Init must run again before Events is
 * used.
 */
using System;

namespace REX.WoodenConstruction.Main.ExtensionImplementation
{
    using REX.WoodenConstruction.Main.ExtensionImplementation.Events;
    using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;

    /// <summary>
    /// Storage for instances used in runtime
    /// used for events and schedule
    /// </summary>
    class Storehouse
    {
        internal void Init()
        {
            Events = new EventsManager();
        }

        internal void Close()
        {
            if (CurrentViewer != null)
                CurrentViewer.Dispose();

            CurrentViewer = null;
            Events = null;
        }

        public EventsManager Events { get; set; }

        public Viewer CurrentViewer { get; set; }

        public static Storehouse Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Created on first use of the class and never replaced; Init and Close only reset its
        /// contents.
        /// </summary>
        private static Storehouse instance = new Storehouse();

        EventHandler<Events.EventArguments.EventArgs<Viewer>> _handler;
    }
}
