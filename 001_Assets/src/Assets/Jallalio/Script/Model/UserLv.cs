/*
 * Derives the player's level data from a total experience value and publishes each piece as a
 * reactive property. Update looks up the master row for that experience and the row for the next
 * level, then sets level, stamina cap, experience within the level and the progress ratio. At max
 * level the next-level values follow a fixed pattern instead. IsMaxLv and RequiredForNextLvExp are
 * built in the constructor from the other properties, so they follow Update automatically. Dispose
 * releases the writable properties.
 */
using System;
using Jallalio.Master;
using UniRx;

namespace Jallalio.Model
{
    /// <summary>
    /// ユーザーのレベル情報のクライアント側管理用クラス
    /// </summary>
    public class UserLv : IDisposable
    {
        UniRx.ReactiveProperty<int> currentLv = new ReactiveProperty<int>();
        public IReadOnlyReactiveProperty<int> CurrentLv { get { return currentLv; } }

        /// <summary>
        /// Looked up from master data on every access.
        /// </summary>
        public int MaxLv { get { return Jallalio.Master.UserLv.MaxLv().lv; } }

        /// <summary>
        /// 現在の経験値
        /// </summary>
        UniRx.ReactiveProperty<int> currentTotalExp = new ReactiveProperty<int>();
        /// <summary>
        /// 現在の経験値
        /// </summary>
        public IReadOnlyReactiveProperty<int> CurrentTotalExp { get { return currentTotalExp; } }

        /// <summary>
        /// 次のレベルに上がるのに必要な経験値
        /// </summary>
        UniRx.ReactiveProperty<int> nextTotalExp = new ReactiveProperty<int>();
        /// <summary>
        /// 次のレベルに上がるのに必要な経験値
        /// </summary>
        public IReadOnlyReactiveProperty<int> NextTotalExp { get { return nextTotalExp; } }

        /// <summary>
        /// 次のレベルに上がるまでに必要な経験値
        /// </summary>
        public IReadOnlyReactiveProperty<int> RequiredForNextLvExp;

        /// <summary>
        /// 今のレベルの中での現在の経験値
        /// </summary>
        UniRx.ReactiveProperty<int> currentExpInLv = new ReactiveProperty<int>();
        /// <summary>
        /// 今のレベルの中での現在の経験値
        /// </summary>
        public IReadOnlyReactiveProperty<int> CurrentExpInLv { get { return currentExpInLv; } }

        /// <summary>
        /// 今のレベルの中での、次の経験値まで必要な経験値
        /// </summary>
        UniRx.ReactiveProperty<int> nextExpInLv = new ReactiveProperty<int>();
        /// <summary>
        /// 今のレベルの中での、次の経験値まで必要な経験値
        /// </summary>
        public IReadOnlyReactiveProperty<int> NextExpInLv { get { return nextExpInLv; } }

        UniRx.ReactiveProperty<float> currentLvExpPercent = new ReactiveProperty<float>();
        /// <summary>
        /// 今のレベルの中での、次のレベルまでの経験値の割合（0 - 1）
        /// </summary>
        public IReadOnlyReactiveProperty<float> CurrentLvExpPercent  {get {return currentLvExpPercent; } }

        UniRx.ReactiveProperty<int> maxStamina = new ReactiveProperty<int>();
        /// <summary>
        /// マスターから指定したレベルのスタミナ上限値
        /// </summary>
        public IReadOnlyReactiveProperty<int> MaxStamina { get { return maxStamina; } }

        /// <summary>
        /// Built in the constructor from currentLv and recomputed on each level change.
        /// </summary>
        public IReadOnlyReactiveProperty<bool> IsMaxLv;


        public UserLv()
        {
            // Compares each new level with MaxLv, which reads master data at that moment.
            IsMaxLv = currentLv.Select(lv => lv >= MaxLv).ToReadOnlyReactiveProperty();
            // Emits next minus current whenever either value changes. Example: current 120 and
            // next 200 give 80.
            RequiredForNextLvExp = currentTotalExp.CombineLatest(nextTotalExp, (c, n) => new {current = c, next = n }).Select((pair) => pair.next - pair.current).ToReadOnlyReactiveProperty();
        }

        /// <summary>
        /// 指定した経験値を元に各種情報を更新する
        /// </summary>
        /// <param name="totalExp">現在の経験値</param>
        public void Update(int totalExp)
        {
            // Set before the lookups, so subscribers of the total and of RequiredForNextLvExp are
            // notified first.
            currentTotalExp.Value = totalExp;
            {
                // Picks the master level row that matches this total experience.
                var userLv = Jallalio.Master.UserLv.GetByExp(totalExp);
                currentLv.Value = userLv.lv;
                maxStamina.Value = userLv.max_stamina;
                // Null when no row exists for the next level, which is how the max level is
                // detected.
                var nextUserLv = Jallalio.Master.UserLv.Get(userLv.lv + 1);
                // 最大レベルかどうか
                if (nextUserLv != null)
                {
                    nextTotalExp.Value = nextUserLv.exp;
                    // Example: current row exp 100, next row exp 200, total 150 give 50 in the
                    // level, 100 needed for the level, and a ratio of 0.5.
                    currentExpInLv.Value = totalExp - userLv.exp;
                    nextExpInLv.Value = nextUserLv.exp - userLv.exp;
                    // Casting to float before dividing avoids integer division, which would give 0
                    // until the level is complete.
                    currentLvExpPercent.Value = (float)(totalExp - userLv.exp)/(nextUserLv.exp - userLv.exp);
                }
                else
                {
                    // 0 に設定して、プログレスバーには 1.0f を入れる
                    nextTotalExp.Value = 0;
                    currentLvExpPercent.Value = 1.0f;
                    // At max level both in-level values are set to the experience beyond the level
                    // threshold, so a current/needed display also reads as full.
                    currentExpInLv.Value = totalExp - userLv.exp;
                    nextExpInLv.Value = totalExp - userLv.exp;
                }
            }

        }

        public void Dispose()
        {
            // Only the writable properties are disposed here; IsMaxLv and RequiredForNextLvExp are
            // derived from them.
            currentLv.Dispose();
            currentTotalExp.Dispose();
            nextTotalExp.Dispose();
            currentExpInLv.Dispose();
            nextExpInLv.Dispose();
            currentLvExpPercent.Dispose();
            maxStamina.Dispose();
        }
    }
}
