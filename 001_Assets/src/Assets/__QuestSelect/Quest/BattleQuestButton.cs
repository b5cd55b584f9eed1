/*
 * Fills a battle-quest button, instantiated from a prefab path, from any of six quest DTO kinds.
 * The IQuestDTO overload picks a typed overload by the DTO's runtime type. Each typed overload
 * pulls the quest id, number, difficulty, stamina cost and status flags from its own records and
 * forwards them to the long SetData. That method writes them into the number, status and grayout
 * widgets of QuestButtonBase and into this class's cost, star and difficulty widgets. The stored
 * quest id is what the inherited click stream emits.
 */
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.QuestSelect.MainQuest.Model;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Home.QuestSelect.SubQuest.Model;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.UI
{
    public class BattleQuestButton : QuestButtonBase
    {
        [SerializeField] private MissionStars missionStars = default;
        [SerializeField] private Text txtDifficulty = default;
        [SerializeField] private CurrencyIcon currencyIcon = default;
        [SerializeField] private Text txtAmount = default;

        private int questId;

        /// <summary>
        /// Instantiates the prefab under parent. Passing false to SetParent keeps the prefab's
        /// local layout instead of preserving its world position. GetComponent returns null if the
        /// prefab root has no BattleQuestButton.
        /// </summary>
        public static BattleQuestButton Create(Transform parent)
        {
            var path = "Prefabs/UI/QuestSelect/BattleQuestButton";
            var go = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<BattleQuestButton>();
        }

        /// <summary>
        /// The base class reads this at click time, so it reflects whatever the last SetData
        /// stored.
        /// </summary>
        protected override int QuestId => questId;

        public void SetData(IQuestDTO dto)
        {
            // A DTO of any type not listed here, including null, falls through to the default
            // branch and throws NotSupportedException.
            switch (dto)
            {
                case MainQuestDTO q: SetData(q); break;
                case CharacterQuestDTO q: SetData(q); break;
                case SubQuestDTO q: SetData(q); break;
                case EventQuestDTO q: SetData(q); break;
                case DayOfWeekQuestDTO q: SetData(q); break;
                case MiniEventQuestDTO q: SetData(q); break;
                default: throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Main, sub, event, day-of-week and mini-event quests take their number and difficulty
        /// from their own mission record. All six typed overloads charge stamina as the resource.
        /// </summary>
        public void SetData(MainQuestDTO quest)
            => SetData(quest.mQuest.quest_id, quest.mMainquestMission.quest_num, quest.mMainquestMission.difficulty,
                ResourceType.Stamina, quest.mQuest.stamina, quest.IsNew, quest.IsClear, quest.IsComplete, quest.Stars, quest.IsRelease, quest.UnreleasedReason);

        /// <summary>
        /// Character quests read number and difficulty straight from the DTO rather than from a
        /// mission record.
        /// </summary>
        public void SetData(CharacterQuestDTO quest)
            => SetData(quest.mQuest.quest_id, quest.QuestNum, quest.Difficulty,
                ResourceType.Stamina, quest.mQuest.stamina, quest.IsNew, quest.IsClear, quest.IsComplete, quest.Stars, quest.IsRelease, quest.UnreleasedReason);

        public void SetData(SubQuestDTO quest)
            => SetData(quest.mQuest.quest_id, quest.mSubquestMission.quest_num, quest.mSubquestMission.difficulty,
                ResourceType.Stamina, quest.mQuest.stamina, quest.IsNew, quest.IsClear, quest.IsComplete, quest.Stars, quest.IsRelease, quest.UnreleasedReason);

        public void SetData(EventQuestDTO quest)
            => SetData(quest.mQuest.quest_id, quest.mEventMapQuest.quest_num, quest.mEventMapQuest.difficulty,
                ResourceType.Stamina, quest.mQuest.stamina, quest.IsNew, quest.IsClear, quest.IsComplete, quest.Stars, quest.IsRelease, quest.UnreleasedReason);

        public void SetData(DayOfWeekQuestDTO quest)
            => SetData(quest.mQuest.quest_id, quest.mEventDailyMission.quest_num, quest.mEventDailyMission.difficulty,
                ResourceType.Stamina, quest.mQuest.stamina, quest.IsNew, quest.IsClear, quest.IsComplete, quest.Stars, quest.IsRelease, quest.UnreleasedReason);

        public void SetData(MiniEventQuestDTO quest)
            => SetData(quest.mQuest.quest_id, quest.mEventMiniMission.quest_num, quest.mEventMiniMission.difficulty,
                ResourceType.Stamina, quest.mQuest.stamina, quest.IsNew, quest.IsClear, quest.IsComplete, quest.Stars, quest.IsRelease, quest.UnreleasedReason);

        /// <summary>
        /// The id is stored first so OnClickQuest reports this quest. The shared base widgets are
        /// updated before the cost, stars and difficulty text. stars goes unchanged to
        /// MissionStars, which reads one entry per star widget, so it needs at least that many
        /// entries.
        /// </summary>
        public void SetData(int questId, int num, int difficulty, ResourceType resourceType, int needResourceAmount, bool isNew, bool isClear, bool isComplete, bool[] stars, bool isRelease, string unreleasedReason)
        {
            this.questId = questId;
            SetQuestNumber(num);
            SetStatus(isNew, isClear, isComplete);
            SetGrayout(isRelease, unreleasedReason);

            currencyIcon.Render(resourceType);
            txtAmount.text = needResourceAmount.ToString();

            missionStars.SetStar(stars);
            txtDifficulty.text = difficulty.ToString();
        }
    }
}
