/*
 * Declares the callbacks an extension implements for its host, layered by inheritance:
 * IREXExtension holds the core lifecycle, data and command hooks, IREXExtension2 adds three more,
 * and IREXExtension3 adds OnSetContext. The access interfaces are layered the same way, from
 * IREXExtensionAccess through IREXExtensionAccess3. The enums here feed the parameters of those
 * callbacks, and the delegate at the end has the same signature as OnGetExtensionName.
 */
using System;

namespace REX.Common {
    public interface IREXExtension {
        bool OnInitialize();
        void OnCreate();
        void OnCreateDialogs();
        void OnCreateLayout();
        void OnSetDialogs();
        void OnSetData();
        void OnShowResults();
        void OnActivateLayout(REXLayoutItem LItem, bool Activate);
        void OnErrorSelected(Autodesk.REX.Common.REXErrorsEventArgs e);
        bool OnCanRun();
        void OnRun();
        bool OnCanClose();
        /// <summary>
        /// This overload sits beside the parameterless OnCanClose, so an implementer must provide
        /// both.
        /// </summary>
        bool OnCanClose(REXCanCloseType Type);
        void OnClose();
        void OnPreferencesChanged();
        string OnGetText(string Name);
        void OnUpdateDialogs();
        bool OnDataLoad();
        void OnDataLoaded(bool Result);
        bool OnDataSave();
        void OnDataSaved(bool Result);
        /// <summary>
        /// The out flag must be assigned on every return path, in addition to the bool result.
        /// </summary>
        bool OnClear(out bool Implemented);
        bool OnLoadTemplate();
        bool OnSaveTemplate();
        /// <summary>
        /// Because the parameter is passed by ref, the callee can change the caller's variable.
        /// </summary>
        object OnCommand(ref Autodesk.REX.Common.REXCommand CommandStruct);
        object OnEvent(ref Autodesk.REX.Common.REXEvent EventStruct);
    }

    public interface IREXExtension2 : IREXExtension {
        void OnRegionalSettingsChanged();
        bool OnCanActivateLayout(REXLayoutItem LItem);
        string OnGetExtensionName(REXExtensionNameContext nameContext);
    }

    /// <summary>
    /// An implementer must supply every member of IREXExtension and IREXExtension2 as well as
    /// OnSetContext.
    /// </summary>
    public interface IREXExtension3 : IREXExtension2, IREXExtension {
        void OnSetContext(Autodesk.REX.Common.REXContext context);
    }

    public interface IREXExtensionAccess {
        void Initialize();
        bool Create();
        void Update();
        bool Destroy();
    }

    public interface IREXExtensionAccess2 : IREXExtensionAccess {
        bool Event(REXAccess.REXAccessEvent Ev);
    }

    public interface IREXExtensionAccess3 : IREXExtensionAccess2, IREXExtensionAccess {
        void Detach();
    }

    public interface IREXExtensionAccessUnitsControl {
        bool Setup();
        void Update();
    }

    public interface IREXThisExtension {
        REXExtension ThisExtension { get; set; }
        REXApplication ThisApplication { get; }
        Autodesk.REX.Common.REXContext ThisContext { get; }
    }

    /// <summary>
    /// The values are explicit, so they stay 0, 1 and 2 even if the members are reordered.
    /// </summary>
    public enum REXCanCloseType {
        Close = 0,
        OK = 1,
        Check = 2
    }

    /// <summary>
    /// Nesting the enum in an internal static class means it is written as
    /// REXEnums.ProcessArchitecture and is visible only inside this assembly.
    /// </summary>
    internal static class REXEnums {
        public enum ProcessArchitecture {
            x86 = 0,
            x64 = 1,
            Other = 2
        }
    }

    public enum REXExtensionNameContext {
        Name = 0,
        DataSerialization = 1,
        Icon = 2,
        Level = 3,
        About = 4,
        Help = 5,
        FileName = 6,
        Description = 7
    }
}

namespace REX.Common.Parameters {
    /// <summary>
    /// Has the same signature as IREXExtension2.OnGetExtensionName, so that method can be bound to
    /// this delegate directly.
    /// </summary>
    public delegate string DelegateGetExtensionName(REXExtensionNameContext nameContext);
}
