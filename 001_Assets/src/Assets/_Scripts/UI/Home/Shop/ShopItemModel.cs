/*
 * Wraps one shop product from the server response together with its owning ShopModel. The
 * constructor converts the pack entries, takes the price currency from the shop rather than the
 * item, and passes everything to Set. Set parses the display dates and expands placeholder tags in
 * the name and description against the pack. The rest derives display values and rules from that
 * data: the product kind from the single pack entry, stock state from the -1 sentinel, and the
 * can't-buy message from stock, owned backgrounds and the user's weapon limit. Buy lowers only the
 * local remaining stock.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Jallalio;
using Jallalio.Master;

namespace Jallalio.Home.Shop
{
	/// <summary>
	/// ショップのアイテムデータ
	/// </summary>
	public class ShopItemModel
	{
		/// <summary>在庫無制限</summary>
		public const int STOCK_INFINITY = -1;

		/// <summary>在庫無限文字列</summary>
		public static readonly string STOCK_INFINITY_STR = "---";

		/// <summary>ショップのデータ</summary>
		private ShopModel shopModelData;

		/// <summary>ショップアイテムインデックス</summary>
		private int itemIndex = -1;

		/// <summary>アイテム名</summary>
		private string itemName = string.Empty;

		/// <summary>パック内容</summary>
		private List<ShopPackResourceModel> pack = new List<ShopPackResourceModel>();

		/// <summary>アイテム説明</summary>
		private string description = string.Empty;

		/// <summary>商品アイコンのリソースタイプ</summary>
		private ResourceType iconResourceType = ResourceType.Item;

		/// <summary>商品アイコンのリソースID</summary>
		private int iconResourceId;

		/// <summary>価格支払い時のリソースタイプ</summary>
		private ResourceType priceResourceType = ResourceType.Item;

		/// <summary>価格支払い時のリソースID</summary>
		private int priceResourceId;

		/// <summary>商品価格</summary>
		private int price;

		/// <summary>ストック数</summary>
		private int stock;

		/// <summary>売り切れまでの数</summary>
		private int currentStock;

		/// <summary>ラベルタイプ</summary>
		private int labelType;

		/// <summary>表示開始日時(文字列)</summary>
		private string startDate = string.Empty;

		/// <summary>表示終了日時(文字列)</summary>
		private string endDate = string.Empty;

		/// <summary>表示開始日時</summary>
		private System.DateTime startDateTime;

		/// <summary>表示終了日時</summary>
		private System.DateTime endDateTime;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="item">アイテム情報</param>
		public ShopItemModel(Spy.Shop.ResponseItemList.Types.Item item, ShopModel shopModel)
		{
			// Each response pack entry becomes a ShopPackResourceModel in the same order, so tag
			// indices in the text match positions in Pack.
			List<ShopPackResourceModel> packList = new List<ShopPackResourceModel>();

			for (int i = 0; i < item.PackResourceList.Count; ++i)
				packList.Add(new ShopPackResourceModel(item.PackResourceList[i]));

			// Price currency is the shop's point currency for every item, which is why the buy
			// popups can read either ShopModelData or PriceResourceType.
			Set(shopModel, item.ItemIndex, item.Name, item.Description, (ResourceType)item.IconResourceType, item.IconResourceId, item.NeedPoint,
					shopModel.PointResourceType, shopModel.PointResourceId, item.StockCount, item.CurrentStockCount, item.LabelType, item.StartAt, item.EndAt, packList);
		}

		private void Set(ShopModel shopModel, int itemIndex, string itemName, string description,
				ResourceType resourceType, int resourceId, int price, 
				ResourceType priceResourceType, int priceResourceId, int stock, int currentStock, int labelType,
				string startDate, string endDate, List<ShopPackResourceModel> pack)
		{
			this.shopModelData = shopModel;
			this.itemIndex = itemIndex;
			this.iconResourceType = resourceType;
			this.iconResourceId = resourceId;
			this.priceResourceType = priceResourceType;
			this.priceResourceId = priceResourceId;
			this.price = price;
			this.stock = stock;
			this.currentStock = currentStock;
			this.labelType = labelType;
			this.startDate = startDate;
			this.endDate = endDate;
			this.pack = pack;

			// A missing or unparseable date leaves the DateTime at DateTime.MinValue, since
			// TryParse sets the out value to default on failure; the raw strings are kept as
			// given.
			System.DateTime.TryParse(startDate, out this.startDateTime);
			System.DateTime.TryParse(endDate, out this.endDateTime);

			// The pack is assigned before expansion because every tag looks entries up in it, and
			// itemName is stored before the description is expanded, so a pack_name tag in the
			// description reads the expanded name.
			this.itemName = this.CreateString(itemName);
			this.description = this.CreateString(description);
		}

		/// <summary>
		/// 動的文字作る
		/// </summary>
		/// <returns>文字列</returns>
		/// <param name="description">元になる文章</param>
		private string CreateString(string description)
		{
			// Registers one handler per tag name; Replace receives this instance, which each
			// handler casts back to reach the pack.
			StringReplace replaceInfo = new StringReplace();

			// name属性
			replaceInfo.Add("item_name", (object model, string[] args) =>
			{
				ShopItemModel self = (ShopItemModel)model;
				
			// args[0] is the pack index: a non-numeric argument makes int.Parse throw, and an
			// index past the end of the pack throws from the list.
			int packIndex = int.Parse(args[0]);
			ShopPackResourceModel packResource = self.Pack[packIndex];
			return string.Format("{0}", ResourceName.GetName(packResource.ResourceType, packResource.ResourceId));
		});

		// description属性
		replaceInfo.Add("item_description", (object model, string[] args) =>
		{
			ShopItemModel self = (ShopItemModel)model;
			
			int packIndex = int.Parse(args[0]);
			ShopPackResourceModel packResource = self.Pack[packIndex];
			return string.Format("{0}", ResourceName.GetDescription(packResource.ResourceType, packResource.ResourceId));
		});
		
		// amount属性
		replaceInfo.Add("item_amount", (object model, string[] args) =>
		{
			ShopItemModel self = (ShopItemModel)model;
			
			int packIndex = int.Parse(args[0]);
			ShopPackResourceModel packResource = self.Pack[packIndex];

			// Amount and unit string are joined with no separator, e.g. amount 5 directly followed
			// by the resource's unit text.
			return string.Format("{0}{1}", packResource.Amount, ResourceName.GetAmountUnitString(packResource.ResourceType, packResource.ResourceId));
		});

		// pack属性
		replaceInfo.Add("pack_name", (object model, string[] args) =>
		{
			ShopItemModel self = (ShopItemModel)model;
			// Returns the name currently stored in the field, not the raw response name.
			return self.ItemName;
		});

		return replaceInfo.Replace(this, description);
	}

	#region プロパティ
	/// <summary>ショップのデータ</summary>
	/// <value>ショップのデータ</value>
	public ShopModel ShopModelData
	{
		get
		{
			return shopModelData;
		}
	}

	/// <summary>アイテムのインデックス</summary>
	/// <value>アイテムのインデックス</value>
	public int ItemIndex
	{
		get
		{
			return itemIndex;
		}
	}

	/// <summary>アイテム名</summary>
	/// <value>アイテム名</value>
	public string ItemName
	{
		get
		{
			return itemName;
		}
	}

	/// <summary>パック内容</summary>
	/// <value>パック内容</value>
	public List<ShopPackResourceModel> Pack
	{
		get
		{
			return pack;
		}
	}

	/// <summary>
	/// パック商品かどうか
	/// </summary>
	/// <value><c>true</c> パック商品; otherwise, <c>false</c>.</value>
	public bool IsPack
	{
		get
		{
			// One entry means a single product; zero entries also count as not a pack.
			return pack.Count > 1;
		}
	}

	/// <summary>パック内に装備品が含まれているか </summary>
	public bool ContainsWeapon
	{
		get
		{
			// True if any entry, whether in a pack or alone, is a weapon; CantBuyMsg uses this to
			// apply the user's weapon limit.
			for(int i=0; i<Pack.Count; ++i){
				var p = pack[i];
				if(p.ResourceType == ResourceType.Weapon){
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>カテゴリ11のアイテム単品商品か</summary>
	public bool IsWeaponLimitItem
	{
		get
		{
			// Reads pack[0], so like the other single-product checks it needs a non-empty pack,
			// and it also looks the item up in the master data.
			if(IsPack){ return false; }
			var p = pack[0];
			if(p.ResourceType != ResourceType.Item){ return false; }
			var m = Master.Item.Get(p.ResourceId);
			return m.item_category == 11;
		}
	}

	/// <summary>ホーム背景系の商品？</summary>
	public bool IsHomeBackgroundItem
	{
		get
		{
			// Every kind check has this shape: a pack is never one kind, and a single product's
			// kind is the ResourceType of its only entry.
			if (IsPack)
			{
				return false;
			}

			ShopPackResourceModel p = pack[0];
			if (p.ResourceType != ResourceType.HomeBackground)
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>ユニットの商品？</summary>
	public bool IsUnitItem
	{
		get
		{
			if (IsPack)
			{
				return false;
			}

			ShopPackResourceModel p = pack[0];
			if (p.ResourceType != ResourceType.Unit)
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>装備品の商品？</summary>
	public bool IsWeaponItem
	{
		get
		{
			if (IsPack)
			{
				return false;
			}

			ShopPackResourceModel p = pack[0];
			if (p.ResourceType != ResourceType.Weapon)
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>アイテムの商品？</summary>
	public bool IsItemItem
	{
		get
		{
			if (IsPack)
			{
				return false;
			}

			ShopPackResourceModel p = pack[0];
			if (p.ResourceType != ResourceType.Item)
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>レシピの商品？</summary>
	public bool IsRecipeItem
	{
		get
		{
			if (IsPack)
			{
				return false;
			}

			ShopPackResourceModel p = pack[0];
			if (p.ResourceType != ResourceType.Recipe)
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>商品説明</summary>
	/// <value>商品説明</value>
	public string Description
	{
		get
		{
			return description;
		}
	}

	/// <summary>商品の画像のリソースタイプ</summary>
	/// <value>商品の画像のリソースタイプ</value>
	public ResourceType IconResourceType
	{
		get
		{
			return iconResourceType;
		}
	}

	/// <summary>画像のリソースID</summary>
	/// <value>画像のリソースID</value>
	public int IconResourceId
	{
		get
		{
			return iconResourceId;
		}
	}

	/// <summary>価格支払い時のリソースタイプ</summary>
	/// <value>価格支払い時のリソースタイプ</value>
	public ResourceType PriceResourceType
	{
		get
		{
			return priceResourceType;
		}
	}

	/// <summary>価格支払い時のリソースID</summary>
	/// <value>価格支払い時のリソースID</value>
	public int PriceResourceId
	{
		get
		{
			return priceResourceId;
		}
	}

	/// <summary>商品価格</summary>
	/// <value>商品価格</value>
	public int Price
	{
		get
		{
			return price;
		}
	}

	/// <summary>ストック数</summary>
	/// <value>ストック数</value>
	public int Stock
	{
		get
		{
			return stock;
		}
	}

	/// <summary>売り切れまでの数</summary>
	/// <value>売り切れまでの数</value>
	public int CurrentStock
	{
		get
		{
			return currentStock;
		}
	}

	/// <summary>ラベルタイプ</summary>
	/// <value>ラベルタイプ</value>
	public int LabelType
	{
		get
		{
			return labelType;
		}
	}

	/// <summary>表示開始日時(サーバー時間のUTC)</summary>
	/// <value>表示開始日時(サーバー時間のUTC)</value>
	public string StartDate
	{
		get
		{
			return startDate;
		}
	}

	/// <summary>表示終了日時(サーバー時間のUTC)</summary>
	/// <value>表示終了日時</value>
	public string EndDate
	{
		get
		{
			return endDate;
		}
	}

	/// <summary>表示開始日時(DateTime)(サーバー時間のUTC)</summary>
	/// <value>表示開始日時(DateTime)</value>
	public System.DateTime StartDateTime
	{
		get
		{
			return startDateTime;
		}
	}

	/// <summary>表示終了日時(DateTime)(サーバー時間のUTC)</summary>
	/// <value>表示終了日時(DateTime)</value>
	public System.DateTime EndDateTime
	{
		get
		{
			return endDateTime;
		}
	}

	/// <summary>購入できるかどうか</summary>
	/// <value><c>true</c> if this instance can buy; otherwise, <c>false</c>.</value>
	public bool CanBuy
	{
		get
		{
			// Recomputed on each read; an empty message is the only way to be buyable.
			return this.CantBuyMsg == string.Empty;
		}
	}

	/// <summary>購入できない場合の警告メッセージ</summary>
	/// <value>購入できない場合の警告メッセージ</value>
	public string CantBuyMsg
	{
		get
		{
			// Checks in priority order and returns the first message that applies: an owned home
			// background, then zero stock, then a weapon in the product while the user is over the
			// weapon limit.
			if(this.IsHomeBackgroundItem)
			{
				// 既に持っている場合は購入不可とする
				ShopPackResourceModel p = pack[0];
				if(LocalUser.Instance.HasHomeBackground(p.ResourceId))
				{
					return WordManager.GetWord("shop_already_has_item");
				}
			}

			if (!this.HasStock)
			{
				return WordManager.GetWord("shop_stock_zero");
			}
			else if(this.ContainsWeapon && LocalUser.Instance.IsWeaponOver)
			{
				return WordManager.GetWord("shop_weapon_over");
			}

			return string.Empty;
		}
	}

	/// <summary>在庫があるかどうか確認する</summary>
	/// <value><c>true</c> if has stock; otherwise, <c>false</c>.</value>
	public bool HasStock
	{
		get
		{
			// e.g. currentStock 3 gives true, 0 gives false, and -1 gives true as unlimited.
			return this.currentStock > 0 || this.IsStockInfinity;
		}
	}

	/// <summary>在庫無限の商品?</summary>
	/// <value><c>true</c> if this instance is stock infinity; otherwise, <c>false</c>.</value>
	public bool IsStockInfinity
	{
		get
		{
			// Either count set to -1 marks unlimited stock.
			return this.stock == STOCK_INFINITY || this.currentStock == STOCK_INFINITY;
		}
	}

	/// <summary>在庫を表す文字</summary>
	/// <value>在庫を表す文字</value>
	public string StockString
	{
		get
		{
			// Only stock is tested here: stock 10 with currentStock 4 shows 4/10, and stock -1
			// shows ---.
			if (stock == STOCK_INFINITY)
			{
				return STOCK_INFINITY_STR;
			}

			return string.Format("{0}/{1}", CurrentStock, Stock);
		}
	}

	/// <summary>終了日を表す文字</summary>
	/// <value>終了を表す文字</value>
	public string DateString
	{
		get
		{
				// An empty or null end date shows -; otherwise the parsed end time is formatted as
				// month/day hour:minute.
				if (string.IsNullOrEmpty(EndDate))
				{
					return "-";
				}

				return string.Format("{0}", this.EndDateTime.ToString("MM/dd HH:mm"));
		}
	}

	#endregion

	/// <summary>
	/// 購入する
	/// </summary>
	/// <param name="itemCount">The item count.</param>
	public void Buy(int itemCount)
	{
		// Only updates this model's remaining stock, e.g. 5 minus 2 leaves 3, so HasStock and
		// StockString reflect the purchase on their next read.
		currentStock -= itemCount;
	}
}
}
