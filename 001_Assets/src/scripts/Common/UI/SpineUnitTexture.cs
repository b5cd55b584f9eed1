/*
 * Shows a unit model in a RawImage by drawing the render texture of a shared render content chosen
 * by avatar name. Hold takes a content from SpineUnitRenderContentManager, marks it in use and
 * pushes the name into a reactive property. The subscription made in Start then updates the
 * content and points the image at its texture. Release clears the in-use mark, and the animate
 * calls pass through to the held content.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    [RequireComponent(typeof(RawImage))]
    public class SpineUnitTexture : MonoBehaviour
    {
        [SerializeField]
        private RawImage image = null;
        [SerializeField]
        private SpineUnitRenderContent content = null;
        /// <summary>
        /// Subscribing to a reactive property emits its current value, so a name set by Hold before
        /// Start still takes effect once Start runs.
        /// </summary>
        private StringReactiveProperty avatarName = new StringReactiveProperty(string.Empty);

        void Start()
        {
            // 名前が変更されたらレンダーテクスチャーを切り替える
            avatarName.Subscribe(name =>
            {
                var isEnable = !string.IsNullOrEmpty(name); // 名前セットされてなかったら何もやらない
                image.color = isEnable ? Color.white : Color.clear;
                // An empty name makes the image fully transparent and leaves its texture
                // untouched.
                if (!isEnable || content == null) { return; }
                content.Update(name);
                image.texture = content.renderTexture;
            }).AddTo(this.gameObject);
        }

        /// <summary>
        /// モデルの保持
        /// </summary>
        /// <param name="avatarName"></param>
        public void Hold(string avatarName)
        {
            content = SpineUnitRenderContentManager.Instance.Get(avatarName);
            content.SetUseFlag(true);
            // Force-notify re-runs the update even when the same name is held again.
            this.avatarName.SetValueAndForceNotify(avatarName);
        }

        /// <summary>
        /// モデルの開放
        /// 使用終了したタイミングでかならず呼び出してください
        /// </summary>
        public void Release()
        {
            // Release keeps the content reference, so the animate methods still reach it
            // afterward.
            if (content != null)
            {
                content.SetUseFlag(false);
            }
        }

        /// <summary>
        /// アニメーション勝利
        /// </summary>
        public void AnimateWin()
        {
            if (content == null) { return; }
            content.AnimateWin();
        }

        /// <summary>
        /// アニメーション待機
        /// </summary>
        public void AnimateIdle()
        {
            if (content == null) { return; }
            content.AnimateIdle();
        }

        /// <summary>
        /// アニメーション走行
        /// </summary>
        public void AnimateRun()
        {
            if (content == null) { return; }
            content.AnimateRun();
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, filling in the
        /// RawImage that RequireComponent guarantees.
        /// </summary>
        void Reset()
        {
            this.image = GetComponent<RawImage>();
        }

        private void OnDestroy()
        {
            if (avatarName == null)
            {
                return;
            }

            avatarName.Dispose();
        }
    }
}
