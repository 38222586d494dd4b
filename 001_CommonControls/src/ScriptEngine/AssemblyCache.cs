/*
 * Caches assemblies by string key in one static Hashtable; the private constructor leaves only the
 * static members usable.
 */
using System.Reflection;
using System.Collections;

namespace CommonControls.ScriptEngine
{
    public class AssemblyCache
    {
        private static Hashtable entries = new Hashtable();

        private AssemblyCache()
        {
        }
        
        public static bool ContainsKey(string key)
        {
            return entries.ContainsKey(key);
        }

        public static void Add(Assembly ass, string key)
        {
            // Hashtable.Add throws on a duplicate key, so check ContainsKey first.
            entries.Add(key, ass);
        }

        public static Assembly GetAssembly(string key)
        {
            // A missing key yields null.
            return (Assembly)entries[key];
        }
    }
}
