namespace Jallalio.Home.Expedition
{
    /// <summary>
    /// 派遣枠 (t_user_spy_playing.idx) と、その枠が開く条件
    /// </summary>
    public enum ExpeditionSpyIndex
    {
        Default = 1,
        QuestClear,
        Subscription,
    }
}
