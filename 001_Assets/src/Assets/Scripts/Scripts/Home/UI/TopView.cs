/*
 * View for the home top screen. Show and Hide toggle its root, SetActiveDots toggles the top and
 * bottom dot images together, and UnitArea is exposed to callers. A stored fade tween is killed
 * when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Top.UI
{
    public class TopView : ViewBase
    {
        [SerializeField] private GameObject root = null;
        [SerializeField] private UnitArea unitArea = null;
        [SerializeField] private Image imgDotsTop = null;
        [SerializeField] private Image imgDotsBottom = null;

        private Tweener fadeTweener;

        public UnitArea UnitArea => unitArea;

        public override void Show()
        {
            root.gameObject.SetActive(true);
        }

        public override void Hide()
        {
            root.gameObject.SetActive(false);
        }

        public void SetActiveDots(bool active)
        {
            imgDotsTop.gameObject.SetActive(active);
            imgDotsBottom.gameObject.SetActive(active);
        }

        private void DisposeTweener()
        {
            if (fadeTweener != null)
            {
                // Kill(false) stops the tween without completing it.
                fadeTweener.Kill(false);
                fadeTweener = null;
            }
        }

        private void OnDestroy()
        {
            DisposeTweener();
        }
    }
}
