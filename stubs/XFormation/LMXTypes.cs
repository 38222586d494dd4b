// Stand-in for the licence library's data types (XFormation.LMX_FEATURE_INFO, LMX_HOSTID, LMX_KEY_HOSTID_TYPE).
namespace XFormation
{
    /// <summary>
    /// What a licence key says about a feature. A feature without a key leaves strKey null.
    /// </summary>
    public class LMX_FEATURE_INFO
    {
        public string strKey;
        public string strSN;
        public string strKeyComment;
        public string strLicensee;
        public string strStartDate;
        public string strEndDate;
        public int nLicenseType;
        public int nMajorVer;
        public int nMinorVer;
        public string[] ServerLicenseHostid;
    }

    /// <summary>
    /// One host id value: its type, bytes, length and a description.
    /// </summary>
    public struct LMX_HOSTID
    {
        public int nHostidType;
        public byte[] sValue;
        public int nLength;
        public string strDescription;
    }

    public enum LMX_KEY_HOSTID_TYPE
    {
        CustomHostid
    }
}
