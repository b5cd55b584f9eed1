/*
 * Keeps a second touch guard meant to sit under popups, built the same way as a prefab singleton
 * that persists across scenes. A tap calls PopupManager.CloseByTouchGuardUnderPopup, and the click
 * stream is also exposed through OnClick. Show uses sorting order -1 on the overlay layer, so
 * within that layer it renders below canvases at order 0 or higher.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public class TouchGuardUnderPopup : MonoBehaviour
    {
        static TouchGuardUnderPopup instance;

        [SerializeField]
        Canvas canvas;

        [SerializeField]
        ButtonEx btn;

        public static TouchGuardUnderPopup Instance {
            get {
                if (instance == null) {
                    // Awake of the instantiated prefab sets instance, so this getter returns
                    // non-null right after Create.
                    Create();
                }
                return instance;
            }
        }

        static TouchGuardUnderPopup Create() {
            var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/TouchGuardUnderPopup");
            var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            return go.GetComponent<TouchGuardUnderPopup>();
        }

        public IObservable<Unit> OnClick {
            get {
                // Each read returns a new stream from the button; outside subscribers must manage
                // their own lifetime.
                return this.btn.OnClickAsObservable();
            }
        }

        public static bool IsShown {
            get {
                // Checks the field directly so that asking does not instantiate the prefab.
                if (instance == null) {
                    return false;
                }
                return Instance.gameObject.activeSelf;
            }
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);

            instance = this;
            Hide();

            OnClick.Subscribe(_ => {

                PopupManager.CloseByTouchGuardUnderPopup();

            }).AddTo(this);
        }

        public void Show()
        {
            this.canvas.worldCamera = CanvasManager.Instance.UICamera;
            this.canvas.sortingLayerID = CanvasManager.Instance.OverlayCanvas.sortingLayerID;
            // Order -1 places this guard beneath popups on the same layer, whereas TouchGuard uses
            // 1 to sit above them.
            this.canvas.sortingOrder = -1;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        void OnDestroy() {
            instance = null;
        }
    }
}
