/*
 * Holds creation states in a serializable list and returns, lazily, those whose parent id and
 * parent type both match the requested pair.
 */
using System;
using System.Collections.Generic;

namespace REX.WoodenConstruction
{
    [Serializable]
    public class ElementTracker : List<CreationState>
    {
        /// <summary>
        /// The list is scanned only while the caller enumerates, so adding or removing states
        /// during that enumeration makes the List enumerator throw.
        /// </summary>
        public IEnumerable<CreationState> GetStateGroup(int parentId, ElementType type)
        {
            foreach (CreationState state in this)
            {
                if (state.ParentID == parentId && state.ParentType == type)
                {
                    yield return state;
                }
            }
        }
    }
}
