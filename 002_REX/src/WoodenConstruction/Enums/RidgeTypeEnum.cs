/*
 * Lists five ridge options, from Propping at 0 to Disabled at 4.
 */
namespace REX.WoodenConstruction.Enums
{
    public enum RidgeTypeEnum
    {
        Propping,
        Rectangular,
        BuildIn,
        Without,
        Disabled
    }
}
