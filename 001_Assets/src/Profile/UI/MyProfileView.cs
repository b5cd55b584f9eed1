/*
 * Builds and exposes the profile screen's UI. It creates the two home-unit icons and the
 * background thumbnail under their parents. It offers button and input-field events as UniRx
 * observables for MyProfilePage to subscribe to. Its setters fill name, rank, exp text, gauge and
 * comment. For comment editing, StartCommentEdit saves the current text and ResetComment puts it
 * back when validation fails.
 */
using System;
using System.Linq;
using Jallalio.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Profile.UI
{
	public class MyProfileView : ProfileView
	{
		[SerializeField]
		private ButtonEx btnChangeUserName;

		[SerializeField]
		private Transform unitIconOneParent;

		[SerializeField]
		private Transform unitIconTwoParent;

		[SerializeField]
		private Transform homeBgIconParent;

		[SerializeField]
		private ButtonEx btnChangeFriend;

		[SerializeField]
		private GaugeEx Gauge;

		[SerializeField]
		private Text forNextExp;

		[SerializeField]
		private InputField inputFieldComment;

		[SerializeField]
		private ButtonEx btnComment;

		/// <summary>
		/// Created in Awake rather than set in the Inspector, and used directly by MyProfilePage.
		/// </summary>
		[HideInInspector]
		public UnitIcon homeUnitOne;

		[SerializeField]
		private ButtonEx btnHomeUnitOne;

		[HideInInspector]
		public UnitIcon homeUnitTwo;

		[SerializeField]
		private ButtonEx btnHomeUnitTwo;

		[SerializeField]
		private ButtonEx btnChangeBG;

		/// <summary>
		/// Holds the comment text from when editing began; ResetComment restores it.
		/// </summary>
		private string beforeEditComment = string.Empty;

		[SerializeField]
		private GameObject goUnitSubEmpty;

		[SerializeField]
		private Text txtFriendTitle;

		[SerializeField]
		private Text txtHomeTitle;

		[SerializeField]
		private Text txtCommentTitle;

		public static MyProfileView Create(Transform parent)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(ResourceLoader.Load<GameObject>("Prefabs/UI/Profile/MyProfileUI"));
			MyProfileView component = gameObject.GetComponent<MyProfileView>();
			component.transform.SetParent(parent, false);
			// The view starts inactive and only appears when the page calls Show.
			component.gameObject.SetActive(false);
			return component;
		}

		public IObservable<UniRx.Unit> OnClickChangeUserName
		{
			get
			{
				return this.btnChangeUserName.OnClickAsObservable();
			}
		}

		public IObservable<UniRx.Unit> OnClickHomeUnitOne
		{
			get
			{
				return this.btnHomeUnitOne.OnClickAsObservable();
			}
		}

		public IObservable<UniRx.Unit> OnClickHomeUnitTwo
		{
			get
			{
				return this.btnHomeUnitTwo.OnClickAsObservable();
			}
		}

		public IObservable<UniRx.Unit> OnClickChangeFriend
		{
			get
			{
				return this.btnChangeFriend.OnClickAsObservable();
			}
		}

		public IObservable<UniRx.Unit> OnClickHomeBGIcon
		{
			get
			{
				return this.btnChangeBG.OnClickAsObservable();
			}
		}

		public IObservable<UniRx.Unit> OnClickComment
		{
			get
			{
				return this.btnComment.OnClickAsObservable();
			}
		}

		public IObservable<string> OnValueChangedComment
		{
			get
			{
				return this.inputFieldComment.OnValueChangedAsObservable();
			}
		}

		public IObservable<string> OnEndEditComment
		{
			get
			{
				return this.inputFieldComment.OnEndEditAsObservable();
			}
		}

		/// <summary>
		/// Taken from the text component's cached generator, so it gives the wrapped line count
		/// from the most recent layout, not the number of newline characters.
		/// </summary>
		public int EditingCommentLineCount
		{
			get
			{
				return this.inputFieldComment.textComponent.cachedTextGenerator.lineCount;
			}
		}

		public BackgroundThumbnailIcon homeBgIcon
		{
			get;
			private set;
		}

		/// <summary>
		/// Each icon is placed as the first child of its parent so it draws behind the parent's
		/// other children. The parent also gets a transition handler that is given to the matching
		/// button.
		/// </summary>
		public void Awake()
		{
			this.homeUnitOne = UnitIcon.Create(this.unitIconOneParent);
			this.homeUnitOne.GetComponent<RectTransform>().FixParent();
			this.homeUnitOne.transform.SetAsFirstSibling();
			this.btnHomeUnitOne.TransitionHandler = this.unitIconOneParent.gameObject.AddComponent<TransitionResourceIconButton>();
			this.homeUnitTwo = UnitIcon.Create(this.unitIconTwoParent);
			this.homeUnitTwo.GetComponent<RectTransform>().FixParent();
			this.homeUnitTwo.transform.SetAsFirstSibling();
			this.btnHomeUnitTwo.TransitionHandler = this.unitIconTwoParent.gameObject.AddComponent<TransitionResourceIconButton>();
			this.homeBgIcon = BackgroundThumbnailIcon.Create(this.homeBgIconParent);
			this.homeBgIcon.transform.SetAsFirstSibling();
			this.btnChangeBG.TransitionHandler = this.homeBgIconParent.gameObject.AddComponent<TransitionResourceIconButton>();
		}

		public void InitSet(int viewUserId, int userLv, string userName, int forNextExp, float currentExpRate, bool isMaxLv, string comment)
		{
			this.SetUserName(userName);
			this.SetUserRank(userLv);
			this.SetUserId(viewUserId);
			this.SetRankText(WordManager.GetWord("rank_text"));
			if (isMaxLv)
			{
				this.forNextExp.text = WordManager.GetWord("max");
			}
			else
			{
				this.forNextExp.text = string.Format(WordManager.GetWord("profile_exp_for_next"), forNextExp);
			}
			this.Gauge.value = currentExpRate;
			this.txtFriendTitle.text = WordManager.GetWord("profile_friend_title");
			this.txtHomeTitle.text = WordManager.GetWord("profile_home_title");
			this.txtCommentTitle.text = WordManager.GetWord("prorile_comment_title");
			this.inputFieldComment.text = comment;
			// Comment input is limited to 100 characters.
			this.inputFieldComment.characterLimit = 100;
		}

		public void SwitchUnitSubEmpty(bool isEmpty)
		{
			this.goUnitSubEmpty.SetActive(isEmpty);
		}

		/// <summary>
		/// The text is saved when editing starts so a rejected edit can be undone.
		/// </summary>
		public void StartCommentEdit()
		{
			this.inputFieldComment.Select();
			this.beforeEditComment = this.inputFieldComment.text;
		}

		public void SetEdittingComment(string comment)
		{
			this.inputFieldComment.text = comment;
		}

		/// <summary>
		/// Clears the saved text after restoring it, so a second reset without a new
		/// StartCommentEdit empties the field.
		/// </summary>
		public void ResetComment()
		{
			this.inputFieldComment.text = this.beforeEditComment;
			this.beforeEditComment = string.Empty;
		}
	}
}
