/*
 * Shows one user row in friend lists, search results and quest pickers, and holds the data behind
 * it. FriendUserUIModel copies a user profile, a search response or another model into its fields
 * through the thirteen-argument Set, which also parses the login time. The model derives the
 * friend status and a rounded last-login text. FriendUserUI.SetUser fills the name, rank, login
 * text, unit icon, unit name and skill name from a model. It then shows the button group that
 * matches the model's UIType, and the click streams expose each button.
 */
using Jallalio.Master;
using UnityEngine;
using UnityEngine.UI;
using Spy.Friend;
using Spy.Common;
using System;

namespace Jallalio.UI
{
	public class FriendUserUI : MonoBehaviour
	{
		public enum UIType
		{
			/// <summary>
			/// None shows no button group and leaves the user button not interactable.
			/// </summary>
			None,
			/// <summary>フレンド【フレンド解除】</summary>
			Friend,
			/// <summary>申請ボックス【同意ボタン、拒否ボタン】</summary>
			Approval,
			/// <summary>送信ボックス【キャンセルボタン、フレンド解除ボタン】</summary>
			Invite,
			/// <summary>検索時、おすすめ【申請ボタン】</summary>
			Recommend,
			/// <summary>クエスト招待、クエスト参加【招待]】</summary>
			Quest,
		}

		[SerializeField] private FriendUnitIcon friendUnitIcon;

		[SerializeField] private Text txtUserRankValue;
		[SerializeField] private Text txtUserRank;
		[SerializeField] private Text txtUserName;
		[SerializeField] private Text txtLastLoginTime;
		[SerializeField] private ButtonEx userButton;
		[SerializeField] private Text txtSkillName;
		[SerializeField] private Text txtUnitName;

		// Only Quest
		[SerializeField] private GameObject friendPointRoot;
		[SerializeField] private Text txtFriendPoint;
		[SerializeField] private Image imgFriendIcon;

		[SerializeField] private ButtonEx approvalButton;
		[SerializeField] private ButtonEx ngButton;
		[SerializeField] private ButtonEx removeButton;
		[SerializeField] private ButtonEx cancelButton;
		[SerializeField] private ButtonEx inviteButton;

		[SerializeField] private GameObject friendButtons;
		[SerializeField] private GameObject inviteButtons;
		[SerializeField] private GameObject approvalButtons;
		[SerializeField] private GameObject recommendButtons;

		private FriendUserUIModel userData;

		public FriendUserUIModel UserData
		{
			get { return userData; }
		}

		/// <summary>
		/// Each of these exposes one button's clicks as an IObservable of FriendUserUI, built by
		/// passing this row to OnClickAsObservable.
		/// </summary>
		public IObservable<FriendUserUI> OnUserButtonClickAsObservable()
		{
			return userButton.OnClickAsObservable(this);
		}

		public IObservable<FriendUserUI> OnApprovalButtonClickAsObservable()
		{
			return approvalButton.OnClickAsObservable(this);
		}

		public IObservable<FriendUserUI> OnNgButtonClickAsObservable()
		{
			return ngButton.OnClickAsObservable(this);
		}

		public IObservable<FriendUserUI> OnCancelButtonClickAsObservable()
		{
			return cancelButton.OnClickAsObservable(this);
		}

		public IObservable<FriendUserUI> OnRemoveButtonClickAsObservable()
		{
			return removeButton.OnClickAsObservable(this);
		}

		public IObservable<FriendUserUI> OnInviteButtonClickAsObservable()
		{
			return inviteButton.OnClickAsObservable(this);
		}

		/// <summary>
		/// Clears all four button groups and the friend point display, so a row set again with
		/// another UIType keeps none of the previous type's controls.
		/// </summary>
		private void HideAllButtons()
		{
			friendButtons.SetActive(false);
			inviteButtons.SetActive(false);
			approvalButtons.SetActive(false);
			recommendButtons.SetActive(false);


			friendPointRoot.SetActive(false);
		}

		public void SetUserButtonActive(bool active)
		{
			userButton.interactable = active;
		}

