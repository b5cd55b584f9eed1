/*
 * Page view that lists one selectable entry per background id under ViewContentParent, exposes the
 * sort controls of its filter-sort content, and merges entry clicks into a single id stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.Profile
{
	public class MyProfileBGSelectView : ViewBase
	{
		[SerializeField]
		Transform ViewContentParent;

		[SerializeField]
		FilterSortContentUI _filterSortContent;
		public FilterSortContentUI filterSortContent { get { return _filterSortContent; } }

		List<BGSelectContentView> BgList;

		public static MyProfileBGSelectView Create()
		{
			string name = "Prefabs/UI/Profile/MyProfileBGSelectUI";
			return UICreator.CreatePage<MyProfileBGSelectView>(name);
		}

		public void InitView(IEnumerable<int> bgIdList)
		{
			BgList = new List<BGSelectContentView>();

			bgIdList.ForEach(id => {
				BGSelectContentView content = BGSelectContentView.Create(ViewContentParent);
				content.SetContent(id);

				BgList.Add(content);
			});

			// 一つのistreamに纏める。どれか一つでも押されたときに流す
			MergedObservable = Observable.Merge(BgList.Select(content => content.OnClick));
		}

		public IObservable<Unit> OnClickSort
		{
			get { return filterSortContent.OnClickSort; }
		}

		public IObservable<Unit> OnClickSortOrder
		{
			get { return filterSortContent.OnClickSortOrder; }
		}

		/// <summary>
		/// Set only by InitView, merging the clicks of the entries created there, so InitView must
		/// run before anyone subscribes.
		/// </summary>
		public IObservable<int> MergedObservable
		{
			get;
			private set;
		}

		public void UpdateBGList(IEnumerable<int> data)
		{
			// Every entry is hidden first and only the ids in data are shown again; on null or
			// empty data all of them stay hidden.
			BgList.ForEach(bgContent => {
				bgContent.gameObject.SetActive(false);
			});

			if (data.IsNullOrNotAny())
			{
				Debug.LogWarning("dataがNullかCountが0");
				return;
			}

			data.ForEach(id => {
                var content = GetOrCreate(id);
				SetAndSortHierarchy(content);
			});
		}

		private BGSelectContentView GetOrCreate(int id)
		{
			if (!BgList.IsNullOrNotAny())
			{
				var c = BgList.Where(content => content.BGId == id).FirstOrDefault();

				if (c != null)
				{
					return c;
				}
			}

			// なければ作る
			var ret = BGSelectContentView.Create(ViewContentParent);
			ret.SetContent(id);

			BgList.Add(ret);
			return ret;
		}

		private void SetAndSortHierarchy(BGSelectContentView content)
		{
			content.gameObject.SetActive(true);
			// Moving each shown entry to the end makes the hierarchy follow data order: for data
			// 3, 1, 2 the children end up as 3, 1, 2.
			content.transform.SetAsLastSibling();
		}
	}
}
