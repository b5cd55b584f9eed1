/*
 * Shows a balloon on a placed panel, with an image that reflects a clear-condition state. SetType
 * hides it for None and otherwise picks a sprite from the event atlas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
    /// <summary>
    /// 設置パネル上にある、クリア条件を
    /// 表すバルーン
    /// </summary>
    public class PlaceConditionBalloon : MonoBehaviour
    {
        [SerializeField]
        private Image imgBalloon;


        public RectTransform RectTransform
        {
            get { return imgBalloon.rectTransform; }
        }

        /// <summary>
        /// 挙動を決める、バルーンタイプをセットする。
        /// </summary>
        /// <param name="type"></param>
        public void SetType(BalloonType type)
        {
            // None hides the whole object and leaves the current sprite unchanged.
            if (type == BalloonType.None)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            string imageName = string.Empty;

            switch (type)
            {
                case BalloonType.Unknown:

                    imageName = "balloon_event_lock";

                    break;
                case BalloonType.Clear:

                    imageName = "balloon_event_clear";

                    break;
                case BalloonType.Complete:

                    imageName = "balloon_event_complete";

                    break;
            }

            // Each of the three non-None values sets one of the names above before this lookup.
            imgBalloon.sprite = SpriteReference.GetEventAtlasImageByName(imageName);
        }


        public enum BalloonType
        {
            /// <summary>
            /// None hides the balloon; each of the other three values maps to its own sprite.
            /// </summary>
            None,
            Unknown,
            Clear,
            Complete,
        }
    }
}
