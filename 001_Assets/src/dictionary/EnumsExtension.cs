/*
 * Extension methods that map game enums to display text via WordManager keys, to board square
 * types, and to battle effect names. Each switch lists its supported values; any other value
 * reaches the trailing NotImplementedException. Adding a value to one of these enums therefore
 * needs a matching case here wherever that value can be passed in. The file ends with an Equals
 * helper that tests one enum value against several candidates.
 */
using Jallalio;
using Jallalio.Home.Board;
using Jallalio.Quest;
using Jallalio.Utility;
using UnityEngine;

namespace Jallalio {
    public static class EnumsExtension {
        /// <summary>
        /// Maps each listed resource kind to its own word key. An unlisted ResourceType throws, and
        /// the exception message includes the value.
        /// </summary>
        public static string GetString(this ResourceType type) {
            switch (type) {
                case ResourceType.Item:
                    return WordManager.GetWord("item");
                case ResourceType.Weapon:
                    return WordManager.GetWord("weapon");
                case ResourceType.Unit:
                    return WordManager.GetWord("unit");
                case ResourceType.Gold:
                    return WordManager.GetWord("gold");
                case ResourceType.Stamina:
                    return WordManager.GetWord("stamina");
                case ResourceType.Crystal:
                    return WordManager.GetWord("crystal");
                case ResourceType.Recipe:
                    return WordManager.GetWord("recipe");
                case ResourceType.UserExp:
                    return WordManager.GetWord("user_exp");
                case ResourceType.FriendPoint:
                    return WordManager.GetWord("friend_point");
                case ResourceType.EventPoint:
                    return WordManager.GetWord("event_point");
            }

            throw new System.NotImplementedException($"文言が定義されていないResourceType : {type}");
        }

