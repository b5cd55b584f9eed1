/*
 * Prefab-backed button for one daily event group. SetData shows its banner, the description from
 * the daily event master and the time until the next local midnight, and OnClick emits the group
 * set last.
 */
using System;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Master;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class EventSelectDayOfWeekButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private EventBannerImage eventBanner;
        [SerializeField]
        private ButtonEx btn;
        [SerializeField]
        private Text txtDescription;
        [SerializeField]
        private GameObject timeLeft;
        [SerializeField]
        private Text txtTimeLeft;

        public EventQuestGroupDTO dto { get; private set; }

        public static EventSelectDayOfWeekButton Create(Transform parent)
        {
            const string path = "Prefabs/UI/QuestSelect/EventQuest/EventSelectDayOfWeekButton";
            var go = GameObject.Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<EventSelectDayOfWeekButton>();
        }

        public IObservable<EventQuestGroupDTO> OnClick => btn.OnClickAsObservable().Select(_ => dto);

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void SetData(EventQuestGroupDTO dto, DateTime now)
        {
            this.dto = dto;

            this.eventBanner.banner.Value = dto.mEvent.banner_img;

            var content = EventDaily.Get(dto.mEvent.event_id);
            this.txtDescription.text = content.description;

            // Time left is always shown, since the countdown runs to the next day's start rather
            // than to an event end.
            this.timeLeft.SetActive(true);
            // 残り時間計算
            var elapsed = now.AddDays(1).Date - now;
            // now.AddDays(1).Date is the coming midnight, so at 21:30 the span is 2h30m and the
            // hours branch shows 2 and 30. Minutes are padded to two digits, so 5 becomes 05.
            if (elapsed.TotalDays > 1)
            {
                this.txtTimeLeft.text = WordManager.GetWordFormat("msg_day_left", (int)elapsed.TotalDays);
            }
            else
            {
                this.txtTimeLeft.text = WordManager.GetWordFormat("msg_day_hour_minutes", elapsed.Hours, elapsed.Minutes.ToString("D2"));
            }
        }
    }
}
