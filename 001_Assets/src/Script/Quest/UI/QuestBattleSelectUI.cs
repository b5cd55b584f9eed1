/*
 * Target marker and header for the currently selected enemy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
	public class QuestBattleSelectUI : MonoBehaviour
	{
		[SerializeField] private Image imgTarget;
		[SerializeField] private QuestBattleSelectHeaderUI selectHeaderUI;

		public QuestBattleSelectHeaderUI SelectHeaderUI => selectHeaderUI;

		
		/// <summary>
		/// A request to show becomes a hide when no enemy is selected; a request to hide is always
		/// carried out.
		/// </summary>
		public void SetActive(bool value)
		{
			if (value)
			{
				if (ActorManager.Instance.EnemyActors.Selected.Value == null)
				{
					value = false;
				}
				else
				{
					value = true;
				}
			}
			gameObject.SetActive(value);
		}

		public void SetTargetPosition(Vector3 pos)
		{
			// Projects the world position onto the back canvas through the current skill camera.
			pos = CanvasManager.CalcUIPosition_Camera(pos,SkillEffectManager.Instance.CurrentCamera,CanvasManager.Instance.BackCanvas);
			imgTarget.transform.localPosition = pos;
		}
	}
}
