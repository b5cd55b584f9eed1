/*
 * Shows a last confirmation before a shop purchase. OpenPopup stores the ShopBuyModel, fills in
 * the player's point balance, the total cost and a formatted message, starts the icon loads, and
 * then registers itself with PopupManager. OnBuy and OnCancel turn button clicks, plus the base
 * class close event for cancel, into streams of that stored model. Callers build the popup with
 * CreatePopup and subscribe to these streams.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.Shop
{
	/// <summary>
	/// ショップ購入確認ポップアップ
	/// </summary>
	public class ShopBuyConfirmPopup : PopupBase
	{
		[SerializeField] private Text txtBuyMsg;

		[SerializeField] private RawImage itemIcon;

		[SerializeField] private Text txtCurrentResourceValue;

		[SerializeField] private Text txtNeedResourceValue;

		[SerializeField] private RawImage[] resourceIcons;

		[SerializeField] private ButtonEx btnBuy;
		
		[SerializeField] private ButtonEx btnCancel;

		/// <summary>ショップ購入データ</summary>
		private ShopBuyModel modelData;


		public static ShopBuyConfirmPopup CreatePopup()
		{
			var prefab = ResourceLoader.Load<ShopBuyConfirmPopup>("Prefabs/UI/Shop/ShopBuyConfirmPopup");
			// CreatePopup only builds the instance; nothing is filled in or handed to PopupManager
			// until OpenPopup runs.
			var buyPopup = GameObject.Instantiate<ShopBuyConfirmPopup>(prefab, CanvasManager.Instance.PopupParent);
			return buyPopup;
		}

		/// <summary>
		/// 購入ボタン
		/// </summary>
		/// <value>購入データ</value>
		public IObservable<ShopBuyModel> OnBuy
		{
			get
			{
				// The selector reads modelData when a click fires, not when the property is read,
				// so subscribers get whatever model the latest OpenPopup stored.
				return btnBuy.OnClickAsObservable().Select(_ => modelData);
			}
		}

		public IObservable<ShopBuyModel> OnCancel
		{
			get
			{
				return Observable.Merge(btnCancel.OnClickAsObservable(), this.OnRaiseCloseEvent).Select(_ => modelData);
			}
		}

		/// <summary>
		/// ポップアップ表示
		/// </summary>
		/// <param name="buyModelData">Buy model data.</param>
		public void OpenPopup(ShopBuyModel buyModelData)
		{
			modelData = buyModelData;
			ShopItemModel itemModel = buyModelData.ItemModel;

			// 所持リソース表示
			txtCurrentResourceValue.text = itemModel.ShopModelData.Point.ToString();
			// Total cost is quantity times unit price, e.g. Count 3 and Price 150 show 450.
			txtNeedResourceValue.text = (buyModelData.Count * itemModel.Price).ToString();

			txtBuyMsg.text = string.Format(WordManager.GetWord("shop_buy_message2"), itemModel.ItemName, buyModelData.Count);

			// The item icon stays hidden until its texture arrives.
			itemIcon.gameObject.SetActive(false);
			ResourceLoader.LoadTexture(itemModel.IconResourceType, itemModel.IconResourceId, this.gameObject, CurrencyIconType.x64)
				.Subscribe( tex =>
			{
				itemIcon.texture = tex;
				itemIcon.gameObject.SetActive(true);
			});

			for (int i = 0; i < resourceIcons.Length; ++i)
			{
				// Copying the element into a loop-local variable gives each callback its own
				// image; a lambda that captured i instead would read its final value when the load
				// completes.
				RawImage img = resourceIcons[i];
				img.gameObject.SetActive(false);
				// Uses the shop's point currency, which ShopItemModel's constructor also copies
				// into PriceResourceType, so both describe the same currency.
				ResourceLoader.LoadTexture(itemModel.ShopModelData.PointResourceType, itemModel.ShopModelData.PointResourceId, this.gameObject, CurrencyIconType.x64)
					.Subscribe( tex =>
					{
						img.texture = tex;
						img.gameObject.SetActive(true);
					});
			}

			PopupManager.Open(this);
		}
	}
}
