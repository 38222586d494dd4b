using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.REX.Common;

namespace REX.Common
{
    /// <summary>
    /// The logical part of an extension. REXApplication drives it: Initialize, Create, Setup,
    /// Run, Command, Event and Close; these call the On* hooks a derived extension overrides.
    /// </summary>
    public abstract class REXExtension : IREXExtension3, IREXExtension2, IREXExtension
    {
        private REXApplication AppRef;
        private REXExtensionContext ExtensionContextRef = new REXExtensionContext();
        private REXExtensionSettings SettingsRef;
        private REXUnits UnitsRef;
        private REXSystem SystemRef;
        private REXLayout LayoutRef;
        private REXUI UIRef;
        private REXDFM DFMRef;
        private REXRevitAccess RevitRef;

        /// <summary>
        /// Set by Close, so a Create that closed the extension reports failure.
        /// </summary>
        private bool Closed;
        private REXExtensionForm HookedForm;

        public REXExtension(REXApplication App)
        {
            AppRef = App;
        }

        #region References
        public REXApplication ThisApplication
        {
            get { return AppRef; }
        }

        public REXContext Context
        {
            get { return AppRef.Context2; }
        }

        public REXContext ThisContext
        {
            get { return AppRef.Context2; }
        }

        public REXExtensionContext ExtensionContext
        {
            get { return ExtensionContextRef; }
        }

        public REXUnits Units
        {
            get { return UnitsRef; }
        }

        public REXSystem System
        {
            get { return SystemRef; }
        }

        public REXLayout Layout
        {
            get { return LayoutRef; }
        }

        public REXUI UI
        {
            get { return UIRef; }
        }

        public REXDFM DFM
        {
            get { return DFMRef; }
        }

        public REXRevitAccess Revit
        {
            get { return RevitRef; }
        }
        #endregion

        #region Parts supplied by the extension
        public virtual REXExtensionForm GetForm()
        {
            return null;
        }

        public virtual REXExtensionControl GetControl()
        {
            return null;
        }

        public virtual REXData GetData()
        {
            return null;
        }

        public virtual REXResults GetResults()
        {
            return null;
        }

        public virtual object GetAPI()
        {
            return null;
        }

        public virtual Icon GetIcon()
        {
            return null;
        }

        public virtual string GetCaption()
        {
            return OnGetExtensionName(REXExtensionNameContext.Name);
        }

        /// <summary>
        /// The host window the extension's windows belong to.
        /// </summary>
        public virtual IWin32Window GetWindowForParent()
        {
            return REXLibrary.GetMainWindowForParent(ThisContext);
        }

