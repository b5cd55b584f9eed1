/*
 * Shows the crafted item's name and description beside one recipe icon, which is created on the
 * first call and then reused.
 */
using Jallalio.Home.UnitSettings;
using Jallalio.Model;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Route.UI {
	public class RoutePopupItemUI : MonoBehaviour {
		[SerializeField] Transform iconParent = null;
		[SerializeField] Text txtName = null;
		[SerializeField] Text txtDescription = null;

		RecipeIcon icon = null;

		public void SetContent(string name, string description, int recipeId) {
			txtName.text = name;
			txtDescription.text = description;

			if (icon == null) {
				icon = RecipeIcon.Create(iconParent);
				// The button is disabled, so the icon is for display only.
				icon.SetButtonEnable(false);
				icon.GetComponent<RectTransform>().FixParent();
			}
			icon.SetData(recipeId);
		}
	}
}
