namespace Jallalio.Quest
{
    using UnityEngine;

    /// <summary>
    /// クエストカメラ管理クラス
    /// </summary>
    public class QuestCameraManager : MonoBehaviour
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static QuestCameraManager instance = null;

        /// <summary>
        /// クエストカメラ
        /// </summary>
        [SerializeField]
        private QuestCamera questCamera;

        /// <summary>
        /// クエストカメラの下部の余白
        /// MEMO:カメラのshakeの処理の関係上、実質的のinitPosを＋する必要がある
        /// </summary>
        private float bottomSpace;

        /// <summary>
        /// インスタンス
        /// </summary>
        public static QuestCameraManager Instance => instance;

        /// <summary>
        /// Questカメラ
        /// </summary>
        public QuestCamera QuestCamera => questCamera;

        /// <summary>
        /// クエストカメラの下部の余白
        /// </summary>
        public float BottomSpace => bottomSpace;

        /// <summary>
        /// Must run before any QuestCamera.ToPos call. It sets the instance and derives bottomSpace
        /// from the final orthographic size: 3.75 gives (7.5-7.5)/2 = 0, and about 4.98 gives about
        /// 1.23.
        /// </summary>
        private void Awake()
        {
            // The last instance to wake replaces any earlier one.
            instance = this;

            // 横幅縮小するように変更が入ったカスタムに対応
            var aspect = questCamera.Camera.aspect;

            // 16:9未満の場合は、オーバーして見切れた上下に幻影のタップ判定が出来ないように、処理追加
            if (aspect < 16.0f / 9.0f)
            {
                // 16:9の時に上下2:9の位置が0になるように(16.0f / 9.0f) / (16 / (7 - (16 / 9 * 2))と同じ
                // ちょっと上に行きすぎてる感あるので数値調整(16.0f / 9.0f) / (16.0f / (7.5f - (16.0f / 9.0f * 2)))と同じ
                var rate = 1.77f / aspect;
                // Example for 4:3: rate = 1.77/1.333 ≈ 1.328, giving size ≈ 4.98. Because 1.77 is
                // a little below 16/9, aspects between the two give a size slightly under 3.75.
                questCamera.Camera.orthographicSize = 3.75f * rate;
            }
            else
            {
                // デフォルトに戻す
                questCamera.Camera.orthographicSize = 3.75f;
            }

            // orthographicize値は半分の値で入っていて、その数値を上下に動かしてる。
            // 16:9 (4 OrthographicSize値時) の下部の余白: (((16.0f / 9.0f * 4.0f * 2.0f) - 7.5f) * 0.5f)
            bottomSpace = ((questCamera.Camera.orthographicSize * 2.0f) - 7.5f) * 0.5f;
        }
    }
}
