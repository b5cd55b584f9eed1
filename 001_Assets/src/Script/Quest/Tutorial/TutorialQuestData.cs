/*
 * Asset holding one tutorial quest's setup, edited in the inspector and read through getters: the
 * status to move to next, the quest ID, the ordered wave events, the level for added units and the
 * party members.
 */
using UnityEngine;

namespace Jallalio.Tutorial
{
	[CreateAssetMenu(menuName = "Quest/CreateTutorialData")]
	public class TutorialQuestData : ScriptableObject
	{
		[SerializeField] private TutorialStatus nextStatus;
		
		[SerializeField] private int questId = 1010101001;
		
		/// <summary>進める遊び方、順番を間違えないように</summary>
		[SerializeField, Header("遊び方")] private TutorialQuestWave[] waveEvents;

		/// <summary>チュートリアル追加ユニットレベル</summary>
		[SerializeField, Range(1, 100)] private int unitLv;

		/// <summary>チュートリアルキャラクター</summary>
		[SerializeField, Header("チュートリアルメンバー")] private TutorialQuestBuddy[] members = new TutorialQuestBuddy[3];

		public TutorialStatus NextStatus { get { return nextStatus; } }
		public int QuestId                   { get { return questId; } }
		public int UnitLv                    { get { return unitLv; } }
		public TutorialQuestBuddy[] Members  { get { return members; } }
		public TutorialQuestWave[] WaveEvents { get { return waveEvents; } }
	}
}
