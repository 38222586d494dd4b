/*
 * Three thin proxies, each creating one ROHTMLLib COM class from the GUID of its interop type and
 * exposing it as the matching interface. The same ID is passed for both bitnesses, so the object
 * is created in-process under that ID either way.
 */
namespace REX.Common.ROHTML
{
  public class XHTMLDocumentClass : REXCOMProxyClass<ROHTMLLib.IXHTMLDocument>
  {
    public XHTMLDocumentClass()
    {
      // The "B" format gives the GUID in braces, as {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
      string classId = typeof(ROHTMLLib.XHTMLDocumentClass).GUID.ToString("B");
      Create(classId, classId);
    }
  }

  public class XHTMLElementClass : REXCOMProxyClass<ROHTMLLib.IXHTMLElement>
  {
    public XHTMLElementClass()
    {
      string classId = typeof(ROHTMLLib.XHTMLElementClass).GUID.ToString("B");
      Create(classId, classId);
    }
  }

  public class XHTMLTableClass : REXCOMProxyClass<ROHTMLLib.IXHTMLTable>
  {
    public XHTMLTableClass()
    {
      string classId = typeof(ROHTMLLib.XHTMLTableClass).GUID.ToString("B");
      Create(classId, classId);
    }
  }
}
