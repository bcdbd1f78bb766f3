/*
 * Language identifiers; _default and chs share 0, so they compare equal, and none is -1.
 */
namespace Database
{
    public enum LanguageType
    {
        none = -1,
        _default = 0,
        chs = 0,
        cht = 1,
        eng = 2,
        tha = 3,
        rus = 4,
        kor = 5,
        jpn = 6,
        enu = 7,
        vietnam = 8,
        version = 9,
        end = 10,
    }
}
