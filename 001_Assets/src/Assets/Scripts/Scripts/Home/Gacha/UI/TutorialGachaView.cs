/*
 * Shows the tutorial gacha screen. Create instantiates the prefab. Init adjusts the layout for
 * wide screens, loads the background, logo and unit image, and fills the detail panel with the
 * execute buttons. It then starts the tutorial adventure. The adventure coroutine blocks touches
 * while the script loads, then waits until the presenter's end callback fires; the presenter is
 * disposed together with the view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using Jallalio.Home.Gacha.UI;
using Jallalio.Adv;
using Jallalio.UI;

namespace Jallalio.Home.Gacha
{
    public class TutorialGachaView : ViewBase
    {
        [SerializeField] private Background bg = null;
        [SerializeField] private Jallalio.Home.Gacha.UI.GachaLogo logo = null;
        [SerializeField] private TutorialGachaUnitImage unitImage = null;
        [SerializeField] public NormalGachaDetail gachaDetail = null;
        [SerializeField] public RectTransform rectLogAndGachaDetail = null;
        private Vector2? defaultLogAndGachaDetailPosition;

        private GachaUnitDetail currentUnitDetail;

        private AdvPresenter advPresenter;

        public static TutorialGachaView Create()
        {
            var path = "Prefabs/UI/Gacha/TutorialGacha";
            return UICreator.CreatePage<TutorialGachaView>(path);
        }

        public void Init(int gachaId, int bgId, string header, string description, NormalGachaDetailModel[] models)
        {
            // スマホ端末の場合ログロとガチャURLのx座標を修正
            if (CanvasManager.Instance.UIAspect == AspectType.IPhoneX || CanvasManager.Instance.UIAspect == AspectType.AndroidWide)
            {
                var canvasPosX = CanvasManager.Instance.DistanceCanvasAndUIArea;

                // The first position is cached so that calling Init again recomputes from it
                // instead of shifting further; for example, default x 100 and distance 40 give 60
                // on every call.
                if (defaultLogAndGachaDetailPosition == null)
                {
                    defaultLogAndGachaDetailPosition = rectLogAndGachaDetail.anchoredPosition;
                }
                // The detail block moves left and the unit image right by the same canvas-to-UI
                // distance.
                rectLogAndGachaDetail.anchoredPosition = new Vector2(defaultLogAndGachaDetailPosition.Value.x - canvasPosX, defaultLogAndGachaDetailPosition.Value.y);
                var rectUnit = unitImage.GetComponent<RectTransform>();
                rectUnit.anchoredPosition = new Vector2(canvasPosX, 0);
            }

            // AddTo(gameObject) ends these loads if the view object is destroyed first.
            bg.LoadBG(bgId).Subscribe().AddTo(gameObject);
            logo.SetImage(gachaId).Subscribe().AddTo(gameObject);
            unitImage.SetImage(gachaId).Subscribe().AddTo(gameObject);

            gachaDetail.SetDeatail(header, description);
            gachaDetail.SetTerm(false, null);
            gachaDetail.SetExecuteButtons(models);

            StartCoroutine(PlayAdv());
        }

        IEnumerator PlayAdv()
        {
            // チュートリアルアドベンチャーを再生する
            gameObject.SetActive(true);
            TouchGuard.Instance.Show();
            CancellationToken cancellationToken = CancellationToken.None;
            var isAdvEnded = false;
            // The end callback only sets the flag that the wait below polls.
            advPresenter = new AdvPresenter(() => isAdvEnded = true, CanvasManager.Instance.PageParentExclXGA);
            yield return advPresenter.LoadAdvAsync("Tutorial/t_005").ToYieldInstruction(cancellationToken);
            TouchGuard.Instance.Hide();

            advPresenter.ShowMenu(false);
            if (cancellationToken.IsCancellationRequested)
                yield break;

            // The coroutine finishes only after the adventure reports that it has ended.
            yield return new WaitUntil(() => isAdvEnded);
        }

        private void OnDestroy()
        {
            advPresenter.Dispose();
        }
    }
}
