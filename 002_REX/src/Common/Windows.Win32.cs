using System;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;

namespace REX.Common
{
    #region HWnd struct
    /// <summary>
    /// Wraps a raw window handle so it can be passed where an IWin32Window is required, for example
    /// as a dialog owner.
    /// </summary>
    internal struct HWnd : IWin32Window
    {
        private IntPtr m_Handle;

        /// <summary>
        /// GetClassName
        /// </summary>
        /// <returns>The length of the string copied to the buffer, in characters, not including the terminating null character. If no window exists with the specified handle, or if the specified window's class name exceeds the requested number of characters, the return value is zero. To get extended error information, call GetLastError.</returns>
        [DllImport("user32.dll")]
        static extern int GetClassName(IntPtr hWnd, [Out] StringBuilder lpClassName, int nMaxCount);

        // -------------
        // Construction
        // -------------
        /// <summary>
        /// Construction
        /// </summary>
        public HWnd(IntPtr handle)
        {
            this.m_Handle = handle;
        }

        /// <summary>
        /// Win32 Class Name
        /// </summary>
        public string GetClassName()
        {
            StringBuilder sb = new StringBuilder(256);
            // The returned length is 0 on failure, so the result is then an empty string rather
            // than whatever the buffer holds.
            int length = GetClassName(m_Handle, sb, 256);
            return sb.ToString(0, length);
        }

        // Implement the interface
        public IntPtr Handle { get { return m_Handle; } }

        // Operator Implicit
        public static implicit operator IntPtr(HWnd hwnd)
        {
            return hwnd.Handle;
        }
    }
    #endregion
}
