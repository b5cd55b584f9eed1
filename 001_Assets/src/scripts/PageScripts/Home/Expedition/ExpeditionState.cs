namespace Jallalio.Home.Expedition
{
    /// <summary>
    /// 依頼 (t_user_spy.state) の状態
    /// </summary>
    public enum ExpeditionState
    {
        None = 0,
        Ing = 1,
        HOLD = Ing,
    }
}
