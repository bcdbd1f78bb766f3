/*
 * Alignment and direction enums; Up is 3 in one and 0 in the other.
 */
namespace HUDSys.NGUIExtern
{
    public enum eAlignment
    {
        Left = 0,
        Right = 1,
        Center = 2,
        Up = 3,
        Down = 4,
    }

    public enum eDirection
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
    }
}
