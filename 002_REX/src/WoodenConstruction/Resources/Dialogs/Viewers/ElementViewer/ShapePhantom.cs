using System.Windows.Shapes;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer
{
    /// <summary>
    /// Pairs a drawn line with its phantom copy.
    /// </summary>
    internal class ShapePhantom
    {
        public ShapePhantom()
        {
            // A new pair starts as not moved. Both lines stay null until they are assigned.
            HasMoved = false;
        }

        public Line OriginalShape { get; set; }

        public Line Phantom { get; set; }

        public bool HasMoved { get; set; }
    }
}
