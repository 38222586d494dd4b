/*
 * Holds an assembly name, set when constructed, and an assembly location, both readable and
 * writable, in a serializable object.
 */
using System;
using System.Reflection;

namespace CommonControls.Communication
{
    [Serializable]
    public class AssemblyResolverRequest
    {
        private string name;
        /// <summary>
        /// Stays null until AssemblyLocation is assigned.
        /// </summary>
        private string location;

        public AssemblyResolverRequest(string _name)
        {
            name = _name;
        }

        public string AssemblyName { get { return name; } set { name = value; } }
        public string AssemblyLocation { get { return location; } set { location = value; } }
    }
}
