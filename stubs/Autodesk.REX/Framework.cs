// Stand-in for the extension framework's engine system and extension data (Autodesk.REX.Framework).
using System.Collections.Generic;
using Autodesk.REX.Common;

namespace Autodesk.REX.Framework
{
    /// <summary>
    /// The extension part of a context: its name, named references passed between host and
    /// extension, and the result the extension reports.
    /// </summary>
    public class ExtensionData
    {
        public string Name = "";
        public Dictionary<string, object> References = new Dictionary<string, object>();
        public REXResultType Result = REXResultType.ExtensionFailed;
    }

    /// <summary>
    /// The engine's system services: the error list, the progress windows and the texts.
    /// </summary>
    public class System
    {
        public readonly REXEngineErrors Errors = new REXEngineErrors();
        public readonly REXEngineTools Tools = new REXEngineTools();
        public readonly REXEngineResources Resources = new REXEngineResources();

        public REXLevel Level
        {
            get { return REXLevel.None; }
        }
    }
}
