/*
 * Displays the team's total power and search values, lerping each text to its new number over
 * Duration seconds. OnDestroy disposes whichever animation handles are set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Deck.UI
{
	public class TotalStatusUI : MonoBehaviour
	{
		/// <summary>
		/// Seconds each number takes to animate to its new value.
		/// </summary>
		const float Duration = 0.5f;

		[SerializeField]
		Text txtTotalPower;

		[SerializeField]
		Text txtTotalSearch;

		IDisposable powerDisposable;
		IDisposable searchDisposable;

		public void SetView(int power, int search)
		{
			txtTotalPower.SetTextSafeLerpInt(power, powerDisposable, Duration);
			txtTotalSearch.SetTextSafeLerpInt(search, searchDisposable, Duration);
		}

		void OnDestroy()
		{
			if (powerDisposable != null)
				powerDisposable.Dispose();
			if (searchDisposable != null)
				searchDisposable.Dispose();
		}
	}
}
