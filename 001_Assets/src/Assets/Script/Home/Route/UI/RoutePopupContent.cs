/*
 * One row of the route list: SetContent stores a quest id and sets two titles, and each click on
 * the row's button reports that id.
 */
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using System; using UniRx;

namespace Jallalio.Home.Route.UI {
	public class RoutePopupContent : MonoBehaviour {
		[SerializeField] GameObject root = null;
		[SerializeField] ButtonEx btn = null;
		[SerializeField] Text txtTitle1 = null;
		[SerializeField] Text txtTitle2 = null;

		int questId = 0;

		public static RoutePopupContent Create(Transform parent) {
			var path = "Prefabs/UI/Common/Popup/RoutePopupContent";
			return UICreator.Create<RoutePopupContent>(path, parent);
		}

		/// <summary>
		/// The id is read when the click happens, so a pooled row reports whichever quest it was
		/// last given.
		/// </summary>
		public IObservable<int> OnClick { get { return btn.OnClickAsObservable().Select(_ => questId); } }

		public void SetContent(int questId, string title1, string title2) {
			this.questId = questId;
			txtTitle1.text = title1;
			txtTitle2.text = title2;
		}
	}
}
