/*
 * Fits the canvas's layered UI areas to the screen shape once at Awake. SetAspect floors the
 * width-to-height ratio and records it as Default, AndroidWide or AndroidNarrow. Wide screens get
 * side margins, and narrow ones get top and bottom bands through ApplyBandArea.
 * SetSafeAreaDistance then records how far the default area falls short of the canvas on each
 * side. ApplySafeArea re-anchors the areas to the safe area as fractions of the display size.
 */
using Jallalio.Master;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jallalio
{
    public class UIAreaFitter : MonoBehaviour
    {
        /// <summary>
        /// Each value is an aspect ratio computed as floor(width / height * 100), the same measure
        /// SetAspect uses; 16:9 is 1.777... and gives 177.
        /// </summary>
        public const int ASPECT_19_5X9_2DECIMALS = 216;
        private const int ASPECT_19X9_2DECIMALS = 211;
        private const int ASPECT_18_667X9_2DECIMALS = 207;
        private const int ASPECT_18_5X9_2DECIMALS = 205;
        private const int ASPECT_2X1_2DECIMALS = 200;
        private const int ASPECT_17X9_2DECIMALS = 188;
        private const int ASPECT_DEFAULT_2DECIMALS = 177;
        private const int ASPECT_15X9_2DECIMALS = 166;
        private const int ASPECT_16X10_2DECIMALS = 160;
        private const int ASPECT_3X2_2DECIMALS = 150;
        private const int ASPECT_4_3X3_2DECIMALS = 143;
        private const int ASPECT_4X3_2DECIMALS = 133;

        private const float IPAD_UP_AND_DOWN_AREA = 125f;
        public static Vector2 iPhoneXAnchorMin = Vector2.zero;
        public static Vector2 iPhoneXAnchorMax = Vector2.zero;

        /// <summary>
        /// The five layer areas. The wide case and ApplySafeArea give each the same offsets or
        /// anchors, skipping any left unassigned.
        /// </summary>
        [SerializeField] private RectTransform _rctBackUIArea;
        [SerializeField] private RectTransform _rctDefaultUIArea;
        [SerializeField] private RectTransform _rctFrontUIArea;
        [SerializeField] private RectTransform _rctOverlayUIArea;
        [SerializeField] private RectTransform _rctErrorPopupUIArea;

        public RectTransform rctBackUIArea
        {
            get { return _rctBackUIArea; }
        }

        public RectTransform rctDefaultUIArea
        {
            get { return _rctDefaultUIArea; }
        }

        public RectTransform rctFrontUIArea
        {
            get { return _rctFrontUIArea; }
        }

        public RectTransform rctOverlayUIArea
        {
            get { return _rctOverlayUIArea; }
        }

        public RectTransform rctErrorPopupUIArea
        {
            get { return _rctErrorPopupUIArea; }
        }

        /// <summary>
        /// Set only during Awake.
        /// </summary>
        public AspectType CurrentAspectType { get; private set; }

        // CanvasとSafeAreaの距離
        public float DistanceCanvasAndUIArea { get; private set; }
        
        //前回のSafeAreaの位置サイズ
        private Rect lastSafeArea = new Rect(0, 0, 0, 0);
        
        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            // SetAspect comes first because its offsets change the default area's width, which
            // SetSafeAreaDistance measures.
            SetAspect();
            
            SetSafeAreaDistance();
        }

        private void SetAspect()
        {
            // Integer math on the floored ratio: 2340x1080 gives 216 (wide), 1920x1080 gives 177
            // (default) and 2048x1536 gives 133 (narrow).
            var aspect = Mathf.FloorToInt((float) Screen.width / Screen.height * 100f);

            if (aspect >= ASPECT_2X1_2DECIMALS)
            {
                CurrentAspectType = AspectType.AndroidWide;
                // Sets offsets of 88 on the left and right and zero vertically, so the wide inset
                // also clears any vertical offsets the areas had.
                var upperRectOffsetMin = new Vector2(88f, 0);
                var upperRectOffsetMax = new Vector2(-88f, 0);
                SetRectOffset(_rctBackUIArea, upperRectOffsetMin, upperRectOffsetMax);
                SetRectOffset(_rctDefaultUIArea, upperRectOffsetMin, upperRectOffsetMax);
                SetRectOffset(_rctFrontUIArea, upperRectOffsetMin, upperRectOffsetMax);
                SetRectOffset(_rctOverlayUIArea, upperRectOffsetMin, upperRectOffsetMax);
                SetRectOffset(_rctErrorPopupUIArea, upperRectOffsetMin, upperRectOffsetMax);
            }
            else if (aspect < ASPECT_DEFAULT_2DECIMALS)
            {
                CurrentAspectType = AspectType.AndroidNarrow;
                // Passes the floored ratio, so 4:3 arrives as 1.33 rather than 1.3333.
                ApplyBandArea(aspect / 100f);
            }
            else
            {
                // Ratios from 177 up to 199 leave the areas untouched.
                CurrentAspectType = AspectType.Default;
            }
        }
        
        //CanvasとSafeAreaの距離
        private void SetSafeAreaDistance()
        {
            var canvasRect = CanvasManager.Instance.DefaultCanvas.GetComponent<RectTransform>();
            var areaRect = _rctDefaultUIArea.GetComponent<RectTransform>();

            // Half the width difference, which is the margin per side: a 1624-wide canvas around a
            // 1448-wide area gives 88.
            DistanceCanvasAndUIArea = (canvasRect.rect.width - areaRect.rect.width) / 2f;
        }
        
        //各Rect領域にSafeArea設定
        private void SetSafeArea()
        {
            var safeArea = GetSafeArea();

            if(safeArea != lastSafeArea)
            {
                ApplySafeArea();
            }
        }
        
        //SafeAreaの矩形情報を取得
        private Rect GetSafeArea()
        {
            // Uses the whole screen at the origin; the device safe area is not read here.
            var x =  0;
            var y = 0;
            var width = Screen.width;
            var height = Screen.height;

            return new Rect(x, y, width, height);
        }
        
        //SafeAreaの矩形に沿ってRect調整
        private void ApplySafeArea()
        {
            Rect safeArea = Screen.safeArea;

            Display display = Display.displays[0];
            // Rates are taken against the display's native resolution from systemWidth and
            // systemHeight.
            var safeAreaResolution = new Vector2Int(display.systemWidth, display.systemHeight);

            //レートを計算
            var minRate = safeArea.position;
            // Turns the safe area into 0..1 anchor fractions. On a 1000x2000 display with safe
            // area (0, 100, 1000, 1800), min becomes (0, 0.05) and max becomes (1, 0.95).
            var maxRate = safeArea.position + safeArea.size;
            minRate.x /= safeAreaResolution.x;
            minRate.y /= safeAreaResolution.y;
            maxRate.x /= safeAreaResolution.x;
            maxRate.y /= safeAreaResolution.y;

            // Each area keeps its own anchorMin.y, so the safe area moves the left, right and top
            // edges but not the bottom.
            SetAnchor(_rctBackUIArea, new Vector2(minRate.x, _rctBackUIArea.anchorMin.y), maxRate);
            SetAnchor(_rctDefaultUIArea, new Vector2(minRate.x, _rctDefaultUIArea.anchorMin.y), maxRate);
            SetAnchor(_rctFrontUIArea, new Vector2(minRate.x, _rctFrontUIArea.anchorMin.y), maxRate);
            SetAnchor(_rctOverlayUIArea, new Vector2(minRate.x, _rctOverlayUIArea.anchorMin.y), maxRate);
            SetAnchor(_rctErrorPopupUIArea, new Vector2(minRate.x, _rctErrorPopupUIArea.anchorMin.y), maxRate);

            lastSafeArea = safeArea;
        }
        
        // anchorのセットメソッド
        private void SetAnchor(RectTransform rect, Vector2 min, Vector2 max)
        {
            if (rect == null)
            {
                return;
            }
            rect.anchorMin = min;
            rect.anchorMax = max;
        }
        
        private void ApplyiPadArea()
        {
            CanvasManager.Instance.SetCanvasScaler();
        }

        private void ApplyBandArea(float aspect)
        {
            // Band height per edge in canvas units: for aspect 1.33, 1334 / 1.33 - 750 is about
            // 253, halved to about 126.5 at the top and at the bottom.
            var area = (1334f / aspect - 750f) / 2f;
            var upperRectOffsetMin = new Vector2(0f, area);
            var upperRectOffsetMax = new Vector2(0f, -area);

            // In the scene with this name the default area keeps its offsets. The front, overlay
            // and error areas still get the bands, and the back area gets none in any scene.
            if (SceneManager.GetActiveScene().name != "AdvEditToolScene")
            {
                SetRectOffset(_rctDefaultUIArea, upperRectOffsetMin, upperRectOffsetMax);
            }
            
            SetRectOffset(_rctFrontUIArea, upperRectOffsetMin, upperRectOffsetMax);
            SetRectOffset(_rctOverlayUIArea, upperRectOffsetMin, upperRectOffsetMax);
            SetRectOffset(_rctErrorPopupUIArea, upperRectOffsetMin, upperRectOffsetMax);

            CanvasManager.Instance.SetCanvasScaler();
            CanvasManager.Instance.ShowBand(area);
        }
        
        private void SetRectOffset(RectTransform rect, Vector2 min, Vector2 max)
        {
            if (rect == null)
            {
                return;
            }
            rect.offsetMin = min;
            rect.offsetMax = max;
        }
    }
}
