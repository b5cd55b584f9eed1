/*
 * Result screen that shows levels before and after, rarity icons and the unit card from a
 * UnitEvolveResultModel.
 */
using System;
using Jallalio.Home;
using Jallalio.Master;
using Jallalio.UI;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEvolveResultView : ViewBase
	{
		[SerializeField]
		private Text txtAfterLevel;

		[SerializeField]
		private Text txtBeforeLevel;

		[SerializeField]
		private RarityIconImage afterRarityImage;

		[SerializeField]
		private RarityIconImage beforeRarityImage;

		[SerializeField]
		private UnitCard unitCard;

		[SerializeField]
		private ButtonEx btnBackToTop;

		[SerializeField]
		private ButtonEx btnBackConfirm;

		/// <summary>
		/// The merged stream lets the page treat both buttons as a single exit action.
		/// </summary>
		public IObservable<Unit> OnBackToTop => Observable.Merge<Unit>(new IObservable<Unit>[2]
		{
			btnBackToTop.OnClickAsObservable(),
			btnBackConfirm.OnClickAsObservable()
		});

		public static UnitEvolveResultView Create()
		{
			string resourcePath = "Prefabs/UI/UnitSettings/UnitEvolveResultView";
			return UICreator.CreatePage<UnitEvolveResultView>(resourcePath);
		}

		public void SetView(UnitEvolveResultModel model)
		{
			txtAfterLevel.text = model.AfterLevel.ToString();
			txtBeforeLevel.text = model.BeforeLevel.ToString();
			// Rarity is pushed into each icon's rarity value instead of setting an image directly.
			afterRarityImage.rarity.Value = model.AfterRarity;
			beforeRarityImage.rarity.Value = model.BeforeRarity;
			// The card is set up from the unit id alone.
			unitCard.SetUnit(model.UnitID);
		}
	}
}
