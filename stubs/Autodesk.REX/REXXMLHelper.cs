// Stand-in for the extension framework's XML helper (Autodesk.REX.Common.REXXMLHelper).
using System;
using System.Xml;

namespace Autodesk.REX.Common
{
    /// <summary>
    /// Reads attributes of settings nodes. A missing attribute reads as "" or false.
    /// </summary>
    public class REXXMLHelper
    {
        public static bool IsAttribute(XmlNode Node, string Name)
        {
            return Node.Attributes != null && Node.Attributes[Name] != null;
        }

        public static string GetAttributeAsString(XmlNode Node, string Name)
        {
            return IsAttribute(Node, Name) ? Node.Attributes[Name].Value : "";
        }

        /// <summary>
        /// "true", "yes" and "1" read as true, in any case.
        /// </summary>
        public static bool GetAttributeAsBool(XmlNode Node, string Name)
        {
            string Value = GetAttributeAsString(Node, Name).Trim();
            return Value.Equals("true", StringComparison.OrdinalIgnoreCase) ||
                Value.Equals("yes", StringComparison.OrdinalIgnoreCase) || Value == "1";
        }
    }
}
