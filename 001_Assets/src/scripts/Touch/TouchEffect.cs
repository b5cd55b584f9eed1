/*
 * Shows a short-lived effect object at a touch point and hides it again after a timer. Create
 * instantiates the prefab under a parent and starts it hidden. Show restarts the effect at a
 * position and schedules Hide. Hide and OnDestroy both cancel any pending timer through Dispose,
 * and Show cancels the old one before starting another, so at most one timer per instance is live.
 */
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public class TouchEffect : MonoBehaviour
    {
        [SerializeField] private GameObject obj;
        private System.IDisposable disposable;

        /// <summary>
        /// タッチエフェクトを生成
        /// </summary>
        /// <returns></returns>
        public static TouchEffect Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<Object>("Prefabs/UI/Common/TouchEffect");
            var go = Instantiate(prefab) as GameObject;
            go.transform.SetParent(parent, false);
            var touchEffect = go.GetComponent<TouchEffect>();
            touchEffect.Hide();
            return touchEffect;
        }
        
        /// <summary>
        /// タッチエフェクトを表示
        /// </summary>
        public void Show(Vector3 position, double showTimeSec)
        {
            Dispose();
            obj.SetActive(false);
            // Turning obj off before on re-enables it even when it is already showing, so a
            // repeated tap restarts whatever it runs on enable.
            obj.SetActive(true);
            obj.transform.position = position;
            disposable = Observable.Timer(System.TimeSpan.FromSeconds(showTimeSec))
                .Subscribe(_ => { Hide(); })
                .AddTo(obj);
        }

        /// <summary>
        /// タッチエフェクトを非表示
        /// </summary>
        public void Hide()
        {
            Dispose();
            obj.SetActive(false);
        }

        /// <summary>
        /// 購読解除
        /// </summary>
        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        private void OnDestroy()
        {
            Dispose();
        }
    }
}
