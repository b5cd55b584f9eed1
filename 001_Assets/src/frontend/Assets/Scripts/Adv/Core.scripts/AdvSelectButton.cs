// ADVの選択肢ボタン: 表示文と、選ばれたときに進む select_pos の id
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Adv
{
	public class AdvSelectButton : MonoBehaviour
	{
		public Button Button { get { return button; } }
		/// <summary>
		/// Holds the id passed to Set; AdvSelectMsg hands the clicked button to its caller, which
		/// can read it here.
		/// </summary>
		public string GotoPos { get; private set; }

		public void Set(string msg, string gotoPos)
		{
			label.text = msg;
			GotoPos = gotoPos;
		}

		[SerializeField] private Button button;
		[SerializeField] private Text label;
	}
}
