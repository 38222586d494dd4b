// Stand-in for the communication library's contact and updates windows (CommunicationComponents.ContactHelper,
// UpdatesHelper): each shows the address from the settings with what the user quotes there.
using System.Text;
using System.Windows.Forms;
using CommunicationComponents.Configuration.CommonCommunicationSettings;

namespace CommunicationComponents
{
    public static class ContactHelper
    {
        /// <summary>
        /// Shows the contact address, the version and the licence details the application gives.
        /// </summary>
        public static void ShowContactControl(IWin32Window owner, ICommonCommunicationSettings settings)
        {
            LicenseInfoRecord info = LicenseInfo.Request();
            StringBuilder text = new StringBuilder();
            text.AppendLine(settings.ContactAddress);
            text.AppendLine("Version: " + settings.VersionNumber);
            if (info.Handled)
            {
                text.AppendLine("Order: " + info.OrderId);
                text.AppendLine("Host ids: " + string.Join(", ", info.HostIdTable ?? new string[0]));
                text.AppendLine(info.TextInfo);
            }
            MessageBox.Show(owner, text.ToString(), "Contact", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    public static class UpdatesHelper
    {
        /// <summary>
        /// Shows the installed version and where updates are published.
        /// </summary>
        public static void ShowUpdatesControl(IWin32Window owner, ICommonCommunicationSettings settings)
        {
            MessageBox.Show(owner, "Version: " + settings.VersionNumber + "\n" + settings.UpdatesAddress, "Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