        public virtual REXExtensionSettings GetSettings()
        {
            if (SettingsRef == null)
                SettingsRef = new REXExtensionSettings(this);
            return SettingsRef;
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// Runs once the context is set: builds the parts that read it.
        /// </summary>
        public virtual void Initialize()
        {
            UnitsRef = new REXUnits(this);
            SystemRef = new REXSystem(this);
            LayoutRef = new REXLayout(this);
            UIRef = new REXUI(this);
            DFMRef = new REXDFM(this);
            RevitRef = new REXRevitAccess(AppRef);
            RevitRef.Initialize();
        }

        public virtual bool Create()
        {
            Closed = false;
            if (!OnInitialize())
                return false;
            if (!RevitRef.Create())
                return false;
            if (GetData() != null)
                GetData().SetDefaults(ThisContext.Control.UnitsSystem);

            OnCreate();
            if (Closed)
                return false;

            OnCreateDialogs();
            OnCreateLayout();
            return true;
        }

        /// <summary>
        /// Puts the main control into the form and the layout into the main control, then lets
        /// the extension pick its page and fill its dialogs.
        /// </summary>
        public virtual void Setup()
        {
            LayoutRef.Setup();
            OnSetDialogs();
            if (LayoutRef.Current == null)
                LayoutRef.SelectLayout(null);
            OnSetData();

            REXExtensionForm Form = GetForm();
            if (Form != null && !ReferenceEquals(Form, HookedForm))
            {
                HookedForm = Form;
                Form.FormClosing += Form_FormClosing;
                Form.FormClosed += Form_FormClosed;
            }
        }

        /// <summary>
        /// Calculation: returns false when the extension refuses to run. Started to clear
        /// (OperationClear), the extension clears its data instead.
        /// </summary>
        public virtual bool Run()
        {
            bool Implemented;
            if (ExtensionContext.Control.StandardRunContext == REXExtensionContext.REXStandardRunContext.OperationClear)
            {
                if (!OnClear(out Implemented))
                    return false;
            }
            else
            {
                if (!OnCanRun())
                    return false;
                OnRun();
                OnShowResults();
            }
            ThisContext.Extension.Result = REXResultType.ExtensionOk;
            return true;
        }

        public virtual object Command(ref REXCommand CommandStruct)
        {
            return OnCommand(ref CommandStruct);
        }

        public virtual object Event(ref REXEvent EventStruct)
        {
            return OnEvent(ref EventStruct);
        }

        /// <summary>
        /// Ends the extension: a shown form is closed, and its closing asks OnCanClose and runs
        /// OnClose; otherwise OnClose runs here.
        /// </summary>
        public virtual void Close()
        {
            if (Closed)
                return;
            if (HookedForm != null && HookedForm.Visible)
            {
                AppRef.Close();
                return;
            }

            Finish();
        }

        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            REXCanCloseType Type = HookedForm.DialogResult == DialogResult.OK ? REXCanCloseType.OK : REXCanCloseType.Close;
            if (!OnCanClose(Type))
                e.Cancel = true;
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// An extension that ends without a successful run reports it as cancelled.
        /// </summary>
        private void Finish()
        {
            Closed = true;
            if (ThisContext.Extension.Result != REXResultType.ExtensionOk)
                ThisContext.Extension.Result = REXResultType.ExtensionCancelled;
            OnClose();
        }
        #endregion

        #region IREXExtension hooks
        public virtual bool OnInitialize()
        {
            return true;
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnCreateDialogs()
        {
        }

        public virtual void OnCreateLayout()
        {
        }

        public virtual void OnSetDialogs()
        {
        }

        public virtual void OnSetData()
        {
        }

        public virtual void OnShowResults()
        {
        }

        public virtual void OnActivateLayout(REXLayoutItem LItem, bool Activate)
        {
        }

        public virtual void OnErrorSelected(REXErrorsEventArgs e)
        {
        }

        public virtual bool OnCanRun()
        {
            return true;
        }

        public virtual void OnRun()
        {
        }

        public virtual bool OnCanClose()
        {
            return true;
        }

        public virtual bool OnCanClose(REXCanCloseType Type)
        {
            return OnCanClose();
        }

        public virtual void OnClose()
        {
        }

        public virtual void OnPreferencesChanged()
        {
        }

        public virtual string OnGetText(string Name)
        {
            return REXResources.GetText(Name);
        }

        public virtual void OnUpdateDialogs()
        {
        }

        public virtual bool OnDataLoad()
        {
            return true;
        }

        public virtual void OnDataLoaded(bool Result)
        {
        }

        public virtual bool OnDataSave()
        {
            return true;
        }

        public virtual void OnDataSaved(bool Result)
        {
        }

        public virtual bool OnClear(out bool Implemented)
        {
            Implemented = false;
            return true;
        }

        public virtual bool OnLoadTemplate()
        {
            return true;
        }

        public virtual bool OnSaveTemplate()
        {
            return true;
        }

        /// <summary>
        /// The standard commands: run, accept (run, then close with OK), cancel, help and about.
        /// Others give null.
        /// </summary>
        public virtual object OnCommand(ref REXCommand CommandStruct)
        {
            switch (CommandStruct.Type)
            {
                case REXCommandType.GetAPI:
                    return GetAPI();
                case REXCommandType.Run:
                    return Run();
                case REXCommandType.cDialogAccept:
                    if (!Run())
                        return false;
                    if (GetForm() != null)
                        GetForm().DialogResult = DialogResult.OK;
                    AppRef.Close();
                    return true;
                case REXCommandType.cDialogCancel:
                    Close();
                    return true;
                case REXCommandType.cDialogHelp:
                    string HelpFile = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location),
                        OnGetExtensionName(REXExtensionNameContext.Help));
                    Help.ShowHelp(GetControl(), HelpFile);
                    return true;
                case REXCommandType.cDialogInfo:
                    MessageBox.Show(GetWindowForParent(),
                        OnGetText("REX_ModuleDescription") + Environment.NewLine + OnGetText("REX_VersionInfo"),
                        GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
            }
            return null;
        }

        public virtual object OnEvent(ref REXEvent EventStruct)
        {
            return null;
        }

        public virtual void OnRegionalSettingsChanged()
        {
        }

        public virtual bool OnCanActivateLayout(REXLayoutItem LItem)
        {
            return true;
        }

        /// <summary>
        /// The extension's name from the context; for Help, the name of its help file.
        /// </summary>
        public virtual string OnGetExtensionName(REXExtensionNameContext nameContext)
        {
            string Name = ThisContext.Extension.Name;
            if (nameContext == REXExtensionNameContext.Help)
                return Name + ".chm";
            return Name;
        }

        public virtual void OnSetContext(REXContext context)
        {
        }
        #endregion
    }
}
