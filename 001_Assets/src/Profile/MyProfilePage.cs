/*
 * Drives the player's own profile page by binding LocalUser's reactive values to a MyProfileView
 * and turning view events into page changes or server calls. Open rebuilds all subscriptions into
 * one CompositeDisposable, which Close and Dispose tear down. Unit and background icons open
 * MyProfileUnitSelectPage or the BG select page. Comment edits are checked in
 * ValidateCheckInputText and then sent through ChangeCommentAPI. The returned user record is
 * written back into LocalUser, whose streams then refresh the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jallalio.Home.Profile.UI;
using Jallalio.Networking;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Profile
{
	public class MyProfilePage : PageBase , IDisposable
	{
		public const string TIME_OF_DAY_TYPE = "type";

		private const int COMMENT_LIMIT_LINE_COUNT = 4;

		private MyProfileView view;

		private ChangeUserNamePresenter changeUserNamePresenter;

		private CompositeDisposable disposable;

		public MyProfilePage()
		{
		}

		public override PageType PageType
		{
			get
			{
				return PageType.MyProfile;
			}
		}

		public override BGType BGType
		{
			get
			{
				return BGType.User;
			}
		}

		public override void Open(Dictionary<string, object> data)
		{
			base.Open(data);
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("profile_title"));
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title | CommonHeaderPresenter.ElementFlag.Stamina | CommonHeaderPresenter.ElementFlag.Gold | CommonHeaderPresenter.ElementFlag.Crystal);
			// Drops any subscriptions left from an earlier Open before making a fresh container,
			// so reopening the page does not stack duplicate handlers.
			Dispose();
			disposable = new CompositeDisposable();
			// The view is built once and reused on later opens; Close only hides it.
			if (this.view == null)
			{
				this.view = MyProfileView.Create(CanvasManager.Instance.PageParent);
			}
			LocalUser instance = LocalUser.Instance;
			MyProfileUserExp myProfileUserExp = new MyProfileUserExp();
			// Example: 30 of 120 exp, not max level, gives ForNext 90 and a gauge rate of 0.25.
			myProfileUserExp.SetParameter(instance.UserLv.CurrentExpInLv.Value, instance.UserLv.NextExpInLv.Value, instance.UserLv.IsMaxLv.Value);
			this.view.InitSet(instance.ViewUserID, instance.UserLv.CurrentLv.Value, instance.UserName.Value, myProfileUserExp.ForNext, myProfileUserExp.CurrentExpRate, myProfileUserExp.IsMaxLv, instance.UserComment.Value);
			this.view.Show();
			instance.UserName.Subscribe(delegate(string name)
			{
				this.view.SetUserName(name);
			}).AddTo(disposable);
			// CombineLatest emits once both slot ids have a value and again whenever either
			// changes, so both icons are redrawn together. Slot two is only examined after slot
			// one has a valid unit.
			instance.HomeUnitIdOne.CombineLatest(instance.HomeUnitIdTwo, (int one, int two) => new
			{
				one = one, 
				two = two
			}).Subscribe(pair =>
			{
				if (pair.one == 0)
				{
					Debug.Log("HomeUnitOneが0");
					return;
				}
				Jallalio.Model.UserUnitModel userUnitModel = instance.FindUnit(pair.one);
				if (userUnitModel == null)
				{
					Debug.Log("対象のUserUnitModelが存在しない unit id " + pair.one);
					return;
				}
				this.view.homeUnitOne.SetDataPlane(pair.one, userUnitModel.DisplayRarity, userUnitModel.Style);
				this.view.SetUnitCard(pair.one);
				this.view.homeUnitOne.Interactable(false);
				// An empty second slot hides its icon and shows the empty placeholder instead.
				if (pair.two == 0)
				{
					this.view.homeUnitTwo.gameObject.SetActive(false);
					this.view.SwitchUnitSubEmpty(true);
					return;
				}
				this.view.SwitchUnitSubEmpty(false);
				Jallalio.Model.UserUnitModel userUnitModel2 = instance.FindUnit(pair.two);
				if (userUnitModel2 == null)
				{
					Debug.Log("対象のUserUnitModelが存在しない unit id " + pair.two);
					return;
				}
				this.view.homeUnitTwo.gameObject.SetActive(true);
				this.view.homeUnitTwo.SetDataPlane(pair.two, userUnitModel2.DisplayRarity, userUnitModel2.Style);
				this.view.homeUnitTwo.Interactable(false);
			}).AddTo(disposable);
			instance.FriendUnitId.Subscribe(delegate(int fId)
			{
				// Looks up the friend unit by indexing UserUnitList with the id.
				Jallalio.Model.UserUnitModel userUnitModel = LocalUser.Instance.UserUnitList[fId];
				this.view.SetFriendUnit(fId, userUnitModel.DisplayRarity);
			}).AddTo(disposable);
			instance.UserComment.Subscribe(delegate(string c)
			{
				this.view.SetComment(c);
			}).AddTo(disposable);
			instance.HomeBgId.Subscribe(delegate(int bg)
			{
				this.view.homeBgIcon.SetData(bg);
				// Each background change starts a load whose subscription joins the page's
				// container, so Close disposes any load still in flight.
				IDisposable bgDisposable = BackgroundManager.Instance.LoadBGWithReflect(bg).Subscribe<UniRx.Unit>();
				bgDisposable.AddTo(disposable);
			}).AddTo(disposable);
			view.OnClickHomeBGIcon.Subscribe(delegate(UniRx.Unit _)
			{
				HomePresenter.Instance.ChangePage(PageType.MyProfileBGSelect, null, true, false, false);
			}).AddTo(disposable);
			view.OnClickHomeUnitOne.Subscribe(delegate(UniRx.Unit _)
			{
				ChangeUnitSelectPage(SelectUnitType.HomeUnitOne);
			}).AddTo(disposable);
			view.OnClickHomeUnitTwo.Subscribe(delegate(UniRx.Unit _)
			{
				ChangeUnitSelectPage(SelectUnitType.HomeUnitTwo);
			}).AddTo(disposable);
			view.OnClickChangeFriend.Subscribe(delegate(UniRx.Unit _)
			{
				ChangeUnitSelectPage(SelectUnitType.FriendUnit);
			}).AddTo(disposable);
			view.OnClickComment.Subscribe(delegate(UniRx.Unit _AppDomain)
			{
				view.StartCommentEdit();
			}).AddTo(disposable);
			view.OnValueChangedComment.Subscribe(delegate(string str)
			{
				// Each keystroke is passed through RemoveSurrogate and the result is written back
				// into the field.
				view.SetEdittingComment(str.RemoveSurrogate());
			}).AddTo(disposable);
			view.OnEndEditComment.Subscribe(delegate(string comment)
			{
				Debug.Log("入力コメント：" + comment);
				// Passing false skips the empty-input check, so an empty comment is accepted.
				string text = this.ValidateCheckInputText(comment, false);
				// A non-empty result is an error message. The popup's confirm button restores the
				// text from before the edit and closes the popup, and nothing is sent.
				if (text != string.Empty)
				{
					CommonPopup errorPopup = CommonPopup.Create();
					errorPopup.SetData(WordManager.GetWord("title_error"), text, WordManager.GetWord("btn_confirm"), delegate
					{
						this.view.ResetComment();
						UnityEngine.Object.Destroy(errorPopup.gameObject);
						errorPopup = null;
						PopupManager.CloseLatest();
					});
					PopupManager.Open(errorPopup);
				}
				else
				{
					// Started on the view because the coroutine needs a MonoBehaviour host.
					view.StartCoroutine(RegisterChangeCommentAPI(comment));
				}
			}).AddTo(disposable);
			view.OnClickChangeUserName.Subscribe(delegate(UniRx.Unit _)
			{
				this.OpenChangeNamePopup();
			}).AddTo(disposable);
		}

		private void ChangeUnitSelectPage(SelectUnitType selectUnitType)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// This key must match DATA_KEY_SELECT_UNIT_TYPE, which
			// MyProfileUnitSelectPage.UpdateModel reads and casts to SelectUnitType.
			dictionary.Add("select_unit_type", selectUnitType);
			HomePresenter.Instance.ChangePage(PageType.MyProfileUnitSelect, dictionary, true, false, false);
		}

		private void OpenChangeNamePopup()
		{
			// The name-change presenter is created on first use and reused after that.
			if (this.changeUserNamePresenter == null)
			{
				this.changeUserNamePresenter = new ChangeUserNamePresenter();
			}
			this.changeUserNamePresenter.OpenForProfile(null);
		}

		private IEnumerator RegisterChangeCommentAPI(string inputComment)
		{
			yield return view.StartCoroutine(ChangeCommentAPI(inputComment));
		}

		private IEnumerator ChangeCommentAPI(string inputComment)
		{
			// Shows the mini loader, sends the comment, hides the loader on response and stores
			// the returned user in LocalUser. The UserComment subscription then updates the view.
			// The observable completes after that single response.
			IObservable<UniRx.Unit> stream = Observable.Create<UniRx.Unit>(delegate(IObserver<UniRx.Unit> observer)
			{
				Loading.Instance.Show(LoadingType.Mini);
				return API.UserChangeComment(inputComment).Subscribe(delegate(RequestObject<Spy.User.ResponseChangeComment> res)
				{
					Loading.Instance.Hide();
					LocalUser.Instance.Update(res.Response.TUser);
					observer.OnNext(UniRx.Unit.Default);
					observer.OnCompleted();
				});
			});
			// Suspends the coroutine until the stream completes.
			yield return stream.ToYieldInstruction<UniRx.Unit>();
		}

		/// <summary>
		/// Checks run in order and each failure overwrites the message, so the NG-word error
		/// outranks the line-count error, which outranks the empty-input error. An empty string
		/// means the text passed.
		/// </summary>
		private string ValidateCheckInputText(string inputStr, bool noCharacterCheck = true)
		{
			string text = string.Empty;
			if (noCharacterCheck && InputWordValidator.NoCharacter(inputStr))
			{
				text = WordManager.GetWord("msg_no_input");
			}
			// Reads the line count of the laid-out field, so it counts wrapped lines; anything
			// over 4 fails.
			if (view.EditingCommentLineCount > 4)
			{
				text = string.Format(WordManager.GetWord("msg_limit_line_count"), 5);
			}
			if (InputWordValidator.NGWordContains(inputStr))
			{
				text = WordManager.GetWord("msg_contains_ng_word");
			}
			return text;
		}

		/// <summary>
		/// Subscriptions are released before the view is hidden. The view itself is kept for the
		/// next Open.
		/// </summary>
		public override void Close(PageType destination)
		{
			base.Close(destination);
			this.Dispose();
			this.view.Hide();
		}

		/// <summary>
		/// Safe to call repeatedly, because the container is nulled after disposal.
		/// </summary>
		public void Dispose()
		{
			if (this.disposable != null)
			{
				this.disposable.Dispose();
				this.disposable = null;
			}
		}
	}
}
