// Stand-in for the XHTML document COM library's interop types (ROHTMLLib): the document, element and
// table interfaces and their classes, whose class ids the callers read. No COM here, and callers use
// no members, so the types carry none.
using System.Runtime.InteropServices;

namespace ROHTMLLib
{
    public interface IXHTMLDocument
    {
    }

    public interface IXHTMLElement
    {
    }

    public interface IXHTMLTable
    {
    }

    [Guid("83F84EFB-463D-45EB-9C0F-8A3D034C0BFD")]
    public class XHTMLDocumentClass : IXHTMLDocument
    {
    }

    [Guid("8CFBF8F2-EAC6-4393-ABA9-1CB33CE9E9DA")]
    public class XHTMLElementClass : IXHTMLElement
    {
    }

    [Guid("044072D9-B5F5-4A7B-AE95-6160B44F2B53")]
    public class XHTMLTableClass : IXHTMLTable
    {
    }
}
