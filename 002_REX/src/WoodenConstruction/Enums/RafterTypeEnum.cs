/*
 * Lists three rafter end variants; Normal is 0, which is also the default value.
 */
namespace REX.WoodenConstruction.Enums
{
    public enum RafterTypeEnum
    {
        Normal,
        EndCut,
        WithoutEndCut
    }
}
