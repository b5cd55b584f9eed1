/*
 * Wraps a gimmick image and an extended button. Each press event is turned into the gimmick id
 * most recently set through SetDataPlane. Awake attaches logging subscribers to the three
 * long-press streams. The id is stored both on the image's reactive property and in a public field
 * that the streams read.
 */
using System;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class GimmickIcon : MonoBehaviour
    {
        [SerializeField]
        private GimmickImage gimmickImage;
        [SerializeField]
        private ButtonEx button;

        private void Awake()
        {
            // Each property access creates a fresh chain on the button, so these logging
            // subscriptions are independent of the caller's.
            OnLongPressEnter.Subscribe(_ => Debug.Log("OnPressEnter"));
            OnLongPressExit.Subscribe(_ => Debug.Log("OnPressExit"));
            OnLongPressing.Subscribe(_ => Debug.Log("OnPressing"));
        }

        public static GimmickIcon Create(Transform parent)
        {
            string path = "Prefabs/UI/Icon/GimmickIcon";
            var icon = UICreator.Create<GimmickIcon>(path, parent, Vector3.one);
            return icon;
        }

        /// <summary>
        /// gimmickId is read when the click happens, so a later SetDataPlane changes the value that
        /// existing subscribers receive.
        /// </summary>
        public IObservable<int> OnClick => button.OnClickAsObservable().Select(_ => gimmickId);

        public void SetDataPlane(int gimmickId)
        {
            // The image and the field are assigned together, keeping the shown gimmick and the
            // emitted id the same.
            gimmickImage.gimmickId.Value = gimmickId;
            this.gimmickId = gimmickId;
        }

        public int gimmickId;

        public IObservable<int> OnLongPressEnter => button.OnLongPressEnterAsObservable().Select(_ => gimmickId);

        public IObservable<int> OnLongPressExit => button.OnLongPressExitAsObservable().Select(_ => gimmickId);

        public IObservable<int> OnLongPressing => button.OnLongPressingAsObservable().Select(_ => gimmickId);

        public void SetButtonEnable(bool b)
        {
            // This disables the component itself, unlike an interactable toggle.
            button.enabled = b;
        }
    }
}
