// Stand-in for the communication library's licence settings (CommunicationComponents.Configuration.CommonLicenseSettings).
namespace CommunicationComponents.Configuration.CommonLicenseSettings
{
    public enum ProtectionMode
    {
        Undefined = -1,
        Trial = 0,
        Server = 1,
        File = 2
    }

    /// <summary>
    /// Licence settings an application keeps: the licence folder names below its working folder.
    /// </summary>
    public interface ICommonLicenseSettings
    {
        string LicenseFolder { get; set; }
        string TrialLicenseFolder { get; set; }
    }
}
