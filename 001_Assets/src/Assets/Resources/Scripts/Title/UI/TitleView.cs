/*
 * Holds serialized references to the title screen's objects, exposes each button's clicks as a
 * UniRx stream, and gives the presenter simple show, hide and text setters. Tap-to-start pulses
 * with an endless DOTween yoyo fade that is killed before every visibility change, so only one
 * tween runs at a time. The menu opens and closes by inverting the Animator's Open bool, and
 * StartTitleAnimation goes to the TitleImage singleton instead of a serialized field.
 */
using DG.Tweening;
using Jallalio.UI;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Title.UI
{
    public class TitleView : MonoBehaviour
    {
        // タイトル画像
        [SerializeField] private GameObject root = null;

        // Tap To Start
        [SerializeField] private Image txtTapToStart = null;

        // タイトル画像　タップ
        [SerializeField] private ButtonEx btnTitleImage = null;

        // メニューボタン
        [SerializeField] private GameObject menuRoot = null;
        [SerializeField] private ButtonEx btnMenu = null;
        [SerializeField] private Animator menuAnimator = null;

        [SerializeField] private Image imgCopyright = null;
        [SerializeField] private GameObject imgCRI = null;
        [SerializeField] private ButtonEx btnNotice = null;
        [SerializeField] private ButtonEx btnContact = null;
        [SerializeField] private ButtonEx btnTransfer = null;
        [SerializeField] private ButtonEx btnRelation = null;
        [SerializeField] private ButtonEx btnClearCache = null;
        [SerializeField] private ButtonEx btnAllDownload = null;

        [SerializeField] private Text txtAppVersion = null;
        [SerializeField] private Text txtUserId = null;

        private Tweener twineerTapToStart;

        /// <summary>
        /// Each property read returns the button's click stream; the presenter subscribes and owns
        /// the lifetimes.
        /// </summary>
        public IObservable<Unit> OnClickMenu => btnMenu.OnClickAsObservable();
        public IObservable<Unit> OnClickTitleImage => btnTitleImage.OnClickAsObservable();
        public IObservable<Unit> OnClickInfo => btnNotice.OnClickAsObservable();
        public IObservable<Unit> OnClickContact => btnContact.OnClickAsObservable();
        public IObservable<Unit> OnClickTransfer => btnTransfer.OnClickAsObservable();
        public IObservable<Unit> OnClickRelation => btnRelation.OnClickAsObservable();
        public IObservable<Unit> OnClickClearCache => btnClearCache.OnClickAsObservable();
        public IObservable<Unit> OnClickAllDownload => btnAllDownload.OnClickAsObservable();

        /// <summary>
        /// アクティブ設定
        /// </summary>
        /// <param name="active"></param>
        public void SetActive(bool active)
        {
            // Affects only root; the other serialized objects are toggled by their own setters.
            root.SetActive(active);
        }

        /// <summary>
        /// タイトルアニメーション開始
        /// </summary>
        public void StartTitleAnimation()
        {
            // Goes through the static TitleImage.Instance, so that instance must exist before the
            // presenter starts the animation.
            TitleImage.Instance.StartAnimation();
        }

        public void SetActiveCopyright(bool active)
        {
            imgCopyright.gameObject.SetActive(active);
        }

        public void SetActiveCRILogo(bool active)
        {
            imgCRI.SetActive(active);
        }

        public void SetActiveTapToStart(bool active)
        {
            txtTapToStart.gameObject.SetActive(active);

            // Any running tween is killed first, so calling this with true twice does not leave
            // two fades on the image.
            KillTapToStartAnimation();
            if (active)
            {
                // DOFade starts from the image's current alpha, so a tween killed mid-fade and
                // restarted loops between that partial alpha and 0 over one second each way.
                twineerTapToStart = txtTapToStart
                .DOFade(0f, 1.0f).SetEase(Ease.InSine)
                .SetLoops(-1, LoopType.Yoyo);
            }
        }

        public void SetActiveUserId(bool active)
        {
            txtUserId.gameObject.SetActive(active);
        }

        public void SetUserId(string userId)
        {
            txtUserId.text = userId;
        }

        public void SetActiveAppVersion(bool active)
        {
            txtAppVersion.gameObject.SetActive(active);
        }

        public void SetAppVersion(string appVersion)
        {
            txtAppVersion.text = appVersion;
        }

        public void SetActiveMenu(bool active)
        {
            menuRoot.SetActive(active);
        }

        public void SwitchMenu()
        {
            // Reads the Animator's current Open value and writes its inverse; the Animator must
            // have a bool parameter with that name.
            var isOpen = menuAnimator.GetBool("Open");
            menuAnimator.SetBool("Open", !isOpen);
        }

        // Tap To Startアニメーションを止める
        private void KillTapToStartAnimation()
        {
            if (twineerTapToStart != null)
            {
                // Kill(false) stops the tween without jumping to its end value, so the alpha stays
                // wherever it was.
                twineerTapToStart.Kill(false);
                twineerTapToStart = null;
            }
        }
    }
}
