using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;

namespace REX.WoodenConstruction.Main.ConcreteElements {

    /// <summary>
    /// Represents an element in the header of a growing tree flat roof
    /// </summary>
    /// <typeparam name="T">The type of the elmements below.</typeparam>
    internal class TopElement<T> : REX.WoodenConstruction.Main.Abstract.Element where T : REX.WoodenConstruction.Main.Abstract.Element {

        private List<T> _elements;

        /// <summary>
        /// Name of instance
        /// </summary>
        internal string Name {
            get;
            private set;
        }

        /// <summary>
        /// The list is held by reference, so later changes to it appear in Accept.
        /// </summary>
        internal TopElement(int id, List<T> elements) : base(id) { 
            _elements = elements;
        }

        /// <summary>
        /// Only the child elements are visited, never this element itself. A null list visits
        /// nothing.
        /// </summary>
        internal override void Accept(REX.WoodenConstruction.Main.Abstract.Visitor visitor) {

            if (_elements != null) {
                foreach (T t in _elements) {
                    t.Accept(visitor);
                }
            }
        }
    }
}
