/*
 * Carries one pending purchase between the shop popups: the ShopItemModel being bought and a
 * mutable quantity that ShopBuyPopup adjusts and clamps before passing the model on through its
 * OnBuy stream.
 */
namespace Jallalio.Home.Shop
{
	/// <summary>
	/// ショップ購入情報モデル
	/// </summary>
	public class ShopBuyModel
	{
		private ShopItemModel itemModel;
		
		/// <summary>購入前の所持アイテム数</summary>
		private int beforeItemCount;
		
		/// <summary>購入前の所持装備品数</summary>
		private int beforeUserMaxWeaponCount;
		
		/// <summary>購入数</summary>
		private int count;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="itemModel">アイテムデータ</param>
		/// <param name="count">購入数</param>
		public ShopBuyModel(ShopItemModel itemModel, int count)
		{
			// The before-purchase counts are not set here and stay zero until a caller assigns
			// BeforeItemCount or BeforeUserMaxWeaponCount.
			this.itemModel = itemModel;
			this.count = count;
		}

		/// <summary>アイテム情報</summary>
		/// <value>アイテムデータ</value>
		public ShopItemModel ItemModel
		{
			get
			{
				return itemModel;
			}
		}

		/// <summary>購入前の同アイテム所持数</summary>
		/// <value>所持しているアイテム数</value>
		public int BeforeItemCount
		{
			get
			{
				return beforeItemCount;
			}
			set
			{
				beforeItemCount = value;
			}
		}

		/// <summary>購入前の同アイテム所持数(装備品のみ)</summary>
		/// <value>装備品の所持数</value>
		public int BeforeUserMaxWeaponCount
		{
			get
			{
				return beforeUserMaxWeaponCount;
			}
			set
			{
				beforeUserMaxWeaponCount = value;
			}
		}

		/// <summary>購入数</summary>
		/// <value>購入数</value>
		public int Count
		{
			get
			{
				return count;
			}
			set
			{
				// There is no range check here; ShopBuyPopup's UpdateView pulls the value back to
				// between 1 and the purchasable maximum.
				count = value;
			}
		}
	}
}
