/*
 * Process-wide helpers for REX: report the pointer width of the running process, bring its main
 * window forward and repaint it, pump Windows messages until a flag turns true or a time limit
 * passes, and pick a parent window handle for dialogs from the REX context.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Autodesk.Common;
using System.Resources;
using System.Threading;
using Autodesk.REX.Common;

namespace REX.Common
{
  static class REXLibrary
  {
    public static REXEnums.ProcessArchitecture GetProcessArchitectureByEnum()
    {
      // Pointer size tells the process width: 4 bytes gives x86, 8 gives x64, anything else Other.
      if (IntPtr.Size == 4)
        return REXEnums.ProcessArchitecture.x86;
      if (IntPtr.Size == 8)
        return REXEnums.ProcessArchitecture.x64;
      return REXEnums.ProcessArchitecture.Other;
    }

    /// <summary>
    /// Other maps to an empty string.
    /// </summary>
    public static string GetProcessArchitecture()
    {
      REXEnums.ProcessArchitecture Arch = GetProcessArchitectureByEnum();
      if (Arch == REXEnums.ProcessArchitecture.Other)
        return "";
      if (Arch == REXEnums.ProcessArchitecture.x64)
        return "x64";
      if (Arch == REXEnums.ProcessArchitecture.x86)
        return "x86";
      return "";
    }

    public static void ActivateMainWindow(bool Redraw)
    {
      IntPtr hWnd = Process.GetCurrentProcess().MainWindowHandle;
      REX.Common.Win32.User32.SetForegroundWindow(hWnd);
      if (Redraw)
        RedrawMainWindow();
    }

    public static void RedrawMainWindow()
    {
      IntPtr hWnd = Process.GetCurrentProcess().MainWindowHandle;
      REX.Common.Win32.User32.RECT lpRect = default (REX.Common.Win32.User32.RECT);
      // RDW_INVALIDATE | RDW_ALLCHILDREN | RDW_UPDATENOW
      REX.Common.Win32.User32.RedrawWindow(hWnd, ref lpRect,       IntPtr.Zero, 0x0001u | 0x0080u | 0x0100u);
    }

    /// <summary>
    /// Returns true once Semaphore is true, and false when more than CriticalTime milliseconds pass
    /// first; a CriticalTime of zero or less waits with no limit.
    /// </summary>
    public static bool ModalLoop(ref bool Semaphore, int SleepTime, long CriticalTime)
    {
      bool Ret = true;
      Stopwatch Time = null;
      if (CriticalTime > 0)
      {
        Time = new Stopwatch();
        Time.Start();
      }

      // Semaphore is read through the reference on each pass, so a handler run by DoEvents that
      // sets the referenced variable ends the loop.
      while (!Semaphore)
      {
        Application.DoEvents();
        if (SleepTime > 0)
          System.Threading.Thread.Sleep(SleepTime);
        if (CriticalTime > 0 && Time.ElapsedMilliseconds > CriticalTime)
        {
          Ret = false;
          break;
        }
      }
      if (CriticalTime > 0 && Time != null)
        Time.Stop();
      return Ret;
    }

    /// <summary>
    /// With these defaults, a 100 ms sleep per pass and a 20000 ms limit allow about 200 passes,
    /// and the timeout result is dropped.
    /// </summary>
    public static void ModalLoop(ref bool Semaphore)
    {
      // default settings for sleep time and critical time
      ModalLoop(ref Semaphore, 100, 20000);
    }

    public static IWin32Window GetMainWindowForParent()
    {
      return GetMainWindowForParent(null);
    }

    /// <summary>
    /// Tries REX_ParentCurrent, then REX_Parent, then the context's Parent control; a stored
    /// IWin32Window is returned at once, while a stored IntPtr is kept only if it is a live window.
    /// </summary>
    public static IWin32Window GetMainWindowForParent(REXContext Context)
    {
      IntPtr hWndParent = (IntPtr) 0;
      if (Context != null)
      {
        object ParentObj = null;
        Context.Control.References.TryGetValue("REX_ParentCurrent", out ParentObj);
        if (ParentObj != null)
        {
          if (ParentObj is IWin32Window)
            return (IWin32Window) ParentObj;
          else if (ParentObj is IntPtr)
            hWndParent = (IntPtr) ParentObj;
        }
        if (hWndParent == (IntPtr) 0 || !REX.Common.Win32.User32.IsWindow(hWndParent))
        {
          Context.Control.References.TryGetValue("REX_Parent", out ParentObj);
          if (ParentObj != null)
          {
            if (ParentObj is IWin32Window)
              return (IWin32Window) ParentObj;
            else if (ParentObj is IntPtr)
              hWndParent = (IntPtr) ParentObj;
          }
        }
        if (Context.Control.Parent != null)
        {
          if (hWndParent == (IntPtr) 0 || !REX.Common.Win32.User32.IsWindow(hWndParent))
            hWndParent = Context.Control.Parent.Handle;
        }
      }
      // If no candidate is a live window, the result wraps a zero handle rather than a stale one.
      if (hWndParent == (IntPtr) 0 || !REX.Common.Win32.User32.IsWindow(hWndParent))
      {
        hWndParent = (IntPtr) 0;
      }
      return (IWin32Window) new HWnd(hWndParent);
    }
  }
}
