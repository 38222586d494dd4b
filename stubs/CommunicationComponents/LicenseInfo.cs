// Stand-in for the communication library's licence details request (CommunicationComponents.LicenseInfo,
// LicenseInfoRecord): the application fills a record when the library asks.
namespace CommunicationComponents
{
    public delegate void LicenseInfoEventHandler(LicenseInfoRecord licInfo);

    public static class LicenseInfo
    {
        public static event LicenseInfoEventHandler LicenseInfoEvent;

        /// <summary>
        /// Asks the application's handler, if any, to fill a new record.
        /// </summary>
        internal static LicenseInfoRecord Request()
        {
            LicenseInfoRecord record = new LicenseInfoRecord();
            LicenseInfoEvent?.Invoke(record);
            return record;
        }
    }

    public class LicenseInfoRecord
    {
        public string HostId { get; set; }
        public string[] HostIdTable { get; set; }
        public string ServerHostId { get; set; }
        public string OrderId { get; set; }
        public string TextInfo { get; set; }
        public bool Handled { get; set; }
    }
}
