/*
 * Wraps one COM object and exposes it both as a plain object and cast to the interface T. A
 * derived class first calls one of the Create methods, which choose how to build the object from
 * the bitness of the running process. Given two IDs, it creates the matching one in-process. Given
 * only an x86 ID in a 64-bit process, it goes through REXx86Proxy. CreateAsServer always goes
 * through REXProxyCOMServer. Release hands the object back.
 */
using Autodesk.REX.Common;

namespace REX.Common
{
  public class REXCOMProxyClass<T>
  {
    //-------------------------------------------------------------------------------
    #region variables
    protected COMObject Obj = new COMObject();
    #endregion
    //-------------------------------------------------------------------------------
    #region constructor
    public REXCOMProxyClass()
    {
    }
    #endregion
    //-------------------------------------------------------------------------------
    #region create
    protected virtual void Create(string x86GUID, string x64GUID)
    {
      bool is64Bit = REXLibrary.GetProcessArchitectureByEnum() == REXEnums.ProcessArchitecture.x64;
      Obj.CreateClassId(is64Bit ? x64GUID : x86GUID);
    }

    protected virtual void Create(string x86GUID)
    {
      if (REXLibrary.GetProcessArchitectureByEnum() != REXEnums.ProcessArchitecture.x64)
      {
        Obj.CreateClassId(x86GUID);
        return;
      }
      // A class registered only for x86 cannot load into a 64-bit process, so the object is
      // obtained through REXx86Proxy instead of CreateClassId.
      Obj.Object = REXx86Proxy.CreateObjectByCLSID(x86GUID);
    }

    protected virtual void CreateAsServer(string GUID)
    {
      Obj.Object = REXProxyCOMServer.CreateObjectByCLSID(GUID);
    }
    #endregion
    //-------------------------------------------------------------------------------
    #region property
    public object Object
    {
      get
      {
        return Obj.Object;
      }
    }

    public T Interface
    {
      get
      {
        // The cast throws InvalidCastException if the wrapped object does not support T.
        return (T)Obj.Object;
      }
    }
    #endregion
    //-------------------------------------------------------------------------------
    public virtual void Release()
    {
      Obj.Release();
    }
  }
}
