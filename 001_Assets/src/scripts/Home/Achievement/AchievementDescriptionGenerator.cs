/*
 * Fills achievement description templates. SetUp loads the condition and condition-detail master
 * rows for one achievement, and BaseString returns that condition's description text as the
 * template. Replace turns each recognised tag into text: either a raw detail value, or a name
 * looked up in another master table keyed by that value. Instance is one shared, lazily created
 * object, so every SetUp call replaces the achievement used by the next generation. SetUp must run
 * before the template or any tag is read, since the condition fields start out null.
 */
using Jallalio.Master;

namespace Jallalio.Home.Achievement
{
    public class AchievementDescriptionGenerator : DescriptionGenerator
    {
        /// <summary>
        /// Placeholder tags as they appear in description templates. Every tag listed in
        /// ReplaceTags needs a matching case in Replace, or Replace throws for it.
        /// </summary>
        private const string Tag_Value1 = "<%val_1%>";
        private const string Tag_Value2 = "<%val_2%>";
        private const string Tag_Value3 = "<%val_3%>";
        private const string Tag_Value4 = "<%val_4%>";
        private const string Tag_Value5 = "<%val_5%>";
        private const string Tag_QuestName = "<%quest_name%>";
        private const string Tag_EnemyName = "<%enemy_name%>";
        private const string Tag_Friendly = "<%friendly%>";
        private const string Tag_FriendlyTarget = "<%friendly_target%>";
        private const string Tag_WeaponName = "<%weapon_name%>";
        private const string Tag_ItemName = "<%item_name%>";
        private const string Tag_SpyName = "<%spy_name%>";
        private const string Tag_GachaName = "<%gacha_name%>";
        private const string Tag_CharacterName = "<%character_name%>";
        private const string Tag_UnitName = "<%unit_name%>";
        private const string Tag_QuestRank = "<%quest_rank%>";
        private const string Tag_Count = "<%count%>";
        private const string Tag_EventName = "<%event_name%>";

        private static AchievementDescriptionGenerator _instance = null;
        private Master.Achievement mAchievement = null;
        private AchievementCondition mAchievementCondition = null;
        private AchievementConditionDetail mAchievementConditionDetail = null;

        public static AchievementDescriptionGenerator Instance
        {
            get
            {
                // The instance is created on the first Instance read and then kept. All callers
                // share it, and with it the state that SetUp leaves behind.
                if (_instance == null)
                {
                    _instance = new AchievementDescriptionGenerator();
                }
                return _instance;
            }
        }

        protected override string[] ReplaceTags
        {
            get
            {
                // Builds a fresh array on each read, holding the eighteen tags this generator can
                // resolve.
                return new string[]
                {
                    Tag_Value1,
                    Tag_Value2,
                    Tag_Value3,
                    Tag_Value4,
                    Tag_Value5,
                    Tag_QuestName,
                    Tag_EnemyName,
                    Tag_Friendly,
                    Tag_FriendlyTarget,
                    Tag_WeaponName,
                    Tag_ItemName,
                    Tag_SpyName,
                    Tag_GachaName,
                    Tag_CharacterName,
                    Tag_UnitName,
                    Tag_QuestRank,
                    Tag_Count,
                    Tag_EventName,
                };
            }
        }

        protected override string BaseString
        {
            get
            {
                // Reads the condition row loaded by SetUp. Before SetUp this field is null and the
                // read throws NullReferenceException.
                return mAchievementCondition.description;
            }
        }

        public AchievementDescriptionGenerator SetUp(Master.Achievement mAchievement)
        {
            this.mAchievement = mAchievement;
            // Both lookups key off condition_id, and the detail row also needs
            // condition_detail_id. Returning this lets a caller chain straight on from
            // Instance.SetUp(a).
            mAchievementCondition = AchievementCondition.Get(mAchievement.condition_id);
            mAchievementConditionDetail = AchievementConditionDetail.Get(mAchievement.condition_id, mAchievement.condition_detail_id);
            return this;
        }

        protected override string Replace(string tag)
        {
            // A null tag skips the switch and reaches the throw below, the same as a tag that has
            // no case.
            if (tag != null)
            {
                switch (tag)
                {
                    case Tag_Value1:
                        return mAchievementConditionDetail.val_1.ToString();
                    case Tag_Value2:
                        return mAchievementConditionDetail.val_2.ToString();
                    case Tag_Value3:
                        return mAchievementConditionDetail.val_3.ToString();
                    case Tag_Value4:
                        return mAchievementConditionDetail.val_4.ToString();
                    case Tag_Value5:
                        return mAchievementConditionDetail.val_5.ToString();

                    case Tag_QuestName:
                        // Name-style tags treat val_1 as the id of a row in another master table
                        // and return that row's display field.
                        return UserQuestProgressHelper.GetQuestName(Master.Quest.Get(mAchievementConditionDetail.val_1));

                    case Tag_EnemyName:
                        return Enemy.Get(mAchievementConditionDetail.val_1).name;

                    case Tag_Friendly:
                        // Both friendly tags read the same CharacterFriendly row keyed by val_1.
                        // This one names its character_id_1; the target tag names its
                        // character_id_2.
                        var character_id_1 = CharacterFriendly.Get(mAchievementConditionDetail.val_1).character_id_1;
                        return Master.Character.Get(character_id_1).name;
                    case Tag_FriendlyTarget:
                        var character_id_2 = CharacterFriendly.Get(mAchievementConditionDetail.val_1).character_id_2;
                        return Master.Character.Get(character_id_2).name;

                    case Tag_WeaponName:
                        return Weapon.Get(mAchievementConditionDetail.val_1).name;

                    case Tag_ItemName:
                        return Item.Get(mAchievementConditionDetail.val_1).item_name;

                    case Tag_SpyName:
                        return Master.Spy.Get(mAchievementConditionDetail.val_1).title;

                    case Tag_GachaName:
                        return Master.Gacha.Get(mAchievementConditionDetail.val_1).name;

                    case Tag_CharacterName:
                        return Master.Character.Get(mAchievementConditionDetail.val_1).name;

                    case Tag_UnitName:
                        var unit = Unit.Get(mAchievementConditionDetail.val_1);
                        // Joins nickname and Name with one space, e.g. nickname "A" and Name "B"
                        // give "A B".
                        return unit.nickname + " " + unit.Name;

                    case Tag_QuestRank:
                        // Casts val_2, not val_1, to QuestRank. ToString yields the enum member
                        // name, or the plain number if val_2 matches no member.
                        return ((QuestRank)mAchievementConditionDetail.val_2).ToString();

                    case Tag_Count:
                        // Which detail value holds the count depends on the condition id: val_2
                        // for the ids listed, val_1 for any other. E.g. condition 8 with val_1 = 5
                        // and val_2 = 20 yields "20".
                        switch (mAchievementCondition.condition_id)
                        {
                            case 8:
                            case 9:
                            case 10:
                            case 32:
                            case 34:
                            case 36:
                            case 38:
                            case 39:
                            case 40:
                                return mAchievementConditionDetail.val_2.ToString();
                            default:
                                return mAchievementConditionDetail.val_1.ToString();
                        }

                    case Tag_EventName:
                        // The event comes from the achievement row itself, not from the condition
                        // detail.
                        var mEvent = Master.Event.Get(mAchievement.event_id);
                        return mEvent.title;
                }
            }
            // The exception message includes the tag that had no case.
            throw new System.NotImplementedException("対応していないタグ " + tag);
        }
    }
}
