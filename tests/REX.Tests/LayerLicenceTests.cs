using System;
using System.Collections.Generic;
using System.IO;
using FeatureTools;
using XFormation;
using Xunit;

namespace REX.Tests
{
    /// <summary>
    /// The licence process control against the licence client stand-in, which holds no key.
    /// </summary>
    [Collection("Host")]
    public class LayerLicenceTests : IDisposable
    {
        private const string FeatureNumberId = "57830073-DC33-4709-9108-403DA8A96E4A";

        private readonly List<FT_MessageEvents_Errors> Errors = new List<FT_MessageEvents_Errors>();
        private readonly List<FT_MessageEvents_Info> Infos = new List<FT_MessageEvents_Info>();

        public LayerLicenceTests()
        {
            ProcessControl.ErrorMessageFunction += Errors.Add;
            ProcessControl.InfoMessageFunction += Infos.Add;
        }

        public void Dispose()
        {
            ProcessControl.ErrorMessageFunction -= Errors.Add;
            ProcessControl.InfoMessageFunction -= Infos.Add;
        }

        [Fact]
        public void CheckoutWithoutKeyIsRefusedAndReportedAsError()
        {
            // As the application sets it up: the process control, the module table the watchdog
            // checks, and the watchdog the feature calls wait on.
            ProcessControl Control = new ProcessControl("", Path.GetTempPath());
            REX.WoodenConstruction.Application.DatabaseTemporaryTable = new ModuleCell();
            int? Date = null;
            new AppConfig(ref Date);
            try
            {
                ReturnObject Result = ProcessControl.PostInfo(ProcessControl.PostError(Control.FGet(FeatureNumberId)));

                Assert.Equal(LMXDATA.LMX_FEATURE_NOT_FOUND, Result.ReturnCode);
                Assert.Equal(FT_MessageEvents_Errors.FT_FeatureNotFoundInLicenseFiles, Assert.Single(Errors));
                Assert.Empty(Infos);
                Assert.Null(Control.FInfo(FeatureNumberId).strKey);
            }
            finally
            {
                FeatureTools.Enumerable.SetDefaults();
                ProcessControl.SetDefaults();
                REX.WoodenConstruction.Application.DatabaseTemporaryTable = null;
            }
        }

        [Fact]
        public void NonCriticalCodeIsShownAsInformationWithTheLogEntryFromTheData()
        {
            ReturnObject DateChanged = new ReturnObject(FT_LogEntry.FTL_Default, "FTL_SettingsOpened", -1, 20);

            ReturnObject Result = ProcessControl.PostInfo(ProcessControl.PostError(DateChanged));

            Assert.Empty(Errors);
            Assert.Equal(FT_MessageEvents_Info.FT_SystemDateChanged, Assert.Single(Infos));
            Assert.Equal(FT_LogEntry.FTL_SettingsOpened, Result.LogEntryType);
        }
    }
}
