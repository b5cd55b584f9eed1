/*
 * Shows a caption that fades in, holds, then fades out through a DOTween sequence on a
 * CanvasGroup. On IPhoneX and AndroidWide aspects, Start stretches its width to match the default
 * canvas. Init hides it.
 */
namespace Jallalio.Adv {
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class AdvTelop : MonoBehaviour {
        [SerializeField]
        Text telopText;
        [SerializeField]
        CanvasGroup canvasGroup;

        /// <summary>
        /// 初期化
        /// </summary>
        void Start() {
            //縦のみ端まで幅を合わせるスマホの場合は、幅をTOPのCanvasに合わせる
            if (CanvasManager.Instance.UIAspect == AspectType.IPhoneX || CanvasManager.Instance.UIAspect == AspectType.AndroidWide) {
                var rectTransform = GetComponent<RectTransform>();
                var overlayRect = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>();
                // d is half the width gap. Moving the left offset by -d and the right by +d grows
                // the rect by d on each side, so a 1000-wide canvas and an 800-wide telop give d =
                // 100 and a 1000-wide telop.
                var d = (overlayRect.rect.width - rectTransform.rect.width) / 2;
                rectTransform.offsetMin = new Vector2(-d, rectTransform.offsetMin.y);
                rectTransform.offsetMax = new Vector2(d, rectTransform.offsetMax.y);
            }
        }

        /// <summary>テロップポインタを初期化</summary>
        public void Init() {
            gameObject.SetActive(false);
        }

        /// <summary>テロップの描画用関数</summary>
        public void Show(string text, float in_time, float show_time, float out_time) {
            gameObject.SetActive(true);

            telopText.text = text;
            canvasGroup.alpha = 0;

            // Steps run back to back: alpha to 1 over in_time, an empty delayed call lasting
            // show_time, then alpha to 0 over out_time. The object stays active at alpha 0
            // afterwards until Init.
            var sq = DOTween.Sequence();
            sq.Append(DOTween.To(() => canvasGroup.alpha, (float a) => { canvasGroup.alpha = a; }, 1f, in_time));
            sq.Append(DOVirtual.DelayedCall(show_time, () => { }));
            sq.Append(DOTween.To(() => canvasGroup.alpha, (float a) => { canvasGroup.alpha = a; }, 0f, out_time));

            sq.Play();
        }
    }
}
