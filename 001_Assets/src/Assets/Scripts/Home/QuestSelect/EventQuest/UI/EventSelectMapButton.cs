/*
 * A prefab-backed list button for one event quest group: Create instantiates it under a parent,
 * SetData fills in the banner, term text and remaining time from the group's event record, and
 * OnClick reports which group was tapped. The click stream emits the dto property, so SetData has
 * to run before clicks carry a group.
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
    public class EventSelectMapButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private EventBannerImage eventBanner;
        [SerializeField]
        private Text txtTerm;
        [SerializeField]
        private Jallalio.UI.ButtonEx btn;
        [SerializeField]
        private GameObject timeLeft;
        [SerializeField]
        private Text txtTimeLeft;

        public EventQuestGroupDTO dto { get; private set; }

        public static EventSelectMapButton Create(Transform parent)
        {
            const string path = "Prefabs/UI/QuestSelect/EventQuest/EventSelectMapButton";
            var go = GameObject.Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<EventSelectMapButton>();
        }

        /// <summary>
        /// Each click is mapped to the dto current at click time, not at subscription time, so a
        /// later SetData changes what existing subscribers receive.
        /// </summary>
        public IObservable<EventQuestGroupDTO> OnClick => btn.OnClickAsObservable().Select(_ => dto);

        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void SetData(EventQuestGroupDTO dto, DateTime now)
        {
            this.dto = dto;

            this.eventBanner.banner.Value = dto.mEvent.banner_img;

            // The term text uses one of three word keys: both bounds set, only an end set, or
            // neither; a start without an end falls to the empty key.
            if (dto.mEvent.start_at != null && dto.mEvent.end_at != null)
            {
                this.txtTerm.text = WordManager.GetWordFormat("event_term_start_at_end_at",
                    dto.mEvent.start_at.Value.ToString("yy/M/d"),
                    dto.mEvent.end_at.Value.ToString("yy/M/d HH:mm")
                );
            }
            else if(dto.mEvent.end_at != null)
            {
                this.txtTerm.text = WordManager.GetWordFormat("event_term_end_at", dto.mEvent.end_at.Value.ToString("yy/M/d HH:mm"));
            }
            else
            {
                this.txtTerm.text = WordManager.GetWord("event_term_empty");
            }

            if (dto.mEvent.end_at == null)
            {
                this.timeLeft.SetActive(false);
            }
            else
            {
                this.timeLeft.SetActive(true);
                // 残り時間計算
                var elapsed = dto.mEvent.end_at.Value - now;
                // More than one full day left shows whole days, truncated, so 2 days 5 hours gives
                // 2. Otherwise hours and zero-padded minutes are shown, so 23h 7m gives 23 and 07.
                // Once now is past end_at the span is negative and also lands in the hours branch.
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
}
