/*
 * Keeps a full-screen touch guard as a scene-persistent singleton that is instantiated from a
 * prefab on first use. Awake registers the instance, hides it and routes a tap to
 * PopupManager.CloseByTouchGuard. Show places the canvas on the UI camera and the overlay sorting
 * layer at order 1 before activating it.
 */
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public class TouchGuard : MonoBehaviour
    {
        static TouchGuard instance;

        [SerializeField]
        Canvas canvas;

        [SerializeField]
        Jallalio.UI.ButtonEx btn;

        public static TouchGuard Instance {
            get {
                if (instance == null) {
                    // Create's return value is ignored; instance is set by Awake, which runs
                    // during Instantiate.
                    Create();
                }
                return instance;
            }
        }

        static TouchGuard Create() {
            var prefab = ResourceLoader.Load<Object>("Prefabs/UI/Common/TouchGuard");
            var go = Object.Instantiate(prefab) as GameObject;
            return go.GetComponent<TouchGuard>();
        }

        public static bool IsShown {
            get {
                // Reports false without creating the guard when none exists yet.
                if (instance == null) {
                    return false;
                }
                return Instance.gameObject.activeSelf;
            }
        }

        void Awake()
        {
            // The guard survives scene loads, so one instance serves the whole game until it is
            // destroyed.
            DontDestroyOnLoad(gameObject);

            instance = this;
            Hide();

            btn.OnClickAsObservable().Subscribe(_ =>
            {
                UI.PopupManager.CloseByTouchGuard();
            }).AddTo(this);
        }

        public void Show()
        {
            canvas.worldCamera = CanvasManager.Instance.UICamera;
            canvas.sortingLayerID = CanvasManager.Instance.OverlayCanvas.sortingLayerID;
            canvas.sortingOrder = 1;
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
