/*
 * Shows a normal gacha page: a background, a logo and two unit panels that take turns displaying
 * the pickup unit. Init binds a model and, on wide screen aspects, shifts the logo and detail
 * area. ChangeFeatureUnit shows the first feature instantly in the first panel. For later features
 * it runs a coroutine that hides the current panel, shows the other one and swaps their roles.
 * ResetFeature returns it to the instant path.
 */
using System.Collections;
using Jallalio.Home.Gacha.Model;
using UniRx;
using UnityEngine;
using DG.Tweening;

namespace Jallalio.Home.Gacha.UI
{
    /// <summary>
    /// Viewクラス
    /// </summary>
    public class NormalGachaView : MonoBehaviour
    {
        [SerializeField]
        private GameObject root;

        [SerializeField]
        private Background bg;

        [SerializeField]
        private GachaLogo logo;

        [SerializeField] public GachaUnitDetail unitDetail1;

        [SerializeField] public GachaUnitDetail unitDetail2;

        [SerializeField] public NormalGachaDetail gachaDetail;

        // IPhoneX以降でGachaDetailのPositionを調整する
        [SerializeField]
        public RectTransform rectLogAndGachaDetail;

        /// <summary>
        /// Null until the first feature arrives and again after ResetFeature; that null selects the
        /// instant path in ChangeFeatureUnit.
        /// </summary>
        private GachaUnitDetail currentUnitDetail;
        private GachaUnitDetail nextUnitDetail;

        private Coroutine changeFeatureCoroutine;

        /// <summary>
        /// Captured only once, so repeated Init calls shift from the original position instead of
        /// piling shifts on top of each other.
        /// </summary>
        private Vector2? defaultLogAndGachaDetailPosition;

        public static NormalGachaView Create()
        {
            // Instantiates a new copy of the prefab on each call.
            var go = Instantiate(ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/NormalGacha"));
            var ret = go.GetComponent<NormalGachaView>();
            return ret;
        }

        public NormalGachaModel GachaModel { get; private set; }

        public void SetActive(bool active)
        {
            // Toggles the root object, not this component's own GameObject.
            root.SetActive(active);
        }

        public void Init(NormalGachaModel GachaModel)
        {
            if (CanvasManager.Instance.UIAspect == AspectType.IPhoneX
                || CanvasManager.Instance.UIAspect == AspectType.AndroidWide)
            {
                // Example: a default x of 0 and a distance of 40 gives an x of -40 on every Init.
                float dis = CanvasManager.Instance.DistanceCanvasAndUIArea;
                if (defaultLogAndGachaDetailPosition == null)
                {
                    defaultLogAndGachaDetailPosition = rectLogAndGachaDetail.anchoredPosition;
                }
                var basePos = defaultLogAndGachaDetailPosition.Value;
                rectLogAndGachaDetail.anchoredPosition = new Vector2(
                    basePos.x - dis, basePos.y);
            }
            
            this.GachaModel = GachaModel;
            
            // Both load subscriptions end when this GameObject is destroyed.
            bg.LoadBG(GachaModel.BackgroundId)
                .Subscribe()
                .AddTo(gameObject);

            logo.SetImage(GachaModel.GachaId)
                .Subscribe()
                .AddTo(gameObject);
        }

        /// <summary>
        /// 演出付きでユニット詳細情報を入れ替える
        /// </summary>
        public void ChangeFeatureUnit(GachaFeatureModel feature)
        {
            if (currentUnitDetail == null)
            {
                currentUnitDetail = unitDetail1;
                currentUnitDetail.SetData(feature);
                currentUnitDetail.InImmediate();

                nextUnitDetail = unitDetail2;
                nextUnitDetail.OutImmediate();
                return;
            }

            // The roles are swapped only at the end of the coroutine, so stopping an unfinished
            // change leaves current and next as they were, and the new change starts from the same
            // pair.
            if (changeFeatureCoroutine != null)
            {
                StopCoroutine(changeFeatureCoroutine);
            }

            changeFeatureCoroutine = StartCoroutine(ChangeFeatureUnitCore(feature));
        }

        /// <summary>
        /// ユニット詳細情報をリセットする
        /// </summary>
        public void ResetFeature()
        {
            // The next ChangeFeatureUnit takes the instant path and sets both panels directly.
            currentUnitDetail = null;
            if (changeFeatureCoroutine != null)
            {
                StopCoroutine(changeFeatureCoroutine);
            }
        }

        /// <summary>
        /// Fills the hidden panel first, then plays the out and in animations one after the other,
        /// not at the same time.
        /// </summary>
        private IEnumerator ChangeFeatureUnitCore(GachaFeatureModel feature)
        {
            // 次のユニットを表示準備
            nextUnitDetail.SetData(feature);

            // 現在表示のユニットを消す
            yield return currentUnitDetail.Out().StartAsCoroutine();
            // 次のユニットを表示開始
            yield return nextUnitDetail.In().StartAsCoroutine();

            // After the swap, the panel just shown becomes current and the hidden one is reused
            // for the next feature.
            var tmp = currentUnitDetail;
            currentUnitDetail = nextUnitDetail;
            nextUnitDetail = tmp;
        }
    }
}
