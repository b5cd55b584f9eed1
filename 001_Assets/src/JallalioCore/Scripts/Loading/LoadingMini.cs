/*
 * Shows or hides the small loading indicator by toggling its root object.
 */
using UnityEngine;

namespace Jallalio
{
	public class LoadingMini : MonoBehaviour
	{
		[SerializeField]
		GameObject root;

		public void Show()
		{
			root.SetActive(true);
		}

		public void Hide()
		{
			root.SetActive(false);
		}
	}
}
