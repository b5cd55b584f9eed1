/*
 * Turns the in-level exp values into the amount still needed for the next level and a 0–1 gauge
 * fill. At max level, the amount is 0 and the gauge is full.
 */
using UnityEngine;
using Jallalio.Model;

namespace Jallalio.Home.Profile
{
	public class MyProfileUserExp
	{
		public int ForNext
		{
			get;
			private set;
		}

		public float CurrentExpRate
		{
			get;
			private set;
		}

		public bool IsMaxLv
		{
			get;
			private set;
		}

		public MyProfileUserExp()
		{
            ForNext = 0;
            CurrentExpRate = 0f;
		}

		public void SetParameter(int current, int next, bool IsMaxLv)
		{
			this.IsMaxLv = IsMaxLv;
			if (IsMaxLv)
			{
				this.ForNext = 0;
				this.CurrentExpRate = 1f;
				return;
			}
			this.NextExpGauge(current, next);
		}

		private void NextExpGauge(int current, int next)
		{
			// A zero next value is logged and skipped, which leaves the previous values (0 on a
			// new instance) and avoids dividing by zero.
			if (next == 0)
			{
				Debug.LogError("最大レベルではないのにCurrentExpInLvが0");
				return;
			}
			this.ForNext = next - current;
			// Example: current 30, next 120 gives ForNext 90 and CurrentExpRate 0.25.
			this.CurrentExpRate = (float)current / (float)next;
		}
	}
}
