// Stand-in for the licence client (XFormation.LMX): a licence server that holds no keys, so every
// checkout, checkin, borrow and feature query is refused; host ids and the client store work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace XFormation
{
    public class LMX
    {
        public delegate uint HostidCompareCallBack(LMX_KEY_HOSTID_TYPE KeyType, LMX_HOSTID[] LicIDs, LMX_HOSTID[] SysIDs);
        public delegate uint CustomHostidCallBack(LMX_HOSTID[] LicIDs, ref int IdCount);
        public delegate void HeartbeatConnectionLostCallBack(string strHost, int nPort, int nFailedHeartbeats);
        public delegate void HeartbeatCheckoutFailureCallBack(ulong ChkSumFeature, int nUsedLicCount, uint LmxStat);
        public delegate void HeartbeatCheckoutSuccessCallBack(ulong ChkSumFeature, int nUsedLicCount);
        public delegate void HeartbeatExitCallBack();

        /// <summary>
        /// Slots offered to the custom host id callback.
        /// </summary>
        private const int MaxHostids = 64;

        private readonly Dictionary<uint, object> _options = new Dictionary<uint, object>();

        private static string StorePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "XFormation"); }
        }

        public uint Init()
        {
            return LMXDATA.LMX_SUCCESS;
        }

        public void Free()
        {
            _options.Clear();
        }

        /// <summary>
        /// Stores a value, a path or a callback under the option number. Callbacks are kept, but no
        /// licence is ever held, so no heartbeat or host id comparison ever calls them.
        /// </summary>
        public uint SetOption(uint Option, object Value)
        {
            _options[Option] = Value;
            return LMXDATA.LMX_SUCCESS;
        }

        /// <summary>
        /// The host ids of this machine of one type, comma separated. The custom type asks the
        /// callback set under LMX_HOSTID_CUSTOM. A type with no value gives LMX_UNKNOWN_ERROR.
        /// </summary>
        public uint HostidSimple(uint HostidType, out string Hostid)
        {
            List<string> ids = new List<string>();
            switch (HostidType)
            {
                case LMXDATA.LMX_HOSTID_HOSTNAME:
                    ids.Add(Environment.MachineName);
                    break;
                case LMXDATA.LMX_HOSTID_ETHERNET:
                case LMXDATA.LMX_HOSTID_IPADDRESS:
                    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                            continue;
                        if (HostidType == LMXDATA.LMX_HOSTID_ETHERNET)
                        {
                            string mac = nic.GetPhysicalAddress().ToString();
                            if (mac.Trim('0').Length > 0)
                                ids.Add(mac);
                        }
                        else
                        {
                            foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                                if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                                    ids.Add(address.Address.ToString());
                        }
                    }
                    break;
                case LMXDATA.LMX_HOSTID_CUSTOM:
                    object callback;
                    if (_options.TryGetValue(LMXDATA.LMX_HOSTID_CUSTOM, out callback) && callback is CustomHostidCallBack)
                    {
                        LMX_HOSTID[] slots = new LMX_HOSTID[MaxHostids];
                        int count = 0;
                        if (((CustomHostidCallBack)callback)(slots, ref count) == LMXDATA.LMX_SUCCESS)
                            for (int i = 0; i < count; i++)
                                if (slots[i].sValue != null)
                                    ids.Add(Encoding.GetEncoding(28591).GetString(slots[i].sValue, 0, slots[i].nLength));
                    }
                    break;
            }
            Hostid = string.Join(",", ids.ToArray());
            return ids.Count > 0 ? LMXDATA.LMX_SUCCESS : LMXDATA.LMX_UNKNOWN_ERROR;
        }

        public uint Checkout(ulong Feature, int MajorVersion, int MinorVersion, int Count)
        {
            return LMXDATA.LMX_FEATURE_NOT_FOUND;
        }

        public uint Checkin(ulong Feature, int Count)
        {
            return LMXDATA.LMX_FEATURE_NOT_FOUND;
        }

        public uint Borrow(ulong Feature, int Hours)
        {
            return LMXDATA.LMX_FEATURE_NOT_FOUND;
        }

        public uint BorrowEarlyReturn(ulong Feature)
        {
            return LMXDATA.LMX_FEATURE_NOT_FOUND;
        }

        /// <summary>
        /// No key holds the feature, so FeatureInfo is left as given, with strKey null.
        /// </summary>
        public uint GetFeatureInfo(ulong Feature, ref LMX_FEATURE_INFO FeatureInfo)
        {
            return LMXDATA.LMX_FEATURE_NOT_FOUND;
        }

        /// <summary>
        /// Keeps named data for this user on this machine, one file per name.
        /// </summary>
        public uint ClientStoreSave(string Name, byte[] Data)
        {
            Directory.CreateDirectory(StorePath);
            File.WriteAllBytes(Path.Combine(StorePath, Name), Data);
            return LMXDATA.LMX_SUCCESS;
        }

        /// <summary>
        /// Data is empty, and the result LMX_UNKNOWN_ERROR, when nothing is stored under the name.
        /// </summary>
        public uint ClientStoreLoad(string Name, out byte[] Data)
        {
            string path = Path.Combine(StorePath, Name);
            if (!File.Exists(path))
            {
                Data = new byte[0];
                return LMXDATA.LMX_UNKNOWN_ERROR;
            }
            Data = File.ReadAllBytes(path);
            return LMXDATA.LMX_SUCCESS;
        }
    }
}
