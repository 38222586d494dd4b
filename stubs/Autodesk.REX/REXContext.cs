// Stand-in for the extension framework's run context (Autodesk.REX.Common.REXContext and its parts).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Autodesk.REX.Common
{
    /// <summary>
    /// What a host hands to an extension: the extension part, the host product, the control
    /// settings and, once REXEnvironment.LoadEngine has run, the engine.
    /// </summary>
    public class REXContext
    {
        public Framework.ExtensionData Extension = new Framework.ExtensionData();
        public REXContextProduct Product = new REXContextProduct();
        public REXContextControl Control = new REXContextControl();
        public REXContextEngine Engine = new REXContextEngine();

        /// <summary>
        /// Fills Context from the array form: the i-th product object and datum are keyed "i".
        /// </summary>
        public static void Set(ref REXContext Context, ref REXApplicationContext AppContext)
        {
            Context.Extension = AppContext.Extension;
            Context.Control = AppContext.Control;
            Context.Engine = AppContext.Engine;
            Context.Product.Type = AppContext.Product.Type;
            Context.Product.VersionName = AppContext.Product.VersionName;
            Context.Product.Objects.Clear();
            Context.Product.Data.Clear();
            for (int i = 0; i < AppContext.Product.Objects.Length; i++)
                Context.Product.Objects.Add(i.ToString(), AppContext.Product.Objects[i]);
            for (int i = 0; i < AppContext.Product.Data.Length; i++)
                Context.Product.Data.Add(i.ToString(), AppContext.Product.Data[i]);
        }

        /// <summary>
        /// Fills AppContext from Context: product objects and data become arrays in the order
        /// they were added.
        /// </summary>
        public static void Set(ref REXApplicationContext AppContext, ref REXContext Context)
        {
            AppContext.Extension = Context.Extension;
            AppContext.Control = Context.Control;
            AppContext.Engine = Context.Engine;
            AppContext.Product.Type = Context.Product.Type;
            AppContext.Product.VersionName = Context.Product.VersionName;
            AppContext.Product.Objects = Context.Product.Objects.Values.ToArray();
            AppContext.Product.Data = Context.Product.Data.Values.ToArray();
        }
    }

    /// <summary>
    /// The older, array based form of the context.
    /// </summary>
    public class REXApplicationContext
    {
        public Framework.ExtensionData Extension = new Framework.ExtensionData();
        public REXProduct Product = new REXProduct();
        public REXContextControl Control = new REXContextControl();
        public REXContextEngine Engine = new REXContextEngine();
    }

    public class REXContextProduct
    {
        public REXInterfaceType Type = REXInterfaceType.None;
        public string VersionName = "";
        public Dictionary<string, object> Objects = new Dictionary<string, object>();
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    public class REXProduct
    {
        public REXInterfaceType Type = REXInterfaceType.None;
        public string VersionName = "";
        public object[] Objects = new object[0];
        public string[] Data = new string[0];
    }

    public class REXContextControl
    {
        public REXMode Mode = REXMode.AppStandalone;
        public REXControlMode ControlMode = REXControlMode.Modal;
        public REXUnitsSystemType UnitsSystem = REXUnitsSystemType.UnitsMetric;
        /// <summary>
        /// Version name of the engine the extension is built for.
        /// </summary>
        public string EngineVersion = "";
        public IWin32Window Parent;
        /// <summary>
        /// Culture of the user interface; an empty name is taken from the thread when the engine
        /// loads.
        /// </summary>
        public string CultureInfoName = "";
        /// <summary>
        /// Language as a telephone country code: 1 English, 33 French, 48 Polish.
        /// </summary>
        public int Language = 1;
        public Dictionary<string, object> References = new Dictionary<string, object>();
    }

    public class REXContextEngine
    {
        public Framework.System System;
        public REXEngineUnits Units;
        /// <summary>
        /// The engine's preferences; an IREXPreferences2 once the engine is loaded.
        /// </summary>
        public object Preferences;
    }
}
