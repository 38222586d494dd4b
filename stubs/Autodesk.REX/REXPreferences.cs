// Stand-in for the extension framework's engine preferences and manager events (Autodesk.REX.Common[.Revit.Parameters]).
using System;
using Autodesk.REX.Common.Revit.Parameters;

namespace Autodesk.REX.Common
{
    /// <summary>
    /// The regional settings of the engine: the selected one is named by its culture.
    /// </summary>
    public class REXRegionalSettings
    {
        public class Setting
        {
            public string Name;
        }

        private readonly Setting SelectedRef = new Setting();

        public Setting Selected
        {
            get { return SelectedRef; }
        }

        /// <summary>
        /// Selects the setting Data names; empty data leaves the selection as it is.
        /// </summary>
        public void Load(ref string Data)
        {
            if (!string.IsNullOrEmpty(Data))
                SelectedRef.Name = Data;
        }

        public void Save(ref string Data)
        {
            Data = SelectedRef.Name;
        }
    }

    internal class REXEnginePreferences : IREXPreferences2
    {
        private readonly REXRegionalSettings RegionalSettingsRef = new REXRegionalSettings();

        public REXEnginePreferences(string CultureName)
        {
            RegionalSettingsRef.Selected.Name = CultureName;
        }

        public REXRegionalSettings RegionalSettings
        {
            get { return RegionalSettingsRef; }
        }
    }
}

namespace Autodesk.REX.Common.Revit.Parameters
{
    public interface IREXPreferences2
    {
        REXRegionalSettings RegionalSettings { get; }
    }

    public enum REXManagerEventType
    {
        DocumentCreated,
        DocumentOpened
    }

    /// <summary>
    /// A host document event the manager passes on to the parameters.
    /// </summary>
    public class REXManagerEventArgs : EventArgs
    {
        public REXManagerEventType Type;
    }
}
