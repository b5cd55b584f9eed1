/*
 * Top-level view for a step-up gacha. Create instantiates the prefab without a parent. Init
 * adjusts the layout for wide aspects, stores the model and starts the background, logo and unit
 * image loads, each subscribed with its lifetime tied to this GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using Jallalio.Home.Gacha.Model;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    public class StepupGachaView : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Background bg;
        [SerializeField] GachaLogo logo;
        [SerializeField] StepupUnitImage unitImage;
        [SerializeField] ButtonEx btnFeatureDetail;
        [SerializeField] public StepupGachaDetail gachaDetail;
        [SerializeField] public RectTransform rectLogAndGachaDetail;
        Vector2? defaultLogAndGachaDetailPosition;

        public static StepupGachaView Create()
        {
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/StepupGacha");
            var go = UnityEngine.Object.Instantiate(prefab);
            var ret = go.GetComponent<StepupGachaView>();
            return ret;
        }

        public StepupGachaModel GachaModel { get; private set; }

        public IObservable<Unit> OnClickFeatureDetail
        {
            get { return btnFeatureDetail.OnClickAsObservable(); }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public bool IsActive()
        {
            // activeInHierarchy is false when any ancestor is inactive, even if root itself is
            // active.
            return root.activeInHierarchy;
        }

        public void Init(StepupGachaModel GachaModel)
        {
            if (CanvasManager.Instance.UIAspect == AspectType.IPhoneX ||
                CanvasManager.Instance.UIAspect == AspectType.AndroidWide)
            {
                // ログと詳細の位置を修正
                float distance = CanvasManager.Instance.DistanceCanvasAndUIArea;
                // The default position is captured only on the first adjusted Init, so repeated
                // calls shift from the same origin instead of accumulating. Example: default (100,
                // 50) with distance 44 gives (56, 50) every time.
                if (defaultLogAndGachaDetailPosition == null)
                {
                    defaultLogAndGachaDetailPosition = rectLogAndGachaDetail.anchoredPosition;
                }
                rectLogAndGachaDetail.anchoredPosition = new Vector2(
                    defaultLogAndGachaDetailPosition.Value.x - distance,
                    defaultLogAndGachaDetailPosition.Value.y
                );
                // キャラクターの位置を修正
                RectTransform imgRectTransform = unitImage.GetComponent<RectTransform>();
                // The unit image is moved right by the same distance; on other aspects, its
                // position is left as the prefab set it.
                imgRectTransform.anchoredPosition = new Vector2(distance, 0);
            }

            // The parameter shares the property's name, so this. selects the property.
            this.GachaModel = GachaModel;

            // AddTo(gameObject) disposes each load subscription when this GameObject is destroyed.
            bg.LoadBG(GachaModel.BackgroundId)
                .Subscribe()
                .AddTo(gameObject);

            logo.SetImage(GachaModel.GachaId)
                .Subscribe()
                .AddTo(gameObject);

            unitImage.SetImage(GachaModel.GachaId)
                .Subscribe()
                .AddTo(gameObject);
        }

        public void SetActiveFeatureDetailButton(bool active)
        {
            btnFeatureDetail.gameObject.SetActive(active);
        }

    }
}
