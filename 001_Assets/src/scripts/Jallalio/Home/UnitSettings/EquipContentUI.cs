/*
 * Shows a weapon's details: name, normal attack name, sell amount, parameter status, a weapon icon
 * and a fixed row of skill parts. SetView fills them from a UserWeaponModel, and SetNoData blanks
 * them and shows a zero parameter set. The icon is created under parentWeaponIcon the first time
 * anything reads it, so subscribing to OnClick or OnLongPress also creates it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Model;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
	public class EquipContentUI : MonoBehaviour
	{
		[SerializeField] Text txtEquipName;
		[SerializeField] Text txtAttackName;
		[SerializeField] Text txtSellAmount;
		[SerializeField] SkillPart[] skills;

		[SerializeField] StatusContentUI statusContent;

		[SerializeField] Transform parentWeaponIcon;

		WeaponIcon weaponIcon;

		/// <summary>
		/// Creates the icon on first read. SetNoData reads the field instead, so it never creates
		/// an icon only to hide it.
		/// </summary>
		WeaponIcon WeaponIcon
		{
			get
			{
				if(weaponIcon == null)
				{
					weaponIcon = WeaponIcon.Create(parentWeaponIcon);
				}
				return weaponIcon;
			}
		}

		public System.IObservable<WeaponIcon> OnLongPress
		{
			get { return WeaponIcon.OnLongPressEnter; }
		}

		public System.IObservable<WeaponIcon> OnClick
		{
			get { return WeaponIcon.OnClick; }
		}

		/// <summary>
		/// A null isEquip leaves the icon's equip mark as it is. The icon is made visible again
		/// here because SetNoData hides it.
		/// </summary>
		public void SetWeaponIcon(UserWeaponModel model, bool btnEnabled = false, bool? isEquip = null)
		{
			WeaponIcon.SetButtonEnable(btnEnabled);
			WeaponIcon.gameObject.SetActive(true);
			WeaponIcon.SetData(model);

			if(isEquip.HasValue)
			{
				WeaponIcon.SetEquip(isEquip.Value);
			}
		}

		public void SetNoData()
		{
			if(txtEquipName != null)
			{
				txtEquipName.text = string.Empty;
			}
			if(txtAttackName != null)
			{
				txtAttackName.text = string.Empty;
			}
			if(txtSellAmount != null)
			{
				txtSellAmount.text = string.Empty;
			}

			if(weaponIcon != null)
			{
				weaponIcon.gameObject.SetActive(false);
			}

			skills.ForEach(s => s.SetActive(false));

			statusContent.SetView(Parameter.ZeroParameter());
		}

		public void SetView(UserWeaponModel model)
		{
			if(txtEquipName != null)
			{
				txtEquipName.text = model.weapon.name;
			}

			if(txtAttackName != null)
			{
				txtAttackName.text = model.normalAttackSkill.name;
			}

			if(txtSellAmount != null)
			{
				txtSellAmount.text = model.weapon.sell_coin.ToString();
			}

			statusContent.SetView(model.parameter);
			// All skill parts are hidden first, so any slot past the model's skill count stays
			// hidden.
			skills.ForEach(s => s.SetActive(false));

			var models = model.GetWeaponSkillDisps();
			if(!models.IsNullOrNotAny())
			{
				// Slot i shows the i-th skill and a null entry keeps its slot hidden. The skills
				// array is indexed by position, so it must be at least as long as the skill list.
				for(int i = 0; i < models.Count(); i++)
				{
					var skillModel = models.ElementAtOrDefault(i);

					if(skillModel != null)
					{
						skills[i].SetActive(true);
						skills[i].SetName(skillModel.name);
						skills[i].SetDescription(skillModel.description);
					}
					else
					{
						skills[i].SetActive(false);
					}
				}
			}
		}
	}
}
