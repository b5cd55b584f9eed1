/*
 * Header title whose frame widens to fit the text, never narrower than frameMinSize.
 */
using System;
using UniRx;
using UnityEngine;


namespace Jallalio.Home.UI
{
    public class HeaderTitle : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private UnityEngine.UI.Text txtTitle = null;

        [SerializeField]
        private RectTransform rectFrame = null; 

        [SerializeField]
        private RectTransform rectText = null;

        [SerializeField]
        private int frameMinSize = 514;

        [SerializeField]
        private int frameAddSize = 200;

        [SerializeField]
        private Animator animator = null;

        private IDisposable resizeDisposable;

        public void SetActive(bool active)
        {
            if (active)
            {
                // Turning the root off before on makes it go through activation even when it was
                // already active, before the UIswitching bool is set.
                this.root.SetActive(false);
                this.root.SetActive(true);
                this.animator.SetBool("UIswitching",true);
            }
            else
            {
                this.root.SetActive(false);
            }
        }

        public void SetTitle(string text)
        {
            this.txtTitle.text = text;
            // Cancels a resize still waiting from an earlier call, so only the latest title sizes
            // the frame.
            this.resizeDisposable.DisposeSafe();
            this.resizeDisposable = Observable.NextFrame().Subscribe(_ =>
            {
                // Measured a frame after the text changes, so the text rect has had time to
                // update; with the defaults, width 400 gives max(514, 600) = 600 and width 250
                // gives 514.
                var width = Math.Max(frameMinSize, rectText.sizeDelta.x + frameAddSize);
                rectFrame.sizeDelta = new Vector2(width, rectFrame.sizeDelta.y);
            });
        }

        void OnDestroy()
        {
            resizeDisposable.DisposeSafe();
        }
    }
}
