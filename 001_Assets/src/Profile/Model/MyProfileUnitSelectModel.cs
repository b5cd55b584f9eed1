/*
 * Supplies the unit list for the profile's unit-pick screen, filtered by which slot is being
 * filled. For either home slot, it hides every unit sharing a character with the unit in the other
 * slot, so the two home units never show the same character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Model;
using Jallalio.Home.UnitSettings;
using Jallalio.Master;

namespace Jallalio.Home.Profile.Model
{
	public class MyProfileUnitSelectModel : UnitListModel
	{
		public SelectUnitType selectUnitType
		{
			get;
			set;
		}

		public override IEnumerable<UserUnitModel> DisplayModels
		{
			get
			{
				SelectUnitType selectUnitType = this.selectUnitType;
				if (selectUnitType == SelectUnitType.HomeUnitOne || selectUnitType == SelectUnitType.HomeUnitTwo)
				{
					// Picks the other slot's unit id: filling slot one reads HomeUnitIdTwo,
					// filling slot two reads HomeUnitIdOne. A value of 0 means that slot is empty,
					// so the full list is returned unfiltered.
					int num = (this.selectUnitType != SelectUnitType.HomeUnitOne) ? LocalUser.Instance.HomeUnitIdOne.Value : LocalUser.Instance.HomeUnitIdTwo.Value;
					if (num == 0)
					{
						return base.DisplayModels;
					}
					int alreadySelectedCharacterId = Unit.Get(num).character_id;
					return from u in base.DisplayModels
					where u.Character.character_id != alreadySelectedCharacterId
					select u;
				}
				if (selectUnitType != SelectUnitType.FriendUnit)
				{
					// Only the two home slots and FriendUnit are handled; any other SelectUnitType
					// throws.
					throw new NotImplementedException();
				}
				return base.DisplayModels;
			}
		}

		public MyProfileUnitSelectModel(string pageName) : base(pageName)
		{
		}
	}
}
