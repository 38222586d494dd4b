/*
 * Holds the application's configuration as one lazily created Settings object derived from
 * AppSettings. Its properties cover general, help, contact, update and licensing values. Each
 * property carries a DefaultValue attribute and many carry DoNotSave; both are only declared here,
 * and nothing in this class reads them. The nested holder class defers creating the object until
 * Instance() is first called, and Instance() stores it in ThisReference before returning it. A few
 * properties are computed on read and ignore assignments.
 */
using System;
using System.IO;
using System.ComponentModel;

using IO = System.IO.File;

namespace REX.WoodenConstruction.Configuration
{
    using CommonControls.Configuration;
    using CommunicationComponents.Configuration.CommonCommunicationSettings;
    using CommunicationComponents.Configuration.CommonLicenseSettings;
    using REX.WoodenConstruction.DataHelper;

    /// <summary>
    /// Implements the license, communication and common settings interfaces so shared components
    /// can read these values through them.
    /// </summary>
    public class Settings : AppSettings, ICommonLicenseSettings, ICommonCommunicationSettings, ICommonAppSettings
    {
        /// <summary>
        /// Holder whose explicit static constructor makes the runtime initialise instance only when
        /// Nested is first touched, and only once.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }

            internal static readonly Settings instance = new Settings();
        }

        /// <summary>
        /// Private by default, so Instance() is the only way to obtain a Settings object.
        /// </summary>
        Settings()
        {
        }

        public static Settings Instance()
        {
            // Reassigns ThisReference on every call, always to the same object; no call creates a
            // new Settings.
            Nested.instance.ThisReference = Nested.instance;
            return Nested.instance;
        }

        /// <summary>
        /// Forwards to the AppSettings implementation, so the path is the base class's.
        /// </summary>
        public override string GetConfPath()
        {
            return base.GetConfPath();
        }

        #region General
        bool showTipWindow;

        /// <summary>
        /// The field itself starts false; the true here is only attribute metadata on the property.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowTipWindow
        {
            get
            {
                return showTipWindow;
            }
            set
            {
                showTipWindow = value;
            }
        }
        #endregion

        #region Help

        string chmFilenamePL;

        /// <summary>
        /// The three help-file properties share this shape and differ only in the suffix of their
        /// default names.
        /// </summary>
        [DoNotSave]
        [DefaultValue("Podrecznik Uzytkownika - PL.chm")]
        public string ChmFilenamePL
        {
            get
            {
                return chmFilenamePL;
            }
            set
            {
                chmFilenamePL = value;
            }
        }

        string chmFilenameEN;

        [DoNotSave]
        [DefaultValue("Podrecznik Uzytkownika - EN.chm")]
        public string ChmFilenameEN
        {
            get
            {
                return chmFilenameEN;
            }
            set
            {
                chmFilenameEN = value;
            }
        }

        string chmFilenameFR;

        [DoNotSave]
        [DefaultValue("Podrecznik Uzytkownika - FR.chm")]
        public string ChmFilenameFR
        {
            get
            {
                return chmFilenameFR;
            }
            set
            {
                chmFilenameFR = value;
            }
        }

        #endregion

        #region Contact web link

        string contactAddress;

        [DoNotSave]
        [DefaultValue("http://www.vendor.example/communication/WoodenConstruction/contact/")]
        public string ContactAddress
        {
            get
            {
                return contactAddress;
            }
            set
            {
                contactAddress = value;
            }
        }

        string offlineContactFile;

        [DoNotSave]
        [DefaultValue("contact.mht")]
        public string OfflineContactFile
        {
            get
            {
                return offlineContactFile;
            }
            set
            {
                offlineContactFile = value;
            }
        }

        /// <summary>
        /// The field starts at DateTime.MinValue until assigned, whatever the attribute holds.
        /// </summary>
        DateTime contactLastTimeValue;

        [DefaultValue(-1)]
        public DateTime ContactLastTimeValue
        {
            get
            {
                return contactLastTimeValue;
            }
            set
            {
                contactLastTimeValue = value;
            }
        }

        #endregion

        #region Check update

        /// <summary>
        /// Like ContactLastTimeValue, starts at DateTime.MinValue until assigned.
        /// </summary>
        DateTime updateLastTimeValue;

        [DefaultValue(-1)]
        public DateTime UpdateLastTimeValue
        {
            get
            {
                return updateLastTimeValue;
            }
            set
            {
                updateLastTimeValue = value;
            }
        }

