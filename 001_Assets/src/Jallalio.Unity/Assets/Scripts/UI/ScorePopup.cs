/*
 * Shows a total score and one row for each cleared entry in the score list. SetData turns the
 * ContentSizeFitter off while rows are added, turns it back on one Update frame later, and scrolls
 * to the top. OnClick is just the base class close event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	using Quest.Result.DTO;
	using UniRx;

	public class ScorePopup : PopupBase
	{
		[SerializeField]
		private Text txtValue;
		[SerializeField]
		private Transform contentParent;

		// わりと強引にレイアウト更新
		[SerializeField]
		private ScrollRect scrollview;
		[SerializeField]
		private ContentSizeFitter fitter;

		public static ScorePopup Create()
		{
			var path = "Prefabs/UI/Common/ScorePopup";

			var popup = UICreator.CreatePopup<ScorePopup>(path);

			return popup;
		}

		public IObservable<Unit> OnClick {
			get {return OnRaiseCloseEvent;}
		}

		public void SetData(TotalScoreDTO scoreDTO)
		{
			fitter.enabled = false;

			txtValue.text = string.Format("{0}", scoreDTO.TotalScore);

			foreach (var score in scoreDTO.scoreList)
			{
				// Entries with isClear false get no row. For example, five entries with three
				// cleared produce three rows.
				if (score.isClear)
				{
					Add(score.description, score.value);
				}
			}

			// Re-enabling the fitter one frame later lets it size the content after the new rows
			// exist. AddTo(this) drops the timer if the popup is destroyed first.
			Observable.TimerFrame(1, FrameCountType.Update)
					  .Take(1)
					  .Subscribe(_=>
					  {
						  fitter.enabled = true;
					  })
					  .AddTo(this);

			// わりと強引なレイアウト更新を0帰するため
			scrollview.verticalNormalizedPosition = 1f;
		}

		public ScorePopupContent Add(string description, int value)
		{
			return ScorePopupContent.Create(contentParent, description, value);
		}
	}
}
