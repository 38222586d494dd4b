/*
 * A serializable tab type that adds nothing to its Tab base.
 */
using System;

namespace REX.WoodenConstruction.Resources.Persisters
{
    [Serializable]
    public class RidgeTab : Tab
    {
        public RidgeTab() : base() { }
    }
}
