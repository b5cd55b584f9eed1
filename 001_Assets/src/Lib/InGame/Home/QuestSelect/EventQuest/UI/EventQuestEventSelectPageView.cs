/*
 * Renders the event select page: two tabs, a standing unit image and a pooled list of event
 * buttons. SetList hides every pooled button, then reuses or creates buttons by position and fills
 * them from the entries, showing an empty-list text when there are none. Tab clicks are exposed as
 * TabType values. Row clicks from all buttons, current and later ones, are merged into one shared
 * stream that the page subscribes to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class EventQuestEventSelectPageView : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] private RectTransform unitParent;
        [SerializeField] private Tab tabEvent;
        [SerializeField] private Tab tabDayOfWeek;
        [SerializeField] private Transform listParent;
        [SerializeField] private Text txtEmptyList;
        /// <summary>
        /// One tab: its button, its on/off visual and its event point image.
        /// </summary>
        [Serializable]
        public class Tab
        {
            [SerializeField] private ButtonEx btn;
            [SerializeField] private SwitchComponent switchComponent;
            [SerializeField]
            private EventPointImage eventPointImage;

            public IObservable<Unit> OnClick
            {
                get { return btn.OnClickAsObservable(); }
            }

            public void Switch(bool on)
            {
                switchComponent.Switch(on);
            }
            /// <summary>
            /// Hands the id, or null, to the image through its reactive eventId.
            /// </summary>
            public void SettEventPointIcon(int? eventId)
            {
                eventPointImage.eventId.Value = eventId;
            }
        }

        private StandingUnit standingUnit;
        /// <summary>
        /// Button pools kept across SetList calls, where buttons are hidden rather than destroyed.
        /// The collections are reactive so that OnClickEvent can follow their growth.
        /// </summary>
        private ReactiveCollection<EventSelectMapButton> eventSelectMapButtons =
            new ReactiveCollection<EventSelectMapButton>();
        private ReactiveCollection<EventSelectDayOfWeekButton> eventSelectDayOfWeekButtons =
            new ReactiveCollection<EventSelectDayOfWeekButton>();


        public static EventQuestEventSelectPageView Create()
        {
            var assetName = "Prefabs/UI/QuestSelect/EventQuest/EventQuestEventSelectPageUI";
            return UICreator.CreatePage<EventQuestEventSelectPageView>(assetName);
        }

        public IObservable<EventQuestEventSelectPage.TabType> OnClickTab
        {
            get
            {
                // Maps each tab's click to its TabType; every get builds a new merged observable.
                return Observable.Merge(
                    tabEvent.OnClick.Select(_ => EventQuestEventSelectPage.TabType.Limited),
                    tabDayOfWeek.OnClick.Select(_ => EventQuestEventSelectPage.TabType.DayOfWeek)
                );
            }
        }

        private IObservable<EventQuestGroupDTO> _onClickEvent;
        /// <summary>
        /// Built once and cached. ObserveCountChanged(true) emits at once and again whenever a
        /// button is added, and each emission re-merges the OnClick of every pooled button. Switch
        /// drops the previous merge, so each button is subscribed only once. Publish().RefCount()
        /// shares this chain among subscribers. Hidden buttons stay in the merge.
        /// </summary>
        public IObservable<EventQuestGroupDTO> OnClickEvent
        {
            get
            {
                //ここの処理、リサイクルするときはやり方かえるかもしれない。
                return _onClickEvent ?? (_onClickEvent =
                           Observable.Merge(
                               eventSelectMapButtons.ObserveCountChanged(true).Select(_ =>
                                   eventSelectMapButtons.Select(b => b.OnClick).Merge()).Switch(),
                               eventSelectDayOfWeekButtons.ObserveCountChanged(true).Select(_ =>
                                   eventSelectDayOfWeekButtons.Select(b => b.OnClick).Merge()).Switch()
                           ).Publish().RefCount());
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public IObservable<Unit> SetUnit(int unitId)
        {
            // The standing unit is created once under unitParent and reused; each call starts a
            // new async load.
            if(standingUnit == null)
                standingUnit = StandingUnit.Create(unitParent, 0);
            return standingUnit.SetUnitAsync(unitId);
        }

        public void SetTabEventPointIcon(int? eventId)
        {
            tabEvent.SettEventPointIcon(eventId);
        }

        public void SwitchTab(EventQuestEventSelectPage.TabType type)
        {
            tabEvent.Switch(type == EventQuestEventSelectPage.TabType.Limited);
            tabDayOfWeek.Switch(type == EventQuestEventSelectPage.TabType.DayOfWeek);
        }

        public void SetList(IEnumerable<EventQuestGroupDTO> dtos, EventQuestEventSelectPage.TabType tabType)
        {
            txtEmptyList.gameObject.SetActive(!dtos.Any());
            // The empty-list text differs by tab, with one word for Limited and another for
            // DayOfWeek.
            if(!dtos.Any())
                txtEmptyList.text = tabType == EventQuestEventSelectPage.TabType.Limited
                    ? WordManager.GetWord("event_map_quest_empty")
                    : WordManager.GetWord("event_day_of_week_quest_empty");
            
            //全部非アクティブにして管理下におく
            eventSelectMapButtons.ForEach(b => b.SetActive(false));
            eventSelectDayOfWeekButtons.ForEach(b => b.SetActive(false));
            // A single timestamp is shared by all buttons, so they all render against the same
            // moment.
            var now = TimeEx.NowDateTime();
            var dtoArray = dtos.ToArray();
            // The index is the entry's position in the whole list and picks the button slot.
            // Entries of type 2 or 3 fill map buttons, type 1 fills day-of-week buttons, and any
            // other type throws. Each tab's list holds only one kind of button, so slots line up
            // with positions.
            for (var index = 0; index < dtoArray.Length; index++)
            {
                var dto = dtoArray[index];
                if (dto.mEvent.event_type == 2 || dto.mEvent.event_type == 3)
                {
                    var mapButton = GetOrCreateMapButton(index);
                    mapButton.SetActive(true);
                    mapButton.SetData(dto, now);
                }
                else if (dto.mEvent.event_type == 1)
                {
                    var dayOfWeekButton = GetOrCreateDayOfWeekButton(index);
                    dayOfWeekButton.SetActive(true);
                    dayOfWeekButton.SetData(dto, now);
                }
                else
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Appends new buttons under listParent until the pool has a slot at index. For example,
        /// with 1 pooled button and index 3, it creates 3 more and returns the fourth.
        /// </summary>
        EventSelectMapButton GetOrCreateMapButton(int index)
        {
            while (true)
            {
                if (eventSelectMapButtons.Count > index)
                    return eventSelectMapButtons[index];
                eventSelectMapButtons.Add(EventSelectMapButton.Create(listParent));
            }
        }

        /// <summary>
        /// Follows the same growth rule as GetOrCreateMapButton, applied to the day-of-week pool.
        /// </summary>
        EventSelectDayOfWeekButton GetOrCreateDayOfWeekButton(int index)
        {
            while (true)
            {
                if (eventSelectDayOfWeekButtons.Count > index)
                    return eventSelectDayOfWeekButtons[index];
                eventSelectDayOfWeekButtons.Add(EventSelectDayOfWeekButton.Create(listParent));
            }
        }

        /// <summary>
        /// Disposes both reactive button collections when the view object is destroyed.
        /// </summary>
        void OnDestroy()
        {
            eventSelectMapButtons.DisposeSafe();
            eventSelectDayOfWeekButtons.DisposeSafe();
        }

    }
}