		public void SetUser(FriendUserUIModel userData)
		{
			this.userData = userData;

			txtUserName.text = userData.UserName;

			// Only UIType.None disables the user button; every other type leaves it clickable.
			SetUserButtonActive(userData.UIType != UIType.None);

			txtUserRank.text = WordManager.GetWord("rank_text");
			txtUserRankValue.text = userData.UserLv.ToString();
			txtLastLoginTime.text = userData.GetLastLoginMsg();

			friendUnitIcon.SetFriendIcon(userData.FriendUnitId, userData.FriendUnitRarity);

			// The friend mark shows only for Status.Friend; both invite states hide it.
			imgFriendIcon.gameObject.SetActive(userData.IsFriend);

			Unit unitAsset = Unit.Get(userData.FriendUnitId);
			if (unitAsset == null)
			{
				Debug.LogError("friend_unit_idがm_unitに存在しない : " + userData.FriendUnitId);
			}
			// A missing unit is logged as an error and the unit name is cleared. The icon call
			// above has already returned without changes for the same id.
			txtUnitName.text = unitAsset != null ? unitAsset.Name : string.Empty;

			// The skill is looked up by the friend unit id; if either lookup fails, the skill text
			// keeps whatever it showed before.
			UnitSkill tmpUnitSkill = UnitSkill.Get(userData.FriendUnitId);
			if (tmpUnitSkill != null)
			{
				Skill tmpSkill = Skill.Get(tmpUnitSkill.friend_skill_id);
				if (tmpSkill != null)
				{
					txtSkillName.text = tmpSkill.name;
				}
			}


			HideAllButtons();

			switch (userData.UIType)
			{
				case UIType.Friend:
					friendButtons.SetActive(true);
					break;
				case UIType.Invite:
					inviteButtons.SetActive(true);
					break;
				case UIType.Approval:
					approvalButtons.SetActive(true);
					break;
				case UIType.Recommend:
					recommendButtons.SetActive(true);
					break;
				// Quest rows show the friend point instead of a button group. None matches no case
				// and stays with everything hidden.
				case UIType.Quest:
					friendPointRoot.SetActive(true);
					txtFriendPoint.text = userData.FriendPoint.ToString();
					break;
			}
		}
	}

	/// <summary>
	/// Data for one user row. After construction it changes only through the Set overloads and the
	/// State setter.
	/// </summary>
	public class FriendUserUIModel
	{
		public enum Status
		{
			/// <summary>なし</summary>
			None,
			/// <summary>フレンド</summary>
			Friend,
			/// <summary>フレンド申請送った</summary>
			Invite,
			/// <summary>フレンド申請来てる</summary>
			Invited,
		}

		private FriendUserUI.UIType uiType;
		private int userId;
		private int viewUserId;
		private string userName = string.Empty;
		private string comment = string.Empty;
		private int userLv;
		private string lastLoginTime = string.Empty;
		/// <summary>
		/// Parsed copy of lastLoginTime, assigned only in the thirteen-argument Set.
		/// </summary>
		private DateTime lastLoginDateTime;

		private int homeUnitId1;
		private int homeBackgroundId;
		private int friendUnitId;
		private int friendUnitRarity;

		private int friendPoint;
		private Status state;

		/// <summary>
		/// This copy keeps the source's UIType; the next constructor replaces it.
		/// </summary>
		public FriendUserUIModel(FriendUserUIModel other)
		{
			Set(other);
		}

		public FriendUserUIModel(FriendUserUIModel other, FriendUserUI.UIType overrideUIType)
		{
			Set(other.UserId,
				other.ViewUserId,
				other.UserName,
				other.comment,
				other.UserLv,
				other.LastLoginTime,
				other.HomeUnitId1,
				other.HomeBackgroundId,
				other.FriendUnitId,
				other.FriendUnitRarity,
				other.FriendPoint,
				other.State,
				overrideUIType
			);
		}

