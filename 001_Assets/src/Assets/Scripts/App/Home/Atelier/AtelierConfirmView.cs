/*
 * Displays one recipe for confirmation: the weapon or item panel, the required materials with
 * owned counts, gold before and after crafting, and the chosen boost item. The execute, boost and
 * route buttons are exposed as click observables for AtelierConfirmPage. The page calls SetView
 * with its model each time it refreshes.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Atelier
{
	public class AtelierConfirmView : ViewBase
	{


		[SerializeField]
		RecipeItemContentUI itemContent;
		[SerializeField]
		RecipeWeaponContentUI weaponContent;

		/// <summary>
		/// Fixed material slots; SetView hides them all, then shows and fills one per material in
		/// the model.
		/// </summary>
		[SerializeField]
		Material[] materials;

		[SerializeField]
		Text txtBeforeGold;
		[SerializeField]
		Text txtAfterGold;

		[SerializeField]
		Jallalio.UI.ButtonEx btnExecute;

		[SerializeField]
		Jallalio.UI.ButtonEx btnBoost;

		[SerializeField]
		Jallalio.UI.ButtonEx btnRoute;

		[SerializeField]
		ItemImage imgBoost;

		public static AtelierConfirmView Create()
		{
			var path = "Prefabs/UI/Facility/AtelierConfirmView";
			return Jallalio.UI.UICreator.CreatePage<AtelierConfirmView>(path);
		}

		/// <summary>
		/// One material slot, made of its root object, icon, owned count and needed count.
		/// </summary>
		[Serializable]
		class Material
		{
			[SerializeField]
			GameObject parent;
			[SerializeField]
			ItemImage image;
			[SerializeField]
			Text possession;
			[SerializeField]
			Text need;

			public void SetActive(bool b)
			{
				parent.SetActive(b);
			}

			public void SetData(int id, int need, int possession)
			{
				image.itemID.Value = id;
				this.need.text = need.ToString();
				this.possession.text = possession.ItemAmountString();
				// The owned count is green when it covers the need and red otherwise: 2 owned
				// against 3 needed is red.
				this.possession.color = possession >= need ? ColorExtensions.Emerald : ColorExtensions.Red;
			}
		}

		public IObservable<Unit> OnClickExecute { get { return btnExecute.OnClickAsObservable(); } }
		public IObservable<Unit> OnClickBoost { get { return btnBoost.OnClickAsObservable(); } }
		public IObservable<Unit> OnClickRoute { get { return btnRoute.OnClickAsObservable(); } }

		public void SetView(AtelierConfirmModel model)
		{
			if (model.ResourceType == (int)ResourceType.Weapon)
			{
				weaponContent.gameObject.SetActive(true);
				itemContent.gameObject.SetActive(false);
				weaponContent.SetView(model.RecipeID, model.Weapon, model.WeaponNormalAttack);
				weaponContent.SetCoin(model.NeedGold);
				weaponContent.SetEndDate(model.Recipe.EndDate);
			}
			else if (model.ResourceType == (int)ResourceType.Item)
			{
				weaponContent.gameObject.SetActive(false);
				itemContent.gameObject.SetActive(true);
				itemContent.SetView(model.RecipeID, model.Item);
				itemContent.SetCoin(model.NeedGold);
				itemContent.SetEndDate(model.Recipe.EndDate);
			}

			materials.ForEach(mat => mat.SetActive(false));
			imgBoost.itemID.Value = AtelierConfirmModel.BoostItemID;

			// Only materials decide whether execute is enabled; a gold shortage is handled by the
			// page's fill deficit flow.
			var isBtnActive = true;

			materials.ForEachWithIncr(model.Materials, (i, mat) =>
			{
				materials[i].SetActive(true);

				var item_id = mat.item_id;
				var item_amount = mat.item_amount;

				var possession_amount = mat.possession_amount;

				if (possession_amount < item_amount)
					isBtnActive = false;

				materials[i].SetData(item_id, item_amount, possession_amount);
			});

			txtBeforeGold.text = model.PossessionGold.FormatGold();
			// May go negative: 500 owned with 800 needed shows -300.
			txtAfterGold.text = (model.PossessionGold - model.NeedGold).FormatGold();

			btnExecute.interactable = isBtnActive;
		}
	}
}
