// Stand-in for the communication library's contact and update settings (CommunicationComponents.Configuration.CommonCommunicationSettings).
namespace CommunicationComponents.Configuration.CommonCommunicationSettings
{
    /// <summary>
    /// Where an application's users contact its maker and find updates, and its version.
    /// </summary>
    public interface ICommonCommunicationSettings
    {
        string ContactAddress { get; set; }
        string UpdatesAddress { get; set; }
        string VersionNumber { get; set; }
    }
}
