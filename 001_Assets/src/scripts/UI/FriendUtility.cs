// Friend actions shared by the friend list, friend profile and quest result: confirm popup, friend/* request, result popup.
using System;
using Jallalio.Networking;
using Proto.Api.Response;
using UniRx;

namespace Jallalio.UI
{
	public static class FriendUtility
	{
		public static void OpenCopyUserIDCompletePopup()
		{
			OpenMessage(null, WordManager.GetWord("friend_copy_user_id_complete"), null);
		}

		public static void OpenSearchErrorMyIDPopup()
		{
			OpenMessage(null, WordManager.GetWord("friend_search_error_my_id"), null);
		}

		/// <summary>
		/// Shows the mini loading overlay, sends the friend search and hides the overlay on the
		/// response; a non-success code opens an error popup handed a callback that runs onFailed,
		/// otherwise onSuccess gets the user as a Recommend model, and either callback may be null.
		/// </summary>
		public static void GetUser(int viewUserId, Action<FriendUserUIModel> onSuccess, Action onFailed)
		{
			Loading.Instance.Show(LoadingType.Mini);
			API.FriendSearch(viewUserId).Subscribe(res =>
			{
				Loading.Instance.Hide();
				if (res.ResponseStatusCode != ResStatusCode.Success)
				{
					OpenMessage(null, ErrorMessage(res.ResponseStatusCode), _ => onFailed?.Invoke());
					return;
				}
				onSuccess?.Invoke(new FriendUserUIModel(res.Response, FriendUserUI.UIType.Recommend));
			});
		}

		/// <summary>
		/// Declining the confirm and a failed request both end in onCancel; on success the user's
		/// State becomes Invite before the complete popup is handed onSuccess.
		/// </summary>
		public static void OpenFriendInvitePopup(FriendUserUIModel user, Action<FriendUserUIModel> onSuccess, Action<FriendUserUIModel> onCancel)
		{
			Confirm(user, "friend_invite_confirm", onCancel, () => API.FriendListInvite(user.UserId).Select(r => r.ResponseStatusCode),
				FriendUserUIModel.Status.Invite, "friend_invite_complete", onSuccess, onCancel, null);
		}

		/// <summary>
		/// This is the only action that passes onAlreadyFriend, so only here does
		/// InviteCanceledAlreadyFriend mark the user as Friend and route to onAlreadyFriend instead
		/// of onCancel.
		/// </summary>
		public static void OpenInviteCancelPopup(FriendUserUIModel user, Action<FriendUserUIModel> onSuccess, Action<FriendUserUIModel> onCancel, Action<FriendUserUIModel> onAlreadyFriend)
		{
			Confirm(user, "friend_invite_cancel_confirm", onCancel, () => API.FriendListCancelInvite(user.UserId).Select(r => r.ResponseStatusCode),
				FriendUserUIModel.Status.None, "friend_invite_cancel_complete", onSuccess, onCancel, onAlreadyFriend);
		}

		/// <summary>
		/// No onNo is passed, so declining the confirm calls nothing; a failed request goes to
		/// onFailed.
		/// </summary>
		public static void OpenFriendApprovalPopup(FriendUserUIModel user, Action<FriendUserUIModel> onSuccess, Action<FriendUserUIModel> onFailed)
		{
			Confirm(user, "friend_approval_confirm", null, () => API.FriendListOkInvite(user.UserId).Select(r => r.ResponseStatusCode),
				FriendUserUIModel.Status.Friend, "friend_approval_complete", onSuccess, onFailed, null);
		}

		/// <summary>
		/// Also passes no onNo; a successful rejection sets State to None.
		/// </summary>
		public static void OpenApprovalNgPopup(FriendUserUIModel user, Action<FriendUserUIModel> onSuccess, Action<FriendUserUIModel> onFailed)
		{
			Confirm(user, "friend_approval_ng_confirm", null, () => API.FriendListNgInvite(user.UserId).Select(r => r.ResponseStatusCode),
				FriendUserUIModel.Status.None, "friend_approval_ng_complete", onSuccess, onFailed, null);
		}

		public static void OpenFriendRemovePopup(FriendUserUIModel user, Action<FriendUserUIModel> onSuccess, Action<FriendUserUIModel> onCancel)
		{
			Confirm(user, "friend_remove_confirm", onCancel, () => API.FriendListDelete(user.UserId).Select(r => r.ResponseStatusCode),
				FriendUserUIModel.Status.None, "friend_remove_complete", onSuccess, onCancel, null);
		}

		/// <summary>
		/// Opens the confirm popup, whose yes callback sends the request under the loading overlay
		/// and whose no callback calls onNo; the returned status picks the result popup's text, the
		/// user's new State and which callback that popup is handed.
		/// </summary>
		private static void Confirm(FriendUserUIModel user, string confirmKey, Action<FriendUserUIModel> onNo, Func<IObservable<ResStatusCode>> request,
			FriendUserUIModel.Status newState, string completeKey, Action<FriendUserUIModel> onSuccess, Action<FriendUserUIModel> onFailed, Action<FriendUserUIModel> onAlreadyFriend)
		{
			FriendPopup.Create().OpenPopup(user, null, WordManager.GetWord(confirmKey), u =>
			{
				Loading.Instance.Show(LoadingType.Mini);
				// The request is a factory, so the API call is made only after yes, and each yes
				// sends a new request.
				request().Subscribe(status =>
				{
					Loading.Instance.Hide();
					// This check must come before the general non-success branch, which would
					// otherwise catch the code; without onAlreadyFriend the code falls through to
					// onFailed with State unchanged.
					if (status == ResStatusCode.InviteCanceledAlreadyFriend && onAlreadyFriend != null)
					{
						user.State = FriendUserUIModel.Status.Friend;
						OpenMessage(user, ErrorMessage(status), onAlreadyFriend);
					}
					else if (status != ResStatusCode.Success)
					{
						OpenMessage(user, ErrorMessage(status), onFailed);
					}
					else
					{
						// State changes only on Success, so a failed request leaves the model as
						// it was.
						user.State = newState;
						OpenMessage(user, WordManager.GetWord(completeKey), onSuccess);
					}
				});
			}, u => onNo?.Invoke(u));
		}

		/// <summary>
		/// The word key is "friend_error_" plus the status name, e.g.
		/// "friend_error_InviteCanceledAlreadyFriend", so each status that can be shown needs its
		/// own word entry.
		/// </summary>
		private static string ErrorMessage(ResStatusCode status)
		{
			return WordManager.GetWord("friend_error_" + status.ToString());
		}

		/// <summary>
		/// The user may be null, as the copy and search popups pass it.
		/// </summary>
		private static void OpenMessage(FriendUserUIModel user, string msg, Action<FriendUserUIModel> onClose)
		{
			FriendPopup.Create().OpenPopup(user, null, msg, onClose);
		}
	}
}
