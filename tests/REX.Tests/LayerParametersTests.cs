using Autodesk.REX.Common;
using Autodesk.REX.Common.Revit.Parameters;
using Autodesk.Revit.DB;
using REX.Common;
using REX.Common.Revit.Parameters;
using Xunit;

namespace REX.Tests
{
    /// <summary>
    /// Two modules keep their data in the parameters of one host element: the extension's data
    /// and the engine's regional settings.
    /// </summary>
    [Collection("Host")]
    public class LayerParametersTests
    {
        private readonly HostApplication App = new HostApplication("ParametersTest");
        private readonly REXParameters Parameters = new REXParameters();
        private readonly REXRevitPreferencesParameters Preferences = new REXRevitPreferencesParameters();
        private readonly Level Roof;
        private readonly REXRegionalSettings Regional;

        public LayerParametersTests()
        {
            Assert.True(App.Create());
            Assert.True(Parameters.Setup(App.Ext));
            Assert.True(Preferences.Setup(App.Revit, App.Started));
            Roof = new Level(App.Document, "Roof", 3.0);
            Regional = ((IREXPreferences2)App.Started.Engine.Preferences).RegionalSettings;
        }

        [Fact]
        public void BothModulesReadBackTheirOwnData()
        {
            App.Ext.DataRef.Text = "spacing 800";
            Regional.Selected.Name = "pl-PL";
            Assert.True(Parameters.SaveToHost(Roof, REXSystem.DataOperationType.Data));
            Assert.True(Preferences.SaveToHost(Roof, REXSystem.DataOperationType.All));

            App.Ext.DataRef.Text = null;
            Regional.Selected.Name = "en-US";
            Assert.True(Parameters.LoadFromHost(Roof, REXSystem.DataOperationType.Data));
            Assert.True(Preferences.LoadFromHost(Roof, REXSystem.DataOperationType.All));

            Assert.Equal("spacing 800", App.Ext.DataRef.Text);
            Assert.Equal("pl-PL", Regional.Selected.Name);
        }

        [Fact]
        public void SavingAgainReplacesOnlyThatModulesData()
        {
            App.Ext.DataRef.Text = "first";
            Regional.Selected.Name = "fr-FR";
            Parameters.SaveToHost(Roof, REXSystem.DataOperationType.Data);
            Preferences.SaveToHost(Roof, REXSystem.DataOperationType.All);
            App.Ext.DataRef.Text = "a longer second text";
            Parameters.SaveToHost(Roof, REXSystem.DataOperationType.Data);

            Regional.Selected.Name = "en-US";
            Assert.True(Preferences.LoadFromHost(Roof, REXSystem.DataOperationType.All));
            Assert.True(Parameters.LoadFromHost(Roof, REXSystem.DataOperationType.Data));

            Assert.Equal("fr-FR", Regional.Selected.Name);
            Assert.Equal("a longer second text", App.Ext.DataRef.Text);
        }

        [Fact]
        public void RemovedModuleLeavesTheOtherReadable()
        {
            App.Ext.DataRef.Text = "to remove";
            Regional.Selected.Name = "pl-PL";
            Parameters.SaveToHost(Roof, REXSystem.DataOperationType.Data);
            Preferences.SaveToHost(Roof, REXSystem.DataOperationType.All);

            Assert.True(Parameters.RemoveFromHost(Roof));
            Regional.Selected.Name = "en-US";

            Assert.True(Preferences.LoadFromHost(Roof, REXSystem.DataOperationType.All));
            Assert.Equal("pl-PL", Regional.Selected.Name);
            Assert.False(Parameters.RemoveFromHost(Roof));
        }

        [Fact]
        public void MemberRecordsItsHost()
        {
            Level Member = new Level(App.Document, "Rafter", 3.0);

            Assert.True(Parameters.SetHostId(Roof, Member));

            Assert.Equal(Roof.Id.IntegerValue, Parameters.GetHostId(Member));
            Assert.Same(Roof, Parameters.GetHost(Member));
        }

        [Fact]
        public void ElementWithoutDataLoadsNothing()
        {
            Assert.False(Parameters.LoadFromHost(Roof, REXSystem.DataOperationType.Data));
            Assert.False(Parameters.LoadFromHost(null, REXSystem.DataOperationType.Data));
            Assert.Equal(-1, Parameters.GetHostId(Roof));
            Assert.Null(Parameters.GetHost(Roof));
        }
    }
}
