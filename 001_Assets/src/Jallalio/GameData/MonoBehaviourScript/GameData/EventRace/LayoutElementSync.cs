/*
 * Every frame, in edit mode too, copies a source RectTransform's sizeDelta into chosen fields of
 * this object's LayoutElement. Each bool enables one field; width fields take sizeDelta.x and
 * height fields take sizeDelta.y.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI {

    [ ExecuteInEditMode ]
    [ RequireComponent( typeof(LayoutElement) ) ]
    public class LayoutElementSync : MonoBehaviour {

        /// <summary>
        /// Set in Awake, which ExecuteInEditMode also runs in the editor.
        /// </summary>
        private LayoutElement entity;

        [ SerializeField ] private RectTransform syncFrom;
        [ SerializeField ] private bool          syncMinWidth;
        [ SerializeField ] private bool          syncMinHeight;
        [ SerializeField ] private bool          syncPreferredWidth;
        [ SerializeField ] private bool          syncPreferredHeight;
        [ SerializeField ] private bool          syncFlexibleWidth;
        [ SerializeField ] private bool          syncFlexibleHeight;

        void Awake() {
            entity = GetComponent<LayoutElement>();
        }

        void Update() {

            // Without a source the LayoutElement keeps whatever values it had.
            if( syncFrom == null ) {
                return;
            }

            if( syncMinWidth ) {
                // sizeDelta equals the source's size only when its anchors are not stretched;
                // otherwise it is the difference from the anchor rect and can be negative.
                entity.minWidth = syncFrom.sizeDelta.x;
            }

            if( syncMinHeight ) {
                entity.minHeight = syncFrom.sizeDelta.y;
            }

            if( syncPreferredWidth ) {
                entity.preferredWidth = syncFrom.sizeDelta.x;
            }

            if( syncPreferredHeight ) {
                entity.preferredHeight = syncFrom.sizeDelta.y;
            }

            if( syncFlexibleWidth ) {
                // Flexible fields get the raw size as a weight, e.g. a source width of 200 sets
                // flexibleWidth to 200.
                entity.flexibleWidth = syncFrom.sizeDelta.x;
            }

            if( syncFlexibleHeight ) {
                entity.flexibleHeight = syncFrom.sizeDelta.y;
            }

        }

    }

}
