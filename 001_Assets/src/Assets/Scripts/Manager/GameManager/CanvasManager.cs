/*
 * CanvasManager is a scene singleton that holds the UI camera and five canvas layers (back,
 * default, front, overlay and error popup), and it hands out parents for UI objects. Most parents
 * are fitted areas supplied by uIAreaFitter; the ExclXGA variants return the canvas root instead
 * when the aspect is IPad. It also converts world positions to canvas coordinates, sets width
 * matching on canvas scalers and positions the top and bottom bands. Instance is set in Awake and
 * cleared in OnDestroy, so it is null before the scene's manager wakes.
 */
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio
{
    public class CanvasManager : MonoBehaviour
    {
        private static CanvasManager instance;
        /// <summary>
        /// Returns the instance registered in Awake; when none exists it logs an error and still
        /// returns null, so callers must handle null.
        /// </summary>
        public static CanvasManager Instance
        {
            get
            {
                if (instance == null)
                {
                    Debug.LogError("Scene上にCanvasManagerが存在しません");
                }
                return instance;
            }
        }

        #region Serialize Fields

        [SerializeField]
        private UIAreaFitter uIAreaFitter;

        [SerializeField]
        private Camera uiCamera;

        [SerializeField]
        private Canvas backCanvas;

        [SerializeField]
        private Canvas defaultCanvas;

        [SerializeField]
        private Canvas frontCanvas;

        [SerializeField]
        private Canvas overlayCanvas;

        [SerializeField]
        private Canvas errorPopupCanvas;

        [SerializeField]
        private GameObject band;

        [SerializeField]
        private RectTransform bandTop;

        [SerializeField]
        private RectTransform bandBottom;

        #endregion Serialize Fields

        #region Properties

        /// <summary>
        /// The aspect and distance are read from uIAreaFitter on each access, not cached here.
        /// </summary>
        public AspectType UIAspect {
            get { return uIAreaFitter.CurrentAspectType; }
        }

        public float DistanceCanvasAndUIArea {
            get { return uIAreaFitter.DistanceCanvasAndUIArea; }
        }

        /// <summary>
        /// Set only by ShowBand; it stays 0 until then.
        /// </summary>
        public float BandHeight { get; private set; }

        public Camera UICamera {
            get { return uiCamera; }
        }

        public Canvas BackCanvas {
            get { return backCanvas; }
        }

        public Canvas DefaultCanvas {
            get { return defaultCanvas; }
        }

        public Canvas FrontCanvas {
            get { return frontCanvas; }
        }

        public Canvas OverlayCanvas {
            get { return overlayCanvas; }
        }

        public Canvas ErrorPopupCanvas {
            get { return errorPopupCanvas; }
        }

        public Transform BackParent {
            get { return uIAreaFitter.rctBackUIArea; }
        }

        public RectTransform DefaultCanvasUIArea => uIAreaFitter.rctDefaultUIArea;

        public Transform PageParent {
            get { return uIAreaFitter.rctDefaultUIArea; }
        }

        public Transform FrontParent {
            get { return uIAreaFitter.rctFrontUIArea; }
        }

        /// <summary>
        /// PopupParent and OverlayPageParent both return the overlay area, so popups and overlay
        /// pages share one parent.
        /// </summary>
        public Transform PopupParent {
            get { return uIAreaFitter.rctOverlayUIArea; }
        }

        public Transform OverlayPageParent {
            get { return uIAreaFitter.rctOverlayUIArea; }
        }

        public Transform ErrorPopupParent {
            get { return uIAreaFitter.rctErrorPopupUIArea; }
        }

        /// <summary>
        /// For AspectType.IPad these four properties return the canvas root instead of its fitted
        /// area. The aspect is read through Instance, the registered manager, which need not be
        /// this component.
        /// </summary>
        public Transform PageParentExclXGA {
            get {
                if (Instance.UIAspect == AspectType.IPad) {
                    return defaultCanvas.transform;
                }
                else {
                    return uIAreaFitter.rctDefaultUIArea;
                }
            }
        }

        public Transform FrontParentExclXGA {
            get {
                if (Instance.UIAspect == AspectType.IPad) {
                    return frontCanvas.transform;
                }
                else {
                    return uIAreaFitter.rctFrontUIArea;
                }
            }
        }

        public Transform OverlayPageParentExclXGA {
            get {
                if (Instance.UIAspect == AspectType.IPad) {
                    return overlayCanvas.transform;
                }
                else {
                    return uIAreaFitter.rctOverlayUIArea;
                }
            }
        }

        public Transform ErrorPopupParentExclXGA {
            get {
                if (Instance.UIAspect == AspectType.IPad) {
                    return errorPopupCanvas.transform;
                }
                else {
                    return uIAreaFitter.rctErrorPopupUIArea;
                }
            }
        }

        /// <summary>
        /// Filled from DefaultCanvas on first access and cached after that.
        /// </summary>
        private RectTransform defaultCanvasRectTransform;
        public RectTransform DefaultCanvasRectTransform {
            get {
                if (defaultCanvasRectTransform == null) {
                    defaultCanvasRectTransform = DefaultCanvas.GetComponent<RectTransform>();
                }

                return defaultCanvasRectTransform;
            }
        }

        #endregion Properties

        /// <summary>
        /// Works in two steps: the world point goes to a screen point through targetCamera, then
        /// the screen point goes into the canvas's local space using the canvas's own worldCamera.
        /// The result is relative to the canvas RectTransform's pivot.
        /// </summary>
        public static Vector2 CalcUIPosition_Camera(Vector3 targetWorldPosition, Camera targetCamera, Canvas canvas)
        {
            Vector2 UIPosition;
            Vector2 point = RectTransformUtility.WorldToScreenPoint(targetCamera, targetWorldPosition);
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)canvas.transform, point, canvas.worldCamera, out UIPosition);

            return UIPosition;
        }

        #region UnityMethods

        /// <summary>
        /// The last manager to wake replaces any earlier one. OnDestroy clears the static reference
        /// so Instance doesn't hand out a destroyed object.
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Applies to all five canvases: each one that has a CanvasScaler ends up with
        /// matchWidthOrHeight 0, so its scaling follows screen width.
        /// </summary>
        public void SetCanvasScaler()
        {
            var BackUIScaleFitter = true;
            var DefaultUIScaleFitter = true;
            var FrontUIScaleFitter = true;
            var OverlayUIScaleFitter = true;
            var ErrorPopupUIScaleFitter = true;

            DefaultUIScaleFitter = false;
            FrontUIScaleFitter = false;
            OverlayUIScaleFitter = false;
            ErrorPopupUIScaleFitter = false;

            SetCanvasScaler(backCanvas, BackUIScaleFitter);
            SetCanvasScaler(defaultCanvas, DefaultUIScaleFitter);
            SetCanvasScaler(frontCanvas, FrontUIScaleFitter);
            SetCanvasScaler(overlayCanvas, OverlayUIScaleFitter);
            SetCanvasScaler(errorPopupCanvas, ErrorPopupUIScaleFitter);
        }

        /// <summary>
        /// Canvases without a CanvasScaler are left untouched.
        /// </summary>
        void SetCanvasScaler(Canvas targetCanvas, bool IsFitResolution)
        {
            var scaler = targetCanvas.gameObject.GetComponent<CanvasScaler>();
            if (scaler == null)
            {
                return;
            }

            scaler.matchWidthOrHeight = 0f;
        }

        /// <summary>
        /// Moves the top band down and the bottom band up by space. For example, space 40 puts
        /// bandTop at y −40 and bandBottom at y +40, shows the band and records 40 in BandHeight.
        /// </summary>
        public void ShowBand(float space)
        {
            BandHeight = space;

            bandTop.anchoredPosition = new Vector2(0f, -space);
            bandBottom.anchoredPosition = new Vector2(0f, space);

            band.SetActive(true);
        }
        #endregion UnityMethods

        #region Privates

        private void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// Unity's editor calls Reset when the component is added or reset, and this binds the
        /// fields by looking up objects with these exact names. GameObject.Find only sees active
        /// objects, so if any of them is missing, the GetComponent call throws.
        /// </summary>
        private void Reset()
        {
            uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            backCanvas = GameObject.Find("Back").GetComponent<Canvas>();
            defaultCanvas = GameObject.Find("Default").GetComponent<Canvas>();
            frontCanvas = GameObject.Find("Front").GetComponent<Canvas>();
            overlayCanvas = GameObject.Find("Overlay").GetComponent<Canvas>();
            errorPopupCanvas = GameObject.Find("ErrorPopup").GetComponent<Canvas>();
        }

        #endregion Privates
    }
}
