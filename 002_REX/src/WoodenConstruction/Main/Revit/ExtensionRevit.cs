/*
 * Revit-side lifecycle handler for the wooden construction extension. It implements the REX
 * extension callbacks, and most of them do nothing and report success or return an empty value.
 * Only two carry work: OnCreate hands the main extension to RexValue.Init, and OnClose disposes
 * the application object.
 */
#region namespaces

using System;
using Autodesk.Revit.DB;
using Autodesk.REX.Common;
using REX.Common;

#endregion //namespaces

namespace REX.WoodenConstruction.Main.Revit
{
    internal class ExtensionRevit : REXExtensionObject, IREXExtension
    {
        public ExtensionRevit(REXExtension Ext)
            : base(Ext) { }

        internal Extension ThisMainExtension
        {
            get
            {
                // The cast throws InvalidCastException if the wrapped extension is not an
                // Extension.
                return (Extension)ThisExtension;
            }
        }

        #region IREXExtension implementation

        public bool OnInitialize()
        {
            return true;
        }

        public void OnCreate()
        {
            // Runs when the extension is created, handing the main extension to RexValue.
            RexValue.Init(ThisMainExtension);
        }

        public void OnCreateDialogs()
        {
        }

        public void OnCreateLayout()
        {
        }

        public void OnSetDialogs()
        {
        }

        public void OnSetData()
        {
        }

        public void OnShowResults()
        {
        }

        public void OnActivateLayout(Common.REXLayoutItem LItem, bool Activate)
        {
        }

        public void OnErrorSelected(Autodesk.REX.Common.REXErrorsEventArgs e)
        {
        }

        public bool OnCanRun()
        {
            return true;
        }

        public void OnRun()
        {
        }

        /// <summary>
        /// Both OnCanClose overloads allow closing unconditionally.
        /// </summary>
        public bool OnCanClose()
        {
            return true;
        }

        public bool OnCanClose(Common.REXCanCloseType Type)
        {
            return true;
        }

        /// <summary>
        /// Disposing goes through a cast of ThisApplication to Application, so the cast throws if
        /// the application object is of another type.
        /// </summary>
        public void OnClose()
        {
            ((Application)ThisMainExtension.ThisApplication).Dispose();
        }

        public void OnPreferencesChanged()
        {
        }

        public string OnGetText(string Name)
        {
            // Every text name resolves to an empty string.
            return String.Empty;
        }

        /// <summary>
        /// Commands and events are not handled; both callbacks return null.
        /// </summary>
        public object OnCommand(ref Autodesk.REX.Common.REXCommand CommandStruct)
        {
            return null;
        }

        public object OnEvent(ref Autodesk.REX.Common.REXEvent EventStruct)
        {
            return null;
        }

        public void OnUpdateDialogs()
        {
        }

        public bool OnDataLoad()
        {
            return true;
        }

        public void OnDataLoaded(bool Result)
        {
        }

        public bool OnDataSave()
        {
            return true;
        }

        public void OnDataSaved(bool Result)
        {
        }

        public bool OnClear(out bool Implemented)
        {
            // Setting Implemented to false tells the caller that clearing is not handled here.
            Implemented = false;
            return true;
        }

        public bool OnLoadTemplate()
        {
            return true;
        }

        public bool OnSaveTemplate()
        {
            return true;
        }

        #endregion // IREXExtension implementation
    }
}
