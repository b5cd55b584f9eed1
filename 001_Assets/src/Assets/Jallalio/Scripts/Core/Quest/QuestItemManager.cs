/*
 * Keeps a chosen boost item ID and a list of item IDs in static state that lasts until cleared,
 * and checks both against the local user's inventory. GetBoostItemId returns the stored ID only
 * while the user holds at least one of that item. UpdateItemList passes the stored list through
 * GetItemIdList, which caps its length and drops entries beyond owned amounts, and stores the
 * result only if it is not empty.
 */
using Jallalio.Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Quest
{
	public static class QuestItemManager
	{
		/// <summary> ブーストアイテム </summary>
		private static int? BoostItemId { get; set; }
		/// <summary> ブーストアイテムをセット </summary>
		public static void SetBoostItem(int item_id) => BoostItemId = item_id;
		/// <summary> ブーストアイテムのクリア </summary>
		public static void ClearBoostItem() => BoostItemId = null;
		/// <summary> 生の値 </summary>
		public static int? GetRawBoostItemId => BoostItemId;
		/// <summary> ブーストアイテムのゲッター(実質ユーザーが持ってると)</summary>
		public static int? GetBoostItemId()
		{
			if (!BoostItemId.HasValue) return null;
			var user = LocalUser.Instance;

			// The item is looked up on every call, so the ID stops being returned as soon as the
			// owned amount reaches zero.
			var item = user.FindItem(BoostItemId.Value);

			if (item == null || item.amount <= 0) return null;

			return BoostItemId;
		}

		/// <summary> アイテムIDリスト</summary>
		private static IEnumerable<int> ItemIdList { get; set; }
		/// <summary> アイテムIDリストをセット </summary>
		public static void SetItemList(IEnumerable<int> item_id_list) => ItemIdList = item_id_list;
		/// <summary> アイテムIDリストのクリア </summary>
		public static void ClearItemList() => ItemIdList = null;
		/// <summary> 生の値 </summary>
		public static IEnumerable<int> GetRawItemIdList => ItemIdList;

		public static void UpdateItemList(int itemMaxCount)
		{
			int itemIdListMaxCount = itemMaxCount;
			// The null-conditional turns a list that was never set into null, which GetItemIdList
			// answers with an empty list.
			List<int> itemIdList = GetRawItemIdList?.ToList();

			List<int> updateIdList = GetItemIdList(itemIdListMaxCount, itemIdList);
			// An empty result keeps the previous list as it was, so a list whose items have all
			// run out is not cleared here.
			if (updateIdList.IsNullOrNotAny())
				return;

			ClearItemList();
			SetItemList(updateIdList.AsEnumerable());
		}
		public static List<int> GetItemIdList(int itemMaxCount, List<int> itemIdList)
		{
			var rawItemIdList = itemIdList;
			if (rawItemIdList.IsNullOrNotAny())
			{
				return new List<int>();
			}
			var partyItemIdList = new List<int>();

			// Only the first itemMaxCount entries are examined, and dropped entries free no room
			// for later ones: with max 3, list [5,5,7,8], one item 5 owned and item 7 owned, the
			// result is [5,7] and 8 is never read.
			int maxCount = Mathf.Min(itemMaxCount, rawItemIdList.Count());
			// Holds the amount still unused per ID, so the inventory is read only the first time
			// an ID appears.
			Dictionary<int, int> itemAmountDic = new Dictionary<int, int>();

			for (int i = 0; i < maxCount; i++)
			{
				int itemId = rawItemIdList.ElementAt(i);

				// 所持数分だけアイテムIDを登録する
				if (itemAmountDic.ContainsKey(itemId))
				{
					int amount = itemAmountDic[itemId];
					if (amount > 0)
					{
						partyItemIdList.Add(itemId);
						itemAmountDic[itemId] = amount - 1;
					}
				}
				else
				{
					var item = LocalUser.Instance.FindItem(itemId);
					if (item != null && item.amount > 0)
					{
						partyItemIdList.Add(itemId);
						itemAmountDic.Add(itemId, item.amount - 1);
					}
				}
			}
			return partyItemIdList;
		}
	}
}
