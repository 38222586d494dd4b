using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace CommonControls
{
    namespace Containers
    {
        /// <summary>
        /// Winforms form that shows a WPF control through an ElementHost filling the form
        /// </summary>
        public class WPFHostBase : Form
        {
            private readonly ElementHost host = new ElementHost { Dock = DockStyle.Fill };

            public WPFHostBase()
            {
                Controls.Add(host);
            }

            /// <summary>
            /// Gets or sets the hosted control; SetHostedControl puts it on the form
            /// </summary>
            public System.Windows.Controls.Control HostedControl { get; set; }

            protected void SetHostedControl(System.Windows.Controls.Control ctl)
            {
                host.Child = ctl;
            }
        }
    }
}
