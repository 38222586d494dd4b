// Stand-in for the extension framework's automation API contract (REX.API).
using System.Collections.Generic;

namespace REX.API
{
    /// <summary>
    /// Data the host keeps about an element an extension made.
    /// </summary>
    public class REXElementData
    {
    }

    /// <summary>
    /// Runs an extension on elements without its dialogs; each call returns the messages.
    /// </summary>
    public interface IAutomation
    {
        List<string> Execute(List<object> Element, string Template, bool Progress);
        List<string> Execute(object Element, string Template);
    }

    public interface IReinforcement
    {
    }

    /// <summary>
    /// What an extension offers to programs that drive it.
    /// </summary>
    public interface IExtensionAPI
    {
    }
}
