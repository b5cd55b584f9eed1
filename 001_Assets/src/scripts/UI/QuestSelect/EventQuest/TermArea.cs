/*
 * Shows a term as yy/MM/dd dates joined by a wave dash, and hides the root when neither date is
 * given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI
{
	public class TermArea : MonoBehaviour
	{
		[SerializeField]
		private GameObject root;
		[SerializeField]
		private Text txtTerm;

		public void SetTerm(System.DateTime? start, System.DateTime? end) {
			if(!start.HasValue && !end.HasValue) {
				root.SetActive(false);
				return;
			}

			root.SetActive(true);

			var strTerm = string.Empty;

			// A missing start or end leaves that side of the dash empty; for example, only a start
			// gives the start date followed by the dash.
			if(start.HasValue && end.HasValue) {
				strTerm = start.Value.ToString("yy/MM/dd") + " 〜 " + end.Value.ToString("yy/MM/dd");
			} else if(start.HasValue && !end.HasValue) {
				strTerm = start.Value.ToString("yy/MM/dd") + " 〜";
			} else if(!start.HasValue && end.HasValue) {
				strTerm = "〜 " + end.Value.ToString("yy/MM/dd");
			}
			
			txtTerm.text = strTerm;
		}
	}
}
