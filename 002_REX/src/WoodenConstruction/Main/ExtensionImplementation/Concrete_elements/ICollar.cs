/*
 * An internal collar contract with read-only position bounds and a Revit level that can be both
 * read and set.
 */
using System.Windows;

namespace REX.WoodenConstruction.Main.ExtensionImplementation.Concrete_elements
{
    interface ICollar
    {
        double MaxPosition
        { get;}

        double MinPosition
        { get;}

        Autodesk.Revit.DB.Level SelectedLevel
        { get; set; }

    }

    
    
}
