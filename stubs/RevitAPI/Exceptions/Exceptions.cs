// Stand-in for the host CAD program's API (Autodesk.Revit.Exceptions): the exceptions the API throws.
namespace Autodesk.Revit.Exceptions
{
    public class ArgumentNullException : System.ArgumentNullException
    {
        public ArgumentNullException(string paramName) : base(paramName) { }
    }
}
