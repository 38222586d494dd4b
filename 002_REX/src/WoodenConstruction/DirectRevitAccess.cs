/*
 * Revit external command entry point. It builds a standalone context, fills it through
 * PresetContext, loads the engine, then creates and shows the Application. The extension result
 * left in the context is mapped to a Revit Result.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using REX.Common;
using REXEnvironment = Autodesk.REX.Common.REXEnvironment;
using REXContext = Autodesk.REX.Common.REXContext;
using REXMode = Autodesk.REX.Common.REXMode;
using REXControlMode = Autodesk.REX.Common.REXControlMode;
using REXResultType = Autodesk.REX.Common.REXResultType;
using REXSystem = Autodesk.REX.Framework.System;
using ToolsHelpDataHelper = REX.WoodenConstruction.DataHelper.DataHelper;


namespace REX.WoodenConstruction
{
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Automatic)]
    public class DirectRevitAccess : REXDirectRevitAccess, Autodesk.Revit.UI.IExternalCommand
    {
        /// <summary>
        /// Replaced by a new Application on each Execute.
        /// </summary>
        private Application AppRef;
        
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                AppRef = new Application();

                REXContext Context = new REXContext();

                Context.Control.Mode = REXMode.AppStandalone;
                Context.Control.ControlMode = REXControlMode.ModuleStandalone;

                PresetContext(ref commandData, ref message, ref elements, ref Context);

                REXEnvironment Env = new REXEnvironment();

                // Create runs only if the engine loaded and Show only if Create succeeded, but the
                // result is mapped either way.
                if (Env.LoadEngine(ref Context))
                    if (AppRef.Create(ref Context))
                        AppRef.Show();

                // Both plain success and success with warnings count as Succeeded, and any result
                // other than these or Cancelled counts as Failed.
                if (Context.Extension.Result == REXResultType.ExtensionOk || Context.Extension.Result == REXResultType.ExtensionOkWithWarnings)
                    return Result.Succeeded;

                if (Context.Extension.Result == REXResultType.ExtensionCancelled)
                    return Result.Cancelled;

                return Result.Failed;
            }
            catch (Exception ex)
            {
                // Revit shows the exception message through the by-ref message argument.
                message = ex.Message; 

                return Result.Failed;
            }
        }
    }
}
