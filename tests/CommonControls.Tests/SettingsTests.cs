using System;
using System.ComponentModel;
using System.IO;
using CommonControls.Configuration;
using Xunit;

namespace CommonControls.Tests
{
    public enum Units { Metric, Imperial }

    public class TestSettings : CommonAppSettings
    {
        public static string File;

        [DefaultValue(600)]
        public int Spacing { get; set; }

        [DefaultValue(Units.Metric)]
        public Units Units { get; set; }

        [DoNotSave]
        [DefaultValue("help.chm")]
        public string HelpFile { get; set; }

        [SkipThis]
        public string Scratch { get; set; }

        public override string GetConfPath()
        {
            return File;
        }
    }

    public class SettingsTests
    {
        public SettingsTests()
        {
            TestSettings.File = Path.Combine(Path.GetTempPath(), "cc-tests-" + Guid.NewGuid(), "app.conf");
        }

        [Fact]
        public void SaveThenLoad_KeepsValuesAndEnums_ButNotDoNotSaveOrSkipThis()
        {
            TestSettings settings = new TestSettings { Spacing = 800, Units = Units.Imperial, HelpFile = "other.chm", Scratch = "x" };
            settings.Save();

            TestSettings loaded = new TestSettings();
            Assert.Equal(800, loaded.Spacing);
            Assert.Equal(Units.Imperial, loaded.Units);
            Assert.Equal("help.chm", loaded.HelpFile);
            Assert.Null(loaded.Scratch);
            Assert.DoesNotContain("HelpFile", File.ReadAllText(TestSettings.File));
        }

        [Fact]
        public void SaveMemberOnly_WritesOnlyThatMember()
        {
            TestSettings settings = new TestSettings { Spacing = 900, Units = Units.Imperial };
            settings.SaveMemberOnly(() => settings.Spacing);

            TestSettings loaded = new TestSettings();
            Assert.Equal(900, loaded.Spacing);
            Assert.Equal(Units.Metric, loaded.Units);
        }

        [Fact]
        public void LoadMemberOnly_ReadsOnlyThatMember()
        {
            new TestSettings { Spacing = 900, Units = Units.Imperial }.Save();
            TestSettings settings = new TestSettings { Spacing = 1, Units = Units.Metric };

            settings.LoadMemberOnly(() => settings.Units);
            Assert.Equal(Units.Imperial, settings.Units);
            Assert.Equal(1, settings.Spacing);
        }

        [Fact]
        public void ValueThatDoesNotConvert_DoesNotStopTheOthers()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TestSettings.File));
            File.WriteAllText(TestSettings.File, "<configuration><appSettings><add key=\"Spacing\" value=\"wide\" />"
                + "<add key=\"Units\" value=\"Imperial\" /></appSettings></configuration>");

            TestSettings settings = new TestSettings();
            Assert.Equal(Units.Imperial, settings.Units);
        }
    }
}
