/*
 * Shows a tips viewer that pages through the open tips in tipsId order, starting at the requested
 * tip and wrapping around at either end. Open filters and indexes the tips, replaces the previous
 * subscriptions, wires close, next and previous input from the view, then shows it. Close hides
 * the view, which is created once and reused.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Jallalio.UI;

namespace Jallalio.Home.ScenarioArchive {
	public class TipsOverlayPage : OverlayPageBase
	{
		#region Init

		private TipsOverlayView view;
		private CompositeDisposable disposable;

		#endregion

		private int currentIndex;
		private IEnumerable<KeyValuePair<int, TipsDTO>> orderedData;

		/// <param name="tipsId">Initial tips id. </param>
		/// <param name="dtos">Tips to show. </param>
		public void Open(int tipsId, IEnumerable<TipsDTO> dtos)
		{
			// 表示中処理
			OnOpen();

			if (view == null) {
				view = TipsOverlayView.Create();
			}

			if (disposable != null) {
				disposable.Dispose();
			}

			disposable = new CompositeDisposable();

			// tipsId順にソート
			var ordered = dtos
				.Where(dto => dto.isOpen)
				.OrderBy(dto => dto.tipsId);

			// Pairs each open tip with its position in the sorted list. This is a deferred query,
			// so each enumeration runs the filter and sort over dtos again.
			orderedData = Enumerable.Range(0, ordered.Count()).Select(index => new KeyValuePair<int,TipsDTO>(index, ordered.ElementAt(index)));

			// If tipsId is not among the open tips, the default pair has Key 0, so paging starts
			// from the first tip.
			currentIndex = orderedData.FirstOrDefault(data => data.Value.tipsId == tipsId).Key;


			view.OnClose
				.Subscribe(_ => {
					Close();
				})
				.AddTo(disposable);

			view.OnNext
				.Subscribe(_ => {
					// With 3 tips at index 2, (2 + 1) % 3 gives 0, which wraps to the first tip.
					currentIndex = (currentIndex + 1) % orderedData.Count();
					var dto = orderedData.FirstOrDefault(data => data.Key == currentIndex).Value;
					view.Switch(dto.image, true);
				})
				.AddTo(disposable);

			view.OnPreview
				.Subscribe(_ => {
					// At index 0 with 3 tips the index becomes 2. Otherwise it steps back by one.
					var index = (currentIndex - 1 >= 0) ? currentIndex - 1 : orderedData.Count() - 1;
					currentIndex = index % orderedData.Count();
					var dto = orderedData.FirstOrDefault(data => data.Key == currentIndex).Value;
					view.Switch(dto.image, false);
				})
				.AddTo(disposable);

			// The first image is looked up in the unfiltered dtos, not in orderedData.
			var initialFilename = dtos.FirstOrDefault(dto => dto.tipsId == tipsId).image;

			view.Init(initialFilename);

			view.Show();
		}

		public void Close()
		{
			OnClose();
			view.Hide();
		}
	}
}
