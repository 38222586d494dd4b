/*
 * An abstract element defined by a start point and an end point. It also exposes visual copies of
 * those points, shifted by the viewer's X and Y offsets so they can be drawn on screen.
 */
using System;
using Autodesk.Revit.DB;
using REX.WoodenConstruction.Resources;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;

namespace REX.WoodenConstruction.Main.Abstract
{
    [Serializable]
    public abstract class LinearElement : Element
    {
        private uint elementNumber;

        public LinearElement(int _id)
            : base(_id)
        { }

        public virtual XYZ Start { get; set; }

        public virtual XYZ End { get; set; }

        /// <summary>
        /// Setting the number raises a change notice for ShortLabel rather than for ElementNumber,
        /// so anything bound to the label redraws with the new number.
        /// </summary>
        internal uint ElementNumber{
            get { return elementNumber; }
            set 
            { 
                elementNumber = value;
                OnPropertyChanged("ShortLabel");
            }
        }

        public XYZ VisualStart 
        {
            get { return new XYZ(Start.X - Viewer.XOffset, Start.Y - Viewer.YOffset, Start.Z); }
            // Writing a visual point adds the offsets back and sets Z to 0. For example, with
            // offsets (2,1), a visual point (8,4,3) is stored as Start (10,5,0).
            set { Start = new XYZ(value.X + Viewer.XOffset, value.Y + Viewer.YOffset, 0); }
        }

        public XYZ VisualEnd
        {
            get { return new XYZ(End.X - Viewer.XOffset, End.Y - Viewer.YOffset, End.Z); }
            set { End = new XYZ(value.X + Viewer.XOffset, value.Y + Viewer.YOffset, 0); }
        }
    }
}
