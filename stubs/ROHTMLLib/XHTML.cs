// Stand-in for the XHTML document COM library's interop types (ROHTMLLib): the document, element and
// table interfaces and their classes, whose class ids (the GUIDs the runtime gives the types) the
// callers read. No COM here, and callers use no members, so the types carry none.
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

    public class XHTMLDocumentClass : IXHTMLDocument
    {
    }

    public class XHTMLElementClass : IXHTMLElement
    {
    }

    public class XHTMLTableClass : IXHTMLTable
    {
    }
}
