// Stand-in for the host CAD program's API (Autodesk.Revit.Collections): a string-to-string map, as carried by the command's journal data.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Collections
{
    public class StringStringMap
    {
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string this[string key]
        {
            get { return values[key]; }
            set
            {
                if (!values.ContainsKey(key))
                    keys.Add(key);
                values[key] = value;
            }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>Walks the entries in the order they were added.</summary>
        public StringStringMapIterator ForwardIterator()
        {
            return new StringStringMapIterator(keys.Select(key => new KeyValuePair<string, string>(key, values[key])).ToList());
        }
    }

    public class StringStringMapIterator : APIIterator
    {
        private readonly List<KeyValuePair<string, string>> entries;

        internal StringStringMapIterator(List<KeyValuePair<string, string>> entries) : base(entries.Select(entry => entry.Value).ToList(), false)
        {
            this.entries = entries;
        }

        public string Key
        {
            get { return entries[Index].Key; }
        }
    }
}
