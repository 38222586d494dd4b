using System.Windows.Forms;

using System.Drawing;

using CommunicationComponents.Helpers;
using CommonControls;
using CommonControls.Configuration;

namespace REX.WoodenConstruction.License
{
  /// <summary>
  /// Helper functionality for licensing.
  /// </summary>
  public class LicenseHelper: CommonLicenseHelper
  {
    /// <summary>
    /// The static constructor runs on first access to Nested, so the instance is created lazily
    /// rather than when LicenseHelper is loaded.
    /// </summary>
    private  class Nested
    {
      static Nested()
      {
        instance = new LicenseHelper();
      }
      public Nested() {}
      internal static LicenseHelper instance;
    }

    /// <summary>
    /// Private so instances are obtained only through Instance().
    /// </summary>
    private LicenseHelper() : base(Configuration.Settings.Instance())
    {
    }

    /// <summary>
    /// Returns an instance of LicenseHelper object (Singleton).
    /// </summary>
    public static LicenseHelper Instance()
    {
      // if the instance of class does not exists, create a new one
      if (Nested.instance == null)
        Nested.instance = new LicenseHelper();
      // return Singleton
      return Nested.instance;
    }

    /// <summary>
    /// Set defaul values.
    /// </summary>
    public static void SetDefaults()
    {
      // After clearing, the next Instance() call builds a new helper from the current
      // Configuration.Settings.Instance().
      LicenseHelper.Nested.instance = null;
    }
    
    /// <summary>
    /// Alternative to ShowLicenseModeDialog of LicenseHelper that shows the license mode dialog.
    /// </summary>
    /// <param name="title">Application name to be shown in the guide dialog.</param>
    public new static DialogResult ShowLicenseModeDialog(string title)
    {
      // These static overloads hide the base members and forward to the singleton.
      return Instance().ShowLicenseModeDialogBase(title);
    }

    /// <summary>
    /// Alternative to ShowLicenseModeDialog of LicenseHelper that shows the license mode dialog.
    /// </summary>
    /// <param name="title">Application name to be shown in the guide dialog.</param>
    /// <param name="parent">Parent window for the guide dialog.</param>
    public new static DialogResult ShowLicenseModeDialog(string title, IWin32Window parent)
    {
      return Instance().ShowLicenseModeDialogBase(title, parent);
    }

    /// <summary>
    /// Alternative to ShowLicenseModeDialog of LicenseHelper that shows the license mode dialog.
    /// </summary>
    /// <param name="title">Application name to be shown in the guide dialog.</param>
    /// <param name="parent">Parent window for the guide dialog.</param>
    /// <param name="ico">Custom icon for the guide dialog.</param>
    public new static DialogResult ShowLicenseModeDialog(string title, IWin32Window parent, Icon ico)
    {
      return Instance().ShowLicenseModeDialogBase(title, parent, ico);
    }

    /// <summary>
    /// Absolute path to the working directory in the user local data repository.
    /// </summary>
    public override string WorkingFolderPath
    {
      // Read from DataHelper on every access instead of being stored.
      get { return DataHelper.DataHelper.WorkingFolderPath; }
    }
  }
}
