/*
 * Each test builds a script of wait, click, type, drag and show steps from PlayerSession.ToHome
 * and the path prefixes below, runs it with session.Play, and then checks two things: the text of
 * the screen dumps that the show steps return, and the requests the session's server recorded,
 * whose bodies are parsed with the Spy message parsers. Some tests first rewrite
 * api/load/split.json under session.Data to change the starting user, so the edit must come before
 * Play. A dump is cut with IndexOf for the first show and LastIndexOf for the last. A view name
 * followed by a newline matches only that view's own line, not paths that contain it.
 */
using System;
using System.Linq;
using Tests.Player;
using Xunit;

namespace Tests.Units
{
	// The unit jobs played from the Player with the default data: the menu's unit list (7.1), a unit's detail with its
	// status, skills and equipped weapon (7.2), another weapon equipped from it (7.6), a level up with exp items (7.3; gold
	// short is made up with crystals), the evolution of a unit at its max level (7.4), a skill-board square released for
	// gold while another waits for the unit's level (7.7), a team renamed and saved with another unit in it, and two of its
	// units swapped by a drag (7.8), and the facility's friendship page with its characters by division and a character's
	// bond bonus (7.9).
	[Collection("Master rows")]
	public class UnitJobTests : IDisposable
	{
		/// <summary>
		/// Appended after PlayerSession.ToHome; it opens the unit list, and List and Detail then
		/// address its views.
		/// </summary>
		const string Menu = "wait 1\nclick AccordionMenuPresenter/view/btnUnit/btn\nwait 1\n";
		/// <summary>
		/// The trailing slash lets a child path be concatenated directly; List and Detail are
		/// shared by several tests and must keep it.
		/// </summary>
		const string List = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitListView(Clone)/";
		const string Detail = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitDetailParentView(Clone)/detailView/";

