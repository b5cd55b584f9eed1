/*
 * Holds the name, description, image and release-condition fields of a place info area, and shows
 * or hides them together by toggling the root object.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
	public class PlaceInfoArea : MonoBehaviour
	{
		[SerializeField]
		private GameObject root;
		[SerializeField]
		private Text txtPlaceName;
		[SerializeField]
		private Text txtPlaceDescription;
		[SerializeField]
		private PlaceImage imgPlace;
		[SerializeField]
		private Text txtReleaseConditions;

		public void SetActive(bool active) {
			root.SetActive(active);
		}

		public void SetData(int placeId) {
		}
	}
}
