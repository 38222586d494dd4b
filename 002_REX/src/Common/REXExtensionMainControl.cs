using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace REX.Common
{
    /// <summary>
    /// Base call for all main control classes compatible with the REX controls parsing mechanism.
    /// </summary>
    public class REXExtensionMainControl : REXExtensionControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public REXExtensionMainControl()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Ext">REX extension owner</param>
        public REXExtensionMainControl(REXExtension Ext)
            : base(Ext)
        {
        }

        /// <summary>
        /// Components resources container
        /// </summary>
        public virtual IContainer Components
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Event handler for the selection of an item in the toolbox
        /// </summary>
        protected void Toolbox_SelectItem(object sender, Autodesk.REX.Controls.CREXToolbox.ItemSelectionEventArgs e)
        {
            // Check if events generation has been disabled
            if (ThisExtension.Layout.DisableEvents)
                return;

            // Check if select is valid
            if (!ThisExtension.OnCanActivateLayout(ThisExtension.Layout.GetLayoutItem(e.Item)))
            {
                // Activation was refused, so refresh the layout and return before anything is
                // deactivated; the current page stays active.
                ThisExtension.Layout.Update();
                return;
            }

            // Deactivate current layout
            ThisExtension.OnActivateLayout(ThisExtension.Layout.Current, false);

            // Select must sit between the two OnActivateLayout calls, because Layout.Current names
            // the old page before it and the new page after it.
            ThisExtension.Layout.Select(e.Item);

            // Activate new layout
            ThisExtension.OnActivateLayout(ThisExtension.Layout.Current, true);

            // IsSubclassOf excludes the exact REXExtensionForm type, so only derived forms get
            // their hooks refreshed.
            if (ThisExtension.GetForm().GetType().IsSubclassOf(typeof(REXExtensionForm)))
            {
                // A page may lack a dialog or a view; each is checked on its own.
                if (ThisExtension.Layout.Current.Dialog != null)
                    ThisExtension.GetForm().FormHookUpdate(ThisExtension.Layout.Current.Dialog.Controls);
                if (ThisExtension.Layout.Current.View != null)
                    ThisExtension.GetForm().FormHookUpdate(ThisExtension.Layout.Current.View.Controls);
            }
        }
    }
}
