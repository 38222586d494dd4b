/*
 * WPFHost<T> narrows the base class's HostedControl to a WPF Control subtype T. Initialize sets
 * Text and, if one is given, Icon, then installs the control. Any exception thrown while
 * installing is shown in a Windows Forms error box and is not passed on.
 */
using System;
using System.Windows.Controls;
using System.Drawing;

namespace CommonControls
{
    namespace Containers
    {
        /// <summary>
        /// Winforms host for specific Control type
        /// </summary>
        /// <typeparam name="T">Type of the hosted control</typeparam>
        public class WPFHost<T>: WPFHostBase where T: Control
        {
            /// <summary>
            /// The cast to T happens before the try block, so a control of another type throws
            /// InvalidCastException to the caller.
            /// </summary>
            private void Initialize(Control control, string text, System.Drawing.Icon icon)
            {
                Text = text;
                // A null icon leaves the current Icon unchanged.
                if(icon != null)
                {
                    Icon = icon;
                }
                ApplyHostedControl((T)control);
            }

            /// <summary>
            /// Gets or sets the hosted control
            /// </summary>
            public new T HostedControl
            {
                get
                {
                    // The cast throws InvalidCastException if the base property holds a control
                    // that is not a T.
                    return (T)base.HostedControl; 
                }
                set
                {
                    base.HostedControl = value;
                }
            }

            /// <summary>
            /// A null ctl only clears the property; SetHostedControl runs only for a real control.
            /// </summary>
            private void ApplyHostedControl(T ctl)
            {
                try
                {
                    HostedControl = ctl;

                    if (HostedControl != null)
                    {
                        SetHostedControl(ctl);
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is shown, and the method then returns normally.
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Error",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }
    }
}
