/*
 * Holds a rafter-to-ridge snap mode with explicit values 0 to 2, and a collar position reference.
 */
namespace REX.WoodenConstruction.Enums
{
    public enum RafterToRidgeSnap
    {
        None = 0,
        Min = 1,
        Max = 2
    }

    public enum CollarPositionFrom
    {
        Ridge,
        Level
    }
}
