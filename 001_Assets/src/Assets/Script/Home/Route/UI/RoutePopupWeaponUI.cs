/*
 * Shows the crafted weapon's name, normal attack name and stats next to one recipe icon, which is
 * created on the first call and then reused.
 */
using Jallalio.Home.UnitSettings;
using Jallalio.Model;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Route.UI {
	public class RoutePopupWeaponUI : MonoBehaviour {
		[SerializeField] Transform iconParent = null;
		[SerializeField] Text txtName = null;
		[SerializeField] Text txtNormalAttack = null;
		[SerializeField] StatusContentUI statusContent = null;

		RecipeIcon icon = null;

		public void SetContent(string name, string normalAttackName, Parameter parameter, int recipeId) {
			txtName.text = name;
			txtNormalAttack.text = normalAttackName;
			statusContent.SetView(parameter);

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
