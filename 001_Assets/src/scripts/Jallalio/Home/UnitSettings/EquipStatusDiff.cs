// The change of each stat between the equipped weapon and the chosen one (weapon change and sell views).
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
	/// <summary>
	/// Each text shows how far the chosen weapon's stat differs from the equipped one's.
	/// </summary>
	public class EquipStatusDiff : MonoBehaviour
	{
		[SerializeField] Text txtHp;
		[SerializeField] Text txtSp;
		[SerializeField] Text txtAttack;
		[SerializeField] Text txtDefense;
		[SerializeField] Text txtSpeed;
		[SerializeField] Text txtSearch;

		/// <summary>
		/// Each text gets choice minus current; for example, hp 120 against 100 shows "+20", and 90
		/// against 100 shows "-10".
		/// </summary>
		public void UpdateValues(Parameter current, Parameter choice)
		{
			txtHp.text = Diff(choice.hp - current.hp);
			txtSp.text = Diff(choice.sp - current.sp);
			txtAttack.text = Diff(choice.attack - current.attack);
			txtDefense.text = Diff(choice.defense - current.defense);
			txtSpeed.text = Diff(choice.speed - current.speed);
			txtSearch.text = Diff(choice.search - current.search);
		}

		/// <summary>
		/// Blanks all six texts rather than showing 0.
		/// </summary>
		public void SetNoData()
		{
			txtHp.text = txtSp.text = txtAttack.text = txtDefense.text = txtSpeed.text = txtSearch.text = string.Empty;
		}

		/// <summary>
		/// Only positive values get a "+" added; negatives already carry "-" from ToString, and
		/// zero shows as "0".
		/// </summary>
		static string Diff(int value)
		{
			return value > 0 ? "+" + value : value.ToString();
		}
	}
}
