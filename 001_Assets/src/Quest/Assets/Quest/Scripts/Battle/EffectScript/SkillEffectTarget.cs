/*
 * Points other effects at one actor in a battle event's target list through BattleEvent and
 * TargetIndex. On trigger it deactivates its own GameObject when no such actor exists.
 */
using UnityEngine;

namespace Jallalio.Quest
{
    /// <summary>
    /// 演出対象を指定して、対象があるか否かを確認するスクリプト
    /// </summary>
    public class SkillEffectTarget : SkillEventTimeTrigger
    {
        [SerializeField
            , Tooltip("バトルイベント\n攻撃対象（範囲）取得用")]
        SkillEffectBattleEvent battleEvent = null;

        [SerializeField
            , Tooltip("[battleEvent]が持つ対象の中の番号\n3体範囲スキルの場合[battleEventが3つの対象を持っているので、そのうちの一つを取得する]")]
        int targetIndex;

        public SkillEffectBattleEvent BattleEvent { get { return battleEvent; } }

        public int TargetIndex { get { return targetIndex; } }

        protected override void OnTrigger()
        {
            Actor[] actors = Effect.GetTargetActors(BattleEvent);
            // Example: an event with 3 targets and TargetIndex 3 deactivates this object, and so
            // does a null target list or a negative index.
            if(actors == null || TargetIndex < 0 || TargetIndex >= actors.Length)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
