namespace REX.Common
{
    public static class REXAccess
    {
        /// <summary>
        /// Events passed to the host access objects (IREXExtensionAccess2.Event).
        /// </summary>
        public enum REXAccessEvent
        {
            SaveJournalingData = 0,
            LoadJournalingData = 1,
            RegionalSettingsChanged = 2
        }
    }
}
