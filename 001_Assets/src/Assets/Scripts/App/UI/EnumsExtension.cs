/*
 * Maps each sort-type enum to its display label. Most labels are looked up through WordManager by
 * key, and several enums share keys such as "get_order" and "attack". Any enum value without a
 * case throws NotImplementedException naming the value, so adding a sort type means adding a case
 * here as well.
 */
using System;

namespace Jallalio.Home
{
	public static class EnumsExtension
	{
		public static string GetString(this UnitSortType type)
		{
			switch (type)
			{
				case UnitSortType.Level:
					return (WordManager.GetWord("unit_status_lv"));
				case UnitSortType.Rarity:
					return (WordManager.GetWord("rarity"));
				case UnitSortType.HP:
					return (WordManager.GetWord("hp"));
				case UnitSortType.SP:
					return (WordManager.GetWord("sp"));
				case UnitSortType.Attack:
					return (WordManager.GetWord("attack"));
				case UnitSortType.Defense:
					return (WordManager.GetWord("defense"));
				case UnitSortType.Speed:
					return (WordManager.GetWord("speed"));
				case UnitSortType.Search:
					return (WordManager.GetWord("search"));
				case UnitSortType.GetOrder:
					return (WordManager.GetWord("get_order"));
				// The only label returned as a fixed literal instead of a WordManager lookup.
				case UnitSortType.CharacterId:
					return "人物";
				default:
					// Reached by any UnitSortType value not listed above.
					throw new NotImplementedException(string.Format("文言が定義されていないType : {0}", type));
			}
		}

		public static string GetString(this RecipeSortType type)
		{
			switch (type)
			{
				case RecipeSortType.Cost:
					return (WordManager.GetWord("use_coin"));
				case RecipeSortType.GetOrder:
					return (WordManager.GetWord("get_order"));
				default:
					throw new NotImplementedException(string.Format("文言が定義されていないType : {0}", type));
			}
		}

		public static string GetString(this WeaponSortType type)
		{
			switch (type)
			{
				case WeaponSortType.GetOrder:
					return (WordManager.GetWord("get_order"));
				case WeaponSortType.Attack:
					return (WordManager.GetWord("attack"));
				case WeaponSortType.Defense:
					return (WordManager.GetWord("defense"));
				case WeaponSortType.Speed:
					return (WordManager.GetWord("speed"));
				case WeaponSortType.Search:
					return (WordManager.GetWord("search"));
				default:
					throw new NotImplementedException(string.Format("文言が定義されていないType : {0}", type));
			}
		}

		public static string GetString(this ItemSortType type)
		{
			switch (type)
			{
				// Item sorting has only two labelled types, ID and price.
				case ItemSortType.Id:
					return (WordManager.GetWord("sort_id"));
				case ItemSortType.Price:
					return (WordManager.GetWord("sort_price"));
				default:
					throw new NotImplementedException(string.Format("文章が定義されていないType : {0}", type));
			}
		}
		public static string GetString(this BGSortType type)
		{
			switch (type)
			{
			// Background sorting has a single labelled type.
			case BGSortType.GetOrder:
				return (WordManager.GetWord("get_order"));
				default:
					throw new NotImplementedException(string.Format("文章が定義されていないType : {0}", type));
			}
		}

	}
}
