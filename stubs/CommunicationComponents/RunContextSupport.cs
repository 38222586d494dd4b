// Stand-in for the communication library's run context (CommunicationComponents.RunContextSupport):
// the window of the program the library runs in.
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace CommunicationComponents
{
    public static class RunContextSupport
    {
        /// <summary>
        /// The main window of the running process, as owner for dialogs.
        /// </summary>
        public static IWin32Window MainHWND
        {
            get { return new WindowHandle(Process.GetCurrentProcess().MainWindowHandle); }
        }

        private class WindowHandle : IWin32Window
        {
            public WindowHandle(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
