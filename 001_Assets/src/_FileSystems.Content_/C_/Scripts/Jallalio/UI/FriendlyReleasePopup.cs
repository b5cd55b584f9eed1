/*
 * Loads the FriendlyReleasePopup prefab, puts it under the canvas's regular popup parent and
 * returns its component; all other behaviour comes from CommonPopup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI {
	public class FriendlyReleasePopup : CommonPopup {
	
		public static FriendlyReleasePopup Create () {
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Popup/FriendlyReleasePopup");
			var instance = Object.Instantiate(prefab) as GameObject;
			instance.transform.SetParent(CanvasManager.Instance.PopupParent, false);
			return instance.GetComponent<FriendlyReleasePopup>();
		}
	}
}
