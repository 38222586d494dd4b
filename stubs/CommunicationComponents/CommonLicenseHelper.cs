// Stand-in for the communication library's licence mode dialog (CommunicationComponents.Helpers.CommonLicenseHelper):
// it lets no licence mode be chosen and always answers Cancel.
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommunicationComponents.Configuration.CommonLicenseSettings;

namespace CommunicationComponents.Helpers
{
    public abstract class CommonLicenseHelper
    {
        private readonly ICommonLicenseSettings _settings;

        protected CommonLicenseHelper(ICommonLicenseSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// The application's working folder; the licence folders lie below it.
        /// </summary>
        public abstract string WorkingFolderPath { get; }

        public string LicenseFolderPath
        {
            get { return Path.Combine(WorkingFolderPath, _settings.LicenseFolder); }
        }

        public string TrialLicenseFolderPath
        {
            get { return Path.Combine(WorkingFolderPath, _settings.TrialLicenseFolder); }
        }

        public DialogResult ShowLicenseModeDialogBase(string title)
        {
            return ShowLicenseModeDialogBase(title, null, null);
        }

        public DialogResult ShowLicenseModeDialogBase(string title, IWin32Window parent)
        {
            return ShowLicenseModeDialogBase(title, parent, null);
        }

        /// <summary>
        /// No licence mode can be set up here, so the settings stay as they are and the answer is
        /// always Cancel.
        /// </summary>
        public DialogResult ShowLicenseModeDialogBase(string title, IWin32Window parent, Icon ico)
        {
            return DialogResult.Cancel;
        }
    }
}
