using System;
using System.IO;
using Autodesk.REX.Common;
using REX.Common;
using Xunit;

namespace REX.Tests
{
    /// <summary>
    /// settings.xml files in the folders of an extension.
    /// </summary>
    [Collection("Host")]
    public class LayerSettingsTests : IDisposable
    {
        private readonly string Name = "SettingsTest" + Guid.NewGuid().ToString("N");
        private readonly HostApplication App;
        private string Folder;

        public LayerSettingsTests()
        {
            App = new HostApplication(Name);
        }

        public void Dispose()
        {
            if (Folder == null)
                return;
            File.Delete(Folder + "\\settings.xml");
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Writes the file into the user's folder of the extension. The settings test for
        /// Folder\settings.xml and then load it as a URI: one file on Windows, two names elsewhere.
        /// </summary>
        private REXExtensionSettings Write(string Xml)
        {
            REXExtensionSettings Settings = new REXExtensionSettings(App.Started);
            Folder = Settings.GetREXEnvironment.GetModulePath(REXEnvironment.PathType.Local, Name);
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Folder + "\\settings.xml", Xml);
            File.WriteAllText(Path.Combine(Folder, "settings.xml"), Xml);
            return Settings;
        }

        private static string Control(string Contents)
        {
            return "<ROXML><settings><control>" + Contents + "</control></settings></ROXML>";
        }

        [Fact]
        public void CreateReadsTheExtensionsSettings()
        {
            Write(Control(
                "<languages supported=\"false\"/>" +
                "<context name=\"Revit\" supported=\"true\" form=\"non-modal\" optionlist=\"Subscription\"/>"));

            Assert.True(App.Create());

            REXExtensionSettingsContext Revit = App.Ext.GetSettings().FindContext("revit");
            Assert.True(Revit.Supported);
            Assert.True(Revit.Parameters);
            Assert.True(Revit.CheckOption(REXExtensionSettingsContext.OptionList.Subscription));
            Assert.True(Revit.ReadStatus.ControlMode);
            Assert.Equal(REXControlMode.NonModal, Revit.ControlMode);
            Assert.False(App.Ext.ExtensionContext.Control.LanguagesSupport);
        }

        [Fact]
        public void MissingFileLoadsNoContext()
        {
            REXExtensionSettings Settings = new REXExtensionSettings(App.Started);

            Assert.True(Settings.LoadContextSettings(Name));
            Assert.Null(Settings.FindContext("Revit"));
        }

        [Fact]
        public void MalformedFileFailsToLoad()
        {
            REXExtensionSettings Settings = Write("<ROXML><settings>");

            Assert.False(Settings.LoadContextSettings(Name));
        }

        [Fact]
        public void DisabledSystemOrOtherArchitectureIsNotSupported()
        {
            REXExtensionSettings Settings = Write(Control(
                "<context name=\"Revit\" supported=\"true\" os.disable=\"&gt;= 0.0\"/>" +
                "<context name=\"Robot\" supported=\"true\" architecture=\"arm\"/>" +
                "<context name=\"RCad\" supported=\"true\" parameters=\"no\"/>" +
                "<context name=\"Other\" supported=\"true\" os.disable=\"= " + System.Environment.OSVersion.Version.ToString(2) + "\"/>"));

            Assert.True(Settings.LoadContextSettings(Name));

            Assert.False(Settings.FindContext("Revit").Supported);
            Assert.False(Settings.FindContext("Robot").Supported);
            Assert.False(Settings.FindContext("Other").Supported);
            Assert.True(Settings.FindContext("RCad").Supported);
            Assert.False(Settings.FindContext("RCad").Parameters);
            Assert.True(Settings.FindContext("RCad").ReadStatus.Parameters);
        }
    }
}
