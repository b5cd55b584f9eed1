/*
 * Runs the purchase screen as a lazily created, scene-persistent singleton that owns the item-list
 * presenter and the age-confirm presenter. It also counts popups opened through its static helpers
 * so they can be closed together: each open adds one to popupCount and each close subtracts one.
 * Reload chains closing all popups, disposing both presenters and opening a fresh item list.
 */
using System;
using UnityEngine;
using UniRx;
using Jallalio.Networking;
using Spy.Billing;
using Jallalio.UI;

namespace Jallalio.ItemPurchase
{
	public class ItemPurchaseManager : MonoBehaviour
	{
		public static readonly string PrefabPath = "Prefabs/ItemPurchase/";

		static ItemPurchaseManager _instance = null;
		public static ItemPurchaseManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GameObject("ItemPurchaseManager").AddComponent<ItemPurchaseManager>();
				}
				return _instance;
			}
		}

		ItemPurchasePresenter presenter;
		ItemPurchaseAgePresenter agePresenter;
		
		int popupCount;

		public static void OpenPopup(PopupBase popup)
		{
			Instance.popupCount++;
			PopupManager.Open(popup);
		}

        public static void ClosePopup()
        {
			Instance.popupCount--;
			PopupManager.CloseLatest();
        }

        public static void ClosePopup(Action closed)
        {
			Instance.popupCount--;
			PopupManager.CloseLatest(closed);
		}

		/// <summary>
		/// Passes the count minus one to RemoveStack, then closes the latest popup through
		/// ClosePopup; with three counted popups that is RemoveStack(2) and one CloseLatest. The
		/// counter is reset last because ClosePopup has already decremented it.
		/// </summary>
		public static void CloseAllPopup()
		{
			PopupManager.RemoveStack(Instance.popupCount - 1);
			ClosePopup();
			Instance.popupCount = 0;
		}

		public static void Reload()
		{
			CloseAllPopup();
			Close();
			Open();
		}

		/// <summary>
		/// Resets the popup counter before building a fresh item-list presenter, so counts from an
		/// earlier session don't carry over.
		/// </summary>
		public static void Open()
        {
			Instance.popupCount = 0;
			OpenItemList();
		}

		public static void Close()
        {
			if (Instance.presenter != null)
			{
				Instance.presenter.Dispose();
				Instance.presenter = null;
			}
			if (Instance.agePresenter != null)
			{
				Instance.agePresenter.Dispose();
				Instance.agePresenter = null;
			}
		}

		/// <summary>
		/// Disposes any current presenter before creating one, so only one item-list presenter
		/// holds the billing event handlers.
		/// </summary>
		static void OpenItemList()
		{
			if (Instance.presenter != null)
			{
				Instance.presenter.Dispose();
				Instance.presenter = null;
			}
			Instance.presenter = ItemPurchasePresenter.Create();
		}

		public static void OpenAgeConfirm()
        {
			if (Instance.agePresenter != null)
			{
				Instance.agePresenter.Dispose();
			}
			Instance.agePresenter = ItemPurchaseAgePresenter.Create();
		}

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			presenter = ItemPurchasePresenter.Create();
		}
    }
}
