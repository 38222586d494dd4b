using System;
using System.Windows.Forms;

namespace REX.Common.Win32
{
    /// <summary>
    /// The window calls the layer needs, answered through Windows Forms so that they work on any
    /// runtime. Handles that belong to no Windows Forms control count as no window.
    /// </summary>
    internal static class User32
    {
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// RDW_ALLCHILDREN and RDW_UPDATENOW flags; RDW_INVALIDATE is implied.
        /// </summary>
        private const uint RDW_ALLCHILDREN = 0x0080u;
        private const uint RDW_UPDATENOW = 0x0100u;

        public static bool IsWindow(IntPtr hWnd)
        {
            return ControlOf(hWnd) != null;
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            Control Ctrl = ControlOf(hWnd);
            if (Ctrl == null)
                return false;
            Form Owner = Ctrl.FindForm();
            if (Owner != null)
                Owner.Activate();
            return Ctrl.Focus() || Owner != null;
        }

        public static bool RedrawWindow(IntPtr hWnd, ref RECT lprcUpdate, IntPtr hrgnUpdate, uint flags)
        {
            Control Ctrl = ControlOf(hWnd);
            if (Ctrl == null)
                return false;
            Ctrl.Invalidate((flags & RDW_ALLCHILDREN) != 0);
            if ((flags & RDW_UPDATENOW) != 0)
                Ctrl.Update();
            return true;
        }

        private static Control ControlOf(IntPtr hWnd)
        {
            return hWnd != IntPtr.Zero ? Control.FromHandle(hWnd) : null;
        }
    }
}
