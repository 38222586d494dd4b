using System;
using System.Drawing;

namespace REX.Common
{
    /// <summary>
    /// The extension's user interface: its form and logo, and the options that say which parts
    /// of the main control a page shows.
    /// </summary>
    public class REXUI : REXExtensionObject
    {
        /// <summary>
        /// Parts of the main control; a page shows the parts of the layout's ConstOptions and of
        /// its own Options.
        /// </summary>
        [Flags]
        public enum SetupOptions : long
        {
            None = 0,
            Toolbox = 0x1,
            Dialog = 0x2,
            View = 0x4,
            Note = 0x8,
            Menu = 0x200,
            ToolBar = 0x800,
            Status = 0x1000,
            ToolMenu = 0x2000
        }

        private Image LogoRef;

        public REXUI(REXExtension Ext) : base(Ext)
        {
        }

        public Image Logo
        {
            get { return LogoRef; }
        }

        public void SetLogo(Image Logo)
        {
            LogoRef = Logo;
        }

        public REXExtensionForm GetForm()
        {
            return ThisExtension.GetForm();
        }
    }
}
