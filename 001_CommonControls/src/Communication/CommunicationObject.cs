using System;

namespace CommonControls.Communication
{
    /// <summary>
    /// Any object that inherits this will be able to communicate with LavishScript
    /// </summary>
    public class CommunicationObject
    {
        public delegate void NotifyLSaveHandler();
        public delegate void NotifyLLoadHandler();
        public delegate void NotifyLCloseHandler();
        public delegate void NotifyLSavedHandler();
        public delegate void NotifyLLoadedHandler();
        public delegate void NotifyLAssemblyResolveSaveHandler();

        public event NotifyLSaveHandler NotifyLSaveEvent;
        /// <summary>
        /// This event is declared with NotifyLSaveHandler, not NotifyLAssemblyResolveSaveHandler,
        /// so handlers of either signature fit because both take no arguments and return nothing.
        /// </summary>
        public event NotifyLSaveHandler NotifyLAssemblyResolveSaveEvent;
        public event NotifyLLoadHandler NotifyLLoadEvent;
        public event NotifyLCloseHandler NotifyLCloseEvent;
        public event NotifyLSavedHandler NotifyLSavedEvent;
        public event NotifyLLoadedHandler NotifyLLoadedEvent;

        private object _DataObject;
        private object _AssemblyResolverObject;
        private StartupType _StartupMode;

        public CommunicationObject()
        {
            // Standalone is the default until a caller sets StartupMode or StartupModeInteger.
            _StartupMode = StartupType.Standalone;
        }

        /// <summary>
        /// Sets the data object that LavishScript will generate member properties for.
        /// </summary>
        public object DataObject
        {
            get
            {
                return _DataObject;
            }
            set
            {
                // An AssemblyResolverRequest is routed to AssemblyResolverObject and never
                // replaces the current data, so DataObject keeps its previous value in that case.
                if (value is AssemblyResolverRequest)
                    AssemblyResolverObject = value;
                else
                    _DataObject = value;
            }
        }

        public object AssemblyResolverObject
        {
            get
            {
                return _AssemblyResolverObject;
            }
            set
            {
                _AssemblyResolverObject = value;
            }
        }

        /// <summary>
        /// Calls the NotifyLAssemblyResolveSaveEvent, if somebody has registered to it.  You should provide this object with your AssemblyResolverRequest
        /// </summary>
        public void NotifyLAssemblyResolveSave()
        {
            // Reading the event and invoking it are two separate steps, so a handler removed on
            // another thread between them can still be called or the delegate can become null.
            if (NotifyLAssemblyResolveSaveEvent != null)
                NotifyLAssemblyResolveSaveEvent();
        }

        /// <summary>
        /// Calls the NotifyLSaveEvent, if somebody has registered to it.  You should provide this object with a DataObject object before invoking.
        /// </summary>
        public void NotifyLSave()
        {
            // With no subscribers nothing happens and no error is raised; the caller is expected
            // to have set DataObject first.
            if (NotifyLSaveEvent != null)
                NotifyLSaveEvent();
        }

        /// <summary>
        /// Calls the NotifyLLoadEvent, if somebody has registered to it.  Provide DataObject with an object before invoking and process it after.
        /// </summary>
        public void NotifyLLoad()
        {
            // Handlers may replace DataObject, so the caller should read it only after this
            // returns.
            if (NotifyLLoadEvent != null)
                NotifyLLoadEvent();
        }

        /// <summary>
        /// Calls the NotifyLCloseEvent, if somebody has registered to it.
        /// </summary>
        public void NotifyLClose()
        {
            if (NotifyLCloseEvent != null)
                NotifyLCloseEvent();
        }

        /// <summary>
        /// Calls the NotifyLSavedEvent, if somebody has registered to it.
        /// </summary>
        public void NotifyLSaved()
        {
            if (NotifyLSavedEvent != null)
                NotifyLSavedEvent();
        }

        /// <summary>
        /// Calls the NotifyLLoadedEvent, if somebody has registered to it.
        /// </summary>
        public void NotifyLLoaded()
        {
            if (NotifyLLoadedEvent != null)
                NotifyLLoadedEvent();
        }

        /// <summary>
        /// Determines how LavishScript should act upon receiving this object
        /// Use Standalone (default) for edit applications, such as the MapEditor
        /// Use AutomationMode for automated applications, 
        /// Use AutomationModeNoCompile for your own parsing
        /// </summary>
        public StartupType StartupMode
        {
            get
            {
                return _StartupMode;
            }
            set
            {
                _StartupMode = value;
            }
        }

        /// <summary>
        /// Integer view of StartupMode for callers that cannot pass the enum type.
        /// </summary>
        public int StartupModeInteger
        {
            get
            {
                return (int)_StartupMode;
            }
            set
            {
                // Enum.ToObject does not check the value, so an integer that matches no
                // StartupType member is stored as is and read back unchanged.
                _StartupMode = (StartupType)Enum.ToObject(typeof(StartupType), value);
            }
        }
    }
}
