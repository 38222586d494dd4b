/*
 * Base for operations over a list of Elements: Execute hands each element, in list order, to its
 * Accept method with this visitor, and subclasses override the Visit overloads they need, whose
 * defaults return true. When Steps gives a count other than -1, the progress object gets that
 * count and is kept for subclasses.
 */
using System.Collections.Generic;

using Autodesk.REX.Common;

namespace REX.WoodenConstruction.Main.Abstract
{
    /// <summary>
    /// Base class for all Visitors.
    /// </summary>
    public abstract class Visitor
    {
        private List<Element> _elementList;

        /// <summary>
        /// Stays null unless the progress-taking Execute ran with a Steps count other than -1.
        /// </summary>
        protected IREXProgress _progress;

        /// <summary>
        /// Constructor for all Visitors.
        /// </summary>
        public Visitor(List<Element> elementList)
        {
            _elementList = elementList;
        }

        virtual internal bool Visit(Element element)
        {
            return true;
        }
        virtual internal bool Visit(BeamSystemFace element)
        {
            return true;
        }
        virtual internal bool Visit(ConcreteElements.EdgePosition element)
        {
            return true;
        }
        virtual internal bool Visit(ConcreteElements.Ridge element)
        {
            return true;
        }

        virtual internal bool Visit(ConcreteElements.RafterPosition element)
        {
            return true;
        }

        virtual internal int Steps()
        {
            return -1;
        }

        internal void Execute(IREXProgress progress)
        {
            int steps = Steps();
            if (steps != -1)
            {
                progress.Steps = steps;
                _progress = progress;
            }
            foreach (Element element in _elementList)
            {
                element.Accept(this);
            }
        }

        /// <summary>
        /// Runs the same pass without touching progress.
        /// </summary>
        internal void Execute()
        {
            foreach (Element element in _elementList)
            {
                element.Accept(this);
            }
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        virtual internal void ExecutionResults()
        {
        }
    }
}
