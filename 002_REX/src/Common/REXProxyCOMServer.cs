/*
 * Late-bound COM access for REX. COMObject holds one COM instance created from a ProgID or CLSID
 * and calls its members by name through reflection. REXApplicationServer drives the
 * AREX.Application COM server through a COMObject, creating it on first use and registering
 * AREX.exe if that first creation fails. REXProxyCOMServer and REXx86Proxy each keep one shared
 * static REXApplicationServer and ask it to create objects; REXx86Proxy uses it only in a 64-bit
 * process and creates objects directly otherwise.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.REX.Common;

namespace REX.Common
{
  public class COMObject
  {
    /// <summary>
    /// Null when nothing is held; Invoke, Get and Put then do nothing and return null.
    /// </summary>
    private object ObjectRef;

    public COMObject()
    {
      ObjectRef = null;
    }

    public COMObject(string ProgId)
    {
      Create(ProgId);
    }

    public COMObject(object COMObject)
    {
      ObjectRef = COMObject;
    }

    public object Object
    {
      get
      {
        return ObjectRef;
      }
      set
      {
        ObjectRef = value;
      }
    }

    /// <summary>
    /// Releases the COM reference and clears it, so a second call does nothing.
    /// </summary>
    public void Release()
    {
      if (ObjectRef != null)
      {
        System.Runtime.InteropServices.Marshal.ReleaseComObject(ObjectRef);
        ObjectRef = null;
      }
    }

    /// <summary>
    /// Any previous object is released first; on failure, whether from an exception or an unknown
    /// ProgID, the wrapper ends up empty and the result is false.
    /// </summary>
    public bool Create(string ProgID)
    {
      if (ObjectRef != null)
        Release();
      try
      {
        Type COMType = Type.GetTypeFromProgID(ProgID);
        if (COMType != null)
        {
          ObjectRef = Activator.CreateInstance(COMType);
          if (ObjectRef != null)
            return true;
        }
      }
      catch
      {
        ObjectRef = null;
      }
      return false;
    }

    public bool CreateClassId(string ClsID)
    {
      if (ObjectRef != null)
        Release();
      try
      {
        // A ClsID that is not valid GUID text throws here and ends as a false result.
        Guid clsid = new Guid(ClsID);
        Type COMType = Type.GetTypeFromCLSID(clsid);
        if (COMType != null)
        {
          ObjectRef = Activator.CreateInstance(COMType);
          if (ObjectRef != null)
            return true;
        }
      }
      catch (Exception)
      {
        ObjectRef = null;
      }
      return false;
    }

    public object Invoke(string MethodName)
    {
      return Invoke(MethodName, System.Reflection.BindingFlags.InvokeMethod, null);
    }

    public object Get(string PropertyName)
    {
      return Invoke(PropertyName, System.Reflection.BindingFlags.GetProperty, null);
    }

    public void Put(string PropertyName, object Value)
    {
      object[] args = new object[] {Value};
      Invoke(PropertyName, System.Reflection.BindingFlags.SetProperty, args);
    }

    public object Invoke(string MethodName, params object[] args)
    {
      return Invoke(MethodName, System.Reflection.BindingFlags.InvokeMethod, args);
    }

    public object Invoke(string Name, System.Reflection.BindingFlags bindingFlags, params object[] args)
    {
      if (ObjectRef == null)
        return null;
      // The binding flags choose a method call, a property get or a property set on the held
      // object.
      return ObjectRef.GetType().InvokeMember(Name, bindingFlags, null, ObjectRef, args);
    }
  }


  class REXProxyCOMServer
  {
    /// <summary>
    /// Shared by all calls and created on the first request.
    /// </summary>
    public static REXApplicationServer appServer;
    /// <summary>
    /// Create server object by CLSID (CLSID must be registered also in 64bit Windows Registry).
    /// Warning !!! If the Object doesn't support the standard interface IDispatch, the object not
    /// be created by Active X (for example AutoCAD ctive X protocol).
    /// </summary>
    public static object CreateObjectByCLSID(string ClassID)
    {
      if (appServer == null)
        appServer = new REXApplicationServer();
      return appServer.CreateServerObjectByCLSID(ClassID);
    }

    /// <summary>
    /// Create server object by ProgID (ProgID must be registered also in 64bit Windows Registry).
    /// Warning !!! If the Object doesn't support the standard interface IDispatch, the object not
    /// be created by Active X (for example AutoCAD ctive X protocol).
    /// </summary>
    public static object CreateObjectByProgID(string ProgID)
    {
      if (appServer == null)
        appServer = new REXApplicationServer();
      return appServer.CreateServerObjectByProgID(ProgID);
    }
  }

  class REXx86Proxy
  {
    public static REXApplicationServer appServer;
    public static object CreateObjectByCLSID(string ClassID)
    {
      // Only a 64-bit process goes through the AREX server; a 32-bit or other process creates the
      // object directly with Activator.
      if (REXLibrary.GetProcessArchitectureByEnum() == REXEnums.ProcessArchitecture.x64)
      {
        if (appServer == null)
          appServer = new REXApplicationServer();
        return appServer.CreateObjectByCLSID(ClassID);
      }
      else
      {
        Guid clsid = new Guid(ClassID);
        Type registeredType = Type.GetTypeFromCLSID(clsid, false);
        if (registeredType != null)
          return Activator.CreateInstance(registeredType);
      }
      return null;
    }
    public static object CreateObjectByProgID(string ProgID)
    {
      if (REXLibrary.GetProcessArchitectureByEnum() == REXEnums.ProcessArchitecture.x64)
      {
        if (appServer == null)
          appServer = new REXApplicationServer();
        return appServer.CreateObjectByProgID(ProgID);
      }
      else
      {
        Type COMType = Type.GetTypeFromProgID(ProgID);
        if (COMType != null)
          return Activator.CreateInstance(COMType);
      }
      return null;
    }
  }

  class REXApplicationServer
  {
    /// <summary>
    /// Wrapper for AREX.Application; Create rebuilds it whenever it or its object is missing.
    /// </summary>
    private COMObject AREXAppRef;

    public object Connect(string Name)
    {
      return Connect(Name, "", 600000);
    }

    public object Connect(string Name, string Arguments)
    {
      return Connect(Name, Arguments, 600000);
    }

    /// <summary>
    /// Name, Arguments and WaitTime become the three arguments of the server's Connect; the shorter
    /// overloads pass an empty argument string and 600000 as the wait time.
    /// </summary>
    public object Connect(string Name, string Arguments, long WaitTime)
    {
      if (!Create())
        return null;
      object[] args = new object[3] {Name, Arguments, WaitTime};
      return AREXAppRef.Invoke("Connect", args);
    }

    public bool RegisterCOMObject(string Name, object Obj)
    {
      if (!Create())
        return false;
      object[] args = new object[2] {Name, Obj};
      return (bool) AREXAppRef.Invoke("RegisterObject", args);
    }

    public void UnRegisterCOMObject(string Name)
    {
      if (!Create())
        return;
      object[] args = new object[1] {Name};
      AREXAppRef.Invoke("UnRegisterObject", args);
    }

    public object GetObject(string Name)
    {
      if (!Create())
        return null;
      object[] args = new object[1] {Name};
      return AREXAppRef.Invoke("GetObject", args);
    }

    public object WaitForObject(string Name, long WaitTime)
    {
      if (!Create())
        return null;
      object[] args = new object[2] {Name, WaitTime};
      return AREXAppRef.Invoke("WaitForObject", args);
    }

    public void BreakWaiting()
    {
      if (!Create())
        return;
      // Asks the server to stop waiting by connecting with the name break.
      Connect("break");
    }

    public int Language
    {
      get
      {
        // -1 stands for an unreachable server.
        if (!Create())
          return -1;
        return (int) AREXAppRef.Get("Language");
      }
      set
      {
        if (!Create())
          return;
        AREXAppRef.Put("Language", value);
      }
    }

    public void ReleaseApplication()
    {
      if (!Create())
        return;
      AREXAppRef.Invoke("ReleaseApplication");
    }

    /// <summary>
    /// Calls the server's CreateServerObjectByCLSID, a different remote method from the
    /// CreateObjectByCLSID used by REXx86Proxy.
    /// </summary>
    public object CreateServerObjectByCLSID(string ClassID)
    {
      if (!Create())
        return null;
      // A CLSID without a leading brace is wrapped, so "1234" becomes "{1234}"; one already
      // starting with a brace passes unchanged.
      if (!ClassID.StartsWith("{"))
        ClassID = "{" + ClassID + "}";
      object[] args = new object[1] {ClassID};
      return AREXAppRef.Invoke("CreateServerObjectByCLSID", args);
    }

    public object CreateServerObjectByProgID(string ProgID)
    {
      if (!Create())
        return null;
      object[] args = new object[1] {ProgID};
      return AREXAppRef.Invoke("CreateServerObjectByProgID", args);
    }

    public object CreateObjectByCLSID(string ClassID)
    {
      if (!Create())
        return null;
      if (!ClassID.StartsWith("{"))
        ClassID = "{" + ClassID + "}";
      object[] args = new object[1] {ClassID};
      return AREXAppRef.Invoke("CreateObjectByCLSID", args);
    }

    public object CreateObjectByProgID(string ProgID)
    {
      if (!Create())
        return null;
      object[] args = new object[1] {ProgID};
      return AREXAppRef.Invoke("CreateObjectByProgID", args);
    }

    /// <summary>
    /// Makes the AREX.Application server on demand. If creation fails, it runs AREX.exe from the
    /// REX executable folder with /regserver, waits for that process to end and tries once more,
    /// logging a critical message if it still fails. The result is true only when an object is
    /// held.
    /// </summary>
    private bool Create()
    {
      if (AREXAppRef == null || AREXAppRef.Object == null)
      {
        AREXAppRef = new COMObject();
        if (!AREXAppRef.Create("AREX.Application"))
        {
          REXEnvironment Env = new REXEnvironment(REXConst.ENG_DedicatedVersionName);
          string ExecutablePath = System.IO.Path.Combine(Env.GetPath(REXEnvironment.PathType.REX_Executable),
                                                         "AREX.exe");
          System.Diagnostics.Process Proc = System.Diagnostics.Process.Start(ExecutablePath, "/regserver");
          // The retry comes after the registration process exits, so it sees that process's
          // registry entries.
          Proc.WaitForExit();
          if (!AREXAppRef.Create("AREX.Application"))
          {
            REXLogger.Set("Engine");
            REXLogger.Log(REXLogger.Level.CRITICAL, "Can't create AREX.Application COM server!");
          }
        }
      }
      return AREXAppRef.Object != null;
    }
  }
}
