/*
 * Renders one shop list entry. Set stores the ShopItemModel, fills in the name, description,
 * price, stock and end time, and shows the can't-buy overlay when the model reports a reason. It
 * hands the product picture to ShopItemIcon and loads the price currency icon. OnClick exposes the
 * entry's button as a stream of this UI, so list code can read ModelData from the clicked entry.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;

namespace Jallalio.Home.Shop
{
	/// <summary>
	/// ショップアイテム表示UI
	/// </summary>
	public class ShopItemUI : MonoBehaviour
	{
		/// <summary>リソースのアイコン</summary>
		[SerializeField] private RawImage imgPriceIcon;
		
		/// <summary>アイテム名</summary>
		[SerializeField] private Text txtItemName;
		
		/// <summary>アイテム説明</summary>
		[SerializeField] private Text txtItemDescription;
		
		/// <summary>アイテム価格</summary>
		[SerializeField] private Text txtPrice;
		
		/// <summary>ボタンコンポーネント</summary>
		[SerializeField] private ButtonEx button;
		
		/// <summary>在庫情報</summary>
		[SerializeField] private Text txtItemStock;
		
		/// <summary>日時表示テキスト</summary>
		[SerializeField] private Text txtDateTime;
		
		/// <summary>購入できない理由を表示</summary>
		[SerializeField] private GameObject cantBuy;
		
		/// <summary>購入できない理由テキスト</summary>
		[SerializeField] private Text txtCantBuyMsg;

		/// <summary>ユニットかテクスチャ表示用アイコン</summary>
		[SerializeField] private ShopItemIcon itemIcon;

		/// <summary>
		/// Holds the price icon load of the latest Set, so a slower load for a previous model is
		/// dropped.
		/// </summary>
		CompositeDisposable disposable;

		private ShopItemModel modelData;

		public static ShopItemUI Create(Transform parent)
		{
			var itemPrefab = ResourceLoader.Load<ShopItemUI>("Prefabs/UI/Shop/ItemUIPrefab");
			var itemUI = GameObject.Instantiate<ShopItemUI>(itemPrefab, parent);
			return itemUI;
		}
			

		public ShopItemModel ModelData
		{
			get{return modelData;}
		}

		public IObservable<ShopItemUI> OnClick()
		{
			// Passes this instance as the emitted value, so subscribers receive the entry rather
			// than a bare click.
			return button.OnClickAsObservable(this);
		}

		/// <summary>
		/// 表示情報をセットする
		/// </summary>
		/// <param name="model">ショップアイテム情報</param>
		public void Set(ShopItemModel model)
		{
			if (disposable != null) disposable.Dispose();
			disposable = new CompositeDisposable();

			modelData = model;

			// アイテム名
			txtItemName.text = model.ItemName;

			// アイテム説明
			txtItemDescription.text = model.Description;

			// アイテム値段
			txtPrice.text = model.Price.ToString();

			// 在庫情報
			txtItemStock.text = model.StockString;

			// 日時情報
			txtDateTime.text = model.DateString;

			// 購入できない理由
			string cantBuyMsg = model.CantBuyMsg;
			// Any non-empty reason shows the overlay and turns off the button component; the
			// reason is read once into a local because CantBuyMsg queries user state on each
			// access.
			if (cantBuyMsg != string.Empty)
			{
				cantBuy.SetActive(true);
				button.enabled = false;
				txtCantBuyMsg.text = cantBuyMsg;
			}
			else
			{
				cantBuy.SetActive(false);
				button.enabled = true;
			}

			itemIcon.Set(model);

			// The price icon stays hidden until the currency texture loads.
			imgPriceIcon.gameObject.SetActive(false);
			ResourceLoader.LoadTexture(model.PriceResourceType, model.PriceResourceId, this.gameObject, CurrencyIconType.x64).Subscribe(tex =>
			 {
				 imgPriceIcon.texture = tex;
				 imgPriceIcon.gameObject.SetActive(true);
			 }).AddTo(this.disposable);

		}
	}
}
