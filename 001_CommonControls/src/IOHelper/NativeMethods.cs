using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace CommonControls.IOHelper
{
    /// <summary>
    /// Helper class containing Native API signatures
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// This will hide a window that calls it.
        /// </summary>
        public const int SWP_HIDEWINDOW = 0x0080;

        /// <summary>
        /// CharSet.Auto marshals the strings as Unicode on Windows NT-based systems. SetLastError
        /// keeps the Win32 error code readable through Marshal.GetLastWin32Error after a failed
        /// call.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath, [MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder lpszShortPath, uint cchBuffer);

        /// <summary>
        /// Converts long path to short paths.
        /// </summary>
        /// <param name="longName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToShortPathName(string longName)
        {
            // The capacity of the StringBuilder must match the count passed as cchBuffer, so the API
            // never writes past the end of the StringBuilder.
            uint bufferSize = 256;
            System.Text.StringBuilder shortNameBuffer = new System.Text.StringBuilder((int)bufferSize);
            uint result = GetShortPathName(longName, shortNameBuffer, bufferSize);
            if (result > bufferSize)
            {
                bufferSize = result;
                shortNameBuffer = new System.Text.StringBuilder((int)bufferSize);
                result = GetShortPathName(longName, shortNameBuffer, bufferSize);
            }
            if (result == 0 || result > bufferSize)
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            // The StringBuilder holds only what the API wrote into it, so the returned string
            // depends entirely on that call.
            return shortNameBuffer.ToString();
        }

        /// <summary>
        /// We need to Set the Window position. This is so that we can (not) draw the window.
        /// </summary>
        /// <param name="hwnd">Handle to the window (acquired via System.Diagnostics.Process.hwnd).</param>
        /// <param name="hWndInsertAfter">The actual window arguments.</param>
        /// <param name="x">The x position.</param>
        /// <param name="y">The y position.</param>
        /// <param name="cx">The width to set the windows h-dimension to.</param>
        /// <param name="cy">The width to set the windows v-dimension to.</param>
        /// <param name="wFlags">The wFlags. (Use finite NativeMethod members.)</param>
        /// <returns>Retusl as to whether or not the method call was successful. (0 == false)</returns>
        [DllImport("user32.dll")]
        public static extern int SetWindowPos(IntPtr hwnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
    }
}
