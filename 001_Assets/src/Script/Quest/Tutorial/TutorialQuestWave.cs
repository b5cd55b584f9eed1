/*
 * Serializable description of one tutorial how-to-play step: its ID, its wave, the trigger it
 * waits for and one int parameter for that trigger.
 */
using UnityEngine;

namespace Jallalio.Tutorial
{
	[System.Serializable]
	public class TutorialQuestWave
	{
		[SerializeField] private int howToPlayId;
		[SerializeField] private int waveId;
		[SerializeField] private QuestHowToPlayType howToPlayType;
		[SerializeField] private int howToPlayValue1;
		
		public int HowToPlayId { get { return howToPlayId; } }
		public int WaveId { get { return waveId; } }
		public QuestHowToPlayType HowToPlayType { get { return howToPlayType; } }
		public int HowToPlayValue1 { get { return howToPlayValue1; } }
		
		/// <summary>
		/// Unity does not serialize this auto-property, so it starts false on load and marks at
		/// runtime that the step has been played.
		/// </summary>
		public bool IsAlreadyPlaying { get; set; }

		public enum QuestHowToPlayType
		{
			WaveEventStart, //指定したwave開始のとき
			BattleKillEnemy, //指定したモンスターを倒した時
			UsableSkill, //指定したスキルが使用可能になったとき
		}
	}
}
