/*
 * Runs the first-run tutorial as a chain of steps chosen by the tutorial status: terms agreement
 * and name entry, scenario playback, a quest scene, and the gacha screen. StartByStatus is the
 * hub. Each step coroutine ends by reading LocalUser's current status and calling back into it, so
 * the next step follows whatever status the server last returned. Step coroutines start only after
 * StopAllCoroutines, so only one runs at a time. A skip button, built once and shared between
 * steps, opens a confirmation popup. That popup pauses time and, if accepted, reports progress to
 * the server and re-enters StartByStatus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Jallalio.Adv;
using Jallalio.Networking;
using Jallalio.Tutorial.UI;
using Jallalio.UI;
using Spy.Tutorial;
using Jallalio.Quest;
using Jallalio.Home.Profile;

namespace Jallalio.Tutorial
{
    public class TutorialManager : MonoBehaviour, IDisposable
	{
		/// <summary>
		/// Backing field for the singleton, assigned in Awake.
		/// </summary>
		private static TutorialManager _instance;

        /// <summary>
        /// インスタンスを返します。
        /// もし、存在しなかった場合、生成します。
        /// </summary>
        public static TutorialManager Instance
        {
            // AddComponent runs Awake at once, and Awake assigns _instance, so the same call
            // returns the new component. DontDestroyOnLoad keeps it alive across scene changes
            // such as the quest and home transitions below.
            get
            {
                if (_instance == null)
                {
                    GameObject createObj = new GameObject("TutorialManager");
                    createObj.AddComponent<TutorialManager>();
                    DontDestroyOnLoad(createObj);
                }

                return _instance;
            }
        }

		TermsOfServiceChoicePopup termsOfServiceChoicePopup;
        TermsOfServicePopup termsOfServicePopup;
        ChangeUserNamePresenter changeUserNamePresenter; 

        AdvPresenter advPresenter;

        TutorialSkipButton tutorialSkipButton;
		CommonPopup skipConfirmPopup;

        private void Awake()
        {
            _instance = this;
        }

		/// <summary>
		/// Holds the terms-popup subscriptions. It is replaced on each user-entry run and released
		/// in Dispose.
		/// </summary>
		CompositeDisposable disposables;

        /// <summary>
        /// Clears any skip button and confirmation popup left from an earlier step before
        /// branching, so the new step starts without them. End starts nothing, and an unlisted
        /// status throws.
        /// </summary>
        public void StartByStatus(TutorialStatus tutorialStatus)
        {
            if (tutorialSkipButton != null)
            {
                Destroy(tutorialSkipButton.gameObject);
                tutorialSkipButton = null;
            }
            if (skipConfirmPopup != null)
            {
                Destroy(skipConfirmPopup);
                skipConfirmPopup = null;
            }

            switch (tutorialStatus)
            {
                case TutorialStatus.UserEntry:
                    StartUserEntry();
                    break;
                case TutorialStatus.ADV1:
                    StartADV1();
                    break;
                case TutorialStatus.Quest1:
                    StartQuest1();
                    break;
                case TutorialStatus.Gacha:
                    StartGacha();
                    break;
                case TutorialStatus.End:
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void StartUserEntry()
        {
            StopAllCoroutines();
            StartCoroutine(UserEntryCoroutine());
        }

        /// <summary>
        /// Shows the terms choice popup, waits for agree or disagree, then waits for name entry and
        /// hands control back to StartByStatus.
        /// </summary>
        private IEnumerator UserEntryCoroutine()
        {
			// Disposing the previous subscriptions stops duplicate handlers from stacking on the
			// reused popups when this step runs again.
			disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            // The popups are created only once and reused on later runs.
            if (termsOfServiceChoicePopup == null)
            {
                termsOfServiceChoicePopup = TermsOfServiceChoicePopup.Create(CanvasManager.Instance.PopupParent);
            }
            if (termsOfServicePopup == null)
            {
                termsOfServicePopup = TermsOfServicePopup.Create(CanvasManager.Instance.PopupParent);
            }

			termsOfServicePopup.OnClickClose
				.Subscribe(_ =>
				{
                    PopupManager.CloseLatest();
				}).AddTo(disposables);

            var agreed = false;
            var disagreed = false;

            termsOfServiceChoicePopup.OnClickRead
                .Subscribe(_ =>
                {
                    PopupManager.Open(termsOfServicePopup);

                }).AddTo(disposables);

            termsOfServiceChoicePopup.OnClickAgree
                .Subscribe(_ =>
                {
                    agreed = true;

                    PopupManager.CloseLatest();

                }).AddTo(disposables);

            termsOfServiceChoicePopup.OnClickDisagree
                .Subscribe(_ =>
                {
                    disagreed = true;

                    PopupManager.CloseLatest();

                }).AddTo(disposables);

            PopupManager.Open(termsOfServiceChoicePopup);

            // Polls the flags once per frame. Disagreeing ends the coroutine with no further step,
            // while agreeing continues to name entry.
            while (true)
            {
                if (disagreed)
                {
                    yield break;
                }

                if (agreed)
                {
                    break;
                }

                yield return null;
            }

            if (changeUserNamePresenter == null)
            {
                changeUserNamePresenter = new ChangeUserNamePresenter();
            }

            var nameInputComplete = false;
            // The completion callback only sets a flag, and the loop below polls it each frame.
            changeUserNamePresenter.OpenForTutorial(() =>
            {
                nameInputComplete = true;
            });

            while (true)
            {
                if (nameInputComplete)
                {
                    break;
                }

                yield return null;
            }

            // The next step is read from the user's status rather than fixed here, so it follows
            // the server.
            StartByStatus(LocalUser.Instance.UserTutorial.TutorialStatus.Value);
        }

        public void StartADV1()
        {
            StopAllCoroutines();
            StartCoroutine(ADV1Corourine());
        }

        /// <summary>
        /// Fetches the scenario file name from the server, loads and plays it, reports the clear,
        /// then moves on by status.
        /// </summary>
        private IEnumerator ADV1Corourine()
        {
            var cancellationToken = new System.Threading.CancellationToken();

            TouchGuard.Instance.Show();
            Loading.Instance.Show(LoadingType.Mini);

            string advSenario = string.Empty;
            // The Do callback stores ScriptFile before the yield resumes, so advSenario is filled
            // when loading starts.
            yield return API.TutorialAdvStart()
                .Do((RequestObject<ResponseAdvStart> res) =>
                {
                    advSenario = res.Response.ScriptFile;
                })
                .ToYieldInstruction(cancellationToken);

            Debug.Log("TutorialADV " + advSenario);

            if (cancellationToken.IsCancellationRequested)
            {
                yield break;
            }

            // Any earlier presenter is released before it is replaced. The new presenter's end
            // callback is what sets isAdvEnded.
            advPresenter.DisposeSafe();
            var isAdvEnded = false;
            advPresenter = new AdvPresenter(() => { isAdvEnded = true; }, CanvasManager.Instance.PageParentExclXGA);

            yield return advPresenter.LoadAdvAsync(advSenario)
                .ToYieldInstruction(cancellationToken);

            advPresenter.ShowMenu(false);
            SetSkipButton();

            TouchGuard.Instance.Hide();
            Loading.Instance.Hide();

            // Waits frame by frame until the presenter reports the end of playback.
            while (true)
            {
                if (isAdvEnded)
                {
                    break;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    yield break;
                }

                yield return null;
            }

            Loading.Instance.Show(LoadingType.Tips);
            TouchGuard.Instance.Show();
            // The response's user data replaces the local user, so the status read below points at
            // the step after this one.
            yield return API.TutorialAdvClear()
                .Do((RequestObject<ResponseAdvClear> res) =>
                {
                    LocalUser.Instance.Update(res.Response.TUser);

                })
                .ToYieldInstruction(cancellationToken);

            TouchGuard.Instance.Hide();

            if (cancellationToken.IsCancellationRequested)
            {
                Loading.Instance.Hide();
                yield break;
            }

            StartByStatus(LocalUser.Instance.UserTutorial.TutorialStatus.Value);
        }

		/// <summary>
		/// Hides the skip button and sets Time.timeScale to 0 while the confirmation shows, and
		/// both answers restore it to 1. The popup and its callbacks are built only on first use.
		/// </summary>
		public void OpenSkipPopup()
        {
			tutorialSkipButton.gameObject.SetActive(false);
			Time.timeScale = 0;

			if (skipConfirmPopup == null)
            {
				skipConfirmPopup = CommonPopup.Create();
                skipConfirmPopup.SetData(
					WordManager.GetWord("tutorial_title_skip"),
					WordManager.GetWord("tutorial_msg_skip"),
                    Constants.BUTTON_YES,
                    Constants.BUTTON_NO,
                    () =>
                    {
						Time.timeScale = 1;

                        Loading.Instance.Show(LoadingType.Tips);
						TouchGuard.Instance.Show();

                        // The request subscription is tied to the popup's lifetime. On response,
                        // it updates the local user and jumps to the step given by the new status.
                        API.TutorialUpdateProgress(30)
                            .Subscribe((RequestObject<ResponseUpdateProgress> res) =>
                        {
                            LocalUser.Instance.Update(res.Response.TUser);
                            StartByStatus(LocalUser.Instance.UserTutorial.TutorialStatus.Value);

                            TouchGuard.Instance.Hide();

                        }).AddTo(skipConfirmPopup);
                        PopupManager.CloseLatest();
                    }, 
                    () =>
                    {
						Time.timeScale = 1;
                        // Declining brings the skip button back for the current step.
                        tutorialSkipButton.gameObject.SetActive(true);

                        PopupManager.CloseLatest();
                    });
            }

            PopupManager.Open(skipConfirmPopup);
            
        }

        public void StartQuest1()
        {
            StopAllCoroutines();
            StartCoroutine(Quest1Coroutine());
        }

        /// <summary>
        /// Loads the tutorial quest data asset and passes it to the quest scene under the tutorial
        /// data key. SetSkipButton is handed to ChangeTo as its callback argument, and the loading
        /// and touch-guard overlays are left showing here.
        /// </summary>
        private IEnumerator Quest1Coroutine()
        {
            Loading.Instance.Show(LoadingType.Tips);
            TouchGuard.Instance.Show();

            TutorialQuestData tutorialData = ResourceLoader.Load<TutorialQuestData>("ScriptableObjects/TutorialQuestData");
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(Jallalio.Quest.Constants.DATA_KEY_TUTORIAL_DATA, tutorialData);

            // TutorialQuestSceneへの切り替え

            LevelManager.Instance.ChangeTo(LevelManager.SceneType.Quest, SetSkipButton, data);
            yield return null;

            yield break;
        }

        /// <summary>
        /// ガチャへ遷移
        /// </summary>
        public void StartGacha()
        {
            // Passes a BackToHomeModel for the tutorial gacha page under the "back_to_home_model"
            // key when changing to the home scene.
            var data = new Dictionary<string, object>();
            data.Add("back_to_home_model", new BackToHomeModel(BackToPage.TutorialGacha, 0));

            Loading.Instance.Show(LoadingType.Tips);

            LevelManager.Instance.ChangeTo(LevelManager.SceneType.Home, data);
        }

		/// <summary>
		/// Builds the button only if none exists, so repeated calls add no duplicate subscriptions.
		/// While PopupManager.StackCount is above zero (for example 1 while the skip confirmation
		/// is open), the button is not interactable. Both subscriptions end when the button is
		/// destroyed.
		/// </summary>
		public void SetSkipButton()
        {
			if (tutorialSkipButton == null)
            {
				tutorialSkipButton = TutorialSkipButton.Create(CanvasManager.Instance.OverlayPageParentExclXGA);
                tutorialSkipButton.OnClick.Subscribe(_ =>
                {
                    OpenSkipPopup();
				}).AddTo(tutorialSkipButton);

                PopupManager.StackCount
                            .Select(c => c > 0) // ポップアップが開いていたらTrue
                            .Subscribe(popupShowing =>
                            {
							    tutorialSkipButton.SetButtonEnable(!popupShowing); //UI同時押し事故防止
						    }).AddTo(tutorialSkipButton);

			}

		}

        /// <summary>
        /// Releases the scenario presenter and the terms-popup subscriptions. OnDestroy calls it as
        /// well.
        /// </summary>
        public void Dispose()
		{
            this.advPresenter.DisposeSafe();

            disposables.DisposeSafe();
        }

        void OnDestroy()
        {
            Dispose();
        }
    }
}
