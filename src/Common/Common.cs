/*
 * Holds shared camera categories, a bit-valued cache flag, strategy interfaces for
 * generation-based and sweep-based collection, a pool sweep contract and a UI open/close callback.
 */
namespace Common
{
    public enum CameraType
    {
        UnDefine = 0,
        UI = 1,
        UITop = 2,
        ThreeD = 3,
        UICinema = 4,
    }

    /// <summary>
    /// The values are distinct bits, so they can be OR-combined.
    /// </summary>
    public enum DataCacheCollectableFlag
    {
        None = 0,
        No = 1,
        Yes = 2,
        Collectable = 4,
        Touching = 8,
    }

    public interface IGcGenerationStrategy
    {
        int GetMaxGenerationCount();
        bool NextGeneration(int gen, int lived);
        bool Collectable(int gen, int last);
    }

    public interface IGcSweepingStrategy
    {
        bool Sweepable();
        bool Sweepable(object value);
    }

    public interface IObjectPool
    {
        void Sweep();
    }

    public delegate void OpenOrCloseUIDelegate(string uiName, bool isOpen);
}
