using System.Windows.Forms;

namespace REX.Common.Win32
{
    /// <summary>
    /// Keyboard navigation for a modeless form whose messages the host program pumps: Tab and
    /// Shift+Tab move the focus through the form's controls. Update hooks controls added later.
    /// </summary>
    internal class FormHook
    {
        private readonly Control OwnerRef;

        public FormHook(Control Owner)
        {
            OwnerRef = Owner;
            Update();
        }

        public void Update()
        {
            Update(OwnerRef.Controls);
        }

        public void Update(Control.ControlCollection containerControls)
        {
            if (containerControls == null)
                return;
            foreach (Control Ctrl in containerControls)
            {
                // Removing first keeps a control hooked once however often Update runs.
                Ctrl.PreviewKeyDown -= Control_PreviewKeyDown;
                Ctrl.PreviewKeyDown += Control_PreviewKeyDown;
                Ctrl.KeyDown -= Control_KeyDown;
                Ctrl.KeyDown += Control_KeyDown;
                Update(Ctrl.Controls);
            }
        }

        private void Control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
                e.IsInputKey = true;
        }

        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Tab)
                return;
            OwnerRef.SelectNextControl((Control)sender, !e.Shift, true, true, true);
            e.Handled = true;
        }
    }
}
