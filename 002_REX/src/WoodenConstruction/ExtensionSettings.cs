/*
 * Settings handler for the extension. OnParse accepts every XML node by returning true without
 * reading it, and ThisMainExtension exposes the extension cast to Extension.
 */
using REX.Common;
using System.Xml;

namespace REX.WoodenConstruction
{
    /// <summary>
    /// Xml секций базы данных
    /// </summary>
    internal class ExtensionSettings : REXExtensionSettings
    {
        public ExtensionSettings(REXExtension Ext)
            : base(Ext)
        {
        }

        internal Extension ThisMainExtension
        {
            get { return (Extension)ThisExtension; }
        }

        public override bool OnParse(XmlNode Node)
        {
            return true;
        }
    }
}
