/*
 * Groups the quest and gimmick item menus under one canvas group.
 */
using UnityEngine;

namespace Jallalio.Quest.UI
{
	public class QuestItemUI : MonoBehaviour
	{
		[SerializeField] private QuestItemMenuUI questMenu;
		[SerializeField] private QuestItemMenuUI gimmickMenu;
		[SerializeField] private CanvasGroup canvasGroup;
		
		public QuestItemMenuUI QuestMenu => questMenu;
		public QuestItemMenuUI GimmickMenu => gimmickMenu;
		
		/// <summary>
		/// Hides by alpha and by turning off raycast blocking, leaving the GameObject active.
		/// </summary>
		public void SetActive(bool value)
		{
			canvasGroup.blocksRaycasts = value;
			canvasGroup.alpha = (value ? 1 : 0);
		}
	}
}
