using System;
using System.Linq;
using Tests.Player;
using Xunit;

namespace Tests.Units
{
	// The unit jobs played from the Player with the default data: the menu's unit list (7.1), a unit's detail with its
	// status, skills and equipped weapon (7.2), another weapon equipped from it (7.6), and the facility's friendship page with
	// its characters by division and a character's bond bonus (7.9).
	[Collection("Master rows")]
	public class UnitJobTests : IDisposable
	{
		const string Menu = "wait 1\nclick AccordionMenuPresenter/view/btnOpen/btn\nwait 1\nclick AccordionMenuPresenter/view/btnUnit/btn\nwait 1\n";
		const string List = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitListView(Clone)/";
		const string Detail = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitDetailParentView(Clone)/detailView/";

		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		[Fact]
		public void TheUnitListLeadsToTheUnitsDetailWhereAnotherWeaponIsEquipped()
		{
			const string change = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitEquipChangeView(Clone)/";
			var screens = session.Play(PlayerSession.ToHome + Menu + "show\n" +
				"click " + List + "scrollGrid/m_Content/Item_0_0/unitIconParent/UnitIcon(Clone)/button\nwait 1\nshow\n" +
				"click " + Detail + "btnSkill\nwait 0.1\nshow\nclick " + Detail + "btnEquip\nwait 0.1\nshow\n" +
				"click " + Detail + "equipmentView/btnChangeEquip\nwait 1\n" +
				"click " + change + "weaponListView/scrollGrid/m_Content/Item_0_0/button\nwait 0.5\nshow\nclick " + change + "btnDecide\nwait 1\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			var list = screens.Substring(screens.IndexOf("UnitListView(Clone)\n"));
			Assert.Contains("txtSort \"Lv\"", list);
			Assert.Contains("txtLvValue \"1\"", list);
			var status = screens.Substring(screens.IndexOf("UnitDetailParentView(Clone)\n"));
			Assert.Contains("txtName \"Alma\"", status);
			Assert.Contains("txtLevel \"Lv.1/20\"", status);
			Assert.Contains("txtRemainExpValue \"100\"", status);
			Assert.Contains("txtTitle \"Unit details\"", status);
			var skills = status.Substring(status.IndexOf("skillView\n"));
			Assert.Contains("txtSkillName \"Rising Blade\"", skills);
			Assert.Contains("txtSkillName \"Jallalio Burst\"", skills);
			var equip = skills.Substring(skills.IndexOf("equipmentView\n"));
			Assert.Contains("txtEquipName \"Bronze Sword\"", equip);
			Assert.Contains("txtAttackName \"Attack\"", equip);

			var chosen = screens.Substring(screens.IndexOf("UnitEquipChangeView(Clone)\n"));
			Assert.Contains("txtEquipName \"Iron Sword\"", chosen);
			Assert.Contains("txtAttack \"+15\"", chosen);
			Assert.Contains("txtHp \"+10\"", chosen);
			var equipped = Spy.Weapon.RequestEquip.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "weapon/equip").Body);
			Assert.Equal((1, 2), (equipped.UnitId, equipped.UserWeaponId));
			Assert.Contains("txtEquipName \"Iron Sword\"", screens.Substring(screens.LastIndexOf("equipmentView\n")));
		}

		[Fact]
		public void TheFriendshipPageListsTheCharactersByDivisionAndShowsOnesBondBonus()
		{
			const string list = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/FriendshipView(Clone)/characterListView/parent/SelectDivision(Clone)/";
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick AccordionMenuPresenter/view/btnOpen/btn\nwait 1\n" +
				"click AccordionMenuPresenter/view/btnFacility\nwait 2\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/FacilityTopView(Clone)/btnFriendship\nwait 2\nshow\n" +
				"click " + list + "characterParent/SelectCharacter(Clone)/btn\nwait 1\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			var divisions = screens.Substring(screens.IndexOf("FriendshipView(Clone)\n"));
			Assert.Contains("txtDivisionName \"Guild\"", divisions);
			Assert.Contains("txtName \"Alma\"", divisions);
			var detail = screens.Substring(screens.IndexOf("FriendshipDetailView(Clone)\n"));
			Assert.Contains("txtName \"Alma\"", detail);
			Assert.Contains("txtBonusStatusTitle \"Bond bonus\"", detail);
		}
	}
}
