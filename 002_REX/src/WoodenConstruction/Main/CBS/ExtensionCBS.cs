/*
 * Supplies an extension object whose IREXExtension hooks do no work. The checks and the load,
 * save, template and close hooks report success, OnGetText returns an empty string, OnCommand and
 * OnEvent return null, and OnClear reports that clearing is not implemented. It keeps no state of
 * its own beyond what REXExtensionObject holds.
 */
using System;
using System.Windows.Forms;
using Autodesk.REX.Common;
using REX.Common;
using System.Xml.Serialization;


namespace REX.WoodenConstruction.Main.CBS
{
    internal class ExtensionCBS : REXExtensionObject, IREXExtension
    {
        public ExtensionCBS(REXExtension Ext) : base(Ext)
        {
        }

        /// <summary>
        /// Casts the base ThisExtension to the wooden construction Extension type. The cast throws
        /// InvalidCastException if the object is of another type.
        /// </summary>
        internal Extension ThisMainExtension
        {
            get
            {
                return (Extension)ThisExtension;
            }
        }

        public bool OnInitialize() { return true; }

        public void OnCreate() { }

        public void OnCreateDialogs()
        {
        }

        public void OnCreateLayout() { }

        public void OnSetDialogs() { }

        public void OnSetData()
        {
        }

        public void OnShowResults()
        {
        }

        public void OnActivateLayout(REXLayoutItem LItem, bool Activate)
        {
        }

        public void OnErrorSelected(REXErrorsEventArgs e)
        {
        }

        public bool OnCanRun()
        {
            return true;
        }

        public void OnRun()
        {
        }

        public bool OnCanClose()
        {
            return true;
        }

        /// <summary>
        /// Both OnCanClose overloads allow closing for every close type.
        /// </summary>
        public bool OnCanClose(REXCanCloseType Type)
        {
            return true;
        }

        public void OnClose() { }

        public void OnPreferencesChanged() { }

        public string OnGetText(string Name)
        {
            return "";
        }

        public object OnCommand(ref REXCommand CommandStruct)
        {
            return null;
        }

        public object OnEvent(ref REXEvent EventStruct)
        {
            return null;
        }

        public void OnUpdateDialogs() { }

        public bool OnDataLoad()
        {
            return true;
        }

        public void OnDataLoaded(bool Result) { }

        public bool OnDataSave()
        {
            return true;
        }

        public void OnDataSaved(bool Result) { }

        /// <summary>
        /// Returns success while setting Implemented to false.
        /// </summary>
        public bool OnClear(out bool Implemented)
        {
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
    }
}
