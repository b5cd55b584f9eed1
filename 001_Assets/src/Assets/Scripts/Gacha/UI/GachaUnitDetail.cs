/*
 * Shows one featured unit's portrait, names, style and rarity icons and a detail button, and
 * animates the panel in and out. SetData fills the widgets, either from a feature model or from
 * raw values. In and Out first stop any running tweens. They then start a canvas fade plus two
 * horizontal slides, one for the still image and one for the detail block, timed by the inspector
 * parameter classes. Each returns an observable that fires once after the longest of those
 * durations. The immediate variants skip tweening and set alpha and positions directly; all four,
 * and OnDestroy, share the three tween fields.
 */
using System;
using Jallalio.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaUnitDetail : MonoBehaviour
    {
        #region private field

        [SerializeField]
        private GameObject root;

        [SerializeField]
        private StyleIconImage imgStyle;

        [SerializeField]
        private RarityIconImage imgRarity;

        [SerializeField]
        private Text txtUnitNickName;

        [SerializeField]
        private Text txtUnitName;

        [SerializeField]
        private ButtonEx btnDetail;

        [SerializeField]
        private GachaFeatureUnitImage unitImage;

        [SerializeField]
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Slid along X between stillAnimParam's hide and show positions.
        /// </summary>
        [SerializeField]
        private RectTransform stillMoveTarget;

        /// <summary>
        /// Slid along X between detailAnimParam's hide and show positions; its Y is never changed
        /// by this class.
        /// </summary>
        [SerializeField]
        private RectTransform detailMoveTarget;

        [SerializeField]
        private Animator animator;

        [Header("アニメーションパラメータ----------------------")]
        [SerializeField]
        private StillAnimParam stillAnimParam;
        [SerializeField]
        private FadeAnimParam fadeAnimParam;
        [SerializeField]
        private DetailAnimParam detailAnimParam;
        #endregion
        #region private field
        /// <summary>
        /// Timing for the still image slide, editable in the inspector; values set there replace
        /// these defaults, and showPosX, showDelayTimeSec and hideDelayTimeSec default to 0.
        /// </summary>
        [Serializable]
        private class StillAnimParam
        {
            // 出現時
            // 出現X座標
            public float showPosX;
            public float showTimeSec = 0.5f;
            public Ease showEase = Ease.InOutExpo;
            public float showDelayTimeSec;

            // 消える時
            public float hidePosX = -750f;
            public float hideTimeSec = 0.5f;
            public Ease hideEase = Ease.InOutExpo;

            public float hideDelayTimeSec;
        }

        [Serializable]
        private class FadeAnimParam
        {
            // フェード時間
            public float fadeOutTimeSec = 0.5f;
            public Ease fadeOutEase = Ease.InOutExpo;

            public float fadeInTimeSec = 0.5f;
            public Ease fadeInEase = Ease.InOutExpo;
        }

        /// <summary>
        /// Unlike the still slide, the detail slide waits 0.5 seconds before appearing by default,
        /// so it starts moving after the still image has begun its slide.
        /// </summary>
        [Serializable]
        private class DetailAnimParam
        {
            // 出現時
            // 出現X座標
            public float showPosX = 41f;
            public float showTimeSec = 0.5f;
            public Ease showEase = Ease.InOutExpo;
            public float showDelayTimeSec = 0.5f;

            // 消える時
            public float hidePosX = -750f;
            public float hideTimeSec = 0.5f;
            public Ease hideEase = Ease.InOutExpo;

            public float hideDetayTimeSec;
        }
        #endregion
        #region private field

        /// <summary>
        /// Handles to the running tweens, kept so that a new animation or destruction of the object
        /// can kill them first.
        /// </summary>
        private Tweener fadeTwinner;
        private Tweener stillAnimTwinner;
        private Tweener detailAnimTwinner;

        #endregion
        #region public property

        /// <summary>
        /// ルートオブジェクトを取得する
        /// </summary>
        public GameObject Root
        {
            get { return root; }
        }

        /// <summary>
        /// 詳細ボタンが押下されたことを通知する
        /// </summary>
        public IObservable<Unit> OnClickDetail
        {
            // Each read calls OnClickAsObservable again, so every subscriber gets its own
            // subscription and is responsible for disposing it.
            get { return btnDetail.OnClickAsObservable(); }
        }

        #endregion
        #region public method
        /// <summary>
        /// ユニット情報をセットする
        /// </summary>
        /// <param name="feature"></param>
        public void SetData(Model.GachaFeatureModel feature)
        {
            // Pulls the unit id and the master unit's name, nickname, style and rarity out of the
            // feature and forwards them to the raw-value overload.
            SetData(feature.UnitId, feature.MasterUnit.Name, feature.MasterUnit.nickname, feature.MasterUnit.style, feature.MasterUnit.rarity);
        }

        /// <summary>
        /// 生データを元にユニット情報をセットする
        /// </summary>
        /// <param name="unitId"></param>
        /// <param name="unitName"></param>
        /// <param name="unitNickName"></param>
        /// <param name="style"></param>
        /// <param name="rarity"></param>
        public void SetData(int unitId, string unitName, string unitNickName, int style, int rarity)
        {
            unitImage.SetUnit(unitId);
            txtUnitNickName.text = unitNickName;
            txtUnitName.text = unitName;
            // Style and rarity are written into Value properties on the icon components rather
            // than set on any image here.
            imgStyle.style.Value = style;
            imgRarity.rarity.Value = rarity;
        }

        /// <summary>
        /// フェードアウトアニメーション
        /// </summary>
        public IObservable<Unit> Out()
        {
            // Stopping earlier tweens first keeps an interrupted In from continuing to drive the
            // same alpha and positions this Out is animating.
            KillTwinner();

            fadeTwinner = canvasGroup.DOFade(0, fadeAnimParam.fadeOutTimeSec).SetEase(fadeAnimParam.fadeOutEase);
            stillAnimTwinner =
                stillMoveTarget.DOAnchorPosX(stillAnimParam.hidePosX, stillAnimParam.hideTimeSec).SetEase(stillAnimParam.hideEase)
                .SetDelay(stillAnimParam.hideDelayTimeSec);

            detailAnimTwinner =
                detailMoveTarget.DOAnchorPosX(detailAnimParam.hidePosX, detailAnimParam.hideTimeSec).SetEase(detailAnimParam.hideEase)
                .SetDelay(detailAnimParam.hideDetayTimeSec);

            // The wait covers the slowest part; with the defaults the fade takes 0.5, the still
            // slide 0.5 + 0 and the detail slide 0.5 + 0, so sec is 0.5.
            var sec = Mathf.Max(
                fadeAnimParam.fadeOutTimeSec,
                stillAnimParam.hideTimeSec + stillAnimParam.hideDelayTimeSec,
                detailAnimParam.hideTimeSec + detailAnimParam.hideDetayTimeSec);

            // The delay begins when the result is subscribed, while the tweens above are already
            // running from this call, so subscribe right away to keep the two in step.
            return Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(sec));
        }

        /// <summary>
        /// フェードインアニメーション
        /// </summary>
        public IObservable<Unit> In()
        {
            KillTwinner();

            fadeTwinner = canvasGroup.DOFade(1, fadeAnimParam.fadeInTimeSec).SetEase(fadeAnimParam.fadeInEase);

            stillAnimTwinner =
                stillMoveTarget.DOAnchorPosX(stillAnimParam.showPosX, stillAnimParam.showTimeSec).SetEase(stillAnimParam.showEase)
                .SetDelay(stillAnimParam.showDelayTimeSec);

            detailAnimTwinner =
                detailMoveTarget.DOAnchorPosX(detailAnimParam.showPosX, detailAnimParam.showTimeSec).SetEase(detailAnimParam.showEase)
                .SetDelay(detailAnimParam.showDelayTimeSec);

            // With the defaults the detail slide dominates: 0.5 plus its 0.5 delay gives 1.0
            // seconds, against 0.5 for the fade and the still slide.
            var sec = Mathf.Max(
                fadeAnimParam.fadeInTimeSec,
                stillAnimParam.showTimeSec + stillAnimParam.showDelayTimeSec,
                detailAnimParam.showTimeSec + detailAnimParam.showDelayTimeSec);

            // The animator trigger is set only here; InImmediate does not set it.
            animator.SetTrigger("UnitIn");

            return Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(sec));
        }

        /// <summary>
        /// 瞬間的に非表示にする
        /// </summary>
        public void OutImmediate()
        {
            KillTwinner();

            canvasGroup.alpha = 0;
            // The still target's Y is reset to 0, while the detail target keeps its current Y.
            stillMoveTarget.anchoredPosition = new Vector2(stillAnimParam.hidePosX, 0);
            detailMoveTarget.anchoredPosition = new Vector2(detailAnimParam.hidePosX, detailMoveTarget.anchoredPosition.y);
        }

        /// <summary>
        /// 瞬間的に表示にする
        /// </summary>
        public void InImmediate()
        {
            KillTwinner();

            canvasGroup.alpha = 1;
            stillMoveTarget.anchoredPosition = new Vector2(stillAnimParam.showPosX, 0);
            detailMoveTarget.anchoredPosition = new Vector2(detailAnimParam.showPosX, detailMoveTarget.anchoredPosition.y);
        }

        /// <summary>
        /// Kills each stored tween that was ever created; the fields are not cleared afterwards.
        /// </summary>
        private void KillTwinner()
        {
            if (fadeTwinner != null) fadeTwinner.Kill();
            if (stillAnimTwinner != null) stillAnimTwinner.Kill();
            if (detailAnimTwinner != null) detailAnimTwinner.Kill();
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
        #endregion
        /// <summary>
        /// Stops the tweens so they do not keep driving components of a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            KillTwinner();
        }
    }
}
