/*
 * Maps each family kind to a file name through EnumDescription attributes. The values run from
 * HipValleyBeam at 0 to GirderBeam at 5, so reordering the members changes the stored numbers.
 */
using REX.WoodenConstruction.Enums;

namespace REX.WoodenConstruction.Enums
{
    public enum FamilyEnum
    {
        [EnumDescription("HipValleyBeam.rfa")]
        HipValleyBeam = 0,
        [EnumDescription("RafterBeam.rfa")]
        RafterBeam,
        [EnumDescription("SimpleCollar.rfa")]
        SimpleCollar,
        [EnumDescription("DoubleCollar.rfa")]
        DoubleCollar,
        [EnumDescription("RidgeBeam.rfa")]
        RidgeBeam,
        [EnumDescription("GirderBeam.rfa")]
        GirderBeam,
    }
}
