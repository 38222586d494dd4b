/*
 * Hosts the wooden construction extension in the REX framework and allows it to run only with a
 * valid feature license. The constructor picks a license location from the configured protection
 * mode and hooks message and license-info handlers. It then creates the ProcessControl and, last,
 * the Extension. Show checks out each feature and loops through the license mode dialog until the
 * number feature yields a key. It succeeds only if that key, its version and the base Show all
 * pass. Dispose removes the handlers, returns checked-out features and clears the shared static
 * fields.
 */
using System;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using XFormation;
using CommunicationComponents.Configuration;
using CommonLicenseSettings = CommunicationComponents.Configuration.CommonLicenseSettings;
using REX.Common;
using REX.WoodenConstruction.Configuration;
using REX.WoodenConstruction.DataHelper;
using REX.WoodenConstruction.Protection;
using REX.WoodenConstruction.License;
using CommonControls.Communication;
using CommunicationComponents;
using FeatureTools;
using PLogTools;
using LMX_FEATURE_INFO = XFormation.LMX_FEATURE_INFO;

namespace REX.WoodenConstruction
{
    public class Application : Common.REXApplication, IDisposable
    {
        /// <summary>
        /// Feature identifiers passed to FGet and FInfo; FeatureNumberId is the one whose key
        /// decides whether Show succeeds and whose key comment becomes the order id.
        /// </summary>
        private const string FeatureNumberId = "57830073-DC33-4709-9108-403DA8A96E4A";
        private const string FeatureSHXId = "6B90B7C6-6784-4820-A592-BDDA1BE62467";
        private const string FeaturePrjId = "D1CA9232-BC28-4156-80A3-6F01DF4BB48D";
        private const string FeatureSubId = "9E92A40E-D7B1-4518-AEB9-290231B76DF8";
        private const string FeatureNestId = "DBE0EC06-23E7-4725-8AC6-9D32EF46C4F9";
        private const string FeaturePartId = "2FECD9BE-6E60-40ff-A434-39BC3C9DE254";

        /// <summary>
        /// dispose control var
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// main extension
        /// </summary>
        private Extension AppExtension;
        /// <summary>
        /// license process control
        /// </summary>
        private FeatureTools.ProcessControl _processControl;

        public delegate string getter();
        /// <summary>
        /// Static and therefore shared by every instance: set to a new ModuleCell in the
        /// constructor and cleared to null by SetLocalToolsDefaults.
        /// </summary>
        public static object DatabaseTemporaryTable;
        /// <summary>
        /// Static like DatabaseTemporaryTable; SetLocalToolsDefaults resets it to null.
        /// </summary>
        public static Application.getter OffsetInfo = null;

