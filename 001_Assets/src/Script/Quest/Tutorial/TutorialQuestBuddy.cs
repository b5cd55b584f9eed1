/*
 * Serializable pair of main and sub IDs for one tutorial party member, read-only from code.
 */
using UnityEngine;

namespace Jallalio.Tutorial
{
	[System.Serializable]
	public class TutorialQuestBuddy 
	{
		[SerializeField] private int mainId;
		[SerializeField] private int subId;
		
		public int MainId        { get { return mainId; } }
		public int SubId { get { return subId; } }
	}
}
