// Stand-in for the licence library's constants (XFormation.LMXDATA): status codes, host id types, options.
namespace XFormation
{
    public static class LMXDATA
    {
        // Status codes.
        public const uint LMX_SUCCESS = 0;
        public const uint LMX_UNKNOWN_ERROR = 3;
        public const uint LMX_BAD_HOSTID = 4;
        public const uint LMX_FEATURE_NOT_FOUND = 8;

        // Host id types; LMX_HOSTID_CUSTOM is also the option that sets the custom host id callback.
        public const uint LMX_HOSTID_HOSTNAME = 1;
        public const uint LMX_HOSTID_HARDDISK = 2;
        public const uint LMX_HOSTID_ETHERNET = 5;
        public const uint LMX_HOSTID_IPADDRESS = 6;
        public const uint LMX_HOSTID_CUSTOM = 7;

        // Options.
        public const uint LMX_OPT_LICENSE_PATH = 10;
        public const uint LMX_OPT_EXACT_VERSION = 11;
        public const uint LMX_OPT_ALLOW_BORROW = 12;
        public const uint LMX_OPT_ALLOW_GRACE = 13;
        public const uint LMX_OPT_AUTOMATIC_HEARTBEAT_ATTEMPTS = 14;
        public const uint LMX_OPT_HOSTID_COMPARE_FUNCTION = 15;
        public const uint LMX_OPT_HEARTBEAT_CONNECTION_LOST_FUNCTION = 16;
        public const uint LMX_OPT_HEARTBEAT_CHECKOUT_FAILURE_FUNCTION = 17;
        public const uint LMX_OPT_HEARTBEAT_CHECKOUT_SUCCESS_FUNCTION = 18;
        public const uint LMX_OPT_HEARTBEAT_EXIT_FUNCTION = 19;
    }
}
