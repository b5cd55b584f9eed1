/*
 * Copies the Text's preferred height or width into the LayoutElement every frame, in edit mode
 * too, so layout groups size this element to fit its text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI {
	/// <summary>
	/// テキストの長さに応じて、領域を子に伝達するコンポーネント
	/// </summary>
	[ RequireComponent( typeof (Text) ) ]
    [ RequireComponent( typeof (LayoutElement) ) ]
    [ ExecuteInEditMode ]
    public class FlexibleTextView : MonoBehaviour {

        [ SerializeField ] private Direction direction;

        [ SerializeField ] private Text        txt;
        [ SerializeField ] private LayoutElement layoutElement;

        private void Awake() {
            
        }

        public void Update() {

            // Only the axis picked by direction is synced, and it is written only when it differs
            // from the Text's current preferred size.
            if (direction == Direction.Vertical && layoutElement.preferredHeight != txt.preferredHeight) {
                layoutElement.preferredHeight = txt.preferredHeight;
            }

            if (direction == Direction.Horizontal  && layoutElement.preferredWidth != txt.preferredWidth ) {
                layoutElement.preferredWidth = txt.preferredWidth;
            }

        }

        public void SetTxt(string sentence) {
            txt.text = sentence;
        }

        /// <summary>
        /// Runs when the component is added or reset in the Inspector, wiring both references to
        /// components on this GameObject.
        /// </summary>
        private void Reset() {
            txt           = gameObject.GetOrAddComponent<Text>();
            layoutElement = gameObject.GetOrAddComponent<LayoutElement>();
        }

    }

}
