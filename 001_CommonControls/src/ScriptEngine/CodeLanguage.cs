/*
 * Script language choice, with fixed values CSharp = 0 and VBNet = 1.
 */
using System.CodeDom.Compiler;

namespace CommonControls.ScriptEngine
{
    public enum CodeLanguage
    {
        CSharp = 0,
        VBNet = 1
    }
}
