/*
 * A two-button confirmation popup. Create instantiates the prefab under the canvas popup parent.
 * SetData sets the message, binds the positive button to onPositive, and binds the negative button
 * together with the base class's close event to onNegative, so a close counts as a negative
 * answer. Each SetData call first disposes the earlier bindings, so a button runs only the newest
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using System;
using UniRx;

namespace Jallalio.Home.Achievement.UI {
    public class AchievementTransitionPopup : PopupBase {
        [SerializeField] Text txtMessage;
        [SerializeField] Button btnPositive;
        [SerializeField] Button btnNegative;

        protected CompositeDisposable disposable;

        public static AchievementTransitionPopup Create () {
            var res = ResourceLoader.Load<UnityEngine.Object> ("Prefabs/UI/Achievement/AchievementTransitionPopup");

            var popup = Instantiate (res) as GameObject;
            popup.transform.SetParent (CanvasManager.Instance.PopupParent, false);
            return popup.GetComponent<AchievementTransitionPopup>();
        }

        public virtual void SetData (string message, Action onPositive, Action onNegative) {
            Dispose ();
            disposable = new CompositeDisposable ();

            btnPositive.gameObject.SetActive (true);
            btnNegative.gameObject.SetActive (true);

            txtMessage.text = message;
            // Both callbacks are called without a null check, so callers must pass non-null
            // actions.
            btnPositive.OnClickAsObservable ().Subscribe(_ => {
                onPositive();
            }).AddTo(disposable);
            btnNegative.OnClickAsObservable().Merge(OnRaiseCloseEvent).Subscribe(_ => {
                onNegative();
            }).AddTo(disposable);
        }

        public void Dispose () {
            if (disposable != null) {
                disposable.Dispose ();
            }
        }

        protected override void OnDestroy () {
            base.OnDestroy ();
            Dispose ();
        }
    }
}
