// ガチャを実行できない理由
namespace Jallalio.Home.Gacha.Model
{
    public enum CanNotExecuteReason
    {
        /// <summary>
        /// None is 0, the default, so an unset reason reads as None.
        /// </summary>
        None,
        OutOfTerm,
        ChangeDate,
        ReachedTodayExecuteCountLimit,
        ReachedExecuteCountLimit,
        NotEnoughResource
    }
}