		public FriendUserUIModel(int userId, int viewUserId, string userName, string comment, int userLv, string lastLoginTime, int homeUnitId, int homeBackgroundId, int friendUnitId, int friendUnitRarity, int friendPoint, Status state = default, FriendUserUI.UIType uiType = default)
		{
			Set(userId, viewUserId, userName, comment, userLv, lastLoginTime, homeUnitId, homeBackgroundId, friendUnitId, friendUnitRarity, friendPoint, state, uiType);
		}

		/// <summary>
		/// A search response supplies no friend point, so 0 is stored and a Quest row built from it
		/// shows 0.
		/// </summary>
		public FriendUserUIModel(ResponseSearch responseData, FriendUserUI.UIType uiType)
		{
			Set(
				responseData.UserProfile.UserId,
				responseData.UserProfile.ViewUserId,
				responseData.UserProfile.Name,
				responseData.UserProfile.Comment,
				responseData.UserProfile.Lv,
				responseData.UserProfile.LastLogin,
				responseData.UserProfile.HomeUnitId1,
				responseData.UserProfile.HomeBackgroundId,
				responseData.UserProfile.FriendUnitId,
				responseData.UserProfile.FriendUnitRarity,
				0,
				ToStatus(responseData.UserProfile.IsFriend, responseData.UserProfile.IsInvite, responseData.UserProfile.IsInvited),
				uiType
			);
		}

		public FriendUserUIModel(UserProfile responseData, FriendUserUI.UIType uiType)
		{
			Set(
				responseData.UserId,
				responseData.ViewUserId,
				responseData.Name,
				responseData.Comment,
				responseData.Lv,
				responseData.LastLogin,
				responseData.HomeUnitId1,
				responseData.HomeBackgroundId,
				responseData.FriendUnitId,
				responseData.FriendUnitRarity,
				responseData.FriendPoint,
				ToStatus(responseData.IsFriend, responseData.IsInvite, responseData.IsInvited),
				uiType
			);
		}

		/// <summary>
		/// Checks run in order, so a user flagged as both friend and invited becomes Friend; e.g.
		/// (false, true, true) gives Invite.
		/// </summary>
		public static Status ToStatus(bool isFriend, bool isInvite, bool isInvited)
		{
			if (isFriend)
			{
				return Status.Friend;
			}
			else if (isInvite)
			{
				return Status.Invite;
			}
			else if (isInvited)
			{
				return Status.Invited;
			}
			return Status.None;
		}

		/// <summary>
		/// Copies everything, then replaces the UIType. This matches the two-argument constructor
		/// but works on an existing object.
		/// </summary>
		public void Set(FriendUserUIModel other, FriendUserUI.UIType overrideUIType)
		{
			Set(other);
			uiType = overrideUIType;
		}

		public void Set(FriendUserUIModel other)
		{
			Set(other.UserId, other.ViewUserId, other.UserName, other.comment, other.UserLv, other.LastLoginTime, other.HomeUnitId1, other.HomeBackgroundId, other.FriendUnitId, other.FriendUnitRarity, other.FriendPoint, other.State, other.UIType);
		}

		public void Set(int userId, int viewUserId, string userName, string comment, int userLv, string lastLoginTime, int homeUnitId, int homeBackgroundId, int friendUnitId, int friendUnitRarity, int friendPoint, Status state, FriendUserUI.UIType uiType)
		{
			this.userId = userId;
			this.viewUserId = viewUserId;
			this.userName = userName;
			this.comment = comment;
			this.userLv = userLv;
			this.lastLoginTime = lastLoginTime;
			this.homeUnitId1 = homeUnitId;
			this.homeBackgroundId = homeBackgroundId;
			this.friendUnitId = friendUnitId;
			this.friendUnitRarity = friendUnitRarity;
			this.friendPoint = friendPoint;

			this.uiType = uiType;
			this.state = state;

			// DateTime.Parse uses the current culture and throws on null or unparsable text, so
			// every constructor and Set needs a valid login string. If it throws, the fields above
			// are already overwritten.
			this.lastLoginDateTime = DateTime.Parse(lastLoginTime);
		}


		public FriendUserUI.UIType UIType
		{
			get { return this.uiType; }
		}

		public int UserId
		{
			get { return userId; }
		}

