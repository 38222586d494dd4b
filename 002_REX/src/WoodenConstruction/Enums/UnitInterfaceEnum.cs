/*
 * Has three members: Base is 0, Display is 1 and Revit is 2.
 */
namespace REX.WoodenConstruction.Enums
{
    public enum UnitInterfaceEnum
    {
        Base,
        Display,
        Revit
    }
}