		/// <summary>
		/// xUnit makes a new instance for each Fact and disposes it afterwards, so every test gets
		/// a fresh session and data folder, and one test's split.json edits never reach another.
		/// </summary>
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		[Fact]
		public void TheUnitListLeadsToTheUnitsDetailWhereAnotherWeaponIsEquipped()
		{
			const string change = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitEquipChangeView(Clone)/";
			// Item_0_0 is the first cell of the list grid. The whole path must match the view tree
			// or the click finds nothing.
			var screens = session.Play(PlayerSession.ToHome + Menu + "show\n" +
				"click " + List + "scrollGrid/m_Content/Item_0_0/unitIconParent/UnitIcon(Clone)/button\nwait 1\nshow\n" +
				"click " + Detail + "btnSkill\nwait 0.1\nshow\nclick " + Detail + "btnEquip\nwait 0.1\nshow\n" +
				"click " + Detail + "equipmentView/btnChangeEquip\nwait 1\n" +
				"click " + change + "weaponListView/scrollGrid/m_Content/Item_0_0/button\nwait 0.5\nshow\nclick " + change + "btnDecide\nwait 1\nshow");

			// Checked before the detail asserts, so a scripted step that found no target shows up
			// here rather than as a missing view further down.
			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			// Substring throws if IndexOf returns -1, so a view that never appeared fails the test
			// with an exception.
			var list = screens.Substring(screens.IndexOf("UnitListView(Clone)\n"));
			Assert.Contains("txtSort \"Lv\"", list);
			Assert.Contains("txtLvValue \"1\"", list);
			var status = screens.Substring(screens.IndexOf("UnitDetailParentView(Clone)\n"));
			Assert.Contains("txtName \"Alma\"", status);
			Assert.Contains("txtLevel \"Lv.1/20\"", status);
			Assert.Contains("txtRemainExpValue \"100\"", status);
			Assert.Contains("txtTitle \"Unit details\"", status);
			// Each later cut starts inside the previous one, so skills come after the status and
			// the equipment after the skills in the same dump.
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
			// Single requires exactly one weapon/equip request. (1, 2) is unit 1 and user weapon
			// 2.
			var equipped = Spy.Weapon.RequestEquip.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "weapon/equip").Body);
			Assert.Equal((1, 2), (equipped.UnitId, equipped.UserWeaponId));
			// LastIndexOf reads the dump taken after btnDecide, so the detail must now show the
			// newly chosen weapon.
			Assert.Contains("txtEquipName \"Iron Sword\"", screens.Substring(screens.LastIndexOf("equipmentView\n")));
		}

		[Fact]
		public void TwoExpItemsLevelTheUnitUpForTheirGold()
		{
			const string page = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitLvupSelectMaterialView(Clone)/";
			var screens = session.Play(PlayerSession.ToHome + Menu + "click " + List + "scrollGrid/m_Content/Item_0_0/unitIconParent/UnitIcon(Clone)/button\nwait 1\n" +
				"click " + Detail + "statusView/btnLevelup\nwait 1\n" +
				"click " + page + "scrollView/m_Content/ItemIcon(Clone)/button\nwait 0.3\nclick " + page + "scrollView/m_Content/ItemIcon(Clone)/button\nwait 0.3\n" +
				"click " + page + "btnDecide\nwait 0.5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ConfirmLvupPopup(Clone)/btnPositive\nwait 2\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitLvupResultView(Clone)/btnConfirm\nwait 1\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			var chosen = screens.Substring(screens.IndexOf("UnitLvupSelectMaterialView(Clone)\n"));
			// After the two item clicks, the material page previews level 2 with 138 exp remaining
			// and a cost of 200 gold. The confirm popup's 800 is the default 1000 gold minus that
			// 200.
			Assert.Contains("txtLevel \"2\"", chosen);
			Assert.Contains("txtRemainExpValue \"138\"", chosen);
			Assert.Contains("txtNeedGold \"200\"", chosen);
			Assert.Contains("txtAmount \"x3\"", chosen);
			Assert.Contains("txtAfter \"800\"", chosen.Substring(chosen.IndexOf("ConfirmLvupPopup(Clone)\n")));
			var request = Spy.Unit.RequestLevelup.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "unit/levelup").Body);
			// Single on UseItemList means the two clicks on the same icon form one entry with item
			// 2 and amount 2, not two entries.
			Assert.Equal((1, 2, 2), (request.UnitId, request.UseItemList.Single().ItemId, request.UseItemList.Single().Amount));
			var result = screens.Substring(screens.IndexOf("UnitLvupResultView(Clone)\n"));
			Assert.Contains("txtLevel \"2\"", result);
			Assert.Contains("txtAfterValue \"1041\"", result);
			// The last material page shows 800 gold, so the 200 was actually spent.
			Assert.Contains("txtGold \"800\"", screens.Substring(screens.LastIndexOf("UnitLvupSelectMaterialView(Clone)\n")));
		}

		[Fact]
		public void GoldShortForALevelUpIsMadeUpWithCrystals()
		{
			const string page = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitLvupSelectMaterialView(Clone)/";
			var split = System.IO.Path.Combine(session.Data, "api", "load", "split.json");
			// Gold drops from 1000 to 100. Against the same 200-gold cost this leaves the 100
			// short that the popup reports. Replace silently does nothing if the JSON text
			// differs, and the asserts would then fail.
			System.IO.File.WriteAllText(split, System.IO.File.ReadAllText(split).Replace("\"gold\": 1000,", "\"gold\": 100,"));
			var screens = session.Play(PlayerSession.ToHome + Menu + "click " + List + "scrollGrid/m_Content/Item_0_0/unitIconParent/UnitIcon(Clone)/button\nwait 1\n" +
				"click " + Detail + "statusView/btnLevelup\nwait 1\n" +
				"click " + page + "scrollView/m_Content/ItemIcon(Clone)/button\nwait 0.3\nclick " + page + "scrollView/m_Content/ItemIcon(Clone)/button\nwait 0.3\n" +
				"click " + page + "btnDecide\nwait 0.5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ConfirmFillDeficitPopup(Clone)/btnPositive\nwait 1");

			Assert.DoesNotContain("nothing to click", screens);
			// With gold short, the deficit popup appears instead of the normal level-up confirm.
			// The level-up request then carries IsExchangeCrystal.
			Assert.DoesNotContain("ConfirmLvupPopup", screens);
			var deficit = screens.Substring(screens.IndexOf("ConfirmFillDeficitPopup(Clone)\n"));
			// The shortfall is shown inside a color tag. The button offers 1 crystal, and the
			// after count reads 99.
			Assert.Contains("txtNotEnoughCount \"<color=red>100</color> gold short\"", deficit);
			Assert.Contains("txtPositive \"Use 1 crystals\"", deficit);
			Assert.Contains("txtAfterCount \"99\"", deficit);
			Assert.True(Spy.Unit.RequestLevelup.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "unit/levelup").Body).IsExchangeCrystal);
		}

		[Fact]
		public void AUnitAtItsMaxLevelEvolvesWithItsMaterialAndGold()
		{
			var split = System.IO.Path.Combine(session.Data, "api", "load", "split.json");
			// The search text must match split.json's layout exactly, including newlines and the
			// six-space indent. It puts unit 1 at level 20 of max 20 with 72645 exp, which leads
			// to the evolve page instead of the material page.
			System.IO.File.WriteAllText(split, System.IO.File.ReadAllText(split).Replace(
				"\"unitId\": 1,\n      \"rarity\": 3,\n      \"lv\": 1,\n      \"maxLv\": 20,\n      \"exp\": 0,",
				"\"unitId\": 1,\n      \"rarity\": 3,\n      \"lv\": 20,\n      \"maxLv\": 20,\n      \"exp\": 72645,"));
			var screens = session.Play(PlayerSession.ToHome + Menu + "click " + List + "scrollGrid/m_Content/Item_0_0/unitIconParent/UnitIcon(Clone)/button\nwait 1\n" +
				"click " + Detail + "statusView/btnLevelup\nwait 1\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitEvolveSelectMaterialView(Clone)/btnDecide\nwait 0.5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ConfirmEvolvePopup(Clone)/btnPositive\nwait 2\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			var page = screens.Substring(screens.IndexOf("UnitEvolveSelectMaterialView(Clone)\n"));
			Assert.Contains("txtLvAfter \"Lv 40\"", page);
			Assert.Contains("txtNeedGold \"1,000\"", page);
			// The evolve popup's after value 0 is the default 1000 gold minus the 1,000 the page
			// asks for.
			Assert.Contains("txtAfter \"0\"", page.Substring(page.IndexOf("ConfirmEvolvePopup(Clone)\n")));
			Assert.Equal(1, Spy.Unit.RequestEvolve.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "unit/evolve").Body).UnitId);
			var result = screens.Substring(screens.IndexOf("UnitEvolveResultView(Clone)\n"));
			Assert.Contains("txtBeforeLevel \"20\"", result);
			Assert.Contains("txtAfterLevel \"40\"", result);
			// Reads the sprite name behind a RarityIconImage in the result view. If the sprite is
			// null, ?. yields null and the assert fails instead of throwing.
			string Rarity(string image) => UnityEngine.UI.TextScreen.Find("CanvasManager/uIAreaFitter/_rctDefaultUIArea/UnitEvolveResultView(Clone)/" + image)
				.GetComponent<Jallalio.UI.RarityIconImage>().GetImage.sprite?.name;
			Assert.Equal(("rarity_icon_3(Clone)", "rarity_icon_4(Clone)"), (Rarity("beforeRarityImage"), Rarity("afterRarityImage")));
			// The local user's unit 1 must now be rarity 4 with max level 40, matching the result
			// page.
			Assert.Equal((4, 40), (Jallalio.LocalUser.Instance.FindUnit(1).CurrentRarity, Jallalio.LocalUser.Instance.FindUnit(1).MaxLevel));
		}

		[Fact]
		public void ABoardSquareIsReleasedForGoldAndAnotherWaitsForTheUnitsLevel()
		{
			const string board = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/BoardView(Clone)/";
			var screens = session.Play(PlayerSession.ToHome + Menu + "click " + List + "scrollGrid/m_Content/Item_0_0/unitIconParent/UnitIcon(Clone)/button\nwait 1\n" +
				"click " + Detail + "statusView/btnBoard\nwait 1\nclick " + board + "squareParent/2/btn\nwait 0.5\nshow\n" +
				"click " + board + "squareParent/1/btn\nwait 0.5\nclick " + board + "detailView/materialContents/btn\nwait 0.2\nshow\n" +
				"click " + board + "detailView/btn\nwait 0.5\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ConfirmReleaseBoardPopup(Clone)/btnPositive\nwait 1\n" +
				"click " + board + "btnStatus\nwait 0.5\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			// Square 2 is shown first. Its condition text and the disabled button line must be
			// adjacent at that indent, which ties the disabled state to that square.
			var locked = screens.Substring(screens.IndexOf("BoardView(Clone)\n"));
			Assert.Contains("txtName \"Attack +20\"", locked);
			Assert.Contains("txtCondition \"Unit Lv 10\"\n          btn [button disabled]", locked);
			// Cutting from the HP +100 text points the next asserts at square 1's detail, which is
			// shown after square 2's.
			var chosen = locked.Substring(locked.IndexOf("txtName \"HP +100\""));
			Assert.Contains("txtCondition \"No condition\"\n          btn [button]", chosen);
			Assert.Contains("txtNeed \"100\"", chosen);
			var request = Spy.Board.RequestRelease.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "board/release").Body);
			// (unit, square, box) = (1, 1, 1). Gold falls from 1000 to 900 for the square's 100.
			Assert.Equal((1, 1, 1), (request.UnitId, request.SquareId, request.BoxId));
			var status = screens.Substring(screens.LastIndexOf("BoardView(Clone)\n"));
			Assert.Contains("txtValueHp \"+100\"", status);
			Assert.Equal(900, Jallalio.LocalUser.Instance.Gold.Value); // the page's header shows no gold
		}

		[Fact]
		public void TheTeamIsRenamedAndSavedWithAnotherUnitInItsFirstPlace()
		{
			const string team = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/DeckOrganaizeView(Clone)/";
			const string Popup = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/InputFieldPopup(Clone)/";
			var screens = session.Play(PlayerSession.ToHome + "wait 1\n" +
				"click AccordionMenuPresenter/view/btnTeamOrganaization\nwait 1.5\nshow\n" +
				"click " + team + "teamNameUI/btnTeamNameEdit\nwait 0.5\ntype " + Popup + "inputField Strikers\nclick " + Popup + "btnPositive\nwait 0.5\n" +
				"click " + team + "teamViews/foundationUI/unitTables/btnOrganaize\nwait 1\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/TeamSelectUnitView(Clone)/scrollGrid/m_Content/Item_2_0/unitIconParent/UnitIcon(Clone)/button\nwait 2\nshow\n" +
				"click CommonHeaderPresenter/back/btn\nwait 1");

			Assert.DoesNotContain("nothing to click", screens);
			// The team view shows 1265 before the swap and 1175 after the unit in grid cell
			// Item_2_0 is chosen for the first place.
			Assert.Contains("txtTotalPower \"1265\"", screens.Substring(screens.IndexOf("DeckOrganaizeView(Clone)\n")));
			var select = screens.Substring(screens.IndexOf("TeamSelectUnitView(Clone)\n"));
			// The select list includes a UnitRemoveIcon cell as well as the units.
			Assert.Contains("UnitRemoveIcon(Clone)", select);
			Assert.Contains("txtTotalPower \"1175\"", select.Substring(select.IndexOf("DeckOrganaizeView(Clone)\n")));
			var renamed = Spy.Deck.RequestChangeName.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "deck/change_name").Body);
			Assert.Equal((1, "Strikers"), (renamed.DeckNo, renamed.Name));
			Assert.Contains("txtTeamName \"Strikers\"", select.Substring(select.IndexOf("DeckOrganaizeView(Clone)\n")));
			// Saving happens on the back click. (1, 2, 0) means unit 2 now holds the first place
			// and the second place is empty.
			var saved = Spy.Deck.RequestSave.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "deck/save").Body).TUserDeck;
			Assert.Equal((1, 2, 0), (saved.DeckNo, saved.UnitId1, saved.UnitId2));
		}

		[Fact]
		public void TwoUnitsOfTheTeamSwapPlacesWhenOneIsDraggedOntoTheOtherAndAreSaved()
		{
			var split = System.IO.Path.Combine(session.Data, "api", "load", "split.json");
			// Adds unit 2 to the second place so the drag from the first table to unitTables[2]
			// has two units to swap.
			System.IO.File.WriteAllText(split, System.IO.File.ReadAllText(split).Replace("\"unitId1\": 1,", "\"unitId1\": 1, \"unitId2\": 2,"));
			const string tables = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/DeckOrganaizeView(Clone)/teamViews/foundationUI/";
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick AccordionMenuPresenter/view/btnTeamOrganaization\nwait 1.5\n" +
				"drag " + tables + "unitTables/droppableArea/spineParent " + tables + "unitTables[2]/droppableArea/spineParent\nwait 0.5\n" +
				"click CommonHeaderPresenter/back/btn\nwait 1");

			// Matches any text starting "nothing to", not only the click form, so the drag step is
			// covered too.
			Assert.DoesNotContain("nothing to", screens);
			var saved = Spy.Deck.RequestSave.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "deck/save").Body).TUserDeck;
			// After the swap, unit 2 is first and unit 1 is second.
			Assert.Equal((1, 2, 1), (saved.DeckNo, saved.UnitId1, saved.UnitId2));
		}

		[Fact]
		public void TheFriendshipPageListsTheCharactersByDivisionAndShowsOnesBondBonus()
		{
			const string list = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/FriendshipView(Clone)/characterListView/parent/SelectDivision(Clone)/";
			var screens = session.Play(PlayerSession.ToHome + "wait 1\n" +
				"click AccordionMenuPresenter/view/btnFacility\nwait 2\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/FacilityTopView(Clone)/btnFriendship\nwait 2\nshow\n" +
				"click " + list + "characterParent/SelectCharacter(Clone)/btn\nwait 1\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			// The character list must show the Guild division and Alma, and the detail opened by
			// the first character button must show her bond bonus title.
			var divisions = screens.Substring(screens.IndexOf("FriendshipView(Clone)\n"));
			Assert.Contains("txtDivisionName \"Guild\"", divisions);
			Assert.Contains("txtName \"Alma\"", divisions);
			var detail = screens.Substring(screens.IndexOf("FriendshipDetailView(Clone)\n"));
			Assert.Contains("txtName \"Alma\"", detail);
			Assert.Contains("txtBonusStatusTitle \"Bond bonus\"", detail);
		}
	}
}
