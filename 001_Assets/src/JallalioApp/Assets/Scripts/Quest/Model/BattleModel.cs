/*
 * Carries the enemy group id (as an ObscuredInt) and the BattleFactor for one battle, plus a
 * CompositeDisposable for subscriptions tied to that battle. Set assigns all three, and each call
 * creates a fresh container. Dispose releases whatever was added to the current container.
 */
namespace Jallalio.Quest.Model
{
    using System;
    using CodeStage.AntiCheat.ObscuredTypes;
    using UniRx;

    /// <summary>
    /// 戦闘用のモデル
    /// BattleManager経由でクエストに何と戦うかの情報を渡す
    /// </summary>
    public class BattleModel : IDisposable
    {
        public ObscuredInt EnemyGroupId { get; private set; }

        /// <summary>
        /// 戦闘の判定に必要な情報
        /// </summary>
        public BattleFactor Factor { get; private set; }

        /// <summary>
        /// If dispose battle
        /// </summary>
        public CompositeDisposable OnBattleDisposable { get; private set; }

        /// <summary>
        /// 初期化(戦闘導入時のみ)
        /// </summary>
        /// <param name="enemyGroupId">どの敵と戦うか</param>
        /// <param name="factor">各種パラメータ</param>
        public void Set(int enemyGroupId, BattleFactor factor)
        {
            // The implicit int to ObscuredInt conversion stores the value in the anti-cheat masked
            // form.
            EnemyGroupId = enemyGroupId;
            Factor = factor;
            // Replaces the container on every Set, so only subscriptions added after this call are
            // released by Dispose.
            OnBattleDisposable = new CompositeDisposable();
        }

        public void Dispose()
        {
            OnBattleDisposable.DisposeSafe();
        }
    }
}
