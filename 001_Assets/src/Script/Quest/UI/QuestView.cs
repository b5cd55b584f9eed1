/*
 * Root of the quest screen. It gives access to the header, footer, item, battle, gimmick, branch
 * and result views assigned in the inspector.
 */
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Quest.UI
{
	public class QuestView : MonoBehaviour
	{
		[SerializeField] private QuestHeaderUI headerUI;
		[SerializeField] private QuestFooterUI footerUI;
		[SerializeField] private QuestItemUI itemUI;
		[SerializeField] private Result.QuestResultView resultView;

		[SerializeField] private QuestBattleUI battleUI;
		[SerializeField] private QuestGimmickUI gimmickUI;
		[SerializeField] private QuestBranchUI branchUI;

		private QuestRetryPopup retryPopup;

		public QuestRetryPopup RetryPopup
		{
			get
			{
				// The retry popup is created on first access and reused after that.
				if (retryPopup == null)
				{
					retryPopup = QuestRetryPopup.Create();
				}
				return retryPopup;
			}
		}
		public Result.QuestResultView ResultView => resultView;
		public QuestHeaderUI HeaderUI => headerUI;
		public QuestFooterUI FooterUI => footerUI;
		public QuestItemUI ItemUI => itemUI;
		public QuestBattleUI BattleUI => battleUI;
		public QuestGimmickUI GimmickUI => gimmickUI;
		public QuestBranchUI BranchUI => branchUI;
	}
}