        string updatesAddress;

        [DoNotSave]
        [DefaultValue("http://www.vendor.example/communication/WoodenConstruction/updates/")]
        public string UpdatesAddress
        {
            get
            {
                return updatesAddress;
            }
            set
            {
                updatesAddress = value;
            }
        }
        #endregion Check update

        #region Protection

        /// <summary>
        /// Has no DoNotSave, unlike the address properties around it, and its default is empty.
        /// </summary>
        string serverAddress;

        [DefaultValue("")]
        public string ServerAddress
        {
            get
            {
                return serverAddress;
            }
            set
            {
                serverAddress = value;
            }
        }

        /// <summary>
        /// DefaultValue names ProtectionMode.Undefined; the field itself holds the enum's zero
        /// value until assigned.
        /// </summary>
        ProtectionMode protMode;

        [DefaultValue(ProtectionMode.Undefined)]
        public ProtectionMode ProtMode
        {
            get
            {
                return protMode;
            }
            set
            {
                protMode = value;
            }
        }

        /// <summary>
        /// Trial registration and activation addresses are DoNotSave, like the contact and update
        /// addresses.
        /// </summary>
        string registerTrialAddress;

        [DoNotSave]
        [DefaultValue("http://www.vendor.example/communication/WoodenConstruction/registertrial/")]
        public string RegisterTrialAddress
        {
            get
            {
                return registerTrialAddress;
            }
            set
            {
                registerTrialAddress = value;
            }
        }

        string activateTrialAddress;

        [DoNotSave]
        [DefaultValue("http://www.vendor.example/communication/WoodenConstruction/activatetrial/")]
        public string ActivateTrialAddress
        {
            get
            {
                return activateTrialAddress;
            }
            set
            {
                activateTrialAddress = value;
            }
        }

        string activateNodelockedAddress;

        [DoNotSave]
        [DefaultValue("http://www.vendor.example/communication/WoodenConstruction/activatenodelocked/")]
        public string ActivateNodelockedAddress
        {
            get
            {
                return activateNodelockedAddress;
            }
            set
            {
                activateNodelockedAddress = value;
            }
        }

        string trialLicenseOrderNumber;

        [DoNotSave]
        [DefaultValue("<TRIAL-LICENSE-ORDER-NUMBER>")]
        public string TrialLicenseOrderNumber
        {
            get
            {
                return trialLicenseOrderNumber;
            }
            set
            {
                trialLicenseOrderNumber = value;
            }
        }

        /// <summary>
        /// Folder and file names for trial and standalone licenses; nothing in this class joins
        /// them into paths.
        /// </summary>
        string trialLicenseFolder;

        [DoNotSave]
        [DefaultValue("TrialLicenses")]
        public string TrialLicenseFolder
        {
            get
            {
                return trialLicenseFolder;
            }
            set
            {
                trialLicenseFolder = value;
            }
        }

        string licenseFolder;

        [DoNotSave]
        [DefaultValue("Licenses")]
        public string LicenseFolder
        {
            get
            {
                return licenseFolder;
            }
            set
            {
                licenseFolder = value;
            }
        }

        string trialLicenseFilename;

        [DoNotSave]
        [DefaultValue("TrialLicense.lic")]
        public string TrialLicenseFilename
        {
            get
            {
                return trialLicenseFilename;
            }
            set
            {
                trialLicenseFilename = value;
            }
        }

        string licenseFilename;

        [DoNotSave]
        [DefaultValue("StandaloneLicense.lic")]
        public string LicenseFilename
        {
            get
            {
                return licenseFilename;
            }
            set
            {
                licenseFilename = value;
            }
        }

        /// <summary>
        /// Read from DataHelper.WorkingFolderName on each access; assigning has no effect.
        /// </summary>
        [DoNotSave]
        public string WorkingFolderName
        {
            get
            {
                return DataHelper.WorkingFolderName;
            }
            set
            {

            }
        }
        #endregion Protection

        #region Links
        [DoNotSave]
        public string VersionInfo
        {
            get
            {
                // Built on each read from a fixed prefix and VersionNumber, so it changes only if
                // VersionNumber does.
                return string.Format("Dachy drewniane {0}", VersionNumber);
            }
            set
            {

            }
        }

        [DoNotSave]
        public string VersionNumber
        {
            get
            {
                // Fixed value; assignments are ignored, as with the other computed properties.
                return "1.0";
            }
            set
            {

            }
        }
        #endregion
    }
}
