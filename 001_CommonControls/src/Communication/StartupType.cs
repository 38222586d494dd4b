using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace CommonControls.Communication
{
    /// <summary>
    /// Values are explicit and non-contiguous, so stored or compared numbers stay valid;
    /// NotAvailable sits far apart at 999.
    /// </summary>
    public enum StartupType
    {
        //  Try To Connect To Revit
        Revit = 1,
        //  Work as Standalone app
        Standalone = 2,
        //  Not Avaialble
        NotAvailable = 999
    }
}
