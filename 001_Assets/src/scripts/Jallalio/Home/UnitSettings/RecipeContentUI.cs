/*
 * Shows a recipe's icon, name, description and, when the recipe has an end date, a limited-period
 * line. Every view reference is optional.
 */
using UnityEngine;
using UnityEngine.UI;

using Jallalio.Model;

namespace Jallalio.UI
{
	public class RecipeContentUI : MonoBehaviour
	{
		[SerializeField] RecipeIcon recipeIcon;

		[SerializeField] Text txtName;
		[SerializeField] Text txtDescription;
		[SerializeField] Text txtLimitedDate;

		[SerializeField] GameObject goLimitedDate;

		public void SetView(RecipeModel model)
		{
			if(recipeIcon != null)
			{
				recipeIcon.SetData(model.RecipeID);
			}

			if(txtName != null)
			{
				txtName.text = model.Recipe.name;
			}
			if(txtDescription != null)
			{
				txtDescription.text = model.Recipe.description;
			}

			if(goLimitedDate != null)
			{
				// The date text is written only when an end date is set. Otherwise the whole date
				// group is hidden and the text keeps its old content.
				goLimitedDate.SetActive(model.EndDate.IsSet());
				if(model.EndDate.IsSet() && txtLimitedDate != null)
				{
					txtLimitedDate.text = model.EndDate.ToString("～yyyy/MM/dd HH:mm");
				}
			}
		}
	}
}
