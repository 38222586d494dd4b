// Stand-in for the extension framework's command, event and application contracts (Autodesk.REX.Common).
using System;

namespace Autodesk.REX.Common
{
    /// <summary>
    /// A command the host or a dialog sends to an application; CommandObject names or carries
    /// its argument.
    /// </summary>
    public class REXCommand
    {
        public REXCommandType Type;
        public object CommandObject;

        public REXCommand(REXCommandType Type)
            : this(Type, null)
        {
        }

        public REXCommand(REXCommandType Type, object CommandObject)
        {
            this.Type = Type;
            this.CommandObject = CommandObject;
        }
    }

    public class REXEvent
    {
    }

    public class REXErrorsEventArgs : EventArgs
    {
    }

    /// <summary>
    /// What the framework calls on an extension application.
    /// </summary>
    public interface IREXApplication2
    {
        object Command(ref REXCommand CommandStruct);
    }

    /// <summary>
    /// The engine's local common services, created by name from the foundation assembly.
    /// </summary>
    public interface IREXLocalCommon
    {
    }
}
