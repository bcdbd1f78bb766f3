/*
 * Every value except Default is a distinct bit, so codes can combine flags.
 */
namespace GameLogic
{
    public enum CodeType
    {
        Default = 0,
        Fatal = 1,
        Hide = 2,
        Tips = 4,
        Msgbox = 8,
        Chat = 16,
    }
}