        /// <summary>
        /// Shows the resource text keyed by the enum value's name under the error caption; any
        /// exception from the lookup or the message box is swallowed, so showing a message never
        /// interrupts the license flow.
        /// </summary>
        static void ShowMessageError(FT_MessageEvents_Errors message)
        {
            try
            {
                MessageBox.Show(ProtectionTexts.ResourceManager.GetString(message.ToString()),
                    ProtectionTexts.ResourceManager.GetString("ProtectionError_Message"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch { }
        }

        /// <summary>
        /// Same as ShowMessageError but for info values and with the info caption; it still uses
        /// the error icon.
        /// </summary>
        static void ShowMessageInfo(FT_MessageEvents_Info message)
        {
            try
            {
                MessageBox.Show(ProtectionTexts.ResourceManager.GetString(message.ToString()),                    
                    ProtectionTexts.ResourceManager.GetString("ProtectionMessage_Message"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch { }
        }

        /// <summary>
        /// Dispose extension
        /// </summary>
        public void Dispose()
        {
            try
            {
                // A second call does nothing; _disposed is set in the finally block even if
                // cleanup throws, so cleanup is attempted at most once.
                if (!_disposed)
                { 
                    try
                    {
                        // These removals mirror the subscriptions made in the constructor; the
                        // ProcessControl ones are static events, so leaving them attached would
                        // keep this instance reachable.
                        LicenseInfo.LicenseInfoEvent -= LicenseInfo_LicenseInfoEvent;

                        ProcessControl.LogMessageFunction -= PL;
                        ProcessControl.ErrorMessageFunction -= ShowMessageError;
                        ProcessControl.InfoMessageFunction -= ShowMessageInfo;

                        // Library defaults are reset before SetLocalToolsDefaults, which still
                        // needs _processControl to return features before it nulls it.
                        FeatureTools.Enumerable.SetDefaults();
                        FeatureTools.ProcessControl.SetDefaults();
                        SetLocalToolsDefaults();

                        LicenseHelper.SetDefaults();

                        // Forced generation-0 collection followed by waiting for finalizers, the
                        // same pair FreeMem runs.
                        GC.Collect(0, GCCollectionMode.Forced);
                        GC.WaitForPendingFinalizers();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                _disposed = true;
            }
        }

        /// <summary>
        /// Create new extension
        /// </summary>
        private void ProceedWithConstruction()
        {

            FreeMem();
            // Makes relative paths resolve against the folder this assembly was loaded from.
            SetCurrentWorkingDirectory();

            AppDomain currentDomain = AppDomain.CurrentDomain;
            // The resolver is registered before the Extension is built, so assembly lookups that
            // fail during that construction are retried in this assembly's folder.
            currentDomain.AssemblyResolve += new ResolveEventHandler(currentDomain_AssemblyResolve);

            this.AppExtension = new Extension(this);
        }

        private void PL(byte[] Entry)
        {
            // Forwards raw log entries raised by ProcessControl to PLogger.
            PLogger.WriteLine(Entry);
        }

        public Application()
        {
            // date starts null and is passed by reference to AppConfig; cm stays empty and is
            // handed to ProcessControl.
            int? date = null;
            string cm = string.Empty;
            string FileRoot = string.Empty;
            // FileRoot is the server address in Server mode, the Licenses subfolder of the working
            // folder in File mode and the TrialLicenses subfolder in Trial mode, each with a
            // trailing backslash (working folder W gives W\Licenses\); any other mode leaves it
            // empty.
            if (Settings.Instance().ProtMode == CommonLicenseSettings.ProtectionMode.Server)//1
            {
                FileRoot = Settings.Instance().ServerAddress;
            }
            else if (Settings.Instance().ProtMode == CommonLicenseSettings.ProtectionMode.File)//2
            {
                FileRoot = Path.Combine(DataHelper.DataHelper.WorkingFolderPath, "Licenses" + "\\");
            }
            else if (Settings.Instance().ProtMode == CommonLicenseSettings.ProtectionMode.Trial)//0
            {
                FileRoot = Path.Combine(DataHelper.DataHelper.WorkingFolderPath, "TrialLicenses" + "\\");
            }
            
            // Handlers are attached before ProcessControl is created and removed again in Dispose.
            ProcessControl.LogMessageFunction += PL;
            ProcessControl.ErrorMessageFunction += ShowMessageError;
            ProcessControl.InfoMessageFunction += ShowMessageInfo;

            _processControl = new ProcessControl(cm, FileRoot);
            DatabaseTemporaryTable = new FeatureTools.ModuleCell();
            LicenseInfo.LicenseInfoEvent += LicenseInfo_LicenseInfoEvent;
            AppConfig config = new AppConfig(ref date);
            // The Extension is created last, once the licensing objects and static fields exist.
            ProceedWithConstruction();
        }

        /// <summary>
        /// Fills a license info record: local host ids, server host id and order id from the number
        /// feature, and descriptive text from GetLInfo; Handled is set whichever lookups succeed.
        /// </summary>
        private void LicenseInfo_LicenseInfoEvent(LicenseInfoRecord licInfo)
        {
            // support hostids:
            licInfo.HostId = ProcessControl.GetHostId(false); /// hostid

            // HostId is cleared and the ids go into HostIdTable instead; empty entries are dropped
            // and the last entry is left out, so "a,,b,c" gives the table [a, b].
            licInfo.HostId = null; /// hostid
            string s = ProcessControl.GetHostId(false);
            string[] ss = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            licInfo.HostIdTable = new string[ss.Length - 1];
            for (int i = 0; i < ss.Length - 1; i++)
            {
                licInfo.HostIdTable[i] = ss[i];
            }
            ss = null;
            /// support hostids:


            string ServerHostID = "";
            string orderID = "";
            try
            {
                // If any FInfo lookup throws, the server host id and order id both stay empty
                // strings; only the first server host id is used.
                if (_processControl != null
                    && _processControl.FInfo(FeatureNumberId) != null)
                {
                    orderID = _processControl.FInfo(FeatureNumberId).strKeyComment;
                    if (_processControl.FInfo(FeatureNumberId).ServerLicenseHostid != null
                        && _processControl.FInfo(FeatureNumberId).ServerLicenseHostid.Length > 0)
                    {
                        ServerHostID = _processControl.FInfo(FeatureNumberId).ServerLicenseHostid[0].ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            licInfo.ServerHostId = ServerHostID;
            licInfo.OrderId = orderID;

            // TextInfo stays empty when there is no ProcessControl or GetLInfo throws.
            licInfo.TextInfo = "";
            try
            {
                if (_processControl != null)
                {
                    licInfo.TextInfo = _processControl.GetLInfo();
                }
            }
            catch (Exception)
            {
            }

            licInfo.Handled = true;
        }

        private void SetCurrentWorkingDirectory()
        {
            try
            {
                // Any failure leaves the current directory unchanged.
                Module module = Assembly.GetExecutingAssembly().GetModules()[0];
                string path = Path.GetDirectoryName(module.Assembly.Location);
                if (Directory.Exists(path))
                    Directory.SetCurrentDirectory(path);
            }
            catch { }
        }
        private Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                Module module = Assembly.GetExecutingAssembly().GetModules()[0];
                string pathRoot = "";
                string str2 = (args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll");
                pathRoot = Path.Combine(Path.GetDirectoryName(module.Assembly.Location), str2);
                if (File.Exists(pathRoot) == true)
                    return Assembly.LoadFrom(pathRoot);
            }
            catch { }
            // Returning null tells the runtime this handler could not supply the assembly.
            return null;
        }

        public override bool Show()
        {
            LMX_FEATURE_INFO features;
            LMX_FEATURE_INFO fi;
            LMX_FEATURE_INFO fiTrial;
            fiTrial = null;
            fi = null;
            features = null;

            try
            {
                // Logs the local host ids, leaving out the last comma-separated entry as
                // LicenseInfo_LicenseInfoEvent does; failures here are ignored.
                PLoggerIDs lgI = new PLoggerIDs();
                lgI.Title = "Local ids:";
                string s = ProcessControl.GetHostId(false);
                string[] ss = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < ss.Length - 1; i++)
                {
                    lgI.arrID.Add(ss[i]);
                }
                ss = null;
                FeatureTools.ProcessControl.PostLog(lgI);
            }
            catch (Exception)
            { }

            // Each pass that fails opens the license mode dialog and restarts ProcessControl with
            // the chosen folder; cancelling the dialog disposes and returns false, and otherwise
            // the loop repeats until the number feature has a key.
            do
            {
                try
                {
                    ReturnObject roGetInfo;
                    // Each feature is checked out and its count and return code logged; the return
                    // codes do not stop the flow here.
                    roGetInfo = _processControl.FGet(FeatureSHXId);
                    PLoggerBasicEvent transfer = new PLoggerBasicEvent();
                    transfer.Count = roGetInfo.NbrOfFeatures;
                    transfer.Feature = FeatureSHXId;
                    transfer.Result = (int)roGetInfo.ReturnCode;
                    transfer.Title = "FGet";
                    ProcessControl.PostLog(transfer);
                    roGetInfo = _processControl.FGet(FeaturePrjId);
                    transfer = new PLoggerBasicEvent();
                    transfer.Count = roGetInfo.NbrOfFeatures;
                    transfer.Feature = FeaturePrjId;
                    transfer.Result = (int)roGetInfo.ReturnCode;
                    transfer.Title = "FGet";
                    ProcessControl.PostLog(transfer);
                    roGetInfo = _processControl.FGet(FeatureSubId);
                    transfer = new PLoggerBasicEvent();
                    transfer.Count = roGetInfo.NbrOfFeatures;
                    transfer.Feature = FeatureSubId;
                    transfer.Result = (int)roGetInfo.ReturnCode;
                    transfer.Title = "FGet";
                    ProcessControl.PostLog(transfer);
                    roGetInfo = _processControl.FGet(FeatureNestId);
                    transfer = new PLoggerBasicEvent();
                    transfer.Count = roGetInfo.NbrOfFeatures;
                    transfer.Feature = FeatureNestId;
                    transfer.Result = (int)roGetInfo.ReturnCode;
                    transfer.Title = "FGet";
                    ProcessControl.PostLog(transfer);
                    roGetInfo = _processControl.FGet(FeaturePartId);
                    transfer = new PLoggerBasicEvent();
                    transfer.Count = roGetInfo.NbrOfFeatures;
                    transfer.Feature = FeaturePartId;
                    transfer.Result = (int)roGetInfo.ReturnCode;
                    transfer.Title = "FGet";
                    ProcessControl.PostLog(transfer);

                    // Only the number feature's result is passed through PostError and then
                    // PostInfo, and the value PostInfo returns is what gets logged.
                    roGetInfo = ProcessControl.PostInfo(ProcessControl.PostError(_processControl.FGet(FeatureNumberId)));
                    transfer = new PLoggerBasicEvent();
                    transfer.Count = roGetInfo.NbrOfFeatures;
                    transfer.Feature = FeatureNumberId;
                    transfer.Result = (int)roGetInfo.ReturnCode;
                    transfer.Title = "FGet";
                    ProcessControl.PostLog(transfer);

                    // fi controls the loop and the final result, features and fiTrial are used
                    // after the loop, and the other two FInfo results are discarded.
                    fi = _processControl.FInfo(FeatureNumberId);
                    features = _processControl.FInfo(FeatureSHXId);
                    _processControl.FInfo(FeaturePrjId);
                    fiTrial = _processControl.FInfo(FeatureNestId);
                    _processControl.FInfo(FeaturePartId);

                    // If fi or its key is null this throws a NullReferenceException, which sends
                    // the pass to the catch block and the license dialog instead of repeating the
                    // checkout unchanged.
                    fi.strKey.Contains("-");
                }
                catch (Exception)
                {
                    DialogResult dr = DialogResult.OK;
                    PLoggerElement pLoggerElement;

                    pLoggerElement = new PLoggerAppActivity();
                    pLoggerElement.Title = "Settings Opened";
                    ProcessControl.PostLog(pLoggerElement);

                    // Modal dialog owned by the host's main window.
                    dr = LicenseHelper.ShowLicenseModeDialog("Wooden Construction", RunContextSupport.MainHWND);
                    if (dr == DialogResult.OK)
                    {
                        pLoggerElement = new PLoggerAppActivity();
                        pLoggerElement.Title = "Settings Accepted";
                        ProcessControl.PostLog(pLoggerElement);

                        // The new folder follows the same mode order as the constructor, but File
                        // and Trial paths come from LicenseHelper with a trailing backslash; an
                        // unknown mode ends Show with false.
                        if (Settings.Instance().ProtMode == CommonLicenseSettings.ProtectionMode.Server)
                        {
                            _processControl.LicenseFolder = Settings.Instance().ServerAddress;
                        }
                        else if ((Settings.Instance().ProtMode == CommonLicenseSettings.ProtectionMode.File))
                        {
                            _processControl.LicenseFolder = LicenseHelper.Instance().LicenseFolderPath + "\\";
                        }
                        else if ((Settings.Instance().ProtMode == CommonLicenseSettings.ProtectionMode.Trial))
                        {
                            _processControl.LicenseFolder = LicenseHelper.Instance().TrialLicenseFolderPath + "\\";
                        }
                        else
                        {
                            return false;
                        }
                        // Restarting makes the next pass's FGet calls use the new license folder.
                        _processControl.Restart();
                    }
                    else
                    {
                        pLoggerElement = new PLoggerAppActivity();
                        pLoggerElement.Title = "Settings Aborted";
                        ProcessControl.PostLog(pLoggerElement);

                        pLoggerElement = new PLoggerAppActivity();
                        pLoggerElement.Title = "Application Exit";
                        ProcessControl.PostLog(pLoggerElement);

                        // Dispose returns checked-out features and clears the static fields before
                        // Show reports failure.
                        Dispose();
                        return false;
                    }
                }

            } while (fi == null || fi.strKey == null);


            // The order id is taken only when the number feature has a key and a non-empty key
            // comment.
            if (fi != null
                && fi.strKey != null
                && !string.IsNullOrEmpty(fi.strKeyComment))
            {
                ProcessControl.OrderID = fi.strKeyComment;
            }


            object message = null;
            message = features;
            if (features is XFormation.LMX_FEATURE_INFO
                & (message as XFormation.LMX_FEATURE_INFO).strKey != null)
            {
                int length = ((XFormation.LMX_HOSTID)message).nLength;
            }
            try
            {
                // When the nest feature has a key, MarkLicense runs and its text is shown in an
                // error box; an empty text shows placeholder dashes instead.
                if (fiTrial != null
                    && !string.IsNullOrEmpty(fiTrial.strKey))
                {
                    string strMark = _processControl.MarkLicense();
                    if (!string.IsNullOrEmpty(strMark))
                    {
                        string.Format("{0}\n\n{1}",
                            ProtectionTexts.ResourceManager.GetString("ProtectionMessage_DeactivationInfo"),
                            strMark);

                        MessageBox.Show(strMark,
                        ProtectionTexts.ResourceManager.GetString("ProtectionMessage_Deactivation"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(" - - - ",
                    ProtectionTexts.ResourceManager.GetString("ProtectionMessage_Deactivation"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // The && chain short-circuits, so base.Show runs only when the key is non-null and
                // the major version is above 0; for example nMajorVer 0 returns false without
                // showing anything.
                if (fi.strKey != null && fi.nMajorVer > 0 && base.Show()
                    && fi.nMinorVer > -1)
                    return true;
                return false;
            }
            finally
            {
                    // Runs after either return above, so Show always logs shutdown and disposes
                    // here, returning the features and nulling _processControl whether it succeeds
                    // or not.
                    PLoggerElement pLoggerElement = new PLoggerAppActivity();
                    pLoggerElement.Title = "System Shutdown";
                    ProcessControl.PostLog(pLoggerElement);

                    this.Dispose();
            }
        }

        /// <summary>
        /// Relies on AppExtension, which the constructor has already created.
        /// </summary>
        public override bool OnCreate()
        {
            // enable the language option in the context menu
            AppExtension.ExtensionContext.Control.LanguagesSupport = true;

            return true;
        }

        public override REXExtension GetExtension()
        {
            return AppExtension;
        }

        public override string GetVersion(Autodesk.REX.Common.REXVersionType Version)
        {
            // Day, Month and Year all report "1.0", file and product versions "2.3", and any other
            // type an empty string.
            switch (Version)
            {
                case Autodesk.REX.Common.REXVersionType.Day:
                case Autodesk.REX.Common.REXVersionType.Month:
                case Autodesk.REX.Common.REXVersionType.Year:
                    return "1.0";
                case Autodesk.REX.Common.REXVersionType.FileVersion:
                    return "2.3";
                case Autodesk.REX.Common.REXVersionType.ProductVersion:
                    return "2.3";
                default:
                    break;
            }
            return "";
        }

        public override string GetText(string Name)
        {
            // Delegates text lookup to the Extension created during construction.
            return AppExtension.OnGetText(Name);
        }
        private void FreeMem()
        {
            // Forces a generation-0 collection and waits for finalizers before the Extension is
            // built.
            GC.Collect(0, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();
        }
        /// <summary>
        /// Returns every feature in GuIDTable, for the first as many entries as CF has names, that
        /// still has a key; an exception stops the loop early, but the fields below are cleared
        /// regardless.
        /// </summary>
        public void SetLocalToolsDefaults()
        {
            try
            {
                for (int i = 0; i < Enum.GetNames(typeof(CF)).Length; i++)
                {
                    if (_processControl.FInfo(_processControl.GuIDTable()[i]).strKey != null)
                    {
                        _processControl.FReturn(_processControl.GuIDTable()[i]);
                    }
                }
            }
            catch (Exception)
            {
            }
            // After this, AppCInstance returns null.
            _processControl = null;

            DatabaseTemporaryTable = null;

            OffsetInfo = null;

        }

        /// <summary>
        /// Exposes the current ProcessControl; it is null once SetLocalToolsDefaults has run.
        /// </summary>
        public FeatureTools.ProcessControl AppCInstance
        {
            get
            {
                return _processControl;
            }
        }

        /// <summary>
        /// Runs a full collection and then aborts the current thread, which raises a
        /// ThreadAbortException on it.
        /// </summary>
        void AppExit()
        {
            System.GC.Collect();
            System.Threading.Thread.CurrentThread.Abort();
        }
    }
}
