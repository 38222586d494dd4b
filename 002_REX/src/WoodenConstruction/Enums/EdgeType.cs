/*
 * Lists roof edge kinds; Undefined is 0, which is also the default value.
 */
namespace REX.WoodenConstruction.Enums
{
    public enum EdgeType
    {
        Undefined,
        Hip,
        Valley,
        Ridge
    }
}
