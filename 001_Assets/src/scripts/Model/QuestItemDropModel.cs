/*
 * Counts item drops during a quest from per-wave drop tables. QuestModel.Initialize passes in an
 * enemy table keyed by wave id, holding lists of enemy drop entries, and a gimmick table keyed by
 * wave id. Set replaces both tables and resets ItemDropCount to 0. The two SetItemDropCount
 * overloads then raise the reactive count as enemies at a position, or the gimmicks of a wave,
 * yield drops. Dispose releases the counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Jallalio.Quest.Model
{
    /// <summary>
    /// EnemyItemDropからQuestItemDropWInfoに読み込む敵ドロップ情報
    /// </summary>
    public class QuestEnemyItemDropModel
    {
        public int WaveId { get; private set; }
        public int EnemyGroupId { get; private set; }
        public int EnemyId { get; private set; }
        public int PositionId { get; private set; }
        
        public QuestEnemyItemDropModel(int waveId, int enemyGroupId, int enemyId, int positionId)
        {
            WaveId = waveId;
            EnemyGroupId = enemyGroupId;
            EnemyId = enemyId;
            PositionId = positionId;
        }
    }

    /// <summary>
    /// GimmickItemDropからQuestItemDropWInfoに読み込む敵ドロップ情報
    /// </summary>
    public class QuestGimmickItemDropModel
    {
        public int WaveId { get; private set; }
        public int DropNum { get; private set; }
        public QuestGimmickItemDropModel(int waveId, int dropNum)
        {
            WaveId = waveId;
            DropNum = dropNum;
        }
    }
    
    /// <summary>
    /// クエスト中のドロップ情報
    /// </summary>
    public class QuestItemDropModel : IDisposable
    {
        /// <summary>
        /// Reactive, so subscribers see every increment. Set puts it back to 0.
        /// </summary>
        public ReactiveProperty<int> ItemDropCount { get; private set; } = new ReactiveProperty<int>();
        
        /// <summary>
        /// Key:WaveId
        /// </summary>
        private Dictionary<int, List<QuestEnemyItemDropModel>> enemyItemDropList = new Dictionary<int, List<QuestEnemyItemDropModel>>();

        /// <summary>
        /// Key:WaveId
        /// </summary>
        private Dictionary<int, QuestGimmickItemDropModel> gimmickItemDropList = new Dictionary<int, QuestGimmickItemDropModel>();

        public QuestItemDropModel()
        {
            
        }

        /// <summary>
        /// Info更新
        /// </summary>
        /// <param name="enemyItemDropList"></param>
        /// <param name="gimmickItemDropList"></param>
        public void Set(Dictionary<int, List<QuestEnemyItemDropModel>> enemyItemDropList, Dictionary<int, QuestGimmickItemDropModel> gimmickItemDropList)
        {
            // The dictionaries are stored by reference, so any later change a caller makes to them
            // is seen by the counting methods.
            this.enemyItemDropList = enemyItemDropList;
            this.gimmickItemDropList = gimmickItemDropList;
            ItemDropCount.Value = 0;
        }

        /// <summary>
        /// ドロップ要素の数をカウント
        /// </summary>
        /// <param name="waveId"></param>
        /// <param name="positionId"></param>
        public void SetItemDropCount(int waveId, int positionId)
        {
            // A wave with no enemy drop entry adds nothing.
            if (!enemyItemDropList.ContainsKey(waveId))
            {
                return;
            }

            // Adds exactly one per call when any entry in the wave sits at positionId, even if
            // several entries share that position; for example, two entries at position 3 still
            // add 1.
            if (enemyItemDropList[waveId].Any(v => v.PositionId == positionId))
            {
                ItemDropCount.Value++;
            }
        }
        public void SetItemDropCount(int waveId)
        {
            // Adds the wave's whole DropNum at once; for example, DropNum 4 raises a count of 1 to
            // 5. An unknown wave adds nothing.
            if (gimmickItemDropList.ContainsKey(waveId))
            {
                ItemDropCount.Value += gimmickItemDropList[waveId].DropNum;
            }
        }

        public void Dispose()
        {
            ItemDropCount.DisposeSafe();
        }
    }
}
