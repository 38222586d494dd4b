/*
 * An internal enum of element categories, numbered from Ridge at 0 to Opening at 7.
 */
namespace REX.WoodenConstruction.Main.ExtensionImplementation
{
    enum BusinessElementType
    {
  
        Ridge,
        Rafter,
        HipValley,
        Grider,

        Collar,
        CollarCandidate,

        Face,
        Opening,
    }


}
