/*
 * Provides the assembly's localized strings and a small help-file launcher. Each string property
 * of Resource passes the name produced by qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY for a
 * fixed number to a shared ResourceManager, and uses the Culture override if one is set. Each
 * matching *Format method returns the same string, and Exception1Format also inserts an argument.
 * The ResourceManager is created lazily, only once, under a lock on a sync object that is itself
 * created lazily without a lock. CommonHelpHelper.ShowHelp opens a help file through Windows Forms
 * only when the file exists, and it discards any exception.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CommonControls.Properties
{

    /// <summary>
    /// Static-only accessor class; the internal constructor keeps other assemblies from creating
    /// instances, and all state lives in the three static fields below, shared by every thread.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource
    {

        /// <summary>
        /// Set once by the ResourceManager getter and never cleared, so every later lookup reuses
        /// the same manager and its cached resource sets.
        /// </summary>
        private static global::System.Resources.ResourceManager _resourceManager;

        /// <summary>
        /// Lock target for the one-time creation of the ResourceManager; it stays null until
        /// InternalSyncObject is first read.
        /// </summary>
        private static object _internalSyncObject;

        /// <summary>
        /// Culture passed to every GetString call and used as the format provider in
        /// Exception1Format; null until Culture is assigned.
        /// </summary>
        private static global::System.Globalization.CultureInfo _resourceCulture;

        /// <summary>Constructor.</summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource()
        {
        }

        /// <summary>Internal object to sync multi-thread on load.</summary>
        public static object InternalSyncObject
        {
            // Lazy, lock-free creation: any number of threads may each allocate a candidate
            // object, but only the first to swap it in wins.
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                // A cheap check that skips the allocation once the object exists; a race between
                // this check and the swap is harmless because of the compare-exchange below.
                if (object.ReferenceEquals(_internalSyncObject, null))
                {
                    object _tempObject = new object();
                    // Stores the new object only if the field is still null, so a thread that
                    // loses the race drops its own object and both threads return the same stored
                    // instance.
                    global::System.Threading.Interlocked.CompareExchange(ref _internalSyncObject, _tempObject, null);
                }
                // Reads the field again instead of returning the temporary, so every caller locks
                // on one shared object.
                return _internalSyncObject;
            }
        }

        /// <summary>Gets the cached ResourceManager instance used by this class.</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            // Double-checked lazy creation, so only one ResourceManager exists even when several
            // threads ask for it at the same time.
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                // Fast path without the lock once the manager exists; only the first callers ever
                // reach the lock.
                if (object.ReferenceEquals(_resourceManager, null))
                    lock (InternalSyncObject)
                    {
                        // Checked again inside the lock: if two threads both saw null above, the
                        // second one finds the manager built by the first and does not create
                        // another.
                        if (object.ReferenceEquals(_resourceManager, null))
                            global::System.Threading.Interlocked.Exchange(ref _resourceManager, new global::System.Resources.ResourceManager("CommonControls.Properties.Resource", typeof(Resource).Assembly));
                    }
                // Creating the manager does not load any resources; a missing embedded resource
                // set only surfaces as an exception at the first GetString call.
                return _resourceManager;
            }
        }

        /// <summary>Overrides the current thread's CurrentUICulture property for all resource lookups.</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            // Reads the override as last set; null means no override was given.
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return _resourceCulture;
            }
            // Not synchronized; a new value affects all later lookups from every thread, and
            // assigning null makes ResourceManager fall back to the calling thread's
            // CurrentUICulture.
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            set
            {
                _resourceCulture = value;
            }
        }

        /// <summary>Tháng 4.</summary>
        public static string Apr
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                // The key is not written as a literal; it is the string returned by kWeXCEqFY for
                // 1346. GetString returns null if the key is absent in both the chosen culture and
                // its fallbacks.
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1346), _resourceCulture);
            }
        }

        /// <summary>Tháng 8.</summary>
        public static string Aug
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1356), _resourceCulture);
            }
        }

        /// <summary>
        /// Same lookup pattern as the other properties, with the key taken from kWeXCEqFY(1366);
        /// each call repeats the lookup, and ResourceManager's own cache makes this cheap.
        /// </summary>
        public static string CondensationsEx1
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1366), _resourceCulture);
            }
        }

        /// <summary>
        /// Key comes from kWeXCEqFY(1402); the value is read fresh on each access, so a change to
        /// Culture applies at once.
        /// </summary>
        public static string CondensationsEx2
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1402), _resourceCulture);
            }
        }

        public static string CondensationsEx3
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1438), _resourceCulture);
            }
        }

        /// <summary>Tháng 12.</summary>
        public static string Dec
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1474), _resourceCulture);
            }
        }

        /// <summary>Lỗi.</summary>
        public static string Exception
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1484), _resourceCulture);
            }
        }

        /// <summary>Lỗi: {0}.</summary>
        public static string Exception1
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1506), _resourceCulture);
            }
        }

        /// <summary>
        /// Key comes from kWeXCEqFY(1530); unlike Exception1, no format method with an argument is
        /// provided for it.
        /// </summary>
        public static string Exception2
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1530), _resourceCulture);
            }
        }

        /// <summary>Tháng 2.</summary>
        public static string Feb
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1554), _resourceCulture);
            }
        }

        /// <summary>Tháng 1.</summary>
        public static string Jan
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1564), _resourceCulture);
            }
        }

        /// <summary>
        /// Key comes from kWeXCEqFY(1574); the property, its key and JointLayerFormat must be
        /// renamed together to keep the pair in step.
        /// </summary>
        public static string JointLayer
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1574), _resourceCulture);
            }
        }

        /// <summary>Tháng 7.</summary>
        public static string Jul
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1598), _resourceCulture);
            }
        }

        /// <summary>Tháng 6.</summary>
        public static string Jun
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1608), _resourceCulture);
            }
        }

        /// <summary>Tháng 3.</summary>
        public static string Mar
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1618), _resourceCulture);
            }
        }

        /// <summary>Tháng 5.</summary>
        public static string May
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1628), _resourceCulture);
            }
        }

        /// <summary>Tháng 11.</summary>
        public static string Nov
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1638), _resourceCulture);
            }
        }

        /// <summary>Tháng 10.</summary>
        public static string Oct
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1648), _resourceCulture);
            }
        }

        /// <summary>Tháng 9.</summary>
        public static string Sep
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1658), _resourceCulture);
            }
        }

        /// <summary>Đóng.</summary>
        public static string UIAddEditDBClose
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                // Key comes from kWeXCEqFY(1668); the returned text is whatever the resource file
                // holds for the current culture, so changing the wording only needs a resource
                // edit.
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1668), _resourceCulture);
            }
        }

        /// <summary>Đồng ý.</summary>
        public static string UIAddEditDBOk
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1704), _resourceCulture);
            }
        }

        /// <summary>Lớp bên ngoài.</summary>
        public static string UIResultGridLayerExternal
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1734), _resourceCulture);
            }
        }

        /// <summary>Lớp bên trong.</summary>
        public static string UIResultGridLayerInternal
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return ResourceManager.GetString(qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1788), _resourceCulture);
            }
        }

        /// <summary>Tháng 4.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string AprFormat()
        {
            // The parameterless *Format methods add nothing to their properties; each simply
            // returns the looked-up string unchanged, including null when the key is missing.
            return Apr;
        }

        /// <summary>Tháng 8.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string AugFormat()
        {
            return Aug;
        }

        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string CondensationsEx1Format()
        {
            // Returns CondensationsEx1 directly; no placeholders in the string are filled in.
            return CondensationsEx1;
        }

        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string CondensationsEx2Format()
        {
            return CondensationsEx2;
        }

        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string CondensationsEx3Format()
        {
            return CondensationsEx3;
        }

        /// <summary>Tháng 12.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string DecFormat()
        {
            return Dec;
        }

        /// <summary>Lỗi.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string ExceptionFormat()
        {
            // Returns the Exception property as stored, with no formatting step.
            return Exception;
        }

        /// <summary>Lỗi: {0}.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string Exception1Format(object arg0)
        {
            // Fills {0} in the looked-up template, formatting it with the Culture override, or
            // with the current culture when that is null; for a template "Error: {0}." and arg0 =
            // 42 the result is "Error: 42.". string.Format throws if the lookup returned null, or
            // if the template has an index above {0}.
            return string.Format(_resourceCulture, Exception1, arg0);
        }

        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string Exception2Format()
        {
            // Returns Exception2 as a plain string, since it has no argument to substitute.
            return Exception2;
        }

        /// <summary>Tháng 2.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string FebFormat()
        {
            return Feb;
        }

        /// <summary>Tháng 1.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string JanFormat()
        {
            return Jan;
        }

        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string JointLayerFormat()
        {
            return JointLayer;
        }

        /// <summary>Tháng 7.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string JulFormat()
        {
            return Jul;
        }

        /// <summary>Tháng 6.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string JunFormat()
        {
            return Jun;
        }

        /// <summary>Tháng 3.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string MarFormat()
        {
            return Mar;
        }

        /// <summary>Tháng 5.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string MayFormat()
        {
            return May;
        }

        /// <summary>Tháng 11.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string NovFormat()
        {
            return Nov;
        }

        /// <summary>Tháng 10.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string OctFormat()
        {
            return Oct;
        }

        /// <summary>Tháng 9.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string SepFormat()
        {
            return Sep;
        }

        /// <summary>Đóng.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string UIAddEditDBCloseFormat()
        {
            // Returns the UIAddEditDBClose text unchanged.
            return UIAddEditDBClose;
        }

        /// <summary>Đồng ý.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string UIAddEditDBOkFormat()
        {
            return UIAddEditDBOk;
        }

        /// <summary>Lớp bên ngoài.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string UIResultGridLayerExternalFormat()
        {
            return UIResultGridLayerExternal;
        }

        /// <summary>Lớp bên trong.</summary>
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static string UIResultGridLayerInternalFormat()
        {
            // Last wrapper; like the others it performs a fresh lookup through the property on
            // every call.
            return UIResultGridLayerInternal;
        }
    }
}

namespace CommonControls.Help
{
    /// <summary>Class dùng để hiển thị nội dung trợ giúp.</summary>
    public class CommonHelpHelper
    {
        /// <summary>Hiển thị form trợ giúp.</summary>
        /// <param name="chmFile">File nội dung trợ giúp.</param>
        public static void ShowHelp(string chmFile)
        {
            // Declared outside the try so the variable exists for the whole method; it stays null
            // when the file is missing.
            Form form = null;

            // The whole body sits in the try, so a failure while creating the form or opening help
            // returns quietly without reaching the caller.
            try
            {
                // A missing or empty path, or a null one (File.Exists returns false for null),
                // skips everything and returns without showing help.
                if (File.Exists(chmFile))
                {
                    // A new, never-shown Form is used only as the parent control that
                    // Help.ShowHelp needs.
                    form = new Form();
                    // Sets the form up as a control before it is handed to Help.ShowHelp as the
                    // parent.
                    form.CreateControl();

                    // The URL passed to ShowHelp is the string from kWeXCEqFY(1842) followed
                    // directly by chmFile, with no separator added, so chmFile must fit straight
                    // after that prefix.
                    System.Windows.Forms.Help.ShowHelp(form, qd6jMtRP69e2xtME82.vtnZ57lJQSTjciVgMC.kWeXCEqFY(1842) + chmFile);
                }
            }
            catch
            {

            }
        }
    }
}
