/*
 * Seven sequential integer identifiers, 0 to 6, each naming a function kind.
 */
namespace Selrifen.Update.Enum
{
    public enum ConvertFuncEnum
    {
        TransFunc = 0,
        DownloadClientFunc = 1,
        NoticeFunc = 2,
        FinishFunc = 3,
        ActionCallFunc = 4,
        ActionEndCallFunc = 5,
        CheckResFunc = 6,
    }
}
