// イベントシナリオの施錠状態 (前のシナリオを読んだ未解放のものは解放できる: UnRead = CanUnlock)
namespace Jallalio.Home.ScenarioArchive
{
    public enum EventScenarioLockState
    {
        UnLock,
        Lock,
        UnRead,
        /// <summary>
        /// An alias of UnRead: both are 2 and compare equal.
        /// </summary>
        CanUnlock = UnRead,
    }
}
