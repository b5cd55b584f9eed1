/*
 * Burst overlay with a skip button, a total panel and a row of digit views built from an integer.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
	public class QuestJallalioBurstUI : MonoBehaviour
	{
		[SerializeField] private ButtonEx btnSkipJallalioBurst;
		[SerializeField] private GameObject totalUIParent;
		[SerializeField] private Transform numbersParent;
		[SerializeField] private float finishWaitTime = 3.0f;

		public float FinishWaitTime { get { return finishWaitTime; } }
		public ButtonEx SkipJallalioBurstButton => btnSkipJallalioBurst;
		public IObservable<Unit> SkipJallalioBurstButtonOnClickAsObservable { get { return btnSkipJallalioBurst.OnClickAsObservable(); } }

		public void SetNumbser(int value)
		{
			// The digit count is floor(log10)+1, with 0 given one digit. Each pass takes one
			// decimal digit, most significant first, so 305 yields 3, 0 and 5.
			int digit = (value == 0) ? 1 : ((int) Mathf.Log10(value) + 1);
			for (int i = 0; i < digit; i++)
			{
				int number = (value / ((int) Mathf.Pow(10, digit - i - 1))) % 10;
				var view = UI.BattleEffectNumber.Create(numbersParent, UI.BattleEffectNumber.TOTAL_PATH);
				view.Set(number, new Color(255.0f / 255.0f, 230f / 255.0f, 0), false);
			}
		}

		public void SetActiveTotalNumber(bool value)
		{
			totalUIParent.SetActive(value);
		}

		public void ClearNumber()
		{
			// Digits are appended, never replaced, so call this before setting a new total.
			// Destroy takes effect at the end of the frame.
			foreach (Transform child in numbersParent)
			{
				Destroy(child.gameObject);
			}
		}
	}
}
