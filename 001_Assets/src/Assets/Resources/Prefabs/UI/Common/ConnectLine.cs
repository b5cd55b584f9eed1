/*
 * ConnectLine stretches the entity rectangle into a line running from From to To. The line's left
 * end is placed at From, it is rotated toward To, and its width is set to the distance between
 * them. Local positions are used as they are, so From, To and entity must share one coordinate
 * space for the line to meet its ends.
 */
using UnityEngine;

namespace Jallalio.UI
{
    public class ConnectLine : MonoBehaviour
    {
        [SerializeField]
        RectTransform entity;

        [SerializeField]
        RectTransform _from;
        public RectTransform From {
            set {
                _from = value;
                UpdateCore();
            }
            get {
                return _from;
            }
        }

        [SerializeField]
        RectTransform _to;
        public RectTransform To {
            set {
                _to = value;
                UpdateCore();
            }
            get {
                return _to;
            }
        }

        public bool everyUpdate = true;

        /// <summary>
        /// Equal anchors make sizeDelta the real size, and the left-middle pivot makes
        /// localPosition the left end and the point the line rotates around.
        /// </summary>
        private void Awake()
        {
            var v2 = new Vector2(0f, 1f);
            entity.anchorMax = entity.anchorMin = v2;
            entity.pivot = new Vector2(0f, 0.5f);
        }

        private void Start()
        {

            UpdateCore();
        }

        public void ForceUpdate()
        {
            UpdateCore();
        }

        public void SetActive(bool active)
        {
            entity.gameObject.SetActive(active);
        }

        private void Update()
        {
            if (!everyUpdate) return;

            UpdateCore();
        }

        /// <summary>
        /// Hides this GameObject when either end is null. Because Update doesn't run on an inactive
        /// object, only the From/To setters or ForceUpdate can show it again.
        /// </summary>
        void UpdateCore()
        {
            if (From == null || To == null) {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            entity.localPosition = From.localPosition;

            var angle = this.GetAngle(From.localPosition, To.localPosition);
            entity.rotation = Quaternion.Euler(0f, 0f, angle);

            var distance = Vector2.Distance(From.localPosition, To.localPosition);
            entity.sizeDelta = new Vector2(distance, entity.sizeDelta.y);
        }

        /// <summary>
        /// Angle in degrees counterclockwise from the x axis; e.g. p1 (0,0) and p2 (0,10) give
        /// Atan2(10,0) = π/2, or 90°, so the line points straight up.
        /// </summary>
        private float GetAngle(Vector2 p1, Vector2 p2)
        {
            //deltaXとdeltaYを取得
            var diff_x = p2.x - p1.x;
            var diff_y = p2.y - p1.y;

            //ラジアンを求める
            var rad = Mathf.Atan2(diff_y, diff_x);
            //ラジアンに180÷πを掛けて、度(°)に変換
            return rad * Mathf.Rad2Deg;
        }
    }
}
