/*
 * Shows a popup with a message, an optional resource icon and one button, and sends both a button
 * click and the popup's close event to one caller callback. The subscriptions live in a
 * CompositeDisposable that SetData rebuilds on every call and OnDestroy releases.
 */
using System;
using UniRx; using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Board.UI {
    public class BoardResultPopup : PopupBase {
        [SerializeField]
        Text txtMessage;

        [SerializeField]
        Button btn;

        [SerializeField]
        Transform iconParent;

        Jallalio.UI.ResourceIcon icon;

        CompositeDisposable disposable;

        public static BoardResultPopup Create() {
            const string path = "Prefabs/UI/Common/Popup/BoardResultPopup";
            return Jallalio.UI.UICreator.CreatePopup<BoardResultPopup>(path);
        }

        /// <summary>
        /// Disposing first drops the earlier handlers, so after a second SetData call only the
        /// newer onClick is wired.
        /// </summary>
        public void SetData(string message, Action onClick) {
            this.Dispose();
            disposable = new CompositeDisposable();

            txtMessage.text = message;

            // OnRaiseCloseEvent comes from PopupBase and is merged so that closing the popup runs
            // the same callback as the button.
            Observable.Merge(btn.OnClickAsObservable(), OnRaiseCloseEvent)
                      .Subscribe(_ => onClick?.Invoke())
                      .AddTo(disposable);
        }

        /// <summary>
        /// Any earlier icon is destroyed before a new one is built under iconParent, so this method
        /// leaves at most one icon shown.
        /// </summary>
        public void SetResourceIcon(int resource_type, int resource_id, int resource_value_id, int amount) {
            if(icon != null) {
                UnityEngine.Object.Destroy(icon.gameObject);
                icon = null;
            }
            icon = Jallalio.UI.ResourceIcon.Create((ResourceType)resource_type, resource_id, resource_value_id, amount, iconParent);
        }

        public void Dispose() {
            if(disposable == null) { return; }
            disposable.Dispose();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            this.Dispose();
        }
    }
}
