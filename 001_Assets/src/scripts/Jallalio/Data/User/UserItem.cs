/*
 * Keeps the user's items in one dictionary keyed by item id, plus per-category dictionaries. The
 * category dictionaries are filled from the master item_category only when an id is first
 * inserted. Lookups either respect an item's start and end term or ignore it. The category
 * dictionaries hold the same ItemModel objects as Item, so later amount updates show in both.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Spy.Common;
using Jallalio.Master;
using Jallalio.Model;

namespace Jallalio
{
	public class UserItem
	{
		/// <summary>
		/// Holds every item, including ones whose category has no dictionary of its own.
		/// </summary>
		public Dictionary<int, ItemModel> Item { get; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemExp { get; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemRecipeMaterial { get; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemGachaTicket { get; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemQuest { get; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemBoostItem { get; private set; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemBoostWeapon { get; private set; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemEvolveMaterial { get; private set; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemRecoverStamina { get; private set; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemBoardMaterial { get; private set; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemWeaponLimit { get; private set; } = new Dictionary<int, ItemModel>();
		public Dictionary<int, ItemModel> ItemReleaseScenario { get; private set; } = new Dictionary<int, ItemModel>();

		public UserItem()
		{
		}

		public static bool InTerm(ItemModel item)
		{
			return item.startDate.IsInTerm(item.endDate);
		}

		/// <summary>
		/// Builds a new dictionary of the in-term items, keyed by item.id, and leaves the input
		/// unchanged.
		/// </summary>
		public static Dictionary<int, ItemModel> InTerm(Dictionary<int, ItemModel> dic)
		{
			return dic
				.Where(kvp => InTerm(kvp.Value))
				.Select(kvp => kvp.Value)
				.ToDictionary(item => item.id);
		}

		/// <summary>
		/// Returns null both when the id is absent and when the item is out of term.
		/// </summary>
		public ItemModel FindItem(int item_id)
		{
			ItemModel item = null;
			Item.TryGetValue(item_id, out item);
			if (item != null)
			{
				if (InTerm(item))
				{
					return item;
				}
			}
			return null;
		}

		public ItemModel FindItemIgnoreTerm(int item_id)
		{
			ItemModel item = null;
			Item.TryGetValue(item_id, out item);
			if (item != null)
			{
				return item;
			}
			return null;
		}

		/// <summary>
		/// On a miss, Update(item_id, 0) runs first, creating a zero-amount entry or setting an
		/// existing out-of-term entry's amount to 0; the second FindItem still returns null while
		/// the item is out of term.
		/// </summary>
		public ItemModel FindOrCreate(int item_id)
		{
			var item = FindItem(item_id);

			if (item != null)
			{
				return item;
			}

			Update(item_id, 0);
			item = FindItem(item_id);

			return item;
		}


		/// <summary>
		/// Returns 0 when the item is absent or out of term.
		/// </summary>
		public int PossessionItemAmount(int item_id)
		{
			var possessed_amount = 0;
			ItemModel item = null;
			Item.TryGetValue(item_id, out item);
			if (item != null)
			{
				if (InTerm(item))
				{
					possessed_amount = item.amount;
				}
			}
			return possessed_amount;
		}

		public void Update(TUserItem t_user_item)
		{
			Update(t_user_item.ItemId, t_user_item.Amount);
		}

		/// <summary>
		/// Category routing happens only on first insert; later calls only change the amount.
		/// </summary>
		public void Update(int itemId, int amount)
		{
			ItemModel item = null;
			Item.TryGetValue(itemId, out item);
			if (item == null)
			{
				item = new ItemModel(itemId, amount);
				// The item is added to Item before the master lookup, so it stays there even when
				// its category matches no case.
				Item.Add(itemId, item);

				Jallalio.Master.Item mItem = Jallalio.Master.Item.Get(item.id);
				// Example: item_category 7 puts the item in ItemBoostWeapon; category 3 and
				// unknown values reach the default branch.
				switch (mItem.item_category)
				{
				case 1:
					ItemExp.AddSafe(item.id, item);
					break;
				case 2:
					ItemRecipeMaterial.AddSafe(item.id, item);
					break;
				case 4:
					ItemGachaTicket.AddSafe(item.id, item);
					break;
				case 5:
					ItemQuest.AddSafe(item.id, item);
					break;
				case 6:
					ItemBoostItem.AddSafe(item.id, item);
					break;
				case 7:
					ItemBoostWeapon.AddSafe(item.id, item);
					break;
				case 8:
					ItemEvolveMaterial.AddSafe(item.id, item);
					break;
				case 9:
					ItemRecoverStamina.AddSafe(item.id, item);
					break;
                case 10:
                    ItemBoardMaterial.AddSafe(item.id, item);
                    break;
                case 11:
                    ItemWeaponLimit.AddSafe(item.id, item);
                    break;
				case 12:
                    ItemReleaseScenario.AddSafe(item.id, item);
					break;
				default:
					UnityEngine.Debug.LogError("保持させてないよ");	// #4735 ユーザーデータダウンロード時にマスターに存在しないアイテムがリストに含まれ、始動時にエラーが発生する。
					break;
				}
			}
			else
			{
				// This change also shows through the category dictionary holding the same object.
				item.Update(amount);
			}
		}
	}
}
