/*
 * Header for the selected enemy. It shows the enemy's style icon, name and HP, and exposes four
 * icon switchers that callers feed with status ailment, buff, debuff and interval effect lists.
 */
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
	public class QuestBattleSelectHeaderUI : MonoBehaviour
	{
		[SerializeField] private StyleIconImage imgStyleIcon;
		[SerializeField] private Text txtEnemyName;
		[SerializeField] private Image imgEnemyHp;
		[SerializeField] private Text txtEnemyHp;
		[SerializeField] private QuestIconSwitcher statusAilmentIconSwitcher;
		[SerializeField] private QuestIconSwitcher buffIconSwitcher;
		[SerializeField] private QuestIconSwitcher debuffIconSwitcher;
		[SerializeField] private QuestIconSwitcher intervalEffectIconSwitcher;

		public QuestIconSwitcher StatusAilmentIconSwitcher { get { return statusAilmentIconSwitcher; } }
		public QuestIconSwitcher BuffIconSwitcher { get { return buffIconSwitcher; } }
		public QuestIconSwitcher DebuffIconSwitcher { get { return debuffIconSwitcher; } }
		public QuestIconSwitcher IntervalEffectIconSwitcher{get { return intervalEffectIconSwitcher; }}
		
		public void SetStyleIcon(int style)
		{
			imgStyleIcon.style.Value = style;
			
		}
		
		public void SetEnemyName(string name)
		{
			txtEnemyName.text = name;
		}

		public void SetEnemyHp(int current, int max)
		{
			// The fill is clamped to 0..1, but the text shows the raw value; 50 of 200 gives a
			// fill of 0.25 and the text "HP 50".
			imgEnemyHp.fillAmount = Mathf.InverseLerp(0, max, current);
			txtEnemyHp.text = string.Format("HP {0}", current);
		}
	}
}
