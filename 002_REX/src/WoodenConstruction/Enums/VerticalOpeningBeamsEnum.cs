/*
 * Has no access modifier, so it is internal; None is 0 and Both is 3.
 */
namespace REX.WoodenConstruction.Enums
{
    enum VerticalOpeningBeamsEnum
    {
        None = 0,
        Rigth,
        Left,
        Both
    }
}