		public int ViewUserId
		{
			get { return viewUserId; }
		}

		public string UserName
		{
			get { return userName; }
		}

		public string Comment
		{
			get { return comment; }
		}

		public int UserLv
		{
			get { return userLv; }
		}

		public string LastLoginTime
		{
			get { return lastLoginTime; }
		}

		public DateTime LastLoginDateTime
		{
			get { return lastLoginDateTime; }
		}

		public int HomeUnitId1
		{
			get { return homeUnitId1; }
		}

		public int HomeBackgroundId
		{
			get { return homeBackgroundId; }
		}

		public int FriendUnitId
		{
			get { return friendUnitId; }
		}

		public int FriendUnitRarity
		{
			get { return friendUnitRarity; }
		}

		public int FriendPoint
		{
			get { return friendPoint; }
		}

		/// <summary>ユーザーのステータス：フレンド</summary>
		public bool IsFriend
		{
			get
			{
				return state == Status.Friend;
			}
		}

		/// <summary>ユーザーのステータス：申請中</summary>
		public bool IsInvite
		{
			get
			{
				// True only for an outgoing request; Status.Invited gives false here.
				return state == Status.Invite;
			}
		}

		/// <summary>リーダーのスタイル</summary>
		public int Style
		{
			get
			{
				// リーダーIDからリーダーのスタイルを逆引きする
				var unit = Unit.Get(FriendUnitId);
				// An unknown unit id logs a warning and gives style 0.
				if (unit == null)
				{
					Debug.LogWarning(string.Format("リーダーIDが無効です ID = {0}", FriendUnitId));
					return 0;
				}
				return unit.style;
			}
		}

		public Status State
		{
			get { return state; }
			set { state = value; }
		}

		/// <summary>
		/// Rounds the time since last login into coarse buckets, measured from TimeEx.NowDateTime.
		/// With a day or more, 1–2 days show 1, 3–4 show 3, 5–6 show 5, and 7 or more show 7 with
		/// the day suffix; e.g. 4 days 20 hours shows 3.
		/// </summary>
		public string GetLastLoginMsg()
		{
			var timeSpan = TimeEx.NowDateTime() - lastLoginDateTime;

			if (timeSpan.Days > 0)
			{
				int dayUnit = 7;
				switch (timeSpan.Days)
				{
					case 1:
					case 2:
						dayUnit = 1;
						break;
					case 3:
					case 4:
						dayUnit = 3;
						break;
					case 5:
					case 6:
						dayUnit = 5;
						break;
					default:
						dayUnit = 7;
						break;
				}
				return WordManager.GetWordFormat("friend_last_login_suffix_d", dayUnit);
			}
			else if (timeSpan.Hours > 0)
			{
				// Under a day, hours round up: 1–2 show 3, 3–5 show 6, 6–11 show 12, and 12–23
				// show 24; e.g. 7 hours shows 12.
				int hourUnit = 0;
				switch (timeSpan.Hours)
				{
					case 1:
					case 2:
						hourUnit = 3;
						break;
					case 3:
					case 4:
					case 5:
						hourUnit = 6;
						break;
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
					case 11:
						hourUnit = 12;
						break;
					default:
						hourUnit = 24;
						break;
				}
				return WordManager.GetWordFormat("friend_last_login_suffix_h", hourUnit);
			}
			else
			{
				// Under an hour, 30–59 minutes show 1 hour, 15–29 show 30 minutes, 5–14 show 15,
				// and under 5 show 5. A login time in the future gives negative parts and also
				// lands on 5.
				if (timeSpan.Minutes >= 30)
				{
					return WordManager.GetWordFormat("friend_last_login_suffix_h", 1);
				}
				else if (timeSpan.Minutes >= 15)
				{
					return WordManager.GetWordFormat("friend_last_login_suffix_m", 30);
				}
				else if (timeSpan.Minutes >= 5)
				{
					return WordManager.GetWordFormat("friend_last_login_suffix_m", 15);
				}
				else
				{
					return WordManager.GetWordFormat("friend_last_login_suffix_m", 5);
				}
			}
		}
	}
}
