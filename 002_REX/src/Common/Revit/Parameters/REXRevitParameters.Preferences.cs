/*
 * Saves the engine's regional settings into a Revit project and loads them back, through the base
 * parameters class and the extension name from OnGetExtensionName. HandleManagerEvent drives this.
 * A created document gets Setup and a save of all data; an opened document gets Setup and a load,
 * but only when Exists returns true. Set or Setup must run first, because every callback reads the
 * stored context without checking it. The overrides taking a data mode convert between the
 * regional settings and one string, while those without it always return false. The binding
 * callbacks show, step and hide the engine's progress window.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.REX.Common;
using Autodesk.REX.Common.Revit.Parameters;

namespace REX.Common.Revit.Parameters
{

	// ############################# REX PREFERENCES PARAMETERS #############################
	public class REXRevitPreferencesParameters : REXBaseParameters
    {

        // ######################################## PARAMETERS ########################################
        private REXContext ContextRef;

        // ####################################################################################
        public virtual void Set(Autodesk.Revit.ApplicationServices.Application RevitApp, REXContext context)
        {
            // Initial
            ContextRef = context;
            // Set is the only shown place that assigns AppRef, which HandleManagerEvent needs;
            // Setup stores only the context.
            AppRef = RevitApp;

        }

        // ####################################################################################
        public string OnGetExtensionName(REXExtensionNameContext nameContext)
        {
            // Setup passes this method to base.Setup as a delegate, so the base class gets the
            // name from it.
            return "AREXPreferences";

        }
        // ####################################################################################
        public virtual bool Setup(Autodesk.Revit.ApplicationServices.Application RevitApp, REXContext context)
        {
            // Initial
            ContextRef = context;

            return base.Setup(RevitApp, new REX.Common.Parameters.DelegateGetExtensionName(OnGetExtensionName));

        }
        // ####################################################################################
        public void HandleManagerEvent(ref REXManagerEventArgs e)
        {
            // Check..
            if (ContextRef == null || AppRef == null) return;
            // Events are ignored when the engine's preferences do not implement IREXPreferences2,
            // because the callbacks need its RegionalSettings.
            IREXPreferences2 preferences = ContextRef.Engine.Preferences as IREXPreferences2;
            if (preferences == null) return;

            // Add/remove revit-rex extension
            if (e.Type == REXManagerEventType.DocumentCreated)
            {
                // Setup/Save
                Setup(AppRef, ContextRef);
                SaveToProject(REXSystem.DataOperationType.All);

            }
            // Load After!
            if (e.Type == REXManagerEventType.DocumentOpened && this.Exists(AppRef))
            {

                // Setup/Load
                Setup(AppRef, ContextRef);
                LoadFromProject(REXSystem.DataOperationType.All);

            }

        }
        // ########################################
        // ==========================================================================================
        // Callbacks
        // ==========================================================================================

        // ====================================
        public override bool OnLoadFromString(ref string[] Strings, REXSystem.DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            IREXPreferences2 preferences = ContextRef.Engine.Preferences as IREXPreferences2;
            // Only the first string is used. A null or empty array, or a null first entry, returns
            // false without calling Load.
            if (preferences != null && Strings != null && Strings.Length > 0 && Strings[0] != null)
            {
                string temp = Strings[0];
                // Load gets a copy by ref and may rewrite it. A non-empty result replaces Strings
                // with a one-element array holding it; an empty or null result returns false.
                preferences.RegionalSettings.Load(ref temp);
                if (!string.IsNullOrEmpty(temp))
                {
                    Strings = new string[] { temp };
                    return true;

                }

            }
            return false;

        }

        // ====================================
        public override bool OnSaveToString(ref string[] Strings, REXSystem.DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            IREXPreferences2 preferences = ContextRef.Engine.Preferences as IREXPreferences2;
            if (preferences != null)
            {
                // Save starts from an empty string. If Save leaves it empty, the method returns
                // false and Strings is left unchanged.
                string temp = "";
                preferences.RegionalSettings.Save(ref temp);
                if (!string.IsNullOrEmpty(temp))
                {
                    Strings = new string[] { temp };
                    return true;

                }
            }
            return false;

        }

        // ====================================
        public override bool OnLoadFromString(ref string[] Strings, REXSystem.DataOperationType OperationType)
        {
            return false;

        }

        // ====================================
        public override bool OnSaveToString(ref string[] Strings, REXSystem.DataOperationType OperationType)
        {
            return false;

        }

        // ====================================
        public override void OnStartBinding(int Length)
        {
            // Length is the number of progress steps: each OnStepBinding advances by one, and
            // OnEndBinding clears the steps and hides the window.
            ContextRef.Engine.System.Tools.Progress.Show(REXLibrary.GetMainWindowForParent(ContextRef), Length);
            ContextRef.Engine.System.Tools.Progress.Header = ContextRef.Engine.System.Resources.Text("REXInitialization");
            ContextRef.Engine.System.Tools.Progress.Text = ContextRef.Engine.System.Resources.Text("REXParametersBinding");

        }

        // ====================================
        public override void OnStepBinding()
        {
            ContextRef.Engine.System.Tools.Progress.Step();

        }

        // ====================================
        public override void OnEndBinding()
        {
            ContextRef.Engine.System.Tools.Progress.Steps = 0;
            ContextRef.Engine.System.Tools.Progress.Hide();

        }

    }
	// ############################# REX PREFERENCES PARAMETERS #############################

}
