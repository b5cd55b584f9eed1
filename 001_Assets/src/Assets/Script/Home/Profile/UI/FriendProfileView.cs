/*
 * Extends the shared profile view with last-login text and four button groups, one per friendship
 * state. Create builds it from a prefab, the click observables expose each button to the page, and
 * Set redraws both the button group and every profile field from one FriendUserUIModel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Jallalio.UI;
using Jallalio.Networking;
using static Jallalio.Misc;

namespace Jallalio.Home.Profile.UI
{
	public class FriendProfileView : ProfileView
	{
		[SerializeField]
		Text txtLastLogin;

		[SerializeField]
		ButtonEx inviteButton;

		[SerializeField]
		GameObject noneButtonRoot;

		[SerializeField]
		ButtonEx inviteCancelButton;

		[SerializeField]
		GameObject inviteButtonRoot;

		[SerializeField]
		ButtonEx approvalButton;

		[SerializeField]
		ButtonEx ngButton;

		[SerializeField]
		GameObject invitedButtonRoot;

		[SerializeField]
		ButtonEx friendRemoveButton;

		[SerializeField]
		GameObject friendButtonRoot;

		public static FriendProfileView Create(Transform parent)
		{
			var path = ResourceLoader.Load<GameObject>("Prefabs/UI/Profile/FriendProfileUI");
			var obj = UnityEngine.Object.Instantiate(path);
			var view = obj.GetComponent<FriendProfileView>();
			// worldPositionStays false keeps the prefab's local layout under the new parent, and
			// the view starts inactive until the page shows it.
			view.transform.SetParent(parent, false);
			view.gameObject.SetActive(false);

			return view;
		}

		public IObservable<Unit> OnInviteButton()
		{
			return inviteButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnInviteCancelButton()
		{
			return inviteCancelButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnApprovalButton()
		{
			return approvalButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnNgButton()
		{
			return ngButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnFriendRemoveButton()
		{
			return friendRemoveButton.OnClickAsObservable();
		}

		public void SetLastLogin(string text)
		{
			txtLastLogin.text = text;
		}

		public void Set(FriendUserUIModel modelData)
		{
			// Every group is hidden first, so each of the four known states shows exactly one
			// group; a state outside those cases leaves no buttons visible.
			noneButtonRoot.gameObject.SetActive(false);
			inviteButtonRoot.gameObject.SetActive(false);
			invitedButtonRoot.gameObject.SetActive(false);
			friendButtonRoot.gameObject.SetActive(false);

			switch (modelData.State)
			{
				case FriendUserUIModel.Status.None:
					noneButtonRoot.gameObject.SetActive(true);
					break;
				case FriendUserUIModel.Status.Friend:
					friendButtonRoot.gameObject.SetActive(true);
					break;
				case FriendUserUIModel.Status.Invite:
					inviteButtonRoot.gameObject.SetActive(true);
					break;
				case FriendUserUIModel.Status.Invited:
					invitedButtonRoot.gameObject.SetActive(true);
					break;
			}

			// These fields are refreshed on every call, so a redraw after a friend action also
			// updates the name, rank and cards.
			SetUserName(modelData.UserName);
			SetLastLogin(modelData.GetLastLoginMsg());
			SetComment(modelData.Comment);
			SetUserId(modelData.ViewUserId);
			SetRankText(WordManager.GetWord("rank_text"));
			SetUserRank(modelData.UserLv);
			SetFriendUnit(modelData.FriendUnitId, modelData.FriendUnitRarity);
			SetUnitCard(modelData.HomeUnitId1);
		}
	}
}
