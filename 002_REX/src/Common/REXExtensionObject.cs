using Autodesk.REX.Common;

namespace REX.Common
{
    /// <summary>
    /// Base of the objects an extension owns: they reach the extension, its application and the
    /// context through it.
    /// </summary>
    public class REXExtensionObject : IREXThisExtension
    {
        private REXExtension ExtensionRef;

        public REXExtensionObject(REXExtension Ext)
        {
            ExtensionRef = Ext;
        }

        public REXExtension ThisExtension
        {
            get { return ExtensionRef; }
            set { ExtensionRef = value; }
        }

        public REXApplication ThisApplication
        {
            get
            {
                if (ExtensionRef != null)
                    return ExtensionRef.ThisApplication;
                return null;
            }
        }

        public REXContext ThisContext
        {
            get
            {
                if (ExtensionRef != null)
                    return ExtensionRef.ThisApplication.Context2;
                return null;
            }
        }
    }
}
