/*
 * Shows characters grouped into one header view per division, in ascending division order. Header
 * views are created when first needed, cached by division id, and afterwards only shown or hidden;
 * each new header's character clicks are merged into MergedObservable. A no-data label appears
 * when the list to show is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Master;

namespace Jallalio.Home.ContentList.CharacterList
{
	public class CharacterListView : MonoBehaviour
	{
		[SerializeField]
		private ScrollRect scrollview = null;

		[SerializeField]
		private FilterTextButton filterButton = null;

		[SerializeField]
		private Transform parent = null;

		[SerializeField]
		protected Text txtNoData = null;

		// 部隊のヘッダービュー
		private List<SelectDivision> divisionContents = new List<SelectDivision>();

		public FilterTextButton FilterButton
		{
			get
			{
				return this.filterButton;
			}
		}

		/// <summary>
		/// Merge of every created header's OnClickCharacter; it is replaced each time a header is
		/// created, so a subscription covers only the headers that existed when it was made.
		/// </summary>
		public IObservable<int> MergedObservable { get; private set; }

		public IObservable<Unit> OnFilter { get { return filterButton.OnClick; } }

		public void InitView(IEnumerable<Master.Character> displayList)
		{
			displayList.GroupBy(chara => chara.division_id)
				.OrderBy(group => group.Key)
				.Select(group => {
					return this.CreateOrGetContent(group);
				});

			// Sets the no-data label's text and keeps it hidden; UpdateView decides when it shows.
			SetNoDateText();
			this.txtNoData.gameObject.SetActive(false);
		}

		public void UpdateView(IEnumerable<Master.Character> displayList)
		{
			// Hides every cached header first, so only divisions in this list end up visible: a
			// list with divisions 1 and 3 leaves a header for 2 hidden.
			this.divisionContents.ForEach(content => content.gameObject.SetActive(false));

			if(displayList.IsNullOrNotAny())
			{
				this.txtNoData.gameObject.SetActive(true);
				return;
			}

			this.txtNoData.gameObject.SetActive(false);
			displayList.GroupBy(chara => chara.division_id)
				.OrderBy(group => group.Key)
				.Select(group => {
					return this.CreateOrGetContent(group);
				}).ForEach(content => content.gameObject.SetActive(true));
		}

		/// <summary>
		/// 生成済の部隊ビューを返すか、なければ生成して返す
		/// </summary>
		private SelectDivision CreateOrGetContent(IGrouping<int, Master.Character> group)
		{
			// A cached header is returned unchanged; SetData runs only when a header is first
			// created.
			if(divisionContents.IsNullOrNotAny() == false)
			{
				var contentOri = divisionContents.Find(content => content.DivisionID == group.Key);
				if(contentOri != null)
				{
					return contentOri;
				}
			}

			var content = Create(parent);
			content.SetData(group);
			divisionContents.Add(content);

			if (MergedObservable == null)
			{
				MergedObservable = content.OnClickCharacter;
			}
			else
			{
				MergedObservable = MergedObservable.Merge(content.OnClickCharacter);
			}
			return content;
		}
		
		/// <summary>
		/// キャラクター！マークを付ける
		/// </summary>
		public void SetCharacterExclamation(IEnumerable<int> targetCharacterIds)
		{
            this.divisionContents.SelectMany(division => division.contents).ForEach(content =>
			{
				// Every character entry across all headers is set, on when its id is in
				// targetCharacterIds and off otherwise.
				var active = targetCharacterIds.Contains(content.GetCharacterId());
				content.SetActiveExclamation(active);
			});
			
		}

		protected virtual void SetNoDateText()
		{
			txtNoData.text = WordManager.GetWord("board_msg_division_no_character");
		}

		protected virtual SelectDivision Create(Transform parent)
		{
			return SelectDivision.Create(parent);
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		void OnEnable()
		{
            // A normalized vertical position of 1 is the top, so each enable starts the list
            // scrolled to the top.
            scrollview.verticalNormalizedPosition = 1f;
        }
	}
}
