using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace CommonControls.ODBMS
{
    /// <summary>
    /// The store behind XmlDBBase: one XML document (root XmlDB) with one element per object, written
    /// by XmlSerializer and tagged with the object's type and identity. A save with persistData, or
    /// a deep delete, also writes the document to DatabasePath; otherwise only the document in
    /// memory changes.
    /// </summary>
    public static class XmlDBState
    {
        private static string databasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XmlDB.xml");
        private static XmlDocument document;

        /// <summary>
        /// The file the store is read from on first use and written to; setting it drops the
        /// document in memory.
        /// </summary>
        public static string DatabasePath
        {
            get { return databasePath; }
            set { databasePath = value; document = null; }
        }

        private static XmlElement Root
        {
            get
            {
                if (document == null)
                {
                    document = new XmlDocument();
                    if (File.Exists(databasePath))
                        document.Load(databasePath);
                    else
                        document.AppendChild(document.CreateElement("XmlDB"));
                }
                return document.DocumentElement;
            }
        }

        public static void SaveObject(IXmlDBSerializable obj, bool persistData)
        {
            StringWriter text = new StringWriter();
            new XmlSerializer(obj.GetType()).Serialize(text, obj);
            XmlDocument serialized = new XmlDocument();
            serialized.LoadXml(text.ToString());

            XmlElement element = (XmlElement)Root.OwnerDocument.ImportNode(serialized.DocumentElement, true);
            element.SetAttribute("type", obj.GetType().AssemblyQualifiedName);
            element.SetAttribute("identity", obj.Identity.ToString());
            XmlNode stored = Find(obj.Identity);
            if (stored != null)
                Root.ReplaceChild(element, stored);
            else
                Root.AppendChild(element);
            obj.Node = element;

            if (persistData)
                Root.OwnerDocument.Save(databasePath);
        }

        public static void Delete(IXmlDBSerializable obj, bool deep)
        {
            XmlNode stored = Find(obj.Identity);
            if (stored != null)
                Root.RemoveChild(stored);
            obj.Node = null;

            if (deep)
                Root.OwnerDocument.Save(databasePath);
        }

        /// <summary>
        /// Every stored object of type T (or derived from it) that the function accepts
        /// </summary>
        public static List<T> Search<T>(Predicate<T> searchFunction) where T : IXmlDBSerializable
        {
            List<T> found = new List<T>();
            foreach (XmlNode node in Root.ChildNodes)
            {
                if (IsOfType<T>(node))
                {
                    T obj = Load<T>(node);
                    if (searchFunction(obj))
                        found.Add(obj);
                }
            }
            return found;
        }

        /// <summary>
        /// The stored objects of type T that an XPath query selects, evaluated from the root element,
        /// e.g. "Person[Name='Ann']" or "*[Age &gt; 30]"
        /// </summary>
        public static List<T> Search<T>(string query) where T : IXmlDBSerializable
        {
            List<T> found = new List<T>();
            foreach (XmlNode node in Root.SelectNodes(query))
            {
                if (node.ParentNode == Root && IsOfType<T>(node))
                    found.Add(Load<T>(node));
            }
            return found;
        }

        private static XmlNode Find(Guid identity)
        {
            return Root.SelectSingleNode("*[@identity='" + identity + "']");
        }

        private static bool IsOfType<T>(XmlNode node)
        {
            Type type = Type.GetType(((XmlElement)node).GetAttribute("type"));
            return type != null && typeof(T).IsAssignableFrom(type);
        }

        private static T Load<T>(XmlNode node) where T : IXmlDBSerializable
        {
            Type type = Type.GetType(((XmlElement)node).GetAttribute("type"));
            T obj = (T)new XmlSerializer(type).Deserialize(new XmlNodeReader(node));
            obj.Node = node;
            return obj;
        }
    }
}
