/*
 * Draws the tips viewer with two image slots that take turns. On each switch, the slot that is off
 * screen receives the next image and slides in while the other slides out. Next and previous fire
 * from either the buttons or the flicker's swipe streams. Init must run before Switch because it
 * fills the slot arrays.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using Jallalio.UI;

namespace Jallalio.Home.ScenarioArchive {
	public class TipsOverlayView : ViewBase
	{
		// ----InspectorField-----
		[SerializeField] private RectTransform elem1;
		[SerializeField] private RectTransform elem2;
		[SerializeField] private TipsImage image1;
		[SerializeField] private TipsImage image2;
		[SerializeField] private ButtonEx btnClose;
		[SerializeField] private ButtonEx btnNext;
		[SerializeField] private ButtonEx btnPreview;
		[SerializeField] private Flicker flicker;
		// -----------------------

		// 0 or 1
		private int counter;

		/// <summary>
		/// elements and images are parallel arrays indexed by counter, with one entry for each
		/// slot.
		/// </summary>
		private RectTransform[] elements;
		private TipsImage[] images;

		public static TipsOverlayView Create()
		{
			var path = "Prefabs/UI/ScenarioArchive/TipsOverlayView";
			return UICreator.CreateOverlayPage<TipsOverlayView>(path);
		}

		public IObservable<Unit> OnClose { get { return btnClose.OnClickAsObservable(); } }
		public IObservable<Unit> OnNext { get { return Observable.Merge(btnNext.OnClickAsObservable(), flicker.OnNext); } }
		public IObservable<Unit> OnPreview { get { return Observable.Merge(btnPreview.OnClickAsObservable(), flicker.OnPreview); } }

		public void Init(string fileName) {
			images = new [] { image1, image2 };
			elements = new [] { elem1, elem2 };
			// The first image goes into whichever slot counter currently points to.
			images[counter].image.Value = fileName;
		}
		
		public void Switch(string fileName, bool forward)
		{
			// For example, with counter at 0 it becomes 1: the file loads into images[1],
			// elements[1] slides in, and elements[0] slides out in the direction set by forward.
			counter = (counter + 1) % 2;
			images[counter].image.Value = fileName;
			
			var viewIn = elements[counter];
			var index = (counter + 1) % 2;
			var viewOut = elements[index];

			Switcher.MoveView(viewIn, viewOut, forward, null, null, 0.2f, 0f);
		}
	}
}
