/*
 * Lists element kinds; Undefine is 0, which is also the enum's default value.
 */
namespace REX.WoodenConstruction {
    public enum ElementType {
        Undefine,
        Rafter,
        Face,
        Beam,
        Collar
    }
}
