/*
 * Callback taking a size and a message that defaults to null.
 */
namespace Selrifen.Update.Delegate
{
    public delegate void DownloadNoticeCall(int size, string msg = null);
}
