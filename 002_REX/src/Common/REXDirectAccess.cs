/*
 * Sets the engine version name on the context and clears its parent before the context is used
 * further.
 */
using REXContext = Autodesk.REX.Common.REXContext;

namespace REX.Common
{
    public class REXDirectAccess
    {
        public void PresetContext(ref REXContext Context)
        {
            Context.Control.EngineVersion = REXConst.ENG_DedicatedVersionName;
            Context.Control.Parent = null;
        }
    }
}
