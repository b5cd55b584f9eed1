// イベントシナリオの施錠状態
namespace Jallalio.Home.ScenarioArchive
{
    public enum EventScenarioLockState
    {
        UnLock,
        Lock,
        UnRead,
        CanUnlock,
    }
}
