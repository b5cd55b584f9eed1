/*
 * A quest-select list button for story entries: it is instantiated from a prefab under a parent,
 * filled through SetData, and reports taps on its two scenario lock buttons as the current quest
 * id. The IQuestDTO overload picks a typed overload by runtime type; each typed overload forwards
 * id, title, new flag, release flag and unreleased reason to the core SetData, which also hides
 * both lock markers. Only the event scenario story overload then shows a marker from its lock
 * state. The optional quest number is shown and set separately.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Home.QuestSelect.MainQuest.Model;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.QuestSelect.SubQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.ScenarioArchive;

namespace Jallalio.Home.QuestSelect.UI
{
    public class StoryQuestButton : QuestButtonBase
    {
        private int questId;
        [SerializeField] private Text txtQuestName;
        [SerializeField] private GameObject goScenarioLock;
        [SerializeField] private GameObject goScenarioLockout;
        [SerializeField] private Jallalio.UI.ButtonEx btnScenarioLock;
        [SerializeField] private Jallalio.UI.ButtonEx btnScenarioLockout;
        [SerializeField] private QuestNumber indexNumber;

        public static StoryQuestButton Create(Transform parent)
        {
            const string path = "Prefabs/UI/QuestSelect/StoryQuestButton";
            // The prefab is loaded through ResourceLoader from a fixed path and cloned; SetParent
            // with false keeps its local layout instead of its world position.
            GameObject go = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            go.transform.SetParent(parent, false);

            return go.GetComponent<StoryQuestButton>();
        }
        /// <summary>
        /// Exposes the id stored by the last SetData call to QuestButtonBase.
        /// </summary>
        protected override int QuestId { get { return questId; } }
        
        /// <summary>
        /// The lambda reads the questId field at click time, so a reused button reports the id from
        /// its latest SetData; each read of these properties builds a new observable.
        /// </summary>
        public IObservable<int> OnScenarioLock { get { return btnScenarioLock.OnClickAsObservable().Select(_ => questId); } }
        public IObservable<int> OnScenarioLockout { get { return btnScenarioLockout.OnClickAsObservable().Select(_ => questId); } }

        /// <summary>
        /// Checks run in the listed order and the first match wins; an unlisted type throws
        /// NotImplementedException naming it, and a null dto fails every check and then throws from
        /// GetType.
        /// </summary>
        public void SetData(IQuestDTO dto)
        {
            if (dto is MainQuestDTO)
            {
                SetData((MainQuestDTO)dto);
            }
            else if (dto is CharacterQuestDTO)
            {
                SetData((CharacterQuestDTO)dto);
            }
            else if (dto is SubQuestDTO)
            {
                SetData((SubQuestDTO)dto);
            }
            else if (dto is EventQuestDTO)
            {
                SetData((EventQuestDTO)dto);
            }
            else if (dto is EventQuestStoryDTO)
            {
                SetData((EventQuestStoryDTO)dto);
            }
            else if (dto is EventScenarioStoryDTO)
            {
                SetData((EventScenarioStoryDTO)dto);
            }
            else if (dto is MiniEventQuestDTO)
            {
                SetData(dto as MiniEventQuestDTO);
            }
            else if (dto is DayOfWeekQuestDTO)
            {
                SetData(dto as DayOfWeekQuestDTO);
            }
            else
            {
                throw new NotImplementedException(dto.GetType().ToString());
            }
        }
        public void SetData(MainQuestDTO quest)
        {
            SetData(quest.QuestId,
                    quest.StoryTitle,
                    quest.IsNew,
                    quest.IsRelease,
                    quest.UnreleasedReason);
        }
        public void SetData(CharacterQuestDTO quest)
        {
            SetData(quest.QuestId,
                    quest.StoryTitle,
                    quest.IsNew,
                    quest.IsRelease,
                    quest.UnreleasedReason);
        }
        public void SetData(SubQuestDTO quest)
        {
            SetData(quest.QuestId,
                    quest.StoryTitle,
                    quest.IsNew,
                    quest.IsRelease,
                    quest.UnreleasedReason);
        }
        public void SetData(EventQuestDTO quest)
        {
            SetData(quest.QuestId,
                    quest.StoryTitle,
                    quest.IsNew,
                    quest.IsRelease,
                    quest.UnreleasedReason);
        }
        public void SetData(EventQuestStoryDTO quest)
        {
            SetData(quest.QuestId,
                    quest.StoryTitle,
                    quest.IsNew,
                    quest.IsRelease,
                    quest.UnreleasedReason);
        }
        public void SetData(EventScenarioStoryDTO quest)
        {
            // The core overload hides both lock markers, so the state switch below must come after
            // it or the marker it shows would be hidden again.
            SetData(quest.QuestId,
                    quest.StoryTitle,
                    quest.IsNew,
                    quest.IsRelease,
                    quest.UnreleasedReason);
            
            // 施錠状態フラグON
            switch (quest.State)
            {
                // Lock shows the lock marker, CanUnlock shows the lockout marker, and any other
                // state leaves both hidden from the reset in the core overload.
                case EventScenarioLockState.Lock:
                    goScenarioLock.SetActive(true);
                    break;
                case EventScenarioLockState.CanUnlock:
                    goScenarioLockout.SetActive(true);
                    break;
                default: break;
            }
        }
        public void SetData(MiniEventQuestDTO quest)
        {
            SetData(quest.QuestId,
                    quest.StoryTitle,
                    quest.IsNew,
                    quest.IsRelease,
                    quest.UnreleasedReason);
        }
		public void SetData(DayOfWeekQuestDTO quest)
		{
			SetData(
				quest.QuestId,
				quest.StoryTitle,
				quest.IsNew,
				quest.IsRelease,
				quest.UnreleasedReason);
		}

        /// <summary>
        /// Shared by every typed overload: stores the id used by QuestId and the lock observables,
        /// sets the title, passes isNew to SetStatus with the other two flags false, and lets
        /// SetGrayout handle isRelease and unreleasedReason.
        /// </summary>
        public void SetData(int questId, string questName, bool isNew, bool isRelease, string unreleasedReason)
        {
            this.questId = questId;

            txtQuestName.text = questName;
            SetStatus(isNew, false, false);
            SetGrayout(isRelease, unreleasedReason);

            goScenarioLock.SetActive(false);
            goScenarioLockout.SetActive(false);
        }

        public void SetActiveStoryNumber(bool active)
        {
            // The number display is optional on the prefab, so both number methods do nothing when
            // it is not assigned.
            if (indexNumber != null)
            {
                indexNumber.gameObject.SetActive(active);
            }
        }

        public void SetStoryNumber(int number)
        {
            if (indexNumber != null)
            {
                indexNumber.Number.Value = number;
            }
        }
    }
}
