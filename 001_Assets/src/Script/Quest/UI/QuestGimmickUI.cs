/*
 * Exposes the gimmick progress bar assigned in the inspector.
 */
using UnityEngine;

namespace Jallalio.Quest.UI
{
	public class QuestGimmickUI : MonoBehaviour
	{
		[SerializeField] private GimmickProgressBar progressBar;

		public GimmickProgressBar ProgressBar { get { return progressBar; } }
	}
}
