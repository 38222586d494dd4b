// Stand-in for the host CAD program's API (Autodesk.Revit.DB.Structure).
namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        Beam
    }
}
