/*
 * Lists element states; Undefine is explicitly 0, and the later members count up from 1.
 */
namespace REX.WoodenConstruction.Enums
{
    public enum ElementState
    {
        Undefine = 0,
        Loaded,
        Created,
        Moved,
        Deleted,
        Proposition
    }
}
