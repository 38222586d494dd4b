/*
 * Declares two enumerations with explicit integer values: log entry kinds numbered consecutively
 * from 9 to 34, and a six-member CF set numbered from 7 to 12.
 */
using FeatureTools;

namespace FeatureTools {
    /// <summary>
    /// The values are set explicitly, so adding a member does not renumber the existing ones.
    /// FTL_Default and CF.F3 share the value 9 but belong to different types.
    /// </summary>
    public enum FT_LogEntry {
        FTL_Default         = 9,
        FTL_CanNotInitialize = 10,
        FTL_SystemInitialized = 11,
        FTL_SystemShutDown = 12,
        FTL_ConnectionLostHandler = 13,
        FTL_RecheckoutFailureHandler = 14,
        FTL_RecheckoutSucceecedHandler = 15,
        FTL_ExitMethodCalled = 16,
        FTL_BeforeExitCalled = 17,
        FTL_ExitFunctionCalled = 18,
        FTL_AS                 = 19,      
        FTL_AE                 = 20,
        FTL_ExternalOrder      = 21,                   
        FTL_InternalOrder      = 22,
        FTL_LicenseFolder      = 23,
        FTL_LicenseServer      = 24,
        FTL_ApplicationMode    = 25,
        FTL_AutosaveError      = 26,
        FTL_GetHostIdError     = 27,
        FTL_SN_AlreadyMarked   = 28,
        FTL_SN_Marking         = 29,
        FTL_SN_Marking_Failed  = 30,
        FTL_SN_IsMarked        = 31,
        FTL_SettingsOpened     = 32,
        FTL_SettingsAccepted   = 33,
        FTL_SettingsAborted    = 34
    }

    public enum CF {
        F1 = 7,
        F2 = 8,
        F3 = 9,
        F4 = 10,
        F5 = 11,
        F6 = 12
    }
}
