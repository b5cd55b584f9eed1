/*
 * One place on the event map. Create instantiates its prefab under a parent. SetData reads the DTO
 * to set visibility, the place image, the lock circle icons, the balloon type and the balloon
 * height. OnClick emits the square's DTO on each button click. SetUnit and OnDestroy keep at most
 * one spawned spine unit reference and destroy it when it is cleared or when the place goes away.
 * EventQuestMap.SetUnit relies on calling SetUnit(null) on every square before placing a new unit,
 * since placing does not remove the previous one.
 */
using System;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    // 配置するエリアのクラス
    public class EventQuestMapPlace : MapSquareBase<EventQuestMapPlaceDTO>
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private ButtonEx button;
        [SerializeField]
        private Transform spineUnitPrent;
        [SerializeField]
        private PlaceConditionBalloon balloon;
        [SerializeField]
        private PlaceImage placeImage;
        [SerializeField]
        private Image imgCircleLock;
        [SerializeField]
        private Image imgCircleUnlock;
        

        private MenuSpineUnit menuSpineUnit;

        #region Create

        public static EventQuestMapPlace Create(Transform parent)
        {
            var path = "Prefabs/UI/QuestSelect/EventQuest/EventQuestMapPlace";
            var obj = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;

            // 親設定
            obj.transform.SetParent(parent, false);

            return obj.GetComponent<EventQuestMapPlace>();
        }

        #endregion

        #region 自身の状態情報

        /// <summary>
        /// The DTO is read when the click fires, so a later SetData changes what is emitted.
        /// </summary>
        public IObservable<EventQuestMapPlaceDTO> OnClick { get { return button.OnClickAsObservable().Select(_ => DTO); } }

        #endregion

        #region セットアップ

        public override void SetData(EventQuestMapPlaceDTO dto)
        {
            base.SetData(dto);

            root.SetActive(dto.IsView);

            // 表示する画像情報をセット
            // 初めの場所はミッション名で表示されているので記載しない
            var isFirstSquare = dto.mEventMapPlace.object_id == 0;
            if (isFirstSquare)
            {
                // The second argument is the locked state, which is the inverse of IsRelease.
                placeImage.SetData(null, !dto.IsRelease);
            }
            else
            {
                placeImage.SetData(dto.mEventMapPlace.object_id, !dto.IsRelease);
            }

            // 丸アイコンをセット
            imgCircleUnlock.gameObject.SetActive(dto.IsRelease);
            imgCircleLock.gameObject.SetActive(!dto.IsRelease);

            // Not released wins over everything, then Complete beats Clear. A released place that
            // is both complete and clear shows Complete, and a released place that is neither
            // shows None.
            var balloonType = PlaceConditionBalloon.BalloonType.None;
            if (!dto.IsRelease)
            {
                balloonType = PlaceConditionBalloon.BalloonType.Unknown;
            }
            else if (dto.IsComplete)
            {
                balloonType = PlaceConditionBalloon.BalloonType.Complete;
            }
            else if (dto.IsClear)
            {
                balloonType = PlaceConditionBalloon.BalloonType.Clear;
            }
            balloon.SetType(balloonType);

            // バルーンの位置をセット
            if (isFirstSquare)
            {
                // The first square's balloon sits at height 60, and every other square's sits at
                // 140.
                balloon.RectTransform.anchoredPosition = new Vector2(0, 60);
            }
            else
            {
                balloon.RectTransform.anchoredPosition = new Vector2(0, 140);
            }
        }

        #endregion

        #region ユニットのセット
        public void SetUnit(int? unitId, bool isRight)
        {
            // A null id only removes the current unit, if there is one.
            if (!unitId.HasValue)
            {
                if (menuSpineUnit != null)
                {
                    Destroy(menuSpineUnit.gameObject);
                    menuSpineUnit = null;
                }
                return;
            }
            // Stores the new unit without destroying a previous one, so callers clear the square
            // first.
            menuSpineUnit = MenuSpineUnit.Create(spineUnitPrent, unitId.Value, isRight);

        }
        /// <summary>
        /// 破棄時に呼ばれる
        /// </summary>
        public void OnDestroy()
        {
            // Destroys the spawned unit together with the place.
            if (menuSpineUnit != null)
            {
                Destroy(menuSpineUnit.gameObject);
                menuSpineUnit = null;
            }
        }

        #endregion
    }
}
