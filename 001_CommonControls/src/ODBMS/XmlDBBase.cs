/*
 * Gives each persisted object a fresh random Guid identity and passes delete, save and search
 * calls on to the static XmlDBState, so a subclass gets storage without its own code. The
 * overloads without arguments set defaults: Delete is shallow and Save persists data. The linked
 * XML node is left out of both binary and XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace CommonControls.ODBMS
{
    /// <summary>
    /// XmlDBBase implements a simple base class that can be inherited for
    /// easy use with XmlDB.
    /// </summary>
    [Serializable]
    public class XmlDBBase : IXmlDBSerializable
    {
        [NonSerialized]
        private XmlNode _node;
        private Guid _identity;

        public XmlDBBase()
        {
            // XmlSerializer runs this constructor and then sets the public Identity property, so a
            // loaded object ends up with its stored identity, not this new one.
            _identity = Guid.NewGuid();
        }

        public void Delete()
        {
            Delete(false);
        }

        /// <param name="deep"></param>
        public void Delete(bool deep)
        {
            XmlDBState.Delete(this, deep);
        }

        public void Save()
        {
            Save(true);
        }

        /// <param name="persistData"></param>
        public void Save(bool persistData)
        {
            XmlDBState.SaveObject(this, persistData);
        }

        /// <param name="searchFunction"></param>
        static public List<DynamicType> Search<DynamicType>(Predicate<DynamicType> searchFunction) where DynamicType : IXmlDBSerializable
        {
            return XmlDBState.Search(searchFunction);
        }

        /// <param name="query"></param>
        static public List<DynamicType> Search<DynamicType>(string query) where DynamicType : IXmlDBSerializable
        {
            return XmlDBState.Search<DynamicType>(query);
        }

        /// <summary>
        /// A method to easily support single object search
        /// </summary>
        /// <param name="searchFunction"></param>
        /// <returns></returns>
        static public DynamicType GetSingle<DynamicType>(Predicate<DynamicType> searchFunction) where DynamicType : IXmlDBSerializable
        {
            List<DynamicType> results = XmlDBState.Search(searchFunction);

            // Only the first match is returned; with no match the result is default, which is null
            // for reference types.
            if (results.Count > 0)
                return results[0];

            return default(DynamicType);
        }

        public Guid Identity { get { return _identity; } set { _identity = value; } }

        [XmlIgnore]
        public System.Xml.XmlNode Node { get { return _node; } set { _node = value; } }
    }
}
