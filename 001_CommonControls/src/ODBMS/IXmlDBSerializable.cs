/*
 * Contract for objects bound to an XmlNode, keyed by a Guid identity, saved with a persist flag.
 */
using System;
using System.Xml;

namespace CommonControls.ODBMS
{
    public interface IXmlDBSerializable
    {
        Guid Identity { get; set; }
        XmlNode Node { get; set; }
        void Save(bool persistData);
    }
}
