/*
 * Fills a score description template from master data. SetUp stores a score row and looks up the
 * description for the row's category; that description's text becomes BaseString. Replace then
 * returns the text for each tag in the list handed to the DescriptionGenerator base class. All
 * state lives on one shared instance, so SetUp must run before any text is produced, and each call
 * replaces the row used by the previous caller.
 */
using System;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Quest.Result
{
    public class ScoreDescriptionGenerator : DescriptionGenerator
    {
        private const String Tag_Value1 = "<%val_1%>";
        private const String Tag_Value2 = "<%val_2%>";
        private const String Tag_Value3 = "<%val_3%>";
        private const String Tag_EnemyName = "<%enemy_name%>";
        private const String Tag_ItemName = "<%item_name%>";
        private const String Tag_MainCharacterName = "<%main_character_name%>";
        private const String Tag_SubCharacterName = "<%sub_character_name%>";
        private const String Tag_UnitName = "<%unit_name%>";
        private const String Tag_SkillName = "<%skill_name%>";

        /// <summary>
        /// The instance is created on first access and then shared by every caller.
        /// </summary>
        private static ScoreDescriptionGenerator _instance;
        /// <summary>
        /// Every tag in this list needs a matching case in Replace; otherwise Replace throws.
        /// </summary>
        private readonly String[] _replaceTags =
        {
            Tag_Value1,
            Tag_Value2,
            Tag_Value3,
            Tag_EnemyName,
            Tag_ItemName,
            Tag_MainCharacterName,
            Tag_SubCharacterName,
            Tag_UnitName,
            Tag_SkillName,
        };

        private QuestScore mScore;
        private QuestScoreDescription mScoreDescription;

        public static ScoreDescriptionGenerator Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new ScoreDescriptionGenerator();
                return _instance;
            }
        }

        protected override string[] ReplaceTags => _replaceTags;

        /// <summary>
        /// This is only valid after SetUp has set mScoreDescription.
        /// </summary>
        protected override string BaseString { get => mScoreDescription.description; }

        /// <summary>
        /// Returns this so the setup can be chained straight into a base-class call on Instance.
        /// </summary>
        public ScoreDescriptionGenerator SetUp(QuestScore mScore)
        {
            this.mScore = mScore;
            mScoreDescription = QuestScoreDescription.Get(mScore.score_category);
            return this;
        }


        /// <summary>
        /// val_1, val_2 and val_3 are either shown as numbers or used as master ids, depending on
        /// the tag. Enemy, item, unit and main character names look up val_1, while sub character
        /// and skill names look up val_2.
        /// </summary>
        protected override string Replace(string tag)
        {
            switch (tag)
            {
                case Tag_Value1:
                    return mScore.val_1.ToString();
                case Tag_Value2:
                    return mScore.val_2.ToString();
                case Tag_Value3:
                    return mScore.val_3.ToString();
                case Tag_EnemyName:
                    return Jallalio.Master.Enemy.Get(mScore.val_1).name;
                case Tag_ItemName:
                    return Jallalio.Master.Item.Get(mScore.val_1).item_name;
                case Tag_MainCharacterName:
                    return Jallalio.Master.Character.Get(mScore.val_1).name;
                case Tag_SubCharacterName:
                    return Jallalio.Master.Character.Get(mScore.val_2).name;
                case Tag_UnitName:
                    var unitMaster = Jallalio.Master.Unit.Get(mScore.val_1);
                    // The nickname and name are joined with one space, so nickname "A" and name
                    // "B" give "A B".
                    return unitMaster.nickname + " " + unitMaster.Name;
                case Tag_SkillName:
                    return Jallalio.Master.Skill.Get(mScore.val_2).name;
            }
            // A tag with no case reaches this throw, and the exception message names that tag.
            throw new NotImplementedException("対応していないタグ " + tag);
        }

    }
}
