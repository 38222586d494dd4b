/*
 * Serializable tab whose default Width and Height are 100 and 180 in display length units,
 * converted to base units.
 */
using System;
using REX.WoodenConstruction.Resources.Persisters;
namespace REX.WoodenConstruction.Resources.Persisters
{
    [Serializable]
    public class GriderTab : Tab
    {
        #region Public Constructors

        public GriderTab()
        {
            Width = REX.WoodenConstruction.Main.RexValue.ConvertLengthDisplayToBaseValue(100);
            Height = REX.WoodenConstruction.Main.RexValue.ConvertLengthDisplayToBaseValue(180);
        }

        #endregion
    }
}
