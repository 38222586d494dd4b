// Stand-in for the extension framework's enums (Autodesk.REX.Common).
namespace Autodesk.REX.Common
{
    /// <summary>
    /// The host product an extension runs in. The standalone interface is the host's own
    /// interface, and every unit interface value the callers name is expressed in the host's
    /// internal units (see REXEngineUnits).
    /// </summary>
    public enum REXInterfaceType
    {
        Undefined = -1,
        REXInterfaceProduct_Undefined = Undefined,
        None = 0,
        Revit = 1,
        InterfaceStandalone = Revit,
        Core = 2,
        eInterfaceRevitSpecific = 3,
        Display = 4,
        INTERNAL = 5,
        WIDTH = 6,
        Decimal = 7
    }

    /// <summary>
    /// How the extension's window is shown. A standalone module runs modally in its host; a
    /// control form is nested in the host's window.
    /// </summary>
    public enum REXControlMode
    {
        Modal = 0,
        Modeless = 1,
        Nested = 2,
        ModuleStandalone = Modal,
        NonModal = Modeless,
        REX_Modeless = Modeless,
        Control = Nested
    }

    public enum REXMode
    {
        AppStandalone = 0
    }

    /// <summary>
    /// ExtensionFailed is the value before the extension reports a result.
    /// </summary>
    public enum REXResultType
    {
        ExtensionFailed = 0,
        ExtensionOk = 1,
        ExtensionOkWithWarnings = 2,
        ExtensionCancelled = 3
    }

    public enum REXUnitsSystemType
    {
        UnitsMetric = 0,
        UnitsInches = 1
    }

    /// <summary>
    /// Level granted by the licence server; the stand-in engine has no server, so None.
    /// </summary>
    public enum REXLevel
    {
        None = 0
    }

    public enum REXVersionType
    {
        Day,
        Month,
        Year,
        FileVersion,
        ProductVersion
    }

    public enum REXCommandType
    {
        Run,
        GetAPI,
        InteractiveFunction,
        cDialogAccept,
        cDialogCancel,
        cDialogHelp,
        cDialogInfo
    }

    public enum REXErrorLevel
    {
        Error
    }

    public enum REXUnitsDisplayTypes
    {
        eDisplayGeneral,
        eDisplayText,
        eDisplayAngle,
        eDisplayTime
    }
}
