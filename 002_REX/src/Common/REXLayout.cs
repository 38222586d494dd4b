using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.REX.Common;
using Autodesk.REX.Controls.CREXToolbox;

namespace REX.Common
{
    /// <summary>
    /// The pages of an extension. Setup puts the main control into the form and lists the pages
    /// in its toolbox; selecting a page shows its dialog and view in the main control's
    /// DialogContainer and ViewContainer.
    /// </summary>
    public class REXLayout : REXExtensionObject
    {
        /// <summary>
        /// Options shown on every page, joined with each page's own.
        /// </summary>
        public long ConstOptions;

        /// <summary>
        /// Set while the layout itself changes the selection, so the toolbox events are ignored.
        /// </summary>
        public bool DisableEvents;

        private readonly List<REXLayoutItem> Items = new List<REXLayoutItem>();
        private REXLayoutItem CurrentRef;

        /// <summary>
        /// Main control parts and the options that show them.
        /// </summary>
        private static readonly KeyValuePair<string, REXUI.SetupOptions>[] Parts = new KeyValuePair<string, REXUI.SetupOptions>[]
        {
            new KeyValuePair<string, REXUI.SetupOptions>("Toolbox", REXUI.SetupOptions.Toolbox),
            new KeyValuePair<string, REXUI.SetupOptions>("DialogContainer", REXUI.SetupOptions.Dialog),
            new KeyValuePair<string, REXUI.SetupOptions>("ViewContainer", REXUI.SetupOptions.View),
            new KeyValuePair<string, REXUI.SetupOptions>("NoteContainer", REXUI.SetupOptions.Note),
            new KeyValuePair<string, REXUI.SetupOptions>("Menu", REXUI.SetupOptions.Menu),
            new KeyValuePair<string, REXUI.SetupOptions>("ToolBar", REXUI.SetupOptions.ToolBar),
            new KeyValuePair<string, REXUI.SetupOptions>("Status", REXUI.SetupOptions.Status),
            new KeyValuePair<string, REXUI.SetupOptions>("ToolMenu", REXUI.SetupOptions.ToolMenu)
        };

        public REXLayout(REXExtension Ext) : base(Ext)
        {
        }

        public REXLayoutItem Current
        {
            get { return CurrentRef; }
        }

        public void AddLayout(REXLayoutItem Item)
        {
            Items.Add(Item);
        }

        public void Clear()
        {
            Items.Clear();
            CurrentRef = null;
        }

        public void DisposeControls()
        {
            foreach (REXLayoutItem Item in Items)
            {
                if (Item.Dialog != null)
                    Item.Dialog.Dispose();
                if (Item.View != null)
                    Item.View.Dispose();
            }
        }

        /// <summary>
        /// Activates the page of that name, or the first visible page when no page has it.
        /// </summary>
        public bool SelectLayout(string Name)
        {
            REXLayoutItem Item = Items.Find(x => x.Type == REXLayoutItem.LayoutType.Layout && x.Name == Name);
            if (Item == null)
                Item = Items.Find(x => x.Type == REXLayoutItem.LayoutType.Layout && x.Visible);
            if (Item == null)
                return false;

            if (CurrentRef != null)
                ThisExtension.OnActivateLayout(CurrentRef, false);
            Show(Item);
            ThisExtension.OnActivateLayout(CurrentRef, true);
            return true;
        }

        public REXLayoutItem GetLayoutItem(Toolbox.Item Item)
        {
            if (Item == null)
                return null;
            return Item.Tag as REXLayoutItem;
        }

        public void Select(Toolbox.Item Item)
        {
            REXLayoutItem LItem = GetLayoutItem(Item);
            if (LItem != null)
                Show(LItem);
        }

        /// <summary>
        /// Shows the current page again, as after the main control was resized or a selection
        /// was refused.
        /// </summary>
        public void Update()
        {
            if (CurrentRef != null)
                Show(CurrentRef);
        }

        /// <summary>
        /// Puts the main control into the form (except when the host nests it) and lists the
        /// visible pages in the toolbox.
        /// </summary>
        internal void Setup()
        {
            Control Main = ThisExtension.GetControl();
            if (Main == null)
                return;

            REXExtensionForm Form = ThisExtension.GetForm();
            if (Form != null && ThisContext.Control.ControlMode != REXControlMode.Nested && Main.Parent != Form)
            {
                Form.ClientSize = Main.Size;
                Main.Dock = DockStyle.Fill;
                Form.Controls.Add(Main);
            }

            HostToolbox Box = FindPart(Main, "Toolbox") as HostToolbox;
            if (Box != null)
            {
                DisableEvents = true;
                Box.Items.Clear();
                foreach (REXLayoutItem LItem in Items)
                {
                    if (LItem.Type != REXLayoutItem.LayoutType.Layout || !LItem.Visible)
                        continue;
                    Toolbox.Item Item = new Toolbox.Item();
                    Item.Name = LItem.Name;
                    Item.Text = LItem.Description;
                    Item.Tooltip = LItem.Description;
                    Item.Tag = LItem;
                    Box.Items.Add(Item);
                }
                if (ThisExtension.UI.Logo != null)
                    Box.BackgroundImage = ThisExtension.UI.Logo;
                DisableEvents = false;
            }

            if (CurrentRef != null)
                Show(CurrentRef);
        }

        private void Show(REXLayoutItem Item)
        {
            CurrentRef = Item;
            Control Main = ThisExtension.GetControl();
            if (Main == null)
                return;

            DisableEvents = true;
            ShowIn(FindPart(Main, "DialogContainer"), Item.Dialog);
            ShowIn(FindPart(Main, "ViewContainer"), Item.View);

            REXUI.SetupOptions Options = (REXUI.SetupOptions)(ConstOptions | Item.Options);
            foreach (KeyValuePair<string, REXUI.SetupOptions> Part in Parts)
            {
                Control PartControl = FindPart(Main, Part.Key);
                if (PartControl != null)
                    PartControl.Visible = (Options & Part.Value) != 0;
            }
            DisableEvents = false;
        }

        private static void ShowIn(Control Container, Control Page)
        {
            if (Container == null)
                return;
            if (Page != null && Container.Controls.Contains(Page))
                return;
            Container.Controls.Clear();
            if (Page == null)
                return;
            Page.Dock = DockStyle.Fill;
            Container.Controls.Add(Page);
        }

        private static Control FindPart(Control Main, string Name)
        {
            Control[] Found = Main.Controls.Find(Name, true);
            return Found.Length > 0 ? Found[0] : null;
        }
    }
}
