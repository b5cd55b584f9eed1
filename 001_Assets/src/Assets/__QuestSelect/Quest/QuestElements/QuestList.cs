/*
 * Builds the scrollable list of quest buttons from quest DTOs and exposes merged click streams.
 * SetQuests destroys the old buttons and creates one battle or story button per DTO, numbering the
 * story buttons in order. It then rebuilds the merged streams, hides the story numbers and scrolls
 * to the top. Each call replaces the streams, so callers subscribe again after every SetQuests.
 */
using Jallalio.Home.QuestSelect.CharacterQuest;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.QuestSelect.MainQuest;
using Jallalio.Home.QuestSelect.MainQuest.Model;
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Home.QuestSelect.SubQuest;
using Jallalio.Home.QuestSelect.SubQuest.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using Jallalio.Home.QuestSelect.EventQuest;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestList : MonoBehaviour
    {
#pragma warning disable UNT0008
        [SerializeField]
        private ScrollRect scrollRect = default;
        [SerializeField]
        private Transform buttonParent = default;

        /// <summary>
        /// The created buttons in list order; SetQuests clears and refills it.
        /// </summary>
        List<QuestButtonBase> buttons = new List<QuestButtonBase>();

        private IObservable<int> _onClickQuest;
        /// <summary>
        /// Null until SetQuests runs. In that case the getter logs an error and still returns null.
        /// </summary>
        public IObservable<int> OnClickQuest
        {
            get
            {
                if (_onClickQuest == null) Debug.LogError("クエストがセットされていません");
                return _onClickQuest;
            }
        }

        private IObservable<int> _onClickScenarioLock;
        /// <summary>
        /// Assigned only when SetQuests is called with inEventScenario true; otherwise it keeps its
        /// previous value, which may be null.
        /// </summary>
        public IObservable<int> OnClickScenarioLock { get { return _onClickScenarioLock; } }

        private IObservable<int> _onClickScenarioLockout;
        public IObservable<int> OnClickScenarioLockout { get { return _onClickScenarioLockout; } }
#pragma warning restore UNT0008

        public void SetQuests(
            IEnumerable<IQuestDTO> questDatas,
            bool inEventScenario = false)
        {
            // Destroy takes effect at the end of the frame, so the old children remain under
            // buttonParent while the new buttons are added. Clearing buttons makes only the new
            // buttons feed the merged streams.
            foreach (Transform tr in buttonParent)
            {
                Destroy(tr.gameObject);
            }
            buttons.Clear();

            var quests = questDatas.ToArray();
            // Story numbering starts at 1, and only story buttons advance it. Example: battle,
            // story, battle, story gives the two story buttons the numbers 1 and 2.
            var storyNumber = 1;
            for (var i = 0; i < quests.Length; ++i)
            {
                var quest = quests[i];
                buttons.Add(CreateButton(quest, ref storyNumber));
            }

            _onClickQuest = Observable.Merge(buttons.Select(b => b.OnClickQuest));

            // Every button is cast to StoryQuestButton here, so this mode expects a list made only
            // of story quests.
            if (inEventScenario)
            {
                _onClickScenarioLock = Observable.Merge(buttons.Select(b => (b as StoryQuestButton).OnScenarioLock));
                _onClickScenarioLockout = Observable.Merge(buttons.Select(b => (b as StoryQuestButton).OnScenarioLockout));
            }
            // Story numbers start hidden until SetActiveStoryButtonQuestNumber(true) is called.
            SetActiveStoryButtonQuestNumber(false);
            // Requests the top position; a vertical value of 1 is the top of a ScrollRect.
            scrollRect.SetNormalizedPositionDelay(new Vector2(0, 1), 1);
        }

        public void SetActiveStoryButtonQuestNumber(bool active)
        {
            buttons
                .Where(btn => btn is StoryQuestButton)
                .Select(btn => btn as StoryQuestButton)
                .ForEach(btn =>
                {
                    btn.SetActiveStoryNumber(active);
                });
        }
        private QuestButtonBase CreateButton(IQuestDTO quest, ref int storyNumber)
        {
            QuestButtonBase button = null;
            // A DTO without mQuest is treated as a story quest.
            var questType = QuestType.Story;
            if (quest.mQuest != null)
            {
                questType = (QuestType)quest.mQuest.quest_type;
            }

            // An unknown quest type logs and throws. That stops SetQuests partway, after some
            // buttons are created but before the streams are rebuilt.
            switch (questType)
            {
                case QuestType.Battle:
                    {
                        var btn = BattleQuestButton.Create(buttonParent);
                        btn.SetActive(true);
                        btn.SetData(quest);
                        button = btn;
                    }
                    break;
                case QuestType.Story:
                    {
                        var btn = StoryQuestButton.Create(buttonParent);
                        btn.SetActive(true);
                        btn.SetData(quest);
                        btn.SetStoryNumber(storyNumber++);
                        button = btn;
                    }
                    break;
                default:
                    Debug.LogError($"定義されていないクエストタイプ {quest.mQuest.quest_type}");
                    throw new NullReferenceException($"定義されていないクエストタイプ {quest.mQuest.quest_type}");
            }

            return button;
        }
    }
}
