/*
 * An internal contract for types that return their geometry as a list of System.Windows points.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace REX.WoodenConstruction.Main.ExtensionImplementation.Interfaces
{
    interface IExtractable
    {
        List<Point> GetPoints();
    }
}
