/*
 * Shared helpers for status effects: a 0–99 random roll, the six-style advantage cycle, and stat
 * lookups. GetEffectiveStyle maps each style to the one it beats, and GetIneffectiveStyle maps it
 * to the one that beats it. The damage effect uses both for its weak and resist checks.
 * GetBaseStatus and GetStatus read the same HP and SP values but differ for the four combat stats.
 */
using UnityEngine;

namespace Jallalio.Quest {
    public class StatusEffectUtility {

        public static int GetRandom() {
            // The integer overload of Range excludes its maximum, so the result runs from 0 to 99
            // with each value equally likely.
            return Random.Range(0, 100); // 0-99
        }

        public static Style GetEffectiveStyle(int style) {
            // The int is cast without a range check, so an undefined value reaches the default
            // case.
            return GetEffectiveStyle((Style)style);
        }
        /// <summary>
        /// The cycle runs Red, Blue, Black, Purple, Green, Yellow and back to Red, and each style
        /// maps to the next one in that order.
        /// </summary>
        public static Style GetEffectiveStyle(Style style) {
            Style ret = Style.Red;
            switch (style) {
            case Style.Red:
                ret = Style.Blue;
                break;
            case Style.Blue:
                ret = Style.Black;
                break;
            case Style.Black:
                ret = Style.Purple;
                break;
            case Style.Purple:
                ret = Style.Green;
                break;
            case Style.Green:
                ret = Style.Yellow;
                break;
            case Style.Yellow:
                ret = Style.Red;
                break;
            // Unknown styles log an error and fall back to Red.
            default:
                Debug.LogError(string.Format("Style{0}は定義されていません", style));
                break;
            }
            return ret;
        }

        public static Style GetIneffectiveStyle(int style) {
            return GetIneffectiveStyle((Style)style);
        }
        /// <summary>
        /// This is the reverse of GetEffectiveStyle: each style maps to the previous one in the
        /// cycle. As a result, GetIneffectiveStyle(GetEffectiveStyle(s)) is s for every defined
        /// style.
        /// </summary>
        public static Style GetIneffectiveStyle(Style style) {
            Style ret = Style.Red;
            switch (style) {
            case Style.Red:
                ret = Style.Yellow;
                break;
            case Style.Blue:
                ret = Style.Red;
                break;
            case Style.Black:
                ret = Style.Blue;
                break;
            case Style.Purple:
                ret = Style.Black;
                break;
            case Style.Green:
                ret = Style.Purple;
                break;
            case Style.Yellow:
                ret = Style.Green;
                break;
            default:
                Debug.LogError(string.Format("Style{0}は定義されていません", style));
                break;
            }
            return ret;
        }

        public static int GetBaseStatus(Actor target, int type) {
            return GetBaseStatus(target, (EffectStatusType)type);
        }
        /// <summary>
        /// Reads the four combat stats from the actor's BaseParameter under fixed keys, whereas
        /// GetStatus asks the buddy's GetParamenter. HP and SP come from the buddy in both methods.
        /// </summary>
        public static int GetBaseStatus(Actor target, EffectStatusType type) {
            // Buddy is read before the switch, so target must be non-null for every type.
            var buddy = target.Buddy;
            switch (type) {
            case EffectStatusType.Attack:
                return (int)target.BaseParameter[101];
            case EffectStatusType.Defense:
                return (int)target.BaseParameter[102];
            case EffectStatusType.Speed:
                return (int)target.BaseParameter[103];
            case EffectStatusType.Search:
                return (int)target.BaseParameter[105];
            case EffectStatusType.CurrentHp:
                return (int)buddy.CurrentHp.Value;
            case EffectStatusType.ReducedHp:
                // Gives missing HP, so max 1000 and current 640 give 360.
                return (int)buddy.MaxHp.Value - (int)buddy.CurrentHp.Value;
            case EffectStatusType.MaxHp:
                return (int)buddy.MaxHp.Value;
            case EffectStatusType.CurrentSp:
                return (int)buddy.CurrentSp.Value;
            case EffectStatusType.ReducedSp:
                return (int)buddy.MaxSp.Value - (int)buddy.CurrentSp.Value;
            case EffectStatusType.MaxSp:
                return (int)buddy.MaxSp.Value;
            default:
                // An unknown type logs an error and returns 0, which the effects' percentage
                // formulas then scale to 0 before any clamping.
                Debug.LogError(string.Format("status_type{0}は定義されていません", type));
                return 0;
            }
        }
        public static int GetStatus(Actor target, int type) {
            return GetStatus(target, (EffectStatusType)type);
        }
        /// <summary>
        /// Every shown effect except the debuff uses this method. The combat stats come from the
        /// buddy's GetParamenter.
        /// </summary>
        public static int GetStatus(Actor target, EffectStatusType type) {
            var buddy = target.Buddy;
            switch (type) {
            case EffectStatusType.Attack:
                return buddy.GetParamenter(ParameterType.Attack);
            case EffectStatusType.Defense:
                return buddy.GetParamenter(ParameterType.Defense);
            case EffectStatusType.Speed:
                return buddy.GetParamenter(ParameterType.Speed);
            case EffectStatusType.Search:
                return buddy.GetParamenter(ParameterType.Search);
            case EffectStatusType.CurrentHp:
                return (int)buddy.CurrentHp.Value;
            case EffectStatusType.ReducedHp:
                return (int)buddy.MaxHp.Value - (int)buddy.CurrentHp.Value;
            case EffectStatusType.MaxHp:
                return (int)buddy.MaxHp.Value;
            case EffectStatusType.CurrentSp:
                return (int)buddy.CurrentSp.Value;
            case EffectStatusType.ReducedSp:
                return (int)buddy.MaxSp.Value - (int)buddy.CurrentSp.Value;
            case EffectStatusType.MaxSp:
                return (int)buddy.MaxSp.Value;
            default:
                Debug.LogError(string.Format("status_type{0}は定義されていません", type));
                return 0;
            }
        }
    }
}
