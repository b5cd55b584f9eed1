/*
 * Per-enemy HP bar drawn over the battle. Create instantiates the boss or regular gauge prefab
 * under a parent. SetHp fills the bar, and SetPosition places the bar above an actor by projecting
 * the actor's world position onto the back canvas.
 */
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
	public class EnemyHpGauge : MonoBehaviour
	{
		private static readonly string ENEMY_HP_GAUGE_PATH = "Prefabs/Quest/EnemyHpGauge";
		private static readonly string BOSS_HP_GAUGE_PATH = "Prefabs/Quest/BossHpGauge";
		
		[SerializeField] private Image imgHpGauge;
		[SerializeField] private Text txtHp;
		[SerializeField] private StyleIconImage imgStyleIcon;

		public static EnemyHpGauge Create(Transform parent, bool isBoss)
		{
			string path = isBoss ? BOSS_HP_GAUGE_PATH  : ENEMY_HP_GAUGE_PATH;
			EnemyHpGauge obj = ResourceLoader.Load<EnemyHpGauge>(path);
			obj = Instantiate(obj, parent);
			return obj;
		}

		public void SetHp(int current, int max)
		{
			// InverseLerp clamps the ratio to 0..1, so 30 of 120 fills 0.25, while the text still
			// shows the raw current value.
			var ratio = Mathf.InverseLerp(0.0f, max, current);
			imgHpGauge.fillAmount = ratio;
			txtHp.text = current.ToString();
		}

		public void SetStyle(int style)
		{
			imgStyleIcon.style.Value = style;
		}

		public void SetPosition(Actor actor)
		{
			var localPos = CanvasManager.CalcUIPosition_Camera(actor.transform.position, SkillEffectManager.Instance.CurrentCamera, CanvasManager.Instance.BackCanvas);
			
			Vector3 pos = localPos;
			// Raises the gauge by twice its own height so that it sits above the actor's anchor
			// point.
			pos.y += imgHpGauge.rectTransform.sizeDelta.y * 2;
			transform.localPosition = pos;
		}
	}
}
