// Stand-in for the extension framework's environment: engine loading, folders, versions, assemblies (Autodesk.REX.Common).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Autodesk.REX.Common
{
    /// <summary>
    /// Loads the engine into a context and gives the folders of an engine version. The engine's
    /// own folder is the folder of this assembly; user and machine data go under the application
    /// data folders, in a folder named after this assembly and the version.
    /// </summary>
    public class REXEnvironment
    {
        public enum PathType
        {
            Global,
            Local,
            Local_CommonApplicationData,
            Bitmap,
            REX_Executable
        }

        private readonly string VersionName;

        public REXEnvironment()
            : this("")
        {
        }

        public REXEnvironment(string VersionName)
        {
            this.VersionName = VersionName ?? "";
        }

        /// <summary>
        /// The engine takes the version the context asks for, or this environment's version.
        /// </summary>
        public bool LoadEngine(ref REXContext Context)
        {
            string Version = Context.Control.EngineVersion;
            if (string.IsNullOrEmpty(Version))
                Version = VersionName;
            REXVersionControl.ENG_DedicatedVersionName = Version;

            if (string.IsNullOrEmpty(Context.Control.CultureInfoName))
                Context.Control.CultureInfoName = Thread.CurrentThread.CurrentUICulture.Name;
            if (string.IsNullOrEmpty(Context.Product.VersionName))
                Context.Product.VersionName = Version;

            Context.Engine.System = new Framework.System();
            Context.Engine.Units = new REXEngineUnits(Context.Control.UnitsSystem);
            Context.Engine.Preferences = new REXEnginePreferences(Context.Control.CultureInfoName);
            return true;
        }

        /// <summary>
        /// The stand-in engine holds no product definitions; a product only gets the version.
        /// </summary>
        public bool LoadProduct(ref REXContext Context)
        {
            if (string.IsNullOrEmpty(Context.Product.VersionName))
                Context.Product.VersionName = VersionName;
            return true;
        }

        public string GetPath(PathType Type)
        {
            return GetPath(Type, "");
        }

        public string GetPath(PathType Type, string SubName)
        {
            string Root;
            switch (Type)
            {
                case PathType.Local:
                    Root = DataFolder(Environment.SpecialFolder.ApplicationData);
                    break;
                case PathType.Local_CommonApplicationData:
                    Root = DataFolder(Environment.SpecialFolder.CommonApplicationData);
                    break;
                case PathType.Bitmap:
                    Root = Path.Combine(EngineFolder, "Bitmaps");
                    break;
                default:
                    Root = EngineFolder;
                    break;
            }
            return Path.Combine(Root, SubName ?? "");
        }

        /// <summary>
        /// The folder of a module (an extension) under the given root.
        /// </summary>
        public string GetModulePath(PathType Type, string ModuleName)
        {
            return GetPath(Type, ModuleName);
        }

        internal static string EngineFolder
        {
            get { return Path.GetDirectoryName(typeof(REXEnvironment).Assembly.Location); }
        }

        private string DataFolder(Environment.SpecialFolder Folder)
        {
            return Path.Combine(Environment.GetFolderPath(Folder), typeof(REXEnvironment).Assembly.GetName().Name, VersionName);
        }
    }

    public static class REXVersionControl
    {
        /// <summary>
        /// Version name of the loaded engine, set by REXEnvironment.LoadEngine.
        /// </summary>
        public static string ENG_DedicatedVersionName = "";

        /// <summary>
        /// Last day of a beta engine; the stand-in engine is no beta, so it has none.
        /// </summary>
        public static DateTime? ENG_Validity
        {
            get { return null; }
        }
    }

    public static class REXAccessibility
    {
        /// <summary>
        /// The engine serves an extension when it is loaded into the context and its version is
        /// the one the extension is built for. Show puts the collected messages on screen.
        /// </summary>
        public static bool VerifyEngineVersion(IREXApplication2 Application, REXContext Context, ref List<string> Messages, bool Show)
        {
            bool Compatible = true;
            if (Context.Engine.System == null)
            {
                Messages.Add("The engine has not been loaded.");
                Compatible = false;
            }
            else if (!string.IsNullOrEmpty(Context.Control.EngineVersion) && Context.Control.EngineVersion != REXVersionControl.ENG_DedicatedVersionName)
            {
                Messages.Add(string.Format("The extension needs engine {0}; engine {1} is loaded.", Context.Control.EngineVersion, REXVersionControl.ENG_DedicatedVersionName));
                Compatible = false;
            }

            if (Show && Messages.Count > 0)
                MessageBox.Show(Context.Control.Parent, string.Join(Environment.NewLine, Messages.ToArray()));
            return Compatible;
        }

        /// <summary>
        /// A main context names a host product and carries the engine.
        /// </summary>
        public static bool VerifyMainContext(IREXApplication2 Application, REXContext Context, bool Show)
        {
            bool Valid = Context.Engine.System != null &&
                Context.Product.Type != REXInterfaceType.None && Context.Product.Type != REXInterfaceType.Undefined;
            if (!Valid && Show)
                MessageBox.Show(Context.Control.Parent, "The extension has been started without a host product.");
            return Valid;
        }
    }

    /// <summary>
    /// Assemblies shared by extensions are found in the engine's folder.
    /// </summary>
    public static class REXSharedAssemblies
    {
        private static bool Initialized;

        public static void Initialize()
        {
            if (Initialized)
                return;
            Initialized = true;
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => REXAssemblies.Resolve(sender, args, "", args.RequestingAssembly);
        }
    }

    public static class REXAssemblies
    {
        /// <summary>
        /// Looks for the assembly's file next to the requesting assembly, then in the engine's
        /// folder and its version subfolder. Null when it is nowhere.
        /// </summary>
        public static Assembly Resolve(object sender, ResolveEventArgs args, string VersionName, Assembly Requesting)
        {
            string FileName = new AssemblyName(args.Name).Name + ".dll";
            List<string> Folders = new List<string>();
            if (Requesting != null && !string.IsNullOrEmpty(Requesting.Location))
                Folders.Add(Path.GetDirectoryName(Requesting.Location));
            Folders.Add(REXEnvironment.EngineFolder);
            if (!string.IsNullOrEmpty(VersionName))
                Folders.Add(Path.Combine(REXEnvironment.EngineFolder, VersionName));

            foreach (string Folder in Folders)
            {
                string FullName = Path.Combine(Folder, FileName);
                if (File.Exists(FullName))
                    return Assembly.LoadFrom(FullName);
            }
            return null;
        }
    }
}
