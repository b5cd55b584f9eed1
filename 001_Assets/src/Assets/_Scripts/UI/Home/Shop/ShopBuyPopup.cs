/*
 * Lets the player choose how many of a shop item to buy. OpenPopup takes a ShopBuyModel, or wraps
 * an item in one, fills in the item details, and works out the largest affordable quantity from
 * the point balance, price and stock. It then wires the cancel, plus, minus, min and max buttons;
 * each quantity button edits the model's Count and calls UpdateView, which clamps the count and
 * refreshes the totals and the buy button. Subscriptions live in a CompositeDisposable that is
 * replaced on every OpenPopup and released in OnDestroy, while the caller listens to OnBuy for the
 * confirmed model.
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
	public class ShopBuyPopup : PopupBase
	{
		/// <summary>数量テキスト</summary>
		[SerializeField] private Text txtCount;

		/// <summary>購入ボタン</summary>
		[SerializeField] private ButtonEx btnBuy;

		/// <summary>アイテム名</summary>
		[SerializeField] private Text txtItemName;

		/// <summary>アイテム説明</summary>
		[SerializeField] private Text txtItemDescription;

		/// <summary>アイテムアイコ</summary>
		[SerializeField] private ShopItemIcon itemIcon;

		/// <summary>ユーザー所持通貨量</summary>
		[SerializeField] private Text txtUserResourceValue;

		/// <summary>必要通貨量</summary>
		[SerializeField] private Text needResourceValue;

		/// <summary>通貨アイコン</summary>
		[SerializeField] private RawImage[] imgResourceIcon;

		/// <summary>終了日時表示テキスト</summary>
		[SerializeField] private Text txtDate;

		/// <summary>在庫表示テキスト</summary>
		[SerializeField] private Text txtStock;

		/// <summary>警告メッセージテキスト</summary>
		[SerializeField] private Text txtWarningMsg;

		/// <summary>キャンセルボタン</summary>
		[SerializeField] private ButtonEx btnCancel;

		/// <summary>プラスボタン</summary>
		[SerializeField] private ButtonEx btnPlus;

		/// <summary>マイナスボタン</summary>
		[SerializeField] private ButtonEx btnMinus;

		/// <summary>最小ボタン</summary>
		[SerializeField] private ButtonEx btnMin;

		/// <summary>最大ボタン</summary>
		[SerializeField] private ButtonEx btnMax;

		/// <summary>商品価格テキスト</summary>
		[SerializeField] private Text txtItemPrice;

		/// <summary>ショップ購入情報</summary>
		private ShopBuyModel buyModel;

		/// <summary>購入する数の制限</summary>
		private const int BUY_MAX = 99;

		/// <summary>所持通貨量</summary>
		private int resourceValue;


		/// <summary>購入できる最大数</summary>
		private int buyMaxCount;

		/// <summary>
		/// Holds the button subscriptions of the current OpenPopup, so reopening drops the old
		/// handlers instead of stacking them.
		/// </summary>
		private CompositeDisposable disposables;


		/// <summary>
		/// ポップアップ作成
		/// </summary>
		/// <returns>ポップアップインスタンス</returns>
		public static ShopBuyPopup CreatePopup()
		{
			var prefab = ResourceLoader.Load<ShopBuyPopup>("Prefabs/UI/Shop/ShopBuyPopup");
			var buyPopup = GameObject.Instantiate<ShopBuyPopup>(prefab, CanvasManager.Instance.PopupParent);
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
				// Reads buyModel at click time, so it reports the quantity left by the last
				// UpdateView.
				return btnBuy.OnClickAsObservable().Select(_ => buyModel);
			}
		}
		/// <summary>
		/// ポップアップ表示
		/// </summary>
		/// <param name="itemModel">Buy model data.</param>
		public void OpenPopup(ShopItemModel itemModel)
		{
			// A fresh purchase starts at quantity 1.
			OpenPopup(new ShopBuyModel(itemModel, 1));
		}

		public void OpenPopup(ShopBuyModel buyModel)
		{
			DisposableExtensions.DisposeSafe(disposables);
			disposables = new CompositeDisposable();

			this.buyModel = buyModel;
			ShopItemModel itemModel = buyModel.ItemModel;

			foreach (RawImage image in imgResourceIcon)
			{
				// Every currency icon gets the price currency texture; these loads are not added
				// to disposables.
				ResourceLoader.LoadTexture(itemModel.PriceResourceType, itemModel.PriceResourceId, this.gameObject, CurrencyIconType.x64).Subscribe(texture =>
				{
					image.texture = texture;
				});
			}

			// 表示情報設定

			// アイテム名
			txtItemName.text = itemModel.ItemName;

			// アイテム説明
			txtItemDescription.text = itemModel.Description;

			// 終了日時
			txtDate.text = itemModel.DateString;

			// 在庫
			txtStock.text = itemModel.StockString;

			// 値段
			txtItemPrice.text = itemModel.Price.ToString();

			// 警告メッセージ
			string warningMsgEx = string.Empty;

			// Only single-unit products show the unit warning; other items clear any message left
			// from a previous open.
			if (itemModel.IsUnitItem)
			{
				warningMsgEx = WordManager.GetWord("shop_unit_over");
			}

			txtWarningMsg.text = warningMsgEx;

			// アイテムアイコン
			itemIcon.Set(itemModel);

			resourceValue = itemModel.ShopModelData.Point;

			// Integer division gives whole affordable units: 1000 points at price 300 gives 3.
			// That is then capped by BUY_MAX (99) for unlimited stock, or by the remaining stock
			// otherwise, so a current stock of 2 would make it 2.
			if (itemModel.IsStockInfinity)
			{
				// 在庫無限の場合は所持数から算出
				this.buyMaxCount = Mathf.Min(resourceValue / itemModel.Price, BUY_MAX);
			}
			else
			{
				// ショップの在庫と所持数から算出
				this.buyMaxCount = Mathf.Min(resourceValue / itemModel.Price, itemModel.CurrentStock);
			}

			// キャンセルボタン
			Observable.Merge(btnCancel.OnClickAsObservable(), this.OnRaiseCloseEvent).Subscribe(_ => { PopupManager.CloseLatest(); }).AddTo(disposables);

			// Plus and minus change Count without bounds checks; UpdateView pulls the result back
			// into range.
			btnPlus.OnClickAsObservable().Subscribe(_ => {
				buyModel.Count += 1;
				UpdateView();
			}).AddTo(disposables);

			btnMinus.OnClickAsObservable().Subscribe(_ => {
				buyModel.Count -= 1;
				UpdateView();
			}).AddTo(disposables);

			// Max jumps straight to the computed limit, which is 0 when nothing is affordable;
			// UpdateView then raises it to 1.
			btnMax.OnClickAsObservable().Subscribe(_ => {
				buyModel.Count = buyMaxCount;
				UpdateView();
			}).AddTo(disposables);

			btnMin.OnClickAsObservable().Subscribe(_ => {
				buyModel.Count = 1;
				UpdateView();
			}).AddTo(disposables);

			// UpdateView runs before the popup opens, so the first display already shows clamped
			// values.
			UpdateView();
			PopupManager.Open(this);
		}

		private void UpdateView()
		{
			// Clamps Count to buyMaxCount first and then to at least 1, so the lower bound wins.
			// With buyMaxCount 0 the count stays 1, the text reads 1/0 and the buy button is
			// disabled. With buyMaxCount 3 and Count 5 the count becomes 3.
			if(this.buyMaxCount >= 0 && this.buyMaxCount < buyModel.Count)
			{
				buyModel.Count = this.buyMaxCount;
			}

			if (buyModel.Count < 1)
			{
				buyModel.Count = 1;
			}

			txtUserResourceValue.text = this.resourceValue.ToString();
			needResourceValue.text = (buyModel.Count * buyModel.ItemModel.Price).ToString();
			txtCount.text = string.Format("{0}/{1}",buyModel.Count, this.buyMaxCount);

			// Enabled only when the clamped count fits the limit, that is, when at least one unit
			// is affordable and in stock.
			btnBuy.interactable = buyModel.Count >= 1 && buyModel.Count <= this.buyMaxCount;
		}

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Releases the button subscriptions of the last OpenPopup when the popup object is
			// destroyed.
			DisposableExtensions.DisposeSafe(disposables);
		}
	}
}
