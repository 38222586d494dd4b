namespace REX.WoodenConstruction.Resources.Dialogs
{
    using System.Windows.Forms;

    using Autodesk.REX.Common;
    using Autodesk.REX.Controls.CREXToolbox;
    
    using CommunicationComponents;

    using REX.WoodenConstruction.Configuration;
    using REX.WoodenConstruction.License;
    using REX.WoodenConstruction.Resources.Strings;

    /// <summary>
    /// Main application control
    /// </summary>
    public class MainControl : REX.Common.REXExtensionMainControl
    {
        private System.ComponentModel.IContainer components;
        private SplitContainer VSplit;
        private TabControl TabControl;
        private SplitContainer HSplit;
        private Panel DialogContainer;
        private Panel ViewContainer;
        private TabPage TabView;
        private TabPage TabNote;
        private TabPage TabDialog;
        private Panel NoteContainer;
        private WebBrowser WebBrowser;
        private MenuStrip Menu;
        private ToolStripContainer ToolStripContainer;
        private StatusStrip Status;
        private ToolStripButton ButtonOpen;
        private ToolStripButton ButtonSave;
        private ToolStripContainer ToolStripContainerInner;
        private ToolStrip ToolBarInner;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem MenuItemFile;
        private ToolStripMenuItem MenuItemCalculations;
        private ToolStripMenuItem MenuItemHelp;
        private ToolStripMenuItem MenuItemOpen;
        private ToolStripMenuItem MenuItemSave;
        private ToolStripMenuItem MenuItemSaveAs;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem MenuItemPrint;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem MenuItemClose;
        private ToolStripMenuItem MenuItemCalc;
        private ToolStripMenuItem MenuItemHelpIndex;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem MenuItemAbout;
        private ToolStrip ToolMenu;
        private ToolStripDropDownButton ToolStripButtonFile;
        private ToolStripDropDownButton ToolStripButtonHelpDropDown;
        private ToolStripMenuItem ToolStripMenuItemOpen;
        private ToolStripMenuItem ToolStripMenuItemSave;
        private ToolStripMenuItem ToolStripMenuItemSaveAs;
        private ToolStripSeparator ToolStripSeparatorBPrint;
        private ToolStripMenuItem ToolStripMenuItemPrint;
        private ToolStripSeparator ToolStripSeparatorAPrint;
        private ToolStripMenuItem ToolStripMenuItemClose;
        private ToolStripMenuItem ToolStripMenuItemHelp;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem ToolStripMenuItemAbout;
        private ToolStripStatusLabel StatusHeaderLabel;
        private ToolStripStatusLabel StatusLabel;
        private ToolStripProgressBar StatusProgress;
        private ToolStrip ToolBar;
        private ToolStripButton ToolStripButtonOpen;
        private ToolStripButton ToolStripButtonSave;
        private ToolStripSeparator ToolStripSeparatorBC;
        private ToolStripButton ToolStripButtonCalc;
        private ToolStripSeparator ToolStripSeparatorAC;
        private ToolStripButton ToolStripButtonHelp;
        private HostToolbox Toolbox;
        private ImageList ListImageListLarge;
        private ImageList ListImageListSmall;
        private ToolStripMenuItem MenuItemContact;
        private ToolStripMenuItem MenuItemUpdates;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem ToolStripMenuItemContact;
        private ToolStripMenuItem ToolStripMenuItemUpdates;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem ToolStripMenuItemLicense;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainControl" /> class.
        /// </summary>
        /// <param name="Ext">The REX extension.</param>
        public MainControl(REX.Common.REXExtension Ext)
            : base(Ext)
        {
            this.InitializeComponent();

            // Menu items
            this.ToolStripMenuItemLicense.Visible = true;
            this.ToolStripMenuItemUpdates.Visible = false;
            this.ToolStripMenuItemAbout.Visible = false;
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <value>
        /// The components.
        /// </value>
        public override System.ComponentModel.IContainer Components
        {
            get
            {
                return this.components;
            }
        }

        /// <summary>
        /// Toolboxes the select item_1.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Autodesk.REX.Controls.CREXToolbox.ItemSelectionEventArgs"/> instance containing the event data.</param>
        private void Toolbox_SelectItem_1(object sender, ItemSelectionEventArgs e)
        {
            this.Toolbox_SelectItem(sender, e);
        }

        /// <summary>
        /// Vs the split_ splitter moved.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.SplitterEventArgs"/> instance containing the event data.</param>
        private void VSplit_SplitterMoved(object sender, SplitterEventArgs e)
        {
            this.ThisExtension.Layout.Update();
        }

        /// <summary>
        /// Tools the bar_ item clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemClickedEventArgs"/> instance containing the event data.</param>
        private void ToolBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            this.RunCommand(e.ClickedItem.Name);
        }

        /// <summary>
        /// Tools the strip menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemClickedEventArgs"/> instance containing the event data.</param>
        private void ToolMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            this.RunCommand(e.ClickedItem.Name);
        }

        /// <summary>
        /// Runs the command.
        /// </summary>
        /// <param name="Name">The name.</param>
        private void RunCommand(string Name)
        {
            REXCommand c = null;

            switch (Name)
            {
                case "MenuItemOpen":
                case "ToolStripButtonOpen":
                case "ToolStripMenuItemOpen":
                    this.ThisExtension.System.LoadFromFile(true);
                    break;
                case "MenuItemSave":
                case "ToolStripButtonSave":
                case "ToolStripMenuItemSave":
                    this.ThisExtension.System.SaveToFile(false, true);
                    break;
                case "MenuItemSaveAs":
                case "ToolStripMenuItemSaveAs":
                    this.ThisExtension.System.SaveToFile(true);
                    break;
                case "MenuItemCalc":
                case "ToolStripButtonCalc":
                case "ToolStripMenuItemCalc":
                    c = new REXCommand(REXCommandType.cDialogAccept);
                    break;
                case "MenuItemHelpIndex":
                case "ToolStripButtonHelp":
                case "ToolStripMenuItemHelp":
                    c = new REXCommand(REXCommandType.cDialogHelp);
                    break;
                case "MenuItemClose":
                case "ToolStripMenuItemClose":
                    c = new REXCommand(REXCommandType.cDialogCancel);
                    break;
                case "MenuItemAbout":
                case "ToolStripMenuItemAbout":
                    c = new REXCommand(REXCommandType.cDialogInfo);
                    break;
            }

            if (c != null)
            {
                this.ThisExtension.Command(ref c);
            }
        }

        /// <summary>
        /// Handles the Click event of the MenuItemSave control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemSave_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the MenuItemSaveAs control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemSaveAs_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the MenuItemPrint control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemPrint_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the MenuItemClose control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemClose_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the MenuItemCalc control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemCalc_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the MenuItemHelpIndex control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemHelpIndex_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the MenuItemAbout control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemAbout_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the MenuItemOpen control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemOpen_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemOpen control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemOpen_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemSave control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemSave_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemSaveAs control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemSaveAs_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemPrint control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemPrint_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemClose control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemClose_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemCalc control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemCalc_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemHelp control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemHelp_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemAbout control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemAbout_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripMenuItem)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripButtonOpen control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripButtonOpen_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripButton)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripButtonSave control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripButtonSave_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripButton)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripButtonCalc control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripButtonCalc_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripButton)sender).Name);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripButtonHelp control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripButtonHelp_Click(object sender, System.EventArgs e)
        {
            this.RunCommand(((ToolStripButton)sender).Name);
        }

        /// <summary>
        /// Tools the strip container_ top tool strip panel_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripContainer_TopToolStripPanel_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemContact control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemContact_Click(object sender, System.EventArgs e)
        {
            ContactHelper.ShowContactControl(this, Settings.Instance());
            Settings.Instance().ContactLastTimeValue = System.DateTime.Now;
            Settings.Instance().SaveMemberOnly(() => Settings.Instance().ContactLastTimeValue);
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemUpdates control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemUpdates_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the ToolStripMenuItemLicense control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolStripMenuItemLicense_Click(object sender, System.EventArgs e)
        {
            if (this.ThisExtension != null && this.ThisExtension.ThisApplication != null)
            {
                LicenseHelper.ShowLicenseModeDialog(Strings.Texts.REX_ModuleDescription, null);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainControl));
            Autodesk.REX.Controls.CREXToolbox.Toolbox.Tab tab1 = new Autodesk.REX.Controls.CREXToolbox.Toolbox.Tab();
            Autodesk.REX.Controls.CREXToolbox.Toolbox.Item item1 = new Autodesk.REX.Controls.CREXToolbox.Toolbox.Item();
            Autodesk.REX.Controls.CREXToolbox.Toolbox.Item item2 = new Autodesk.REX.Controls.CREXToolbox.Toolbox.Item();
            Autodesk.REX.Controls.CREXToolbox.Toolbox.Item item3 = new Autodesk.REX.Controls.CREXToolbox.Toolbox.Item();
            this.ToolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.Status = new System.Windows.Forms.StatusStrip();
            this.StatusHeaderLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.HSplit = new System.Windows.Forms.SplitContainer();
            this.VSplit = new System.Windows.Forms.SplitContainer();
            this.Toolbox = new Autodesk.REX.Controls.CREXToolbox.HostToolbox(false);
            this.ToolStripContainerInner = new System.Windows.Forms.ToolStripContainer();
            this.DialogContainer = new System.Windows.Forms.Panel();
            this.ViewContainer = new System.Windows.Forms.Panel();
            this.TabControl = new System.Windows.Forms.TabControl();
            this.TabDialog = new System.Windows.Forms.TabPage();
            this.TabView = new System.Windows.Forms.TabPage();
            this.TabNote = new System.Windows.Forms.TabPage();
            this.NoteContainer = new System.Windows.Forms.Panel();
            this.WebBrowser = new System.Windows.Forms.WebBrowser();
            this.ToolBarInner = new System.Windows.Forms.ToolStrip();
            this.Menu = new System.Windows.Forms.MenuStrip();
            this.MenuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemSave = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemClose = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCalculations = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCalc = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemHelpIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemContact = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolMenu = new System.Windows.Forms.ToolStrip();
            this.ToolStripButtonFile = new System.Windows.Forms.ToolStripDropDownButton();
            this.ToolStripMenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemSave = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparatorBPrint = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparatorAPrint = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemClose = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripButtonHelpDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.ToolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemContact = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemLicense = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolBar = new System.Windows.Forms.ToolStrip();
            this.ToolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparatorBC = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripButtonCalc = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparatorAC = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.ButtonSave = new System.Windows.Forms.ToolStripButton();
            this.ListImageListLarge = new System.Windows.Forms.ImageList(this.components);
            this.ListImageListSmall = new System.Windows.Forms.ImageList(this.components);
            this.ToolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.ToolStripContainer.ContentPanel.SuspendLayout();
            this.ToolStripContainer.TopToolStripPanel.SuspendLayout();
            this.ToolStripContainer.SuspendLayout();
            this.Status.SuspendLayout();
            this.HSplit.Panel1.SuspendLayout();
            this.HSplit.SuspendLayout();
            this.VSplit.Panel1.SuspendLayout();
            this.VSplit.Panel2.SuspendLayout();
            this.VSplit.SuspendLayout();
            this.ToolStripContainerInner.ContentPanel.SuspendLayout();
            this.ToolStripContainerInner.TopToolStripPanel.SuspendLayout();
            this.ToolStripContainerInner.SuspendLayout();
            this.TabControl.SuspendLayout();
            this.NoteContainer.SuspendLayout();
            this.Menu.SuspendLayout();
            this.ToolMenu.SuspendLayout();
            this.ToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // ToolStripContainer
            // 
            this.ToolStripContainer.AccessibleDescription = null;
            this.ToolStripContainer.AccessibleName = null;
            resources.ApplyResources(this.ToolStripContainer, "ToolStripContainer");
            // 
            // ToolStripContainer.BottomToolStripPanel
            // 
            this.ToolStripContainer.BottomToolStripPanel.AccessibleDescription = null;
            this.ToolStripContainer.BottomToolStripPanel.AccessibleName = null;
            this.ToolStripContainer.BottomToolStripPanel.BackgroundImage = null;
            resources.ApplyResources(this.ToolStripContainer.BottomToolStripPanel, "ToolStripContainer.BottomToolStripPanel");
            this.ToolStripContainer.BottomToolStripPanel.Controls.Add(this.Status);
            this.ToolStripContainer.BottomToolStripPanel.Font = null;
            // 
            // ToolStripContainer.ContentPanel
            // 
            this.ToolStripContainer.ContentPanel.AccessibleDescription = null;
            this.ToolStripContainer.ContentPanel.AccessibleName = null;
            resources.ApplyResources(this.ToolStripContainer.ContentPanel, "ToolStripContainer.ContentPanel");
            this.ToolStripContainer.ContentPanel.BackgroundImage = null;
            this.ToolStripContainer.ContentPanel.Controls.Add(this.HSplit);
            this.ToolStripContainer.ContentPanel.Font = null;
            this.ToolStripContainer.Font = null;
            // 
            // ToolStripContainer.LeftToolStripPanel
            // 
            this.ToolStripContainer.LeftToolStripPanel.AccessibleDescription = null;
            this.ToolStripContainer.LeftToolStripPanel.AccessibleName = null;
            this.ToolStripContainer.LeftToolStripPanel.BackgroundImage = null;
            resources.ApplyResources(this.ToolStripContainer.LeftToolStripPanel, "ToolStripContainer.LeftToolStripPanel");
            this.ToolStripContainer.LeftToolStripPanel.Font = null;
            this.ToolStripContainer.Name = "ToolStripContainer";
            // 
            // ToolStripContainer.RightToolStripPanel
            // 
            this.ToolStripContainer.RightToolStripPanel.AccessibleDescription = null;
            this.ToolStripContainer.RightToolStripPanel.AccessibleName = null;
            this.ToolStripContainer.RightToolStripPanel.BackgroundImage = null;
            resources.ApplyResources(this.ToolStripContainer.RightToolStripPanel, "ToolStripContainer.RightToolStripPanel");
            this.ToolStripContainer.RightToolStripPanel.Font = null;
            // 
            // ToolStripContainer.TopToolStripPanel
            // 
            this.ToolStripContainer.TopToolStripPanel.AccessibleDescription = null;
            this.ToolStripContainer.TopToolStripPanel.AccessibleName = null;
            this.ToolStripContainer.TopToolStripPanel.BackgroundImage = null;
            resources.ApplyResources(this.ToolStripContainer.TopToolStripPanel, "ToolStripContainer.TopToolStripPanel");
            this.ToolStripContainer.TopToolStripPanel.Controls.Add(this.Menu);
            this.ToolStripContainer.TopToolStripPanel.Controls.Add(this.ToolMenu);
            this.ToolStripContainer.TopToolStripPanel.Controls.Add(this.ToolBar);
            this.ToolStripContainer.TopToolStripPanel.Font = null;
            this.ToolStripContainer.TopToolStripPanel.Click += new System.EventHandler(this.ToolStripContainer_TopToolStripPanel_Click);
            // 
            // Status
            // 
            this.Status.AccessibleDescription = null;
            this.Status.AccessibleName = null;
            resources.ApplyResources(this.Status, "Status");
            this.Status.AllowItemReorder = true;
            this.Status.BackgroundImage = null;
            this.Status.Font = null;
            this.Status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusHeaderLabel,
            this.StatusLabel,
            this.StatusProgress});
            this.Status.Name = "Status";
            this.Status.SizingGrip = false;
            // 
            // StatusHeaderLabel
            // 
            this.StatusHeaderLabel.AccessibleDescription = null;
            this.StatusHeaderLabel.AccessibleName = null;
            resources.ApplyResources(this.StatusHeaderLabel, "StatusHeaderLabel");
            this.StatusHeaderLabel.BackgroundImage = null;
            this.StatusHeaderLabel.Name = "StatusHeaderLabel";
            // 
            // StatusLabel
            // 
            this.StatusLabel.AccessibleDescription = null;
            this.StatusLabel.AccessibleName = null;
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.BackgroundImage = null;
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Spring = true;
            // 
            // StatusProgress
            // 
            this.StatusProgress.AccessibleDescription = null;
            this.StatusProgress.AccessibleName = null;
            resources.ApplyResources(this.StatusProgress, "StatusProgress");
            this.StatusProgress.Name = "StatusProgress";
            // 
            // HSplit
            // 
            this.HSplit.AccessibleDescription = null;
            this.HSplit.AccessibleName = null;
            resources.ApplyResources(this.HSplit, "HSplit");
            this.HSplit.BackgroundImage = null;
            this.HSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.HSplit.Font = null;
            this.HSplit.Name = "HSplit";
            // 
            // HSplit.Panel1
            // 
            this.HSplit.Panel1.AccessibleDescription = null;
            this.HSplit.Panel1.AccessibleName = null;
            resources.ApplyResources(this.HSplit.Panel1, "HSplit.Panel1");
            this.HSplit.Panel1.BackgroundImage = null;
            this.HSplit.Panel1.Controls.Add(this.VSplit);
            this.HSplit.Panel1.Font = null;
            // 
            // HSplit.Panel2
            // 
            this.HSplit.Panel2.AccessibleDescription = null;
            this.HSplit.Panel2.AccessibleName = null;
            resources.ApplyResources(this.HSplit.Panel2, "HSplit.Panel2");
            this.HSplit.Panel2.BackgroundImage = null;
            this.HSplit.Panel2.Font = null;
            // 
            // VSplit
            // 
            this.VSplit.AccessibleDescription = null;
            this.VSplit.AccessibleName = null;
            resources.ApplyResources(this.VSplit, "VSplit");
            this.VSplit.BackgroundImage = null;
            this.VSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.VSplit.Font = null;
            this.VSplit.Name = "VSplit";
            // 
            // VSplit.Panel1
            // 
            this.VSplit.Panel1.AccessibleDescription = null;
            this.VSplit.Panel1.AccessibleName = null;
            resources.ApplyResources(this.VSplit.Panel1, "VSplit.Panel1");
            this.VSplit.Panel1.BackgroundImage = null;
            this.VSplit.Panel1.Controls.Add(this.Toolbox);
            this.VSplit.Panel1.Font = null;
            // 
            // VSplit.Panel2
            // 
            this.VSplit.Panel2.AccessibleDescription = null;
            this.VSplit.Panel2.AccessibleName = null;
            resources.ApplyResources(this.VSplit.Panel2, "VSplit.Panel2");
            this.VSplit.Panel2.BackgroundImage = null;
            this.VSplit.Panel2.Controls.Add(this.ToolStripContainerInner);
            this.VSplit.Panel2.Font = null;
            this.VSplit.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.VSplit_SplitterMoved);
            // 
            // Toolbox
            // 
            this.Toolbox.AccessibleDescription = null;
            this.Toolbox.AccessibleName = null;
            resources.ApplyResources(this.Toolbox, "Toolbox");
            this.Toolbox.BackgroundImage = null;
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).BorderColor = System.Drawing.Color.Empty;
            tab1.Name = null;
            tab1.Tag = null;
            tab1.Text = "Category";
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).Categories.AddRange(new Autodesk.REX.Controls.CREXToolbox.Toolbox.Tab[] {
            tab1});
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).ItemHoverColorBottom = System.Drawing.Color.LightBlue;
            item1.Name = null;
            item1.Tag = null;
            item1.Text = "Item";
            item1.Tooltip = "Item";
            item2.Name = null;
            item2.Tag = null;
            item2.Text = "Item";
            item2.Tooltip = "Item";
            item3.Name = null;
            item3.Tag = null;
            item3.Text = "Item";
            item3.Tooltip = "Item";
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).Items.AddRange(new Autodesk.REX.Controls.CREXToolbox.Toolbox.Item[] {
            item1,
            item2,
            item3});
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).ItemSelectColor = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(211)))), ((int)(((byte)(253)))));
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).ItemSelectColorBottom = System.Drawing.Color.FromArgb(((int)(((byte)(108)))), ((int)(((byte)(145)))), ((int)(((byte)(251)))));
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).ItemSelectHoverColorBottom = System.Drawing.Color.PaleTurquoise;
            this.Toolbox.Name = "Toolbox";
            this.Toolbox.SelectedCategory = "";
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).ShowItemMenu = false;
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).ShowTabMenu = false;
            ((Autodesk.REX.Controls.CREXToolbox.Toolbox)(this.Toolbox)).TabSelectColorBottom = System.Drawing.Color.Lavender;
            this.Toolbox.SelectItem += new System.EventHandler<Autodesk.REX.Controls.CREXToolbox.ItemSelectionEventArgs>(this.Toolbox_SelectItem_1);
            // 
            // ToolStripContainerInner
            // 
            this.ToolStripContainerInner.AccessibleDescription = null;
            this.ToolStripContainerInner.AccessibleName = null;
            resources.ApplyResources(this.ToolStripContainerInner, "ToolStripContainerInner");
            // 
            // ToolStripContainerInner.BottomToolStripPanel
            // 
            this.ToolStripContainerInner.BottomToolStripPanel.AccessibleDescription = null;
            this.ToolStripContainerInner.BottomToolStripPanel.AccessibleName = null;
            this.ToolStripContainerInner.BottomToolStripPanel.BackgroundImage = null;
            resources.ApplyResources(this.ToolStripContainerInner.BottomToolStripPanel, "ToolStripContainerInner.BottomToolStripPanel");
            this.ToolStripContainerInner.BottomToolStripPanel.Font = null;
            // 
            // ToolStripContainerInner.ContentPanel
            // 
            this.ToolStripContainerInner.ContentPanel.AccessibleDescription = null;
            this.ToolStripContainerInner.ContentPanel.AccessibleName = null;
            resources.ApplyResources(this.ToolStripContainerInner.ContentPanel, "ToolStripContainerInner.ContentPanel");
            this.ToolStripContainerInner.ContentPanel.BackgroundImage = null;
            this.ToolStripContainerInner.ContentPanel.Controls.Add(this.DialogContainer);
            this.ToolStripContainerInner.ContentPanel.Controls.Add(this.ViewContainer);
            this.ToolStripContainerInner.ContentPanel.Controls.Add(this.TabControl);
            this.ToolStripContainerInner.ContentPanel.Controls.Add(this.NoteContainer);
            this.ToolStripContainerInner.ContentPanel.Font = null;
            this.ToolStripContainerInner.Font = null;
            // 
            // ToolStripContainerInner.LeftToolStripPanel
            // 
            this.ToolStripContainerInner.LeftToolStripPanel.AccessibleDescription = null;
            this.ToolStripContainerInner.LeftToolStripPanel.AccessibleName = null;
            this.ToolStripContainerInner.LeftToolStripPanel.BackgroundImage = null;
            resources.ApplyResources(this.ToolStripContainerInner.LeftToolStripPanel, "ToolStripContainerInner.LeftToolStripPanel");
            this.ToolStripContainerInner.LeftToolStripPanel.Font = null;
            this.ToolStripContainerInner.Name = "ToolStripContainerInner";
            // 
            // ToolStripContainerInner.RightToolStripPanel
            // 
            this.ToolStripContainerInner.RightToolStripPanel.AccessibleDescription = null;
            this.ToolStripContainerInner.RightToolStripPanel.AccessibleName = null;
            this.ToolStripContainerInner.RightToolStripPanel.BackgroundImage = null;
            resources.ApplyResources(this.ToolStripContainerInner.RightToolStripPanel, "ToolStripContainerInner.RightToolStripPanel");
            this.ToolStripContainerInner.RightToolStripPanel.Font = null;
            // 
            // ToolStripContainerInner.TopToolStripPanel
            // 
            this.ToolStripContainerInner.TopToolStripPanel.AccessibleDescription = null;
            this.ToolStripContainerInner.TopToolStripPanel.AccessibleName = null;
            this.ToolStripContainerInner.TopToolStripPanel.BackgroundImage = null;
            resources.ApplyResources(this.ToolStripContainerInner.TopToolStripPanel, "ToolStripContainerInner.TopToolStripPanel");
            this.ToolStripContainerInner.TopToolStripPanel.Controls.Add(this.ToolBarInner);
            this.ToolStripContainerInner.TopToolStripPanel.Font = null;
            // 
            // DialogContainer
            // 
            this.DialogContainer.AccessibleDescription = null;
            this.DialogContainer.AccessibleName = null;
            resources.ApplyResources(this.DialogContainer, "DialogContainer");
            this.DialogContainer.BackgroundImage = null;
            this.DialogContainer.Font = null;
            this.DialogContainer.Name = "DialogContainer";
            // 
            // ViewContainer
            // 
            this.ViewContainer.AccessibleDescription = null;
            this.ViewContainer.AccessibleName = null;
            resources.ApplyResources(this.ViewContainer, "ViewContainer");
            this.ViewContainer.BackgroundImage = null;
            this.ViewContainer.Font = null;
            this.ViewContainer.Name = "ViewContainer";
            // 
            // TabControl
            // 
            this.TabControl.AccessibleDescription = null;
            this.TabControl.AccessibleName = null;
            resources.ApplyResources(this.TabControl, "TabControl");
            this.TabControl.BackgroundImage = null;
            this.TabControl.Controls.Add(this.TabDialog);
            this.TabControl.Controls.Add(this.TabView);
            this.TabControl.Controls.Add(this.TabNote);
            this.TabControl.Font = null;
            this.TabControl.Multiline = true;
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            // 
            // TabDialog
            // 
            this.TabDialog.AccessibleDescription = null;
            this.TabDialog.AccessibleName = null;
            resources.ApplyResources(this.TabDialog, "TabDialog");
            this.TabDialog.BackgroundImage = null;
            this.TabDialog.Font = null;
            this.TabDialog.Name = "TabDialog";
            this.TabDialog.UseVisualStyleBackColor = true;
            // 
            // TabView
            // 
            this.TabView.AccessibleDescription = null;
            this.TabView.AccessibleName = null;
            resources.ApplyResources(this.TabView, "TabView");
            this.TabView.BackgroundImage = null;
            this.TabView.Font = null;
            this.TabView.Name = "TabView";
            this.TabView.UseVisualStyleBackColor = true;
            // 
            // TabNote
            // 
            this.TabNote.AccessibleDescription = null;
            this.TabNote.AccessibleName = null;
            resources.ApplyResources(this.TabNote, "TabNote");
            this.TabNote.BackgroundImage = null;
            this.TabNote.Font = null;
            this.TabNote.Name = "TabNote";
            this.TabNote.UseVisualStyleBackColor = true;
            // 
            // NoteContainer
            // 
            this.NoteContainer.AccessibleDescription = null;
            this.NoteContainer.AccessibleName = null;
            resources.ApplyResources(this.NoteContainer, "NoteContainer");
            this.NoteContainer.BackgroundImage = null;
            this.NoteContainer.Controls.Add(this.WebBrowser);
            this.NoteContainer.Font = null;
            this.NoteContainer.Name = "NoteContainer";
            // 
            // WebBrowser
            // 
            this.WebBrowser.AccessibleDescription = null;
            this.WebBrowser.AccessibleName = null;
            resources.ApplyResources(this.WebBrowser, "WebBrowser");
            this.WebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.WebBrowser.Name = "WebBrowser";
            // 
            // ToolBarInner
            // 
            this.ToolBarInner.AccessibleDescription = null;
            this.ToolBarInner.AccessibleName = null;
            resources.ApplyResources(this.ToolBarInner, "ToolBarInner");
            this.ToolBarInner.BackgroundImage = null;
            this.ToolBarInner.Font = null;
            this.ToolBarInner.Name = "ToolBarInner";
            // 
            // Menu
            // 
            this.Menu.AccessibleDescription = null;
            this.Menu.AccessibleName = null;
            resources.ApplyResources(this.Menu, "Menu");
            this.Menu.BackgroundImage = null;
            this.Menu.Font = null;
            this.Menu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.Menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemFile,
            this.MenuItemCalculations,
            this.MenuItemHelp});
            this.Menu.Name = "Menu";
            // 
            // MenuItemFile
            // 
            this.MenuItemFile.AccessibleDescription = null;
            this.MenuItemFile.AccessibleName = null;
            resources.ApplyResources(this.MenuItemFile, "MenuItemFile");
            this.MenuItemFile.BackgroundImage = null;
            this.MenuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemOpen,
            this.MenuItemSave,
            this.MenuItemSaveAs,
            this.toolStripSeparator7,
            this.MenuItemPrint,
            this.toolStripSeparator8,
            this.MenuItemClose});
            this.MenuItemFile.Name = "MenuItemFile";
            this.MenuItemFile.ShortcutKeyDisplayString = null;
            // 
            // MenuItemOpen
            // 
            this.MenuItemOpen.AccessibleDescription = null;
            this.MenuItemOpen.AccessibleName = null;
            resources.ApplyResources(this.MenuItemOpen, "MenuItemOpen");
            this.MenuItemOpen.BackgroundImage = null;
            this.MenuItemOpen.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_open;
            this.MenuItemOpen.Name = "MenuItemOpen";
            this.MenuItemOpen.ShortcutKeyDisplayString = null;
            this.MenuItemOpen.Click += new System.EventHandler(this.MenuItemOpen_Click);
            // 
            // MenuItemSave
            // 
            this.MenuItemSave.AccessibleDescription = null;
            this.MenuItemSave.AccessibleName = null;
            resources.ApplyResources(this.MenuItemSave, "MenuItemSave");
            this.MenuItemSave.BackgroundImage = null;
            this.MenuItemSave.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_save;
            this.MenuItemSave.Name = "MenuItemSave";
            this.MenuItemSave.ShortcutKeyDisplayString = null;
            this.MenuItemSave.Click += new System.EventHandler(this.MenuItemSave_Click);
            // 
            // MenuItemSaveAs
            // 
            this.MenuItemSaveAs.AccessibleDescription = null;
            this.MenuItemSaveAs.AccessibleName = null;
            resources.ApplyResources(this.MenuItemSaveAs, "MenuItemSaveAs");
            this.MenuItemSaveAs.BackgroundImage = null;
            this.MenuItemSaveAs.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_save_as;
            this.MenuItemSaveAs.Name = "MenuItemSaveAs";
            this.MenuItemSaveAs.ShortcutKeyDisplayString = null;
            this.MenuItemSaveAs.Click += new System.EventHandler(this.MenuItemSaveAs_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.AccessibleDescription = null;
            this.toolStripSeparator7.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            // 
            // MenuItemPrint
            // 
            this.MenuItemPrint.AccessibleDescription = null;
            this.MenuItemPrint.AccessibleName = null;
            resources.ApplyResources(this.MenuItemPrint, "MenuItemPrint");
            this.MenuItemPrint.BackgroundImage = null;
            this.MenuItemPrint.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_print;
            this.MenuItemPrint.Name = "MenuItemPrint";
            this.MenuItemPrint.ShortcutKeyDisplayString = null;
            this.MenuItemPrint.Click += new System.EventHandler(this.MenuItemPrint_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.AccessibleDescription = null;
            this.toolStripSeparator8.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            // 
            // MenuItemClose
            // 
            this.MenuItemClose.AccessibleDescription = null;
            this.MenuItemClose.AccessibleName = null;
            resources.ApplyResources(this.MenuItemClose, "MenuItemClose");
            this.MenuItemClose.BackgroundImage = null;
            this.MenuItemClose.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_close;
            this.MenuItemClose.Name = "MenuItemClose";
            this.MenuItemClose.ShortcutKeyDisplayString = null;
            this.MenuItemClose.Click += new System.EventHandler(this.MenuItemClose_Click);
            // 
            // MenuItemCalculations
            // 
            this.MenuItemCalculations.AccessibleDescription = null;
            this.MenuItemCalculations.AccessibleName = null;
            resources.ApplyResources(this.MenuItemCalculations, "MenuItemCalculations");
            this.MenuItemCalculations.BackgroundImage = null;
            this.MenuItemCalculations.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemCalc});
            this.MenuItemCalculations.Name = "MenuItemCalculations";
            this.MenuItemCalculations.ShortcutKeyDisplayString = null;
            // 
            // MenuItemCalc
            // 
            this.MenuItemCalc.AccessibleDescription = null;
            this.MenuItemCalc.AccessibleName = null;
            resources.ApplyResources(this.MenuItemCalc, "MenuItemCalc");
            this.MenuItemCalc.BackgroundImage = null;
            this.MenuItemCalc.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_calculate;
            this.MenuItemCalc.Name = "MenuItemCalc";
            this.MenuItemCalc.ShortcutKeyDisplayString = null;
            this.MenuItemCalc.Click += new System.EventHandler(this.MenuItemCalc_Click);
            // 
            // MenuItemHelp
            // 
            this.MenuItemHelp.AccessibleDescription = null;
            this.MenuItemHelp.AccessibleName = null;
            resources.ApplyResources(this.MenuItemHelp, "MenuItemHelp");
            this.MenuItemHelp.BackgroundImage = null;
            this.MenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemHelpIndex,
            this.toolStripSeparator9,
            this.MenuItemContact,
            this.MenuItemUpdates,
            this.toolStripSeparator6,
            this.MenuItemAbout});
            this.MenuItemHelp.Name = "MenuItemHelp";
            this.MenuItemHelp.ShortcutKeyDisplayString = null;
            // 
            // MenuItemHelpIndex
            // 
            this.MenuItemHelpIndex.AccessibleDescription = null;
            this.MenuItemHelpIndex.AccessibleName = null;
            resources.ApplyResources(this.MenuItemHelpIndex, "MenuItemHelpIndex");
            this.MenuItemHelpIndex.BackgroundImage = null;
            this.MenuItemHelpIndex.Name = "MenuItemHelpIndex";
            this.MenuItemHelpIndex.ShortcutKeyDisplayString = null;
            this.MenuItemHelpIndex.Click += new System.EventHandler(this.MenuItemHelpIndex_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.AccessibleDescription = null;
            this.toolStripSeparator9.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            // 
            // MenuItemContact
            // 
            this.MenuItemContact.AccessibleDescription = null;
            this.MenuItemContact.AccessibleName = null;
            resources.ApplyResources(this.MenuItemContact, "MenuItemContact");
            this.MenuItemContact.BackgroundImage = null;
            this.MenuItemContact.Name = "MenuItemContact";
            this.MenuItemContact.ShortcutKeyDisplayString = null;
            // 
            // MenuItemUpdates
            // 
            this.MenuItemUpdates.AccessibleDescription = null;
            this.MenuItemUpdates.AccessibleName = null;
            resources.ApplyResources(this.MenuItemUpdates, "MenuItemUpdates");
            this.MenuItemUpdates.BackgroundImage = null;
            this.MenuItemUpdates.Name = "MenuItemUpdates";
            this.MenuItemUpdates.ShortcutKeyDisplayString = null;
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.AccessibleDescription = null;
            this.toolStripSeparator6.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // MenuItemAbout
            // 
            this.MenuItemAbout.AccessibleDescription = null;
            this.MenuItemAbout.AccessibleName = null;
            resources.ApplyResources(this.MenuItemAbout, "MenuItemAbout");
            this.MenuItemAbout.BackgroundImage = null;
            this.MenuItemAbout.Name = "MenuItemAbout";
            this.MenuItemAbout.ShortcutKeyDisplayString = null;
            this.MenuItemAbout.Click += new System.EventHandler(this.MenuItemAbout_Click);
            // 
            // ToolMenu
            // 
            this.ToolMenu.AccessibleDescription = null;
            this.ToolMenu.AccessibleName = null;
            resources.ApplyResources(this.ToolMenu, "ToolMenu");
            this.ToolMenu.BackgroundImage = null;
            this.ToolMenu.CanOverflow = false;
            this.ToolMenu.Font = null;
            this.ToolMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonFile,
            this.ToolStripButtonHelpDropDown});
            this.ToolMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.ToolMenu.Name = "ToolMenu";
            this.ToolMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ToolMenu_ItemClicked);
            // 
            // ToolStripButtonFile
            // 
            this.ToolStripButtonFile.AccessibleDescription = null;
            this.ToolStripButtonFile.AccessibleName = null;
            resources.ApplyResources(this.ToolStripButtonFile, "ToolStripButtonFile");
            this.ToolStripButtonFile.BackgroundImage = null;
            this.ToolStripButtonFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ToolStripButtonFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemOpen,
            this.ToolStripMenuItemSave,
            this.ToolStripMenuItemSaveAs,
            this.ToolStripSeparatorBPrint,
            this.ToolStripMenuItemPrint,
            this.ToolStripSeparatorAPrint,
            this.ToolStripMenuItemClose});
            this.ToolStripButtonFile.Name = "ToolStripButtonFile";
            // 
            // ToolStripMenuItemOpen
            // 
            this.ToolStripMenuItemOpen.AccessibleDescription = null;
            this.ToolStripMenuItemOpen.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemOpen, "ToolStripMenuItemOpen");
            this.ToolStripMenuItemOpen.BackgroundImage = null;
            this.ToolStripMenuItemOpen.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_open;
            this.ToolStripMenuItemOpen.Name = "ToolStripMenuItemOpen";
            this.ToolStripMenuItemOpen.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemOpen.Click += new System.EventHandler(this.ToolStripMenuItemOpen_Click);
            // 
            // ToolStripMenuItemSave
            // 
            this.ToolStripMenuItemSave.AccessibleDescription = null;
            this.ToolStripMenuItemSave.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemSave, "ToolStripMenuItemSave");
            this.ToolStripMenuItemSave.BackgroundImage = null;
            this.ToolStripMenuItemSave.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_save;
            this.ToolStripMenuItemSave.Name = "ToolStripMenuItemSave";
            this.ToolStripMenuItemSave.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemSave.Click += new System.EventHandler(this.ToolStripMenuItemSave_Click);
            // 
            // ToolStripMenuItemSaveAs
            // 
            this.ToolStripMenuItemSaveAs.AccessibleDescription = null;
            this.ToolStripMenuItemSaveAs.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemSaveAs, "ToolStripMenuItemSaveAs");
            this.ToolStripMenuItemSaveAs.BackgroundImage = null;
            this.ToolStripMenuItemSaveAs.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_save_as;
            this.ToolStripMenuItemSaveAs.Name = "ToolStripMenuItemSaveAs";
            this.ToolStripMenuItemSaveAs.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemSaveAs.Click += new System.EventHandler(this.ToolStripMenuItemSaveAs_Click);
            // 
            // ToolStripSeparatorBPrint
            // 
            this.ToolStripSeparatorBPrint.AccessibleDescription = null;
            this.ToolStripSeparatorBPrint.AccessibleName = null;
            resources.ApplyResources(this.ToolStripSeparatorBPrint, "ToolStripSeparatorBPrint");
            this.ToolStripSeparatorBPrint.Name = "ToolStripSeparatorBPrint";
            // 
            // ToolStripMenuItemPrint
            // 
            this.ToolStripMenuItemPrint.AccessibleDescription = null;
            this.ToolStripMenuItemPrint.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemPrint, "ToolStripMenuItemPrint");
            this.ToolStripMenuItemPrint.BackgroundImage = null;
            this.ToolStripMenuItemPrint.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_print;
            this.ToolStripMenuItemPrint.Name = "ToolStripMenuItemPrint";
            this.ToolStripMenuItemPrint.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemPrint.Click += new System.EventHandler(this.ToolStripMenuItemPrint_Click);
            // 
            // ToolStripSeparatorAPrint
            // 
            this.ToolStripSeparatorAPrint.AccessibleDescription = null;
            this.ToolStripSeparatorAPrint.AccessibleName = null;
            resources.ApplyResources(this.ToolStripSeparatorAPrint, "ToolStripSeparatorAPrint");
            this.ToolStripSeparatorAPrint.Name = "ToolStripSeparatorAPrint";
            // 
            // ToolStripMenuItemClose
            // 
            this.ToolStripMenuItemClose.AccessibleDescription = null;
            this.ToolStripMenuItemClose.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemClose, "ToolStripMenuItemClose");
            this.ToolStripMenuItemClose.BackgroundImage = null;
            this.ToolStripMenuItemClose.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_close;
            this.ToolStripMenuItemClose.Name = "ToolStripMenuItemClose";
            this.ToolStripMenuItemClose.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemClose.Click += new System.EventHandler(this.ToolStripMenuItemClose_Click);
            // 
            // ToolStripButtonHelpDropDown
            // 
            this.ToolStripButtonHelpDropDown.AccessibleDescription = null;
            this.ToolStripButtonHelpDropDown.AccessibleName = null;
            resources.ApplyResources(this.ToolStripButtonHelpDropDown, "ToolStripButtonHelpDropDown");
            this.ToolStripButtonHelpDropDown.BackgroundImage = null;
            this.ToolStripButtonHelpDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ToolStripButtonHelpDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemHelp,
            this.toolStripSeparator13,
            this.ToolStripMenuItemContact,
            this.ToolStripMenuItemUpdates,
            this.ToolStripMenuItemLicense,
            this.toolStripSeparator10,
            this.ToolStripMenuItemAbout});
            this.ToolStripButtonHelpDropDown.Name = "ToolStripButtonHelpDropDown";
            // 
            // ToolStripMenuItemHelp
            // 
            this.ToolStripMenuItemHelp.AccessibleDescription = null;
            this.ToolStripMenuItemHelp.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemHelp, "ToolStripMenuItemHelp");
            this.ToolStripMenuItemHelp.BackgroundImage = null;
            this.ToolStripMenuItemHelp.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_help;
            this.ToolStripMenuItemHelp.Name = "ToolStripMenuItemHelp";
            this.ToolStripMenuItemHelp.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemHelp.Click += new System.EventHandler(this.ToolStripMenuItemHelp_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.AccessibleDescription = null;
            this.toolStripSeparator13.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            // 
            // ToolStripMenuItemContact
            // 
            this.ToolStripMenuItemContact.AccessibleDescription = null;
            this.ToolStripMenuItemContact.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemContact, "ToolStripMenuItemContact");
            this.ToolStripMenuItemContact.BackgroundImage = null;
            this.ToolStripMenuItemContact.Name = "ToolStripMenuItemContact";
            this.ToolStripMenuItemContact.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemContact.Click += new System.EventHandler(this.ToolStripMenuItemContact_Click);
            // 
            // ToolStripMenuItemUpdates
            // 
            this.ToolStripMenuItemUpdates.AccessibleDescription = null;
            this.ToolStripMenuItemUpdates.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemUpdates, "ToolStripMenuItemUpdates");
            this.ToolStripMenuItemUpdates.BackgroundImage = null;
            this.ToolStripMenuItemUpdates.Name = "ToolStripMenuItemUpdates";
            this.ToolStripMenuItemUpdates.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemUpdates.Click += new System.EventHandler(this.ToolStripMenuItemUpdates_Click);
            // 
            // ToolStripMenuItemLicense
            // 
            this.ToolStripMenuItemLicense.AccessibleDescription = null;
            this.ToolStripMenuItemLicense.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemLicense, "ToolStripMenuItemLicense");
            this.ToolStripMenuItemLicense.BackgroundImage = null;
            this.ToolStripMenuItemLicense.Name = "ToolStripMenuItemLicense";
            this.ToolStripMenuItemLicense.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemLicense.Click += new System.EventHandler(this.ToolStripMenuItemLicense_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.AccessibleDescription = null;
            this.toolStripSeparator10.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            // 
            // ToolStripMenuItemAbout
            // 
            this.ToolStripMenuItemAbout.AccessibleDescription = null;
            this.ToolStripMenuItemAbout.AccessibleName = null;
            resources.ApplyResources(this.ToolStripMenuItemAbout, "ToolStripMenuItemAbout");
            this.ToolStripMenuItemAbout.BackgroundImage = null;
            this.ToolStripMenuItemAbout.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_info;
            this.ToolStripMenuItemAbout.Name = "ToolStripMenuItemAbout";
            this.ToolStripMenuItemAbout.ShortcutKeyDisplayString = null;
            this.ToolStripMenuItemAbout.Click += new System.EventHandler(this.ToolStripMenuItemAbout_Click);
            // 
            // ToolBar
            // 
            this.ToolBar.AccessibleDescription = null;
            this.ToolBar.AccessibleName = null;
            resources.ApplyResources(this.ToolBar, "ToolBar");
            this.ToolBar.BackgroundImage = null;
            this.ToolBar.Font = null;
            this.ToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonOpen,
            this.ToolStripButtonSave,
            this.ToolStripSeparatorBC,
            this.ToolStripButtonCalc,
            this.ToolStripSeparatorAC,
            this.ToolStripButtonHelp});
            this.ToolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.ToolBar.Name = "ToolBar";
            // 
            // ToolStripButtonOpen
            // 
            this.ToolStripButtonOpen.AccessibleDescription = null;
            this.ToolStripButtonOpen.AccessibleName = null;
            resources.ApplyResources(this.ToolStripButtonOpen, "ToolStripButtonOpen");
            this.ToolStripButtonOpen.BackgroundImage = null;
            this.ToolStripButtonOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ToolStripButtonOpen.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_open;
            this.ToolStripButtonOpen.Name = "ToolStripButtonOpen";
            this.ToolStripButtonOpen.Click += new System.EventHandler(this.ToolStripButtonOpen_Click);
            // 
            // ToolStripButtonSave
            // 
            this.ToolStripButtonSave.AccessibleDescription = null;
            this.ToolStripButtonSave.AccessibleName = null;
            resources.ApplyResources(this.ToolStripButtonSave, "ToolStripButtonSave");
            this.ToolStripButtonSave.BackgroundImage = null;
            this.ToolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ToolStripButtonSave.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_save;
            this.ToolStripButtonSave.Name = "ToolStripButtonSave";
            this.ToolStripButtonSave.Click += new System.EventHandler(this.ToolStripButtonSave_Click);
            // 
            // ToolStripSeparatorBC
            // 
            this.ToolStripSeparatorBC.AccessibleDescription = null;
            this.ToolStripSeparatorBC.AccessibleName = null;
            resources.ApplyResources(this.ToolStripSeparatorBC, "ToolStripSeparatorBC");
            this.ToolStripSeparatorBC.Name = "ToolStripSeparatorBC";
            // 
            // ToolStripButtonCalc
            // 
            this.ToolStripButtonCalc.AccessibleDescription = null;
            this.ToolStripButtonCalc.AccessibleName = null;
            resources.ApplyResources(this.ToolStripButtonCalc, "ToolStripButtonCalc");
            this.ToolStripButtonCalc.BackgroundImage = null;
            this.ToolStripButtonCalc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ToolStripButtonCalc.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_calculate;
            this.ToolStripButtonCalc.Name = "ToolStripButtonCalc";
            this.ToolStripButtonCalc.Click += new System.EventHandler(this.ToolStripButtonCalc_Click);
            // 
            // ToolStripSeparatorAC
            // 
            this.ToolStripSeparatorAC.AccessibleDescription = null;
            this.ToolStripSeparatorAC.AccessibleName = null;
            resources.ApplyResources(this.ToolStripSeparatorAC, "ToolStripSeparatorAC");
            this.ToolStripSeparatorAC.Name = "ToolStripSeparatorAC";
            // 
            // ToolStripButtonHelp
            // 
            this.ToolStripButtonHelp.AccessibleDescription = null;
            this.ToolStripButtonHelp.AccessibleName = null;
            resources.ApplyResources(this.ToolStripButtonHelp, "ToolStripButtonHelp");
            this.ToolStripButtonHelp.BackgroundImage = null;
            this.ToolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ToolStripButtonHelp.Image = REX.WoodenConstruction.Resources.Other.Images.TOOLBAR_help;
            this.ToolStripButtonHelp.Name = "ToolStripButtonHelp";
            this.ToolStripButtonHelp.Click += new System.EventHandler(this.ToolStripButtonHelp_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.AccessibleDescription = null;
            this.toolStripSeparator4.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.AccessibleDescription = null;
            this.toolStripSeparator5.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.AccessibleDescription = null;
            this.toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.AccessibleDescription = null;
            this.toolStripSeparator3.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // ButtonOpen
            // 
            this.ButtonOpen.AccessibleDescription = null;
            this.ButtonOpen.AccessibleName = null;
            resources.ApplyResources(this.ButtonOpen, "ButtonOpen");
            this.ButtonOpen.BackgroundImage = null;
            this.ButtonOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonOpen.Name = "ButtonOpen";
            // 
            // ButtonSave
            // 
            this.ButtonSave.AccessibleDescription = null;
            this.ButtonSave.AccessibleName = null;
            resources.ApplyResources(this.ButtonSave, "ButtonSave");
            this.ButtonSave.BackgroundImage = null;
            this.ButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonSave.Name = "ButtonSave";
            // 
            // ListImageListLarge
            // 
            this.ListImageListLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ListImageListLarge.ImageStream")));
            this.ListImageListLarge.Tag = "ListImageListLarge";
            this.ListImageListLarge.TransparentColor = System.Drawing.Color.Magenta;
            this.ListImageListLarge.Images.SetKeyName(0, "List_Zone.png");
            this.ListImageListLarge.Images.SetKeyName(1, "List_BarAdd.png");
            this.ListImageListLarge.Images.SetKeyName(2, "List_Geom.png");
            // 
            // ListImageListSmall
            // 
            this.ListImageListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.ListImageListSmall, "ListImageListSmall");
            this.ListImageListSmall.Tag = "ListImageListSmall";
            this.ListImageListSmall.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // MainControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.ToolStripContainer);
            this.Font = null;
            this.Name = "MainControl";
            this.ToolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.ToolStripContainer.BottomToolStripPanel.PerformLayout();
            this.ToolStripContainer.ContentPanel.ResumeLayout(false);
            this.ToolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.ToolStripContainer.TopToolStripPanel.PerformLayout();
            this.ToolStripContainer.ResumeLayout(false);
            this.ToolStripContainer.PerformLayout();
            this.Status.ResumeLayout(false);
            this.Status.PerformLayout();
            this.HSplit.Panel1.ResumeLayout(false);
            this.HSplit.ResumeLayout(false);
            this.VSplit.Panel1.ResumeLayout(false);
            this.VSplit.Panel2.ResumeLayout(false);
            this.VSplit.ResumeLayout(false);
            this.ToolStripContainerInner.ContentPanel.ResumeLayout(false);
            this.ToolStripContainerInner.TopToolStripPanel.ResumeLayout(false);
            this.ToolStripContainerInner.TopToolStripPanel.PerformLayout();
            this.ToolStripContainerInner.ResumeLayout(false);
            this.ToolStripContainerInner.PerformLayout();
            this.TabControl.ResumeLayout(false);
            this.NoteContainer.ResumeLayout(false);
            this.Menu.ResumeLayout(false);
            this.Menu.PerformLayout();
            this.ToolMenu.ResumeLayout(false);
            this.ToolMenu.PerformLayout();
            this.ToolBar.ResumeLayout(false);
            this.ToolBar.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
