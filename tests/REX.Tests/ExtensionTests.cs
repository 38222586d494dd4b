using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using CommunicationComponents.Configuration.CommonLicenseSettings;
using REX.WoodenConstruction;
using REX.WoodenConstruction.Configuration;
using REX.WoodenConstruction.Enums;
using REX.WoodenConstruction.Resources.Dialogs;
using Xunit;
using ToolStrip = System.Windows.Forms.ToolStrip;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace REX.Tests
{
    /// <summary>
    /// The parts of the roof extension that run without WPF: the family files it hands to the
    /// host, its main control's menu, its settings, the creation tracker and the point rules.
    /// </summary>
    [Collection("Host")]
    public class ExtensionTests
    {
        [Fact]
        public void FamilyFileWritesTheEmbeddedFamilyTheHostLoads()
        {
            RevitApplication app = new RevitApplication("Structure 2011", "20100615_2115");
            Document doc = new Document(app, DisplayUnit.METRIC);

            string path = new StorageManager(app).FamilyFile(FamilyEnum.GirderBeam);
            try
            {
                Family family;
                Assert.Equal("GirderBeam.rfa", Path.GetFileName(path));
                Assert.True(doc.LoadFamily(path, out family));
                Assert.Equal("GirderBeam", family.Name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MissingEmbeddedFamilyNamesTheFileAndTheAssembly()
        {
            Exception ex = Assert.Throws<Exception>(() => StorageManager.GetEmbeddedFile("Missing.rfa"));

            Assert.Contains("Missing.rfa", ex.Message);
            Assert.StartsWith("WoodenConstruction,", ex.Message);
        }

        [Fact]
        public void SaveButtonOfTheMainControlSavesToTheCurrentFile()
        {
            HostApplication app = new HostApplication("MenuTest");
            Assert.True(app.Create());
            string path = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid() + ".rex");
            try
            {
                app.Ext.DataRef.Text = "first";
                Assert.True(app.Ext.System.SaveToFile(path));
                app.Ext.DataRef.Text = "second";

                MainControl control = new MainControl(app.Ext);
                ToolStrip toolBar = (ToolStrip)control.Controls.Find("ToolBar", true)[0];
                toolBar.Items["ToolStripButtonSave"].PerformClick();

                app.Ext.DataRef.Text = "";
                Assert.True(app.Ext.System.LoadFromFile(path));
                Assert.Equal("second", app.Ext.DataRef.Text);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StoredDataLoadsBackOnlyTheExtensionsOwnTypesAndPlainCollections()
        {
            HostApplication app = new HostApplication("FormattedTest");
            Assert.True(app.Create());
            string path = Path.Combine(Path.GetTempPath(), "formatted-" + Guid.NewGuid() + ".rex");
            try
            {
                app.Ext.DataRef.Formatted = new System.Collections.Generic.List<int> { 4 };
                Assert.True(app.Ext.System.SaveToFile(path));
                Assert.True(app.Ext.System.LoadFromFile(path));
                Assert.Equal(4, ((System.Collections.Generic.List<int>)app.Ext.DataRef.Formatted)[0]);

                app.Ext.DataRef.Formatted = new Version(1, 2);
                Assert.True(app.Ext.System.SaveToFile(path));
                Assert.False(app.Ext.System.LoadFromFile(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SettingsKeepTheLicenceModeAndServerAcrossSaveAndLoad()
        {
            Settings settings = Settings.Instance();
            string file = AppSettings.GetDefaultConfPath();
            try
            {
                settings.ServerAddress = "licence-server:2700";
                settings.ProtMode = ProtectionMode.Server;
                settings.Save();

                settings.ServerAddress = "";
                settings.ProtMode = ProtectionMode.Trial;
                settings.Load();

                Assert.Equal("licence-server:2700", settings.ServerAddress);
                Assert.Equal(ProtectionMode.Server, settings.ProtMode);
            }
            finally
            {
                File.Delete(file);
                if (!Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(file)).Any())
                    Directory.Delete(Path.GetDirectoryName(file));
                settings.Load();
            }
        }

        [Fact]
        public void StateGroupHoldsOnlyStatesOfThatParent()
        {
            ElementTracker tracker = new ElementTracker();
            tracker.Add(new CreationState { ID = 1, ParentID = 7, ParentType = ElementType.Face });
            tracker.Add(new CreationState { ID = 2, ParentID = 7, ParentType = ElementType.Beam });
            tracker.Add(new CreationState { ID = 3, ParentID = 8, ParentType = ElementType.Face });
            tracker.Add(new CreationState { ID = 4, ParentID = 7, ParentType = ElementType.Face });

            Assert.Equal(new[] { 1, 4 }, tracker.GetStateGroup(7, ElementType.Face).Select(state => state.ID));
        }

        [Fact]
        public void PointsAreSimilarOnlyWithinTheTolerance()
        {
            XYZ point = new XYZ(1, 2, 3);

            Assert.True(point.IsSimilar(new XYZ(1, 2, 3.000009)));
            Assert.False(point.IsSimilar(new XYZ(1, 2, 3.00001)));
            Assert.True(point.IsSimilar(new XYZ(1.05, 2, 3), 0.1));
            Assert.True(point.IsSimilarXY(new XYZ(1, 2, 40)));
        }

        [Fact]
        public void PointIsCastOnTheVectorsDirectionWhateverItsLength()
        {
            XYZ point = new XYZ(3, 4, 5);

            Assert.Equal(4, point.CastPointOnVector(new XYZ(0, 10, 0)), 9);
            Assert.Equal(-3, point.CastPointOnVector(new XYZ(-2, 0, 0)), 9);
        }
    }
}
