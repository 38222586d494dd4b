namespace REX.WoodenConstruction.Resources.Dialogs
{
    /// <summary>
    /// Main window of the extension; the layout puts the main control into it.
    /// </summary>
    public class MainForm : REX.Common.REXExtensionForm
    {
        public MainForm(REX.Common.REXExtension Ext)
            : base(Ext)
        {
        }
    }
}
