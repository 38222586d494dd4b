using Autodesk.REX.Common.Revit.Parameters;

namespace REX.Common.Revit.Parameters
{
    /// <summary>
    /// An extension's data in host elements: the strings stored are the extension's data saved
    /// through its System.
    /// </summary>
    public class REXParameters : REXBaseParameters
    {
        private REXExtension ExtensionRef;

        public bool Setup(REXExtension Ext)
        {
            ExtensionRef = Ext;
            return Setup(Ext.Revit.Application(), Ext.OnGetExtensionName);
        }

        /// <summary>
        /// Writes the host's regional settings to the project.
        /// </summary>
        public bool RegionalSettingsChanged()
        {
            REXRevitPreferencesParameters Preferences = new REXRevitPreferencesParameters();
            if (!Preferences.Setup(AppRef, ExtensionRef.Context))
                return false;
            return Preferences.SaveToProject(REXSystem.DataOperationType.All);
        }

        public override bool OnSaveToString(ref string[] Strings, REXSystem.DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            return ExtensionRef.System.SaveToStringEx(ref Strings, OperationType, DataModeSet);
        }

        public override bool OnLoadFromString(ref string[] Strings, REXSystem.DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            return ExtensionRef.System.LoadFromStringEx(ref Strings, OperationType, DataModeSet);
        }

        public override bool OnSaveToString(ref string[] Strings, REXSystem.DataOperationType OperationType)
        {
            return OnSaveToString(ref Strings, OperationType, REXExtensionData.DataMode.ModeObject);
        }

        public override bool OnLoadFromString(ref string[] Strings, REXSystem.DataOperationType OperationType)
        {
            return OnLoadFromString(ref Strings, OperationType, REXExtensionData.DataMode.ModeObject);
        }
    }

    /// <summary>
    /// Holds the parameters of the Revit access.
    /// </summary>
    internal class REXParametersProxy
    {
        public REXParameters Parameters = new REXParameters();
    }
}
