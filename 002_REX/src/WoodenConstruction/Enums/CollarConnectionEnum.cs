/*
 * Lists four collar connection options, numbered 0 to 3 in declaration order.
 */
namespace REX.WoodenConstruction.Enums
{
    public enum CollarConnectionEnum
    {
        Front,
        Back,
        Symmetrical,
        UnderRafters
    }
}
