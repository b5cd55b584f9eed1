/*
 * One settings choice with a name, a number and an optional callback. Update runs the callback if
 * present and then saves UserSettings to PlayerPrefs, so every change is persisted right away.
 */
using System;

namespace Jallalio.Home.Option.Settings
{
	/// <summary>
	/// 設定項目単位
	/// </summary>
	public class ChoiceData
	{
		public ChoiceData(string name, int number, Action onUpdate)
		{
			Name = name;

			Number = number;

			OnUpdate = onUpdate;
		}

		public string Name { get; private set; }

		public int Number { get; private set; }

		public Action OnUpdate { get; private set; }

		public void Update()
		{
			if (OnUpdate != null)
			{
				OnUpdate();
			}

			UserSettings.Instance.SaveToPlayerPrefs();
		}
	}
}
