/*
 * Event data carrying a selected index, set by the constructor and still writable afterwards.
 */
using System;

namespace REX.WoodenConstruction.Resources.Dialogs
{
    public class SelectionChangeEventArgs : EventArgs
    {
        public SelectionChangeEventArgs(int index)
        {
            this.SelectedIndex = index;
        }

        public int SelectedIndex { get; set; }
    }
}
