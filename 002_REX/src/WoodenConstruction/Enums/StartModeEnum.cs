/*
 * Lists three start modes with the explicit values 0, 1 and 2.
 */
namespace REX.WoodenConstruction.Enums
{
    public enum StartModeEnum
    {
        CreateRafterSystem = 0,
        CreateHipValey = 1,
        CreateCollarBeam = 2
    }
}
