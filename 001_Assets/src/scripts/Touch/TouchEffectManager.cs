/*
 * Runs a small round-robin pool of touch effects and shows one at the world position of each new
 * press while enabled. The singleton is built lazily from a prefab on first Instance access. Awake
 * fills the pool and Update polls the primary mouse button. OnTouch takes the next pooled effect,
 * and GetWorldTouchPosition converts the screen point. OnDestroy clears the static reference, so a
 * later Instance access builds a fresh manager.
 */
using UniRx;
using UnityEngine;
using System.Collections.Generic;

namespace Jallalio
{
    public class TouchEffectManager : MonoBehaviour
    {
        private static TouchEffectManager instance;
        private const double ShowTimeSec = 1.0;

        [SerializeField] private Camera cam;
        [SerializeField] private Transform effectParent;
        /// <summary>
        /// Pool size; it must be at least 1, since OnTouch indexes the list without checking
        /// whether it is empty.
        /// </summary>
        [SerializeField] private int maxTouchEffectCount = 3;
        private List<TouchEffect> createdTouchEffects = new List<TouchEffect>();
        /// <summary>
        /// Next pool slot to use, kept in 0..Count-1 by OnTouch.
        /// </summary>
        private int touchEffectIndex;

        /// <summary>
        /// タッチエフェクトマネージャインスタンス
        /// </summary>
        public static TouchEffectManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Create(CanvasManager.Instance.OverlayPageParent);
                }
                return instance;
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        private static TouchEffectManager Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<Object>("Prefabs/UI/Common/TouchEffectManager");
            var go = Instantiate(prefab) as GameObject;
            return go.GetComponent<TouchEffectManager>();
        }

        /// <summary>
        /// 表示中かどうか
        /// </summary>
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Awake()
        {
            for (int i = 0; i < maxTouchEffectCount; i++)
            {
                createdTouchEffects.Add(TouchEffect.Create(effectParent));
            }
        }

        /// <summary>
        /// フレーム更新
        /// </summary>
        public void Update()
        {
            if (!IsEnabled)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                OnTouch();
            }
        }

        /// <summary>
        /// 機能ON/OFF
        /// </summary>
        public void SetEnabled(bool enable)
        {
            IsEnabled = enable;
        }
        
        /// <summary>
        /// 画面にタッチした
        /// </summary>
        private void OnTouch()
        {
            // With three effects, presses use slots 0, 1 and 2, then wrap to 0. The fourth press
            // re-Shows the first effect, restarting its one-second timer even if it is still
            // visible.
            var touchEffect = createdTouchEffects[touchEffectIndex];
            touchEffect.Show(GetWorldTouchPosition(), ShowTimeSec);
            touchEffectIndex++;
            if (touchEffectIndex >= createdTouchEffects.Count)
            {
                touchEffectIndex = 0;
            }
        }

        /// <summary>
        /// ワールド空間のタッチ位置を取得
        /// </summary>
        private Vector3 GetWorldTouchPosition()
        {
            var screenTouchPosition = Input.mousePosition;
            var worldTouchPosition = cam.ScreenToWorldPoint(screenTouchPosition);
            // Depth is flattened to 0 so every effect sits on the same plane.
            worldTouchPosition.z = 0;
            return worldTouchPosition;
        }

        /// <summary>
        /// 破棄
        /// </summary>
        private void OnDestroy()
        {
            instance = null;
        }
    }
}
