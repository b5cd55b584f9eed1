/*
 * Fills a place detail window from an event map place DTO with the name, the description, a place
 * image or a placeholder, and one of two lower sections. When the place has a release item and the
 * current time is within the place's start and end, it shows the item section with owned and
 * needed counts and a release button. Otherwise it lists the release conditions, each colored by
 * whether it is met. Clicking the release button emits the DTO last passed to SetData.
 */
using System;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    public class PlaceDetailWindow : MonoBehaviour
    {
        /// <summary>
        /// Closes the color tags built by the two tag properties below.
        /// </summary>
        private const string COLOR_END_TAG = "</color>";

        [SerializeField]
        private GameObject root;
        [SerializeField]
        private Text txtName;
        [SerializeField]
        private Text txtDescription;
        [SerializeField]
        private PlaceImage placeImage;
        [SerializeField]
        private Color satisfiedColor = Color.green;
        [SerializeField]
        private Color unsatisfiedColor = Color.red;

        [SerializeField]
        private Image placeNoneImage;

        [SerializeField]
        private GameObject itemContentsParent;
        [SerializeField]
        private GameObject withoutItemContentsParent;
        [SerializeField]
        private Text txtReleaseCondition;
        [SerializeField]
        private Text txtItemRelease;
        [SerializeField]
        private Transform itemIconParent;
        [SerializeField]
        private Text txtItemHasAmount;
        [SerializeField]
        private Text txtItemNeedAmount;
        [SerializeField]
        private ButtonEx btnItemRelease;
        /// <summary>
        /// 所持アイテムが足りてない時に表示するロックアイコン
        /// </summary>
        [SerializeField]
        private GameObject itemReleaseBtnLock;

        /// <summary>
        /// Last DTO given to SetData; read when the release button is clicked.
        /// </summary>
        EventQuestMapPlaceDTO dto;

        /// <summary>
        /// Created the first time the item section shows and reused after that.
        /// </summary>
        ItemIcon itemIcon;


        /// <summary>
        /// アイテム開放ボタンがクリックされた
        /// </summary>
        public IObservable<EventQuestMapPlaceDTO> OnClickItemRelease
        {
            get
            {
                // Each read builds a new stream. The DTO is read at click time, so it reflects the
                // latest SetData call.
                return btnItemRelease.OnClickAsObservable()
                    .Select(_ => dto);
            }
        }


        string _satisfiedColorTag;
        /// <summary>
        /// 条件を満たしている
        /// </summary>
        string SatisfiedColorTag
        {
            // Built on first use from satisfiedColor and cached, so later color changes don't
            // affect it. The default green gives <color=#00FF00>.
            get
            {
                if (string.IsNullOrEmpty(_satisfiedColorTag))
                {
                    _satisfiedColorTag = string.Format("<color=#{0}>", ColorUtility.ToHtmlStringRGB(satisfiedColor));
                }
                return _satisfiedColorTag;
            }
        }

        string _unsatisfiedColorTag;
        /// <summary>
        /// 条件に満たしていない
        /// </summary>
        string UnsatisfiedColorTag
        {
            get
            {
                if (string.IsNullOrEmpty(_unsatisfiedColorTag))
                {
                    _unsatisfiedColorTag = string.Format("<color=#{0}>", ColorUtility.ToHtmlStringRGB(unsatisfiedColor));
                }
                return _unsatisfiedColorTag;
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(EventQuestMapPlaceDTO dto)
        {
            this.dto = dto;

            txtName.text = dto.mEventMapPlace.name;
            txtDescription.text = dto.mEventMapPlace.description;

            // An object id of 0 means there is no image, so the placeholder is shown instead.
            if (dto.mEventMapPlace.object_id == 0)
            {
                placeNoneImage.gameObject.SetActive(true);
                placeImage.gameObject.SetActive(false);
            }
            else
            {
                placeNoneImage.gameObject.SetActive(false);
                placeImage.gameObject.SetActive(true);

                placeImage.SetData(dto.mEventMapPlace.object_id, false);
            }

            // Both sections start hidden so that only the one chosen below is visible.
            itemContentsParent.SetActive(false);
            withoutItemContentsParent.SetActive(false);

            if (dto.ReleaseItemId.HasValue)
            {
                // An item-release place outside its period falls back to the condition list.
                var inRange = TimeEx.IsWithInPeriod(dto.mEventMapPlace.start_at, dto.mEventMapPlace.end_at);
                if (!inRange)
                {
                    ForWithoutItem(dto);
                }
                else
                {
                    ForItem(dto);
                }
            }
            else
            {
                ForWithoutItem(dto);
            }
        }

        private void ForWithoutItem(EventQuestMapPlaceDTO dto)
        {
            withoutItemContentsParent.SetActive(true);

            var conditionMsg = string.Empty;

            // Each pair is a message and a met flag. With (A, met) and (B, unmet) and the default
            // colors, this builds <color=#00FF00>･A</color> and <color=#FF0000>･B</color> on
            // separate lines.
            dto.ConditionMessageAndStatusPairList
                .ForEach(pair =>
            {
                string colorTag = pair.Item2
                    ? SatisfiedColorTag
                    : UnsatisfiedColorTag;

                conditionMsg += string.Format("{0}･{1}{2}\n",
                    colorTag, pair.Item1, COLOR_END_TAG);
            });

            // Drops the trailing newline left by the last entry; an empty list gives empty text.
            conditionMsg = conditionMsg.TrimEnd();

            txtReleaseCondition.text = conditionMsg;
        }

        private void ForItem(EventQuestMapPlaceDTO dto)
        {
            itemContentsParent.SetActive(true);

            if (itemIcon == null)
            {
                itemIcon = ItemIcon.Create(itemIconParent);
            }

            itemIcon.SetButtonEnable(false);
            itemIcon.SetData(dto.ReleaseItemId.Value);

            // A release uses one item, so the player needs at least one. Owning 0 shows 0 in the
            // unsatisfied color next to "/ 1", disables the button and shows the lock icon.
            int needAmount = 1;
            int hasAmount = LocalUser.Instance.PossessionItemAmount(dto.ReleaseItemId.Value);
            bool sufficiet = (hasAmount >= needAmount);

            txtItemRelease.text = string.Format("｢{0}｣ x {1}使用",
                dto.ReleaseItemMaster.item_name, needAmount);
            txtItemHasAmount.text = hasAmount.ToString();
            txtItemHasAmount.color = sufficiet ? satisfiedColor : unsatisfiedColor;
            txtItemNeedAmount.text = "/ " + needAmount;

            btnItemRelease.interactable = sufficiet;
            itemReleaseBtnLock.SetActive(!sufficiet);
        }
    }
}
