/*
 * Shows the how-to-play popup for a tutorial type from a singleton component that is created on
 * first use, either always or only when the tutorial is unread. Each Open destroys any earlier
 * popup and drops its close subscription before building a fresh popup from the tutorial's master
 * row. When callReadAPI is set, closing the popup saves the tutorial as read through the API and
 * updates the local user, so a later OpenIfUnread skips it.
 */
using Jallalio.Master;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio {

    public class TutorialHowToPlayPresenter : MonoBehaviour {

        static TutorialHowToPlayPresenter _instance;
        public static TutorialHowToPlayPresenter Instance {
            get {

                if (_instance == null) {
                    GameObject instance = new GameObject("TutorialHowToPlayPresenter");
                    // AddComponent runs Awake immediately, which assigns _instance before the
                    // getter returns.
                    instance.AddComponent<TutorialHowToPlayPresenter>();
                }

                return _instance;
            }
        }

        void Awake() {
            _instance = this;
        }

        HowToPlayPopup howToPlayPopup;

        System.IDisposable onCloseDisposable;

        public void OpenIfUnread(TutorialType tutorialType, bool callReadAPI = true) {
            // The read state comes from local user data, which CallSaveAPI refreshes after a
            // successful save.
            if (LocalUser.Instance.UserTutorialHowToPlay.IsRead(tutorialType)) {
                // 既読の場合は開かない
                return;
            }

            this.Open(tutorialType, callReadAPI);
        }

        public void Open(TutorialType tutorialType, bool callReadAPI = true) {

            // 閉じて開きの誤動作を防止
            if (onCloseDisposable != null) {
                // Otherwise a close handler left from an earlier popup could still save its
                // tutorial when that popup goes away.
                onCloseDisposable.DisposeSafe();
            }

            TutorialHowToPlay tutorialHowToPlay = TutorialHowToPlay.Get((int)tutorialType);
            if (tutorialHowToPlay == null) {
                Debug.LogError("mTutorialHowToPlayに存在しない " + (int)tutorialType);
            }

            if (howToPlayPopup != null) {
                // Only one popup is kept; the old one is destroyed before the new one is created.
                Destroy(howToPlayPopup.gameObject);
                howToPlayPopup = null;
            }

            howToPlayPopup = HowToPlayPopup.CreateForEvent();
            howToPlayPopup.SetData(tutorialHowToPlay.how_to_play_id);

            if (callReadAPI) {
                // AddTo(this) also ends the subscription when this component is destroyed. With
                // callReadAPI false, no save runs on close.
                onCloseDisposable = howToPlayPopup.OnCloseAsObservable.Subscribe(_ => CallSaveAPI(tutorialType)).AddTo(this);
            }

            PopupManager.Open(howToPlayPopup);
        }

        private void CallSaveAPI(TutorialType tutorialType) {
            
            Loading.Instance.Show(LoadingType.Mini);
            API.TutorialHowToPlaySave((int)tutorialType).Subscribe(res => {

                // Updating the local list marks the tutorial read, so OpenIfUnread stops opening
                // it.
                LocalUser.Instance.Update(res.Response.TUserTutorialHowToPlayList);

                Loading.Instance.Hide();
            }).AddTo(this);
        }

        private void OnDestroy() {

            // The popup object is destroyed along with the presenter.
            if (howToPlayPopup != null) {
                Destroy(howToPlayPopup.gameObject);
                howToPlayPopup = null;
            }
        }
    }

}
