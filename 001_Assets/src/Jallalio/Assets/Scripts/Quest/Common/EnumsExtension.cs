/*
 * Maps quest enums to text and colors. SpineAnimatorState values become animator state names,
 * ParameterType values become labels looked up by WordManager key (HP and SP are fixed text), and
 * CutInSE values become sound cue names. The state mapping returns an empty string for any value
 * it does not list. The ParameterType and CutInSE mappings throw NotImplementedException instead,
 * so every new member of those enums needs its own case here. GetColor gives the same color to
 * every type.
 */
namespace Jallalio.Quest
{
    using UnityEngine;

    /// <summary>
    /// Quest enums拡張
    /// </summary>
    public static class EnumsExtension
    {
        /// <summary>
        /// キャラアニメーションのenum名取得
        /// </summary>
        /// <param name="type">アクション種別</param>
        /// <returns>名称</returns>
        public static string GetString(this SpineAnimatorState type)
        {
            // Several names add an underscore that the enum member lacks, for example
            // DisguiseStart becomes "Disguise_Start", so they cannot be built from ToString.
            switch (type)
            {
                case SpineAnimatorState.Idle:
                    return "Idle";
                case SpineAnimatorState.Damage:
                    return "Damage";
                case SpineAnimatorState.Down:
                    return "Down";
                case SpineAnimatorState.Win:
                    return "Win";
                case SpineAnimatorState.Run:
                    return "Run";
                case SpineAnimatorState.Jump:
                    return "Jump";
                case SpineAnimatorState.Wire:
                    return "Wire";
                case SpineAnimatorState.DisguiseStart:
                    return "Disguise_Start";
                case SpineAnimatorState.DisguiseLoop:
                    return "Disguise_Loop";
                case SpineAnimatorState.ReleaseStart:
                    return "Release_Start";
                case SpineAnimatorState.ReleaseLoop:
                    return "Release_Loop";
                case SpineAnimatorState.BattleIdle:
                    return "Battle_Idle";
                case SpineAnimatorState.BattleDamage:
                    return "Battle_Damage";
                case SpineAnimatorState.BattleAttack:
                    return "Battle_Attack";
                case SpineAnimatorState.BattleBuff:
                    return "Battle_Buff";
                default:
                    // An unlisted state quietly gives an empty string, so callers get no exception
                    // and no name.
                    return string.Empty;
            }
        }

        /// <summary>
        /// 上昇/低下の名称取得
        /// </summary>
        /// <param name="type">種別</param>
        /// <returns>名称</returns>
        public static string GetString(this ParameterType type)
        {
            // Each label is looked up by key through WordManager on every call; nothing is cached
            // here.
            switch (type)
            {
                case ParameterType.Attack:
                    return WordManager.GetWord("buff_debuff_attack");
                case ParameterType.Defense:
                    return WordManager.GetWord("buff_debuff_defense");
                case ParameterType.Speed:
                    return WordManager.GetWord("buff_debuff_speed");
                case ParameterType.Search:
                    return WordManager.GetWord("buff_debuff_search");
                case ParameterType.CriticalPer:
                    return WordManager.GetWord("buff_debuff_critical");
                case ParameterType.ResistParalysis:
                    return WordManager.GetWord("buff_debuff_resist_paralysis");
                case ParameterType.ResistFaint:
                    return WordManager.GetWord("buff_debuff_resist_faint");
                case ParameterType.ResistDark:
                    return WordManager.GetWord("buff_debuff_resist_dark");
                case ParameterType.ResistPoison:
                    return WordManager.GetWord("buff_debuff_resist_poison");
                case ParameterType.ResistLock:
                    return WordManager.GetWord("buff_debuff_resist_lock");
                case ParameterType.ResistTaunt:
                    return WordManager.GetWord("buff_debuff_resist_taunt");
                case ParameterType.ResistCounter:
                    return WordManager.GetWord("buff_debuff_resist_counter");
                case ParameterType.GiveParalysis:
                    return WordManager.GetWord("buff_debuff_give_paralysis");
                case ParameterType.GiveFaint:
                    return WordManager.GetWord("buff_debuff_give_faint");
                case ParameterType.GiveDark:
                    return WordManager.GetWord("buff_debuff_give_dark");
                case ParameterType.GivePoison:
                    return WordManager.GetWord("buff_debuff_give_poison");
                case ParameterType.GiveLock:
                    return WordManager.GetWord("buff_debuff_give_lock");
                case ParameterType.GiveTaunt:
                    return WordManager.GetWord("buff_debuff_give_taunt");
                case ParameterType.GiveCounter:
                    return WordManager.GetWord("buff_debuff_give_counter");
                // HP and SP are fixed literals and do not go through WordManager.
                case ParameterType.Hp:
                    return "HP";
                case ParameterType.Sp:
                    return "SP";
            }

            // Reached by any ParameterType without a case; the message includes the enum value.
            throw new System.NotImplementedException(string.Format("文言が定義されていない. {0}", type));
        }

        /// <summary>
        /// 効果量取得
        /// </summary>
        /// <param name="type">効果量</param>
        /// <returns>効果量カラー</returns>
        public static Color GetColor(this ParameterType type)
        {
            // The type is ignored, so every parameter gets Color.white.
            return Color.white;
        }

        /// <summary>
        /// カットイン演出のSE名取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetCueName(this CutInSE type)
        {
            switch (type)
            {
                // None gives an empty cue name, while a value with no case throws below.
                case CutInSE.None:
                    return string.Empty;
                case CutInSE.QuestStart:
                    return "Jingle_MissionStart";
                case CutInSE.QuestFailed:
                    return "Jingle_MissionFailed";
                case CutInSE.BossAppears:
                    return "Jingle_BossAppears";
                case CutInSE.UniqueBossAppears:
                    return "UniqueBoss";
                case CutInSE.GimmickFailedBattle:
                    return "Jingle_Warning";
                case CutInSE.SkillCutIn:
                    return "SkillCutin";
                case CutInSE.SkillCutInAwake:
                    return "Spice";
            }

            // Any CutInSE value without a case ends here with an exception naming the value.
            throw new System.NotImplementedException($"定義されていないSE {type}");
        }
    }
}
