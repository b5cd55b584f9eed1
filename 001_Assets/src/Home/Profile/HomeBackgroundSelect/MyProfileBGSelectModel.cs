/*
 * Holds home background ids in display order, read from a filter-and-sort list that is set up on
 * construction and read again after filtering or a sort-order switch.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Jallalio.Model;
using Jallalio.UI;

namespace Jallalio.Home.Profile
{
	public class MyProfileBGSelectModel
	{
		public MyProfileBGSelectModel()
		{
			// FilterSortを作成
			ListWithFilterSort = new HomeBGListWithFilterSort();
			ListWithFilterSort.Initialize();
			bgList = ListWithFilterSort.DisplayModels().Select(x => x.bgId);
		}

		public IEnumerable<int> bgList
		{
			get;
			private set;
		}

		public HomeBGListWithFilterSort ListWithFilterSort
		{
			get;
			private set;
		}

		/// <summary>
		/// リストにフィルターとソートをかける
		/// </summary>
		public void SetBGList()
		{
			// Filterをかける
			ListWithFilterSort.UpdateFilter();

			// Sortをかける
			bgList = ListWithFilterSort.DisplayModels().Select(x => x.bgId);
		}

		/// <summary>
		/// ソート方法を切り替える
		/// </summary>
		/// <param name="pageName"></param>
		public void SetSortOrder(string pageName)
		{
			// The switched order is saved under pageName, so the choice is kept per page key.
			ListWithFilterSort.SwitchSortOrder();
			ListWithFilterSort.Save(pageName);
		}
	}
}
