using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;

namespace REX.WoodenConstruction.Resources.Dialogs
{
    /// <summary>
    /// Windows Forms control that shows one WPF tab of the extension in the layout, filling the
    /// control.
    /// </summary>
    internal class TabContainer<T> : UserControl, IViewControl where T : UIElement, IWPFControl
    {
        private readonly ElementHost host = new ElementHost { Dock = DockStyle.Fill };
        private T child;

        internal TabContainer(T child)
        {
            this.child = child;
            host.Child = child;
            Controls.Add(host);
        }

        public T GetChild
        {
            get { return child; }
        }

        IWPFControl IViewControl.GetChild
        {
            get { return child; }
        }

        public Viewer GetViewer()
        {
            return child.View;
        }

        public void SetFocusBackToWPF()
        {
            child.SetFocusBackToWPF();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && child != null)
            {
                host.Child = null;
                child.Dispose();
                child = null;
            }
            base.Dispose(disposing);
        }
    }
}