        /// <summary>
        /// Skill categories map one-to-one onto word keys. An unlisted category throws, with the
        /// value in the message.
        /// </summary>
        public static string GetString(this SkillCategory category) {
            switch (category) {
                case SkillCategory.NormalAttack:
                    return WordManager.GetWord("normal_attack");
                case SkillCategory.ActiveSkill:
                    return WordManager.GetWord("active_skill");
                case SkillCategory.FollowSkill:
                    return WordManager.GetWord("follow_skill");
                case SkillCategory.PassiveSkill:
                    return WordManager.GetWord("passive_skill");
                case SkillCategory.JallalioBurst:
                    return WordManager.GetWord("jallalio_burst");
                case SkillCategory.FriendSkill:
                    return WordManager.GetWord("friend_skill");
                case SkillCategory.EquipSkill:
                    return WordManager.GetWord("equip_skill");
                case SkillCategory.ItemSkill:
                    return WordManager.GetWord("item_skill");
            }

            throw new System.NotImplementedException($"文言が定義されていないSkillCategory : {category}");
        }
        /// <summary>
        /// Styles map in order onto numbered keys: Red gives style_type_1, and so on up to Black,
        /// which gives style_type_6.
        /// </summary>
        public static string GetString(this Style style) {
            switch (style) {
                case Style.Red:
                    return WordManager.GetWord("style_type_1");

                case Style.Blue:
                    return WordManager.GetWord("style_type_2");

                case Style.Green:
                    return WordManager.GetWord("style_type_3");

                case Style.Purple:
                    return WordManager.GetWord("style_type_4");

                case Style.Yellow:
                    return WordManager.GetWord("style_type_5");

                case Style.Black:
                    return WordManager.GetWord("style_type_6");
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// The four rarities each have their own word key. Any other value throws.
        /// </summary>
        public static string GetString(this Rarity rarity) {
            switch (rarity) {
                case Rarity.Normal:
                    return WordManager.GetWord("rarity_normal");
                case Rarity.Rare:
                    return WordManager.GetWord("rarity_rare");
                case Rarity.SRare:
                    return WordManager.GetWord("rarity_s_rare");
                case Rarity.SSRare:
                    return WordManager.GetWord("rarity_ss_rare");
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// Weapon types map in declaration order onto weapon_type_1 through weapon_type_6. For
        /// example, Gun gives weapon_type_3.
        /// </summary>
        public static string GetString(this WeaponType type) {
            switch (type) {
                case WeaponType.Sword:
                    return WordManager.GetWord("weapon_type_1");
                case WeaponType.ShortSword:
                    return WordManager.GetWord("weapon_type_2");
                case WeaponType.Gun:
                    return WordManager.GetWord("weapon_type_3");
                case WeaponType.Throw:
                    return WordManager.GetWord("weapon_type_4");
                case WeaponType.Physical:
                    return WordManager.GetWord("weapon_type_5");
                case WeaponType.Spear:
                    return WordManager.GetWord("weapon_type_6");
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// Returns the board square that releases the given weapon type. A new WeaponType needs
        /// both a case here and a case in GetString above.
        /// </summary>
        public static BoardSquareType BoardSquareTypeFromWeaponType(this WeaponType type) {
            switch (type) {
                case WeaponType.Sword: return BoardSquareType.ReleaseWeaponSword;
                case WeaponType.ShortSword: return BoardSquareType.ReleaseWeaponShortSword;
                case WeaponType.Gun: return BoardSquareType.ReleaseWeaponGun;
                case WeaponType.Throw: return BoardSquareType.ReleaseWeaponThrow;
                case WeaponType.Physical: return BoardSquareType.ReleaseWeaponPhysical;
                case WeaponType.Spear: return BoardSquareType.ReleaseWeaponSpear;
            }

            throw new System.NotImplementedException("未実装");
        }

        /// <summary>
        /// Battle returns a fixed literal instead of a word lookup, so it is the only label here
        /// that does not go through WordManager.
        /// </summary>
        public static string GetString(this QuestItemType type) {
            switch (type) {
                case QuestItemType.Cure:
                    return WordManager.GetWord("quest_item_recover");
                case QuestItemType.Battle:
                    return "バトル";
                case QuestItemType.Gimmick:
                    return WordManager.GetWord("quest_item_trap");
                case QuestItemType.Boost:
                    return WordManager.GetWord("quest_item_status");
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// The key numbers run 1, 2, then 4 to 12. There is no case using item_type_3, so any
        /// ItemType without a listed case throws.
        /// </summary>
        public static string GetString(this ItemType type) {
            switch (type) {
                case ItemType.UnitExp:
                    return WordManager.GetWord("item_type_1");
                case ItemType.RecipeMaterial:
                    return WordManager.GetWord("item_type_2");
                case ItemType.GachaTicket:
                    return WordManager.GetWord("item_type_4");
                case ItemType.Quest:
                    return WordManager.GetWord("item_type_5");
                case ItemType.BoostItem:
                    return WordManager.GetWord("item_type_6");
                case ItemType.BoostWeapon:
                    return WordManager.GetWord("item_type_7");
                case ItemType.EvolveMaterial:
                    return WordManager.GetWord("item_type_8");
                case ItemType.RecoverStamina:
                    return WordManager.GetWord("item_type_9");
                case ItemType.BoardMaterial:
                    return WordManager.GetWord("item_type_10");
                case ItemType.WeaponLimit:
                    return WordManager.GetWord("item_type_11");
                case ItemType.ReleaseScenario:
                    return WordManager.GetWord("item_type_12");
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// Handles only a subset of item types. UnitExp, RecipeMaterial, EvolveMaterial,
        /// BoardMaterial and WeaponLimit have no case here and throw. Quest uses
        /// item_mission_booster rather than the item_type_5 key that GetString uses.
        /// </summary>
        public static string GetStringForOther(this ItemType type) {
            switch (type) {
                case ItemType.GachaTicket:
                    return WordManager.GetWord("item_type_4");
                case ItemType.Quest:
                    return WordManager.GetWord("item_mission_booster");
                case ItemType.BoostItem:
                    return WordManager.GetWord("item_type_6");
                case ItemType.BoostWeapon:
                    return WordManager.GetWord("item_type_7");
                case ItemType.RecoverStamina:
                    return WordManager.GetWord("item_type_9");
                case ItemType.ReleaseScenario:
                    return WordManager.GetWord("item_type_12");
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// Each of the five status types maps to its own word key. Any other value throws.
        /// </summary>
        public static string GetString(this FriendlyStatusType type) {
            switch (type) {
                case FriendlyStatusType.HP:
                    return WordManager.GetWord("hp");
                case FriendlyStatusType.ATTACK:
                    return WordManager.GetWord("attack");
                case FriendlyStatusType.DEFENSE:
                    return WordManager.GetWord("defense");
                case FriendlyStatusType.SPEED:
                    return WordManager.GetWord("speed");
                case FriendlyStatusType.SEARCH:
                    return WordManager.GetWord("search");
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// Every listed ailment has a key of the form status_ailment_ followed by its lower-case
        /// name. Any other value throws.
        /// </summary>
        public static string GetString(this StatusAilmentType type) {
            switch (type) {
                case StatusAilmentType.Paralysis:
                    return WordManager.GetWord("status_ailment_paralysis");
                case StatusAilmentType.Faint:
                    return WordManager.GetWord("status_ailment_faint");
                case StatusAilmentType.Dark:
                    return WordManager.GetWord("status_ailment_dark");
                case StatusAilmentType.Poison:
                    return WordManager.GetWord("status_ailment_poison");
                case StatusAilmentType.Lock:
                    return WordManager.GetWord("status_ailment_lock");
                case StatusAilmentType.Taunt:
                    return WordManager.GetWord("status_ailment_taunt");
                case StatusAilmentType.Counter:
                    return WordManager.GetWord("status_ailment_counter");
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        public static Color GetColor(this StatusAilmentType type) {
            // The type is ignored, so every ailment gets white.
            return Color.white;
        }

        /// <summary>
        /// Gives the effect name played when an ailment is applied. Faint yields an empty string,
        /// and Taunt and Counter share the buff effect.
        /// </summary>
        public static string GetAddEffectName(this StatusAilmentType type) {
            switch (type) {
                case StatusAilmentType.Paralysis:
                    return Jallalio.Quest.Constants.BATTLE_EFFECT_NAME_ADD_PARALYSIS;

                case StatusAilmentType.Faint:
                    return string.Empty;

                case StatusAilmentType.Dark:
                    return Jallalio.Quest.Constants.BATTLE_EFFECT_NAME_ADD_DARK;

                case StatusAilmentType.Poison:
                    return Jallalio.Quest.Constants.BATTLE_EFFECT_NAME_ADD_POISON;

                case StatusAilmentType.Lock:
                    return Jallalio.Quest.Constants.BATTLE_EFFECT_NAME_ADD_LOCK;

                case StatusAilmentType.Taunt:
                case StatusAilmentType.Counter:
                    return Jallalio.Quest.Constants.BATTLE_EFFECT_NAME_BUFF;
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// Gives the effect name shown while an ailment persists. Only Paralysis, Dark and Poison
        /// have one; Faint, Lock, Taunt and Counter yield an empty string.
        /// </summary>
        public static string GetStateEffectName(this StatusAilmentType type) {
            switch (type) {
                case StatusAilmentType.Paralysis:
                    return Jallalio.Quest.Constants.BATTLE_EFFECT_NAME_STATE_PARALYSIS;

                case StatusAilmentType.Faint:
                    return string.Empty;

                case StatusAilmentType.Dark:
                    return Jallalio.Quest.Constants.BATTLE_EFFECT_NAME_STATE_DARK;

                case StatusAilmentType.Poison:
                    return Jallalio.Quest.Constants.BATTLE_EFFECT_NAME_STATE_POISON;

                case StatusAilmentType.Lock:
                case StatusAilmentType.Taunt:
                case StatusAilmentType.Counter:
                    return string.Empty;
            }

            throw new System.NotImplementedException("到達しない想定");
        }

        // 単数の値と比較する
        public static bool Equals(this System.Enum e, params object[] objs) {
            // Returns true if the value equals any argument, and false when no arguments are
            // given. Enum.Equals also compares types, so Style.Red.Equals(Style.Red, Style.Blue)
            // is true but Style.Red.Equals(0, 1) is false. A call with a single argument binds to
            // object.Equals instead of this method.
            foreach (var obj in objs) {
                if (e.Equals(obj)) {
                    return true;
                }
            }
            return false;
        }
    }
}
