/*
 * Marks a point in the skill effect timeline where the battle side takes part: when the inherited
 * trigger fires, it hands itself to the owning SkillEffect through OnSkillEffectBattleEvent. Its
 * serialized skill number, hit sound name and processing type are exposed read-only so that
 * handler can read them. Other events can refer to an instance as well; SkillEffectCreateEffect
 * passes one to GetTargetActors to find the actors an effect is spawned on.
 */
using UnityEngine;

namespace Jallalio.Quest
{
     /// <summary>
     /// 任意のトリガーを発生させるスキルエフェクトイベント
     /// </summary>
     public class SkillEffectBattleEvent : SkillEventTimeTrigger
     {
          //---------------------------------------------------------------------
          // 列挙型
          //---------------------------------------------------------------------
          /// <summary>
          /// エフェクト処理の種類
          /// </summary>
          public enum EffectProcessType
          {
               /// <summary>
               /// 何もしない
               /// </summary>
               None,

               /// <summary>
               /// バトルエフェクト処理
               /// </summary>
               Battle
          }



          //---------------------------------------------------------------------
          // serializeField
          //---------------------------------------------------------------------
          /// <summary>
          /// マスタIDm_skill_effect.skill_noと紐づく
          /// </summary>
          [SerializeField, Tooltip("マスタID\nm_skill_effect.skill_noと紐づく")]
          private int skillNo;

          /// <summary>
          /// 効果音
          /// </summary>
          [SerializeField, Tooltip("ヒット時のサウンド")]
          private string hitSound = string.Empty;

          /// <summary>
          /// エフェクトの処理
          /// </summary>
          [SerializeField, Tooltip("エフェクト処理")]
          private EffectProcessType effectProcess = EffectProcessType.Battle;



          //---------------------------------------------------------------------
          // properties
          //---------------------------------------------------------------------
          /// <summary>
          /// スキル効果マスタID
          /// </summary>
          public int SkillNo { get { return skillNo; } }

          /// <summary>
          /// ヒット時のサウンド
          /// </summary>
          public string HitSound { get { return hitSound; } }

          /// <summary>
          /// エフェクトの処理
          /// </summary>
          public EffectProcessType EffectProcess { get { return effectProcess; } }



          //---------------------------------------------------------------------
          // Event Methods
          //---------------------------------------------------------------------

          /// <summary>
          /// トリガー発生
          /// </summary>
          protected override void OnTrigger()
          {
               // The instance itself is passed, so the handler reads SkillNo, HitSound and
               // EffectProcess as configured. Effect is found on this object or a parent and has
               // to exist there.
               Effect.OnSkillEffectBattleEvent(this);
          }
     }
}
