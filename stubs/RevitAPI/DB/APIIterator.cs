// Stand-in for the host CAD program's API (Autodesk.Revit.DB): the iterator behind the API's sets and arrays.
using System.Collections;

namespace Autodesk.Revit.DB
{
    /// <summary>Walks a list forwards or backwards; Current is valid after a MoveNext that returned true.</summary>
    public abstract class APIIterator : IEnumerator
    {
        private readonly IList items;
        private readonly bool reverse;
        private int step = -1;

        internal APIIterator(IList items, bool reverse)
        {
            this.items = items;
            this.reverse = reverse;
        }

        protected int Index
        {
            get { return reverse ? items.Count - 1 - step : step; }
        }

        public object Current
        {
            get { return items[Index]; }
        }

        public bool MoveNext()
        {
            if (step < items.Count)
                step++;
            return step < items.Count;
        }

        public void Reset()
        {
            step = -1;
        }
    }
}
