/*
 * Holds the battle sub-views and the enemy HP gauges, keyed by enemy slot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Quest.UI
{
	public class QuestBattleUI : MonoBehaviour
	{
		/// <summary>
		/// Each key must be a valid index into the enemy actors' Buddys, because
		/// SetActiveEnemyHpGauge looks it up there.
		/// </summary>
		public Dictionary<int, EnemyHpGauge> EnemyHpGaugeList { get; } = new Dictionary<int, EnemyHpGauge>();

		[SerializeField] private QuestBattleSelectUI battleSelectUI;
		[SerializeField] private QuestJallalioBurstUI jallalioBurstUI;
		[SerializeField] private SkillNameUI skillNameUI;
		[SerializeField] private TimeLineUI timeLineUI;
		
		public QuestBattleSelectUI BattleSelectUI => battleSelectUI;
		public QuestJallalioBurstUI JallalioBurstUI => jallalioBurstUI;
		public SkillNameUI SkillNameUI => skillNameUI;
		public TimeLineUI TimeLineUI => timeLineUI;
		
		/// <summary>
		/// An enemy whose displayed HP, truncated to int, is 0 or less keeps its gauge hidden
		/// whatever value is passed; 0.6 truncates to 0, so that gauge stays hidden.
		/// </summary>
		public void SetActiveEnemyHpGauge(bool value)
		{
			EnemyHpGaugeList.ForEach(hp =>
			{
				var slot = hp.Key;
				var enemy = ActorManager.Instance.EnemyActors.Buddys[slot];
				if ((int) enemy.DisplayHp.Value <= 0)
				{
					hp.Value.gameObject.SetActive(false);
				}
				else
				{
					hp.Value.gameObject.SetActive(value);
				}
			});
		}
	}
}
