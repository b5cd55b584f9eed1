// ReSharper disable InconsistentNaming

namespace Jallalio.Quest
{
    using System.Collections.Generic;
    using UnityEngine;
    using System.Linq;
    using Jallalio.Quest.Model;

    /// <summary>
    /// フィールドデータ
    /// </summary>
    public class QuestFloor : MonoBehaviour
    {
        /// <summary>
        /// 演出に使う経過時間
        /// </summary>
        private float interval;

        /// <summary>
        /// フロア効果
        /// </summary>
        private EffectModel effectModel;

        /// <summary>
        /// 表示してるフロアのリスト
        /// </summary>
        [SerializeField]
        private List<StageFloor> floorPositionList = new List<StageFloor>();

        /// <summary>
        /// フロアポジション
        /// </summary>
        public List<StageFloor> FloorPositionList => floorPositionList;

        /// <summary>
        /// フロア
        /// </summary>
        public Master.QuestFloor Floor { get; private set; }

        /// <summary>
        /// フロア詳細
        /// </summary>
        public Master.QuestFloorDetail FloorDetail { get; private set; }

        /// <summary>
        /// フロア制御用データ初期化
        /// 初期生成用の制御データを保持
        /// </summary>
        /// <param name="floorId">フロアID</param>
        /// <param name="floorDetailId">フロア詳細ID</param>
        public void Initialize(int floorId, int floorDetailId)
        {
            // A missing master row is only logged here; nothing is thrown at this point.
            Floor = Master.QuestFloor.Get(floorId);
            if (Floor == null)
            {
                Debug.LogError($"m_quest_floorに{floorId}が存在しない");
            }

            FloorDetail = Master.QuestFloorDetail.Get(floorId, floorDetailId);
            if (FloorDetail == null)
            {
                Debug.LogError($"m_quest_floor_detailに{floorDetailId}が存在しない");
            }

            // 演出に使う経過時間
            interval = FloorDetail.interval;

            // effect_value_2 is the status effect id and effect_value_3 the battle field id;
            // EffectModel takes them in the opposite order, field first.
            var statusEffectId = FloorDetail.effect_value_2;
            var battleFieldId = FloorDetail.effect_value_3;
            effectModel = new EffectModel(battleFieldId, statusEffectId);
        }

        /// <summary>
        /// フィールド効果更新
        /// </summary>
        /// <param name="deltaTime">deltaTime</param>
        public void UpdateFloor(float deltaTime)
        {
            // Until Initialize has run, effectModel is null and updates do nothing.
            if (effectModel == null)
            {
                return;
            }

            // Counts down by frame time. For example, an interval of 5 fires after about 5 seconds
            // of calls.
            interval -= deltaTime;
            if (interval > 0f)
            {
                return;
            }

            // Every listed floor plays its Performance once each time the interval runs out.
            foreach (var floor in floorPositionList)
            {
                floor.FloorObject.Performance();
            }

            // Adds the period back instead of resetting, so overshoot carries over: -0.02 with a
            // period of 5 becomes 4.98. A single call fires at most once, even if deltaTime spans
            // several periods.
            interval += FloorDetail.interval;
            // The effect targets the main actor of every living buddy on the player's side; it has
            // no source (null) and uses the gimmick skill category.
            var actors = ActorManager.Instance.MyActors.Alives.Select(buddy => buddy.MainActor).ToArray();
            var statusEffect = StatusEffectCreator.CreateEffect(effectModel, null, actors, SkillCategory.GimmickSkill, true);
            StatusEffectCreator.ApplyStatusEffect(statusEffect, SkillCategory.GimmickSkill);
        }
    }
}
