/*
 * Confirmation popup that can show a friend's card above its message. OpenPopup stores the
 * callbacks and user, picks a one- or two-button layout, and opens itself through PopupManager.
 * The pressed button records isPositive and closes the latest popup. OnCloseComplete then destroys
 * the popup and calls the matching callback with the stored user.
 */
using System;
using UnityEngine;

namespace Jallalio.UI
{
	public class FriendPopup : CommonPopup
	{
		[SerializeField] private FriendUserUI userUIPrefab;
		[SerializeField] private GameObject userUIParent;

		private FriendUserUIModel user;
		private FriendUserUI userUI;
		private Action<FriendUserUIModel> onPositive;
		private Action<FriendUserUIModel> onNegative;
		private bool isPositive = true;

		public static FriendPopup Create()
		{
			var p = ResourceLoader.Load<FriendPopup>("Prefabs/UI/FriendList/Popup");
			p = Instantiate(p, CanvasManager.Instance.PopupParent);
			return p;
		}

		protected override void Awake()
		{
			base.Awake();
			// The card is built once per popup instance and reused by OpenPopup.
			userUI = Instantiate(userUIPrefab, userUIParent.transform);
			userUI.transform.ResetTRS();
			userUI.gameObject.SetActive(true);
		}

		protected override void OnCloseComplete()
		{
			base.OnCloseComplete();
			// Unity defers the destruction to the end of the frame, so the callback below still
			// runs on this object.
			Destroy(gameObject);
			if (isPositive)
			{
				if (onPositive != null) onPositive(user);
			}
			else
			{
				if (onNegative != null) onNegative(user);
			}
		}

		/// <summary>
		/// ポップアップを開く
		/// </summary>
		/// <param name="user">user（userがnullの場合は、非表示） </param>
		/// <param name="msg">文言</param>
		public void OpenPopup(FriendUserUIModel user, string title, string msg, Action<FriendUserUIModel> onPositive, Action<FriendUserUIModel> onNegative = null)
		{
			this.onPositive = onPositive;
			this.onNegative = onNegative;

			this.user = user;
			if (user != null)
			{
				// With a user card shown, the message moves 80 units down to sit below it; without
				// one it goes back to the origin.
				txtMessage.transform.localPosition = new Vector3(0, -80, 0);

				// The copy gets UIType.None, so the card's user button is not interactable and no
				// action buttons show.
				var userUIModel = new FriendUserUIModel(user, FriendUserUI.UIType.None);
				userUI.gameObject.SetActive(true);
				userUI.SetUser(userUIModel);
			}
			else
			{
				txtMessage.transform.localPosition = new Vector3(0, 0, 0);
				userUI.gameObject.SetActive(false);
			}

			// Without a negative callback only a Yes button is offered, so isPositive is always
			// true at close and only onPositive can be called.
			if (onNegative == null)
			{
				SetData(title, msg, Constants.BUTTON_YES, () =>
				{
					isPositive = true;
					PopupManager.CloseLatest();
				});
			}
			else
			{
				SetData(title, msg, Constants.BUTTON_YES, Constants.BUTTON_NO, () =>
				{
					isPositive = true;
					PopupManager.CloseLatest();
				}, () =>
				{
					isPositive = false;
					PopupManager.CloseLatest();
				});
			}

			PopupManager.Open(this);
		}
	}
}
