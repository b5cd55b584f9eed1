/*
 * A single row of the score popup. Create instantiates the row prefab under the given parent and
 * fills its description and value at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	public class ScorePopupContent : MonoBehaviour
	{
		[SerializeField]
		private Text txtDescription;
		[SerializeField]
		private Text txtValue;

		public static ScorePopupContent Create(Transform parent, string description, int value)
		{
			var path = "Prefabs/UI/Content/ScorePopupContent";
			var content = UICreator.Create<ScorePopupContent>(path, parent);
			content.SetData(description, value);
			return content;
		}

		/// <summary>
		/// Private, so a row's text is set only through Create.
		/// </summary>
		private void SetData(string description, int value)
		{
			txtDescription.text = description;
			txtValue.text = string.Format("{0}", value);
		}
	}
}
