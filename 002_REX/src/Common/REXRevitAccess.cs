/*
 * Gives an extension access to the host Revit session. It reads the command data, the selected
 * elements, the message, the application, the documents and the selection from the REX
 * application's product context, and builds version and product-flavour checks on top of them. The
 * lifecycle calls (Initialize, Create, Update, Destroy, Event) go to a REXRevitContextAccess only
 * when the context product type is Revit, and return early for any other product. Initialize must
 * run before the others, because it stores the extension reference and builds that context object.
 * The context object sets UsingParameters and ParametersRef, which Parameters, SetupParameters and
 * RegionalSettingsChanged then read.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit;
using Autodesk.Revit.Collections;

using REX.Common.Revit.Parameters;

namespace REX.Common
{
    public class REXRevitAccess : IREXExtensionAccess2, IREXExtensionAccess
    {
        public bool AutoSelectionRestore = false;

        REXRevitContextAccess RevitContextRef = null;

        private REXApplication AppRef = null;
        private REXExtension ExtRef = null;

        /// <summary>
        /// Created by REXRevitContextAccess.Initialize when UsingParameters is true, and set back
        /// to null by its Create when parameters end up off. The members below that use it
        /// dereference it directly.
        /// </summary>
        internal REXParametersProxy ParametersRef = null;

        /// <summary>
        /// Defaults to true. REXRevitContextAccess.Initialize reads it, then its Create replaces it
        /// from the product's settings context and forces it on when regional settings support is
        /// enabled.
        /// </summary>
        public bool UsingParameters = true;

        private List<int> SelectedElementsIds = new List<int>();


        public REXRevitAccess(REXApplication App)
        {
            AppRef = App;
        }

        public void Initialize()
        {
            // Set only here or through the ThisExtension setter, so ThisExtension is null until
            // Initialize runs.
            ExtRef = AppRef.ThisExtension;
            if (AppRef.Context2.Product.Type == Autodesk.REX.Common.REXInterfaceType.Revit)
            {
                // Built only for a Revit product, and the lifecycle methods below check the same
                // product type before touching it.
                RevitContextRef = new REXRevitContextAccess(this);
                RevitContextRef.Initialize();
            }
        }

        public bool Create()
        {
            try
            {
                AppRef.GetExtension();

                if (AppRef.Context2.Product.Type == Autodesk.REX.Common.REXInterfaceType.Revit)
                {
                    return RevitContextRef.Create();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or from the context's Create is logged as critical
                // and reported as false instead of being rethrown.
                REXLogger.Set("");
                REXLogger.Log(REXLogger.Level.CRITICAL, "Error create REXRevitAccess (REX Parameters)!", ex);
                return false;
            }
        }

        public void Update()
        {
            if (AppRef.Context2.Product.Type == Autodesk.REX.Common.REXInterfaceType.Revit)
            {
                RevitContextRef.Update();
            }
        }

        public bool Destroy()
        {
            // For a non-Revit product there is nothing to release, so destruction counts as
            // successful, whereas Event reports false in that case.
            if (AppRef.Context2.Product.Type != Autodesk.REX.Common.REXInterfaceType.Revit)
                return true;
            return RevitContextRef.Destroy();
        }

        public bool Event(REXAccess.REXAccessEvent Ev)
        {
            if (AppRef.Context2.Product.Type != Autodesk.REX.Common.REXInterfaceType.Revit)
                return false;
            return RevitContextRef.Event(Ev);
        }

        /// <summary>
        /// Build identifiers made of digits, an underscore and digits, which CompareVersions
        /// parses. v2008_SP3 and v2008_SP4 hold the same value, and v2009_A is a non-numeric label
        /// that CompareVersions maps to v2009_A2.
        /// </summary>
        public class Versions
        {
            public const string v2008 = "20070410_1700";
            public const string v2008_SP1 = "20070607_1700";
            public const string v2008_SP2 = "20070810_1700";
            public const string v2008_SP3 = "20071109_2345";
            public const string v2008_SP4 = "20071109_2345";
            public const string v2009_A = "Development Build";
            public const string v2009_A2 = "20071210_0209";
        }

        /// <summary>
        /// Lesser and Greater describe the passed version relative to the running one. Unknown
        /// means no application was reachable, and Error means a string did not parse.
        /// </summary>
        public enum CompareVersionsResult
        {
            Unknown = 0,
            Lesser = 1,
            Equal = 2,
            Greater = 3,
            Error = 4
        }

        /// <summary>
        /// Looks for the external command data under the key ExternalCommandData, then under "0",
        /// then at position 0 of the older Objects array. A failed cast or lookup is swallowed and
        /// yields null.
        /// </summary>
        public Autodesk.Revit.UI.ExternalCommandData CommandData()
        {
            try
            {
                object Obj = null;
                if (AppRef.ContextProduct2.Objects.TryGetValue("ExternalCommandData", out Obj))
                {
                    return (Autodesk.Revit.UI.ExternalCommandData)Obj;
                }
                else
                    if (AppRef.ContextProduct2.Objects.TryGetValue("0", out Obj))
                    {
                        return (Autodesk.Revit.UI.ExternalCommandData)Obj;
                    }
                    else
                        if (AppRef.ContextProduct.Objects != null && AppRef.ContextProduct.Objects.Length > 0)
                        {
                            return (Autodesk.Revit.UI.ExternalCommandData)AppRef.ContextProduct.Objects[0];
                        }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Uses the same three-step lookup as CommandData, with the key Elements, then "1", then
        /// position 1 of the Objects array.
        /// </summary>
        public Autodesk.Revit.DB.ElementSet Elements()
        {
            try
            {
                object Obj = null;
                if (AppRef.ContextProduct2.Objects.TryGetValue("Elements", out Obj))
                {
                    return (Autodesk.Revit.DB.ElementSet)Obj;
                }
                else
                    if (AppRef.ContextProduct2.Objects.TryGetValue("1", out Obj))
                    {
                        return (Autodesk.Revit.DB.ElementSet)Obj;
                    }
                    else
                        if (AppRef.ContextProduct.Objects != null && AppRef.ContextProduct.Objects.Length > 1)
                        {
                            return (Autodesk.Revit.DB.ElementSet)AppRef.ContextProduct.Objects[1];
                        }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Falls back from the Message key to the key "0", which CommandData also reads. If that
        /// entry is not a string the cast throws and is caught, and the result is an empty string,
        /// the same as when nothing is found.
        /// </summary>
        public string Message()
        {
            try
            {
                object Obj = null;
                if (AppRef.ContextProduct2.Objects.TryGetValue("Message", out Obj))
                {
                    return (string)Obj;
                }
                else
                    if (AppRef.ContextProduct2.Objects.TryGetValue("0", out Obj))
                    {
                        return (string)Obj;
                    }
                    else
                        if (AppRef.ContextProduct.Data != null && AppRef.ContextProduct.Data.Length > 0)
                        {
                            return (string)AppRef.ContextProduct.Data[0];
                        }
            }
            catch { }

            return "";
        }

        /// <summary>
        /// Compares the product sub-name that REXDirectRevitAccess derives from the current
        /// Application with a fixed string. IsArchitecture and IsMEP do the same for their own
        /// names.
        /// </summary>
        public bool IsStructure
        {
            get
            {
                Autodesk.REX.Common.REXContext context = AppRef.Context2;
                return REXDirectRevitAccess.GetRevitSubName(Application()) == "Structure";
            }
        }

        public bool IsArchitecture
        {
            get
            {
                Autodesk.REX.Common.REXContext context = AppRef.Context2;
                return REXDirectRevitAccess.GetRevitSubName(Application()) == "Architecture";
            }
        }

        public bool IsMEP
        {
            get
            {
                Autodesk.REX.Common.REXContext context = AppRef.Context2;
                return REXDirectRevitAccess.GetRevitSubName(Application()) == "MEP";
            }
        }

        /// <summary>
        /// Accepts only exactly two underscore-separated integers. For any other shape it returns
        /// false, and the out values are then not meaningful.
        /// </summary>
        private bool ParseVersion(string Version, out int vd, out int vb)
        {
            vd = -1;
            vb = -1;

            string[] VerStr = Version.Split(new char[] { '_' });
            if (VerStr.Length != 2) return false;

            if (!int.TryParse(VerStr[0], out vd)) return false;
            if (!int.TryParse(VerStr[1], out vb)) return false;

            return true;
        }

        /// <summary>
        /// Compares a given build string with the running application's VersionBuild. Identical
        /// strings are Equal without parsing. Otherwise the number before the underscore is
        /// compared first, and the number after it decides only when the first numbers match.
        /// Example: given "100_5" while the application reports "100_7", the first parts tie and 5
        /// &lt; 7, so the result is Lesser.
        /// </summary>
        public CompareVersionsResult CompareVersions(string Version)
        {
            Autodesk.Revit.ApplicationServices.Application App = Application();
            if (App != null)
            {
                string v2 = App.VersionBuild;

                // The development label cannot be parsed, so it is replaced by a parsable build
                // identifier before the comparison.
                if (v2 == REXRevitAccess.Versions.v2009_A) v2 = REXRevitAccess.Versions.v2009_A2;

                if (v2 == Version)
                    return CompareVersionsResult.Equal;

                int[] vda = new int[2], vba = new int[2];

                if (!ParseVersion(Version, out vda[0], out vba[0])) return CompareVersionsResult.Error;
                if (!ParseVersion(v2, out vda[1], out vba[1])) return CompareVersionsResult.Error;

                if (vda[0] == vda[1])
                {
                    if (vba[0] == vba[1]) return CompareVersionsResult.Equal;
                    else
                        if (vba[0] < vba[1]) return CompareVersionsResult.Lesser;
                        else
                            return CompareVersionsResult.Greater;
                }

                if (vda[0] < vda[1]) return CompareVersionsResult.Lesser;

                return CompareVersionsResult.Greater;
            }

            return CompareVersionsResult.Unknown;
        }

        /// <summary>
        /// CommandData is looked up twice, once for the null check and once for the result. Any
        /// exception on the way gives null.
        /// </summary>
        public Autodesk.Revit.ApplicationServices.Application Application()
        {
            try
            {
                if (CommandData() != null)
                {
                    return CommandData().Application.Application;
                }
            }
            catch { }

            return null;
        }

        public Autodesk.Revit.UI.UIApplication UIApplication
        {
            get
            {
                try
                {
                    if (CommandData() != null)
                    {
                        return CommandData().Application;
                    }
                }
                catch { }

                return null;
            }
        }

        /// <summary>
        /// ActiveUIDocument, ActiveDocument and Selection each start again from CommandData on
        /// every call instead of caching the result.
        /// </summary>
        public Autodesk.Revit.UI.UIDocument ActiveUIDocument
        {
            get
            {
                try
                {
                    if (CommandData() != null)
                    {
                        return CommandData().Application.ActiveUIDocument;
                    }
                }
                catch { }

                return null;
            }
        }

        /// <summary>
        /// If there is no active UI document, the member access throws and the catch returns null.
        /// </summary>
        public Autodesk.Revit.DB.Document ActiveDocument
        {
            get
            {
                try
                {
                    if (CommandData() != null)
                    {
                        return CommandData().Application.ActiveUIDocument.Document;
                    }
                }
                catch { }

                return null;
            }
        }

        public Autodesk.Revit.UI.Selection.Selection Selection
        {
            get
            {
                try
                {
                    if (CommandData() != null)
                    {
                        Autodesk.Revit.UI.UIDocument Doc = ActiveUIDocument;
                        if (Doc != null)
                            return Doc.Selection;
                    }
                }
                catch { }

                return null;
            }
        }

        /// <summary>
        /// Reads through ParametersRef, so it needs the proxy that REXRevitContextAccess creates
        /// when parameters are in use.
        /// </summary>
        public REXParameters Parameters
        {
            get
            {
                return ParametersRef.Parameters;
            }
        }

        /// <summary>
        /// Passes the extension obtained from the application to the parameters' Setup.
        /// REXRevitContextAccess.Create calls this.
        /// </summary>
        internal bool SetupParameters()
        {
            return ParametersRef.Parameters.Setup(AppRef.GetExtension());
        }

        /// <summary>
        /// Answers the events that REXRevitContextAccess.Event does not handle itself, when
        /// parameters are in use.
        /// </summary>
        internal bool RegionalSettingsChanged()
        {
            return ParametersRef.Parameters.RegionalSettingsChanged();
        }

        public REXExtension ThisExtension
        {
            get { return ExtRef; }
            set { ExtRef = value; }
        }

        public REXApplication ThisApplication
        {
            get { return AppRef; }
        }

        public Autodesk.REX.Common.REXContext ThisContext
        {
            get { return AppRef.Context2; }
        }
    }
}
