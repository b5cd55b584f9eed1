/*
 * Draws a friend's slot in the deck screen: a unit icon, a friend name and the friend skill name.
 * A null member means no friend is set. The icon area is then hidden, the "not set" object is
 * shown and both texts are cleared. The icon is created on first use and reused after that.
 */
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx; using Unit = UniRx.Unit;
using System;

namespace Jallalio.Home.Deck.UI
{
	public class FriendMemberContentUI : MonoBehaviour
	{
		[SerializeField]
		Transform unitIconParent;

		[SerializeField]
		ButtonEx btnFriend;

		[SerializeField] Text txtFriendName;
		[SerializeField] Text txtSkillName;

        [SerializeField] GameObject goNotSet;


		UnitIcon unitIcon;

		public IObservable<Unit> OnClickMainUnit
		{
			get { return btnFriend.OnClickAsObservable(); }
		}

		public void SetData(FriendUserUIModel member)
		{
			// A null member is treated as an empty friend slot.
			var isFriend = member != null;
			unitIconParent.gameObject.SetActive(isFriend);
			goNotSet.SetActive(!isFriend);

			if (isFriend)
			{
				// Created once under its parent and reused by every later SetData call.
				if (unitIcon == null)
				{
					unitIcon = UnitIcon.Create(unitIconParent);
					unitIcon.GetComponent<RectTransform>().FixParent();
				}

				// The skill name is written only when both the unit-skill and skill lookups
				// succeed. Otherwise the text from the previous call remains.
				var unitSkill = UnitSkill.Get(member.FriendUnitId);

				if (unitSkill != null)
				{
					var skill = Skill.Get(unitSkill.friend_skill_id);
					if (skill != null)
					{
						txtSkillName.text = skill.name;
					}
				}

				unitIcon.SetDataPlane(member.FriendUnitId, member.FriendUnitRarity, member.Style);
				txtFriendName.text = member.UserName;
			}
			else
			{
				txtSkillName.text = string.Empty;
				txtFriendName.text = string.Empty;
			}

		}
	}
}
