/*
 * Draws one board square. It places itself at the position given in its DTO and shows the square
 * type image, an optional status bonus value and a line back to the square it is reached from. It
 * is dimmed or highlighted depending on whether it is open and whether its condition is met.
 * Clicks are exposed as a stream that carries this square, so a caller can tell which square was
 * tapped.
 */
using Jallalio.UI;
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Board.UI {
    public class BoardSquareContent : MonoBehaviour {
        private const int TRANSITION_IMAGE_WIDTH = 72;

        [SerializeField]
        RectTransform rectTransform;

        [SerializeField]
        BoardSquareImage image;

        [SerializeField]
        Image transitionImage;

        [SerializeField]
        Image possibleImage;

        [SerializeField]
        SwitchComponent conditionSwitch;

        [SerializeField]
        ButtonEx btn;

        [SerializeField]
        StatusValue statusValue;

        Color EnableColor = Color.white;

        /// <summary>
        /// Closed squares are tinted with this grey-blue, and open ones with white at full color.
        /// </summary>
        Color DisableColor = new Color32(80, 90, 100, 255);

        public static BoardSquareContent Create(Transform parent) {
            const string path = "Prefabs/UI/Board/BoardSquare";
            return UICreator.Create<BoardSquareContent>(path, parent);
        }

        public int SquareID { get; private set; }

        public Vector3 SelfLocalPosition {
            get {
                return this.rectTransform.localPosition;
            }
        }

        public IObservable<BoardSquareContent> OnClick {
            // Each click emits this component itself rather than a Unit.
            get { return btn.OnClickAsObservable(this); }
        }

        public void SetView(BoardSquarePrefabDTO dto) {
            BoardSquareType type = (BoardSquareType)dto.square_type;
            rectTransform.localPosition = dto.myPosition;
            // The GameObject is renamed to the square ID, so the hierarchy lists squares by ID.
            this.name = dto.square_id.ToString();
            this.SquareID = dto.square_id;
            image.type.Value = dto.square_type;

            // Only squares in the StatusUp group fill and show the bonus value; for all others it
            // is hidden.
            bool isStatusUp = type.ConvertToGroup() == BoardSquareTypeGroup.StatusUp;
            if (isStatusUp) {
                statusValue.SetView(type.ConvertType(), dto.square_type_value);
            }
            statusValue.gameObject.SetActive(isStatusUp);

            SetTransition(dto.isTransition, dto.fromPosition);

            if(dto.isOpen) {
                conditionSwitch.Switch(false);
                this.image.GetImage.color = EnableColor;
                transitionImage.sprite = BoardUtility.GetTransitionImage(false);
                statusValue.SetAlpha(true);
            }
            else {
                // A closed square shows its condition marker only when it is reachable and its
                // condition is met. The same flag picks the line sprite and the bonus value alpha.
                var isCondition = dto.isTransition && dto.isCondition;
                conditionSwitch.Switch(isCondition);
                this.image.GetImage.color = DisableColor;
                if(isCondition) {
                    possibleImage.sprite = BoardUtility.GetPossibleImage(type);
                }
                transitionImage.sprite = BoardUtility.GetTransitionImage(isCondition);
                statusValue.SetAlpha(isCondition);
            }
        }

        /// <summary>
        /// SetParent is called without the worldPositionStays flag, so the line keeps its world
        /// position when it is moved.
        /// </summary>
        public void SetTransitionParent(Transform parent) {
            transitionImage.transform.SetParent(parent);
        }

        private void SetTransition(bool isTransition, Vector3 from) {

            // The line's height is the distance between the two squares and its center is their
            // midpoint, stored as an offset from this square. Atan2(x, y) measures the angle from
            // the up axis. For from (100, 0) and to (0, 0) the angle is 90 degrees, and a z
            // rotation of -90 turns the image's vertical axis toward the previous square.
            Vector3 to = GetComponent<RectTransform>().localPosition;

            var getWidth = Vector3.Distance(from, to);
            var getCenter = Vector3.Lerp(from, to, 0.5f);

            var dif = from - to;
            float getAngle = Mathf.Atan2(dif.x, dif.y);
            var getDegree = getAngle * Mathf.Rad2Deg;

            var rect = transitionImage.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(TRANSITION_IMAGE_WIDTH, getWidth);
            rect.localPosition = getCenter - to;
            rect.eulerAngles = new Vector3(0f, 0f, -getDegree);

        }

        /// <summary>
        /// Runs onComplete at once without playing any animation.
        /// </summary>
        public void OpenEffect(Action onComplete) {
            onComplete?.Invoke();
        }
    }
}
