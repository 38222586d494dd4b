namespace REX.Common
{
    /// <summary>
    /// Results of an extension's calculation; the extension derives its own.
    /// </summary>
    public class REXResults : REXExtensionObject
    {
        public REXResults(REXExtension Ext) : base(Ext)
        {
        }
    }
}
