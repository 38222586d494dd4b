using System;

using Autodesk.REX.Common;
using CommonControls.IOHelper;
using System.Reflection;
using System.Windows.Forms;
namespace CommonControls.REXHelpers
{
    /// <summary>
    /// Helper class to hide the progress bar and give back focus to the host application.
    /// This should be called when CIRC_Progress_TaskEnd event is fired.
    /// </summary>
    public class ProgressBar
    {
        /// <summary>
        /// This function should be called to hide the progress bar
        /// and give back focus to the host application.
        /// </summary>
        /// <param name="Progress">The object implementing IREXProgress Interface</param>
        public static void HideRexProgressBar(IREXProgress Progress)
        {
            // Stays null unless a non-public field of the progress object holds a control that
            // sits inside a form.
            Form form = null;
            try
            {
                Type progressType = Progress.GetType();
                // Only non-public instance fields declared on the runtime type are scanned;
                // inherited private fields are not included.
                FieldInfo[] fields = progressType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (FieldInfo field in fields)
                {
                    try
                    {
                        // A field that cannot be read is skipped by the empty catch, so one bad
                        // field does not stop the scan.
                        object control=field.GetValue(Progress);
                        if(control is Control)
                        {
                            form = (control as Control).FindForm();
                            if (form != null)
                            {
                                // The first form found is hidden with zero position and size;
                                // later fields are not examined.
                                NativeMethods.SetWindowPos(form.Handle, IntPtr.Zero, 0, 0, 0, 0,
                                NativeMethods.SWP_HIDEWINDOW);
                                return;
                            }
                        }
                    }
                    catch 
                    {
                    }
                }

            }
            finally
            {
                // Runs on every path, including the early return and any exception, so Hide is
                // always called when Progress is not null.
                if(Progress!=null)
                {
                    Progress.Hide();
                }
            }

        }

    }
}
