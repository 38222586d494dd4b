using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.REX.Common;

namespace REX.Common
{
    /// <summary>
    /// User control that belongs to an extension.
    /// </summary>
    public class REXExtensionControl : UserControl, IREXThisExtension
    {
        private REXExtension ExtensionRef;

        public REXExtensionControl()
        {
        }

        public REXExtensionControl(REXExtension Ext)
        {
            ExtensionRef = Ext;
        }

        [Browsable(false)]
        public REXExtension ThisExtension
        {
            get { return ExtensionRef; }
            set { ExtensionRef = value; }
        }

        [Browsable(false)]
        public REXApplication ThisApplication
        {
            get
            {
                if (ExtensionRef != null)
                    return ExtensionRef.ThisApplication;
                return null;
            }
        }

        [Browsable(false)]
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
