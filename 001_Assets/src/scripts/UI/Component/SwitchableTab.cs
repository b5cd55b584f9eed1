/*
 * A tab whose on/off look is handed to a SwitchComponent and whose clicks are exposed as an
 * observable from its ButtonEx.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Jallalio.UI
{
	/// <summary>
	/// ON/OFFを切り替えられるタブ
	/// </summary>
	public class SwitchableTab : MonoBehaviour
    {
		[SerializeField]
		private SwitchComponent switchComponent;

		[SerializeField]
		private ButtonEx btn;

		public IObservable<Unit> OnClick { get { return btn.OnClickAsObservable (); } }

		public void Switch(bool on)
		{
			switchComponent.Switch (on);
		}
    }
}
