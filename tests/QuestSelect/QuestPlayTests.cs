using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Tests.Player;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.QuestSelect
{
	// The quest jobs as a user plays them from the Home menu, with the server stand-in's default data.
	[Collection("Master rows")]
	public class QuestPlayTests : IDisposable
	{
		const string Area = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		/// <summary>
		/// Returns the text from the last dump of the view to the end, that is, the view as last
		/// shown. LastIndexOf gives -1 when the view never shows, and Substring then throws.
		/// </summary>
		static string Page(string screens, string view) => screens.Substring(screens.LastIndexOf(view));

		// Jobs 4.1, 4.2, 4.7 and 4.8, for a user who has cleared no quest: Quest menu → Event is refused while quest 10100018 is
		// not cleared; Main → chapter 1 → its battle quest (the next one waits for it), whose info lists the mission reward, the
		// drop and the enemy; then the team page, a helper friend and a battle item, and departing sends them to quest/start and
		// the Quest scene loads them without an error.
		[Fact]
		public void AMainQuestIsInspectedAndDepartsWithTheTeamFriendAndItemChosen()
		{
			var split = Path.Combine(session.Data, "api", "load", "split.json");
			var user = JsonNode.Parse(File.ReadAllText(split));
			// With no cleared quest, Event stays locked and only the chapter's first battle quest
			// is open.
			user["tUserQuestList"].AsArray().Clear();
			File.WriteAllText(split, user.ToJsonString());
			// The Event tap is made first and its lock popup is closed before Main. Each show
			// dumps the page that the next asserts read.
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 3\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/EventQuestButton/button\nwait 0.5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ConfirmLockPopup(Clone)/btnTitleClose\nwait 0.5\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 2\nshow\n" +
				"click " + Area + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\nshow\n" +
				"click " + Area + "MainQuestQuestSelectPageUI(Clone)/questList/buttonParent/BattleQuestButton(Clone)/button\nwait 1.5\nshow\n" +
				"click " + Area + "QuestInfoView(Clone)/questBookArea/tabEnemy/btn\nwait 0.2\nshow\n" +
				"click " + Area + "QuestInfoView(Clone)/btnNext\nwait 1.5\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/friendMemberContentUI/btnFriend\nwait 1.5\n" +
				"click " + Area + "FriendSelectView(Clone)/scrollGrid/m_Content/Item_0_1/userButton\nwait 1.5\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/questItems/btnItem\nwait 1.5\n" +
				"click " + Area + "QuestItemSettingView(Clone)/iconParent/ItemIcon(Clone)/button\nwait 0.2\n" +
				"click " + Area + "QuestItemSettingView(Clone)/btnDecide\nwait 1.5\nshow\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/btnQuestStart\nwait 3\nshow");

			Assert.Contains("txtMessage2 \"Clear Main story - Chapter 1 - 5 to unlock.\"", screens);
			Assert.Contains("txtChapterName \"Chapter 1\"", screens);
			Assert.Contains("txtTitle \"Main story - Chapter 1 - 1\"", screens);
			var info = Page(screens, "QuestInfoView(Clone)");
			Assert.Contains("txtDescription1 \"Clear with no unit down\"", info);
			// Unlike info, this runs from the first quest info on, so the drop list shown before
			// the enemy tab is included.
			var drops = screens.Substring(screens.IndexOf("QuestInfoView(Clone)"));
			// Only one battle button appears, because the next quest stays hidden until this one
			// is cleared.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(Page(screens, "MainQuestQuestSelectPageUI(Clone)"), "BattleQuestButton"));
			Assert.Contains("txtAmount \"x5\"", drops);
			Assert.Contains("txtName \"Potion\"", drops);
			Assert.Contains("txtName \"Slime\"", info);
			var team = Page(screens, "DeckSelectForQuestView(Clone)");
			Assert.DoesNotContain("QuestSelectTopUI", Page(screens, "_rctDefaultUIArea")); // the pages left are hidden
			Assert.DoesNotContain("QuestInfoView", Page(screens, "_rctDefaultUIArea"));
			Assert.Contains("txtFriendName \"Helper B\"", team);
			Assert.Contains("txtAfterStamina \"15\"", team);

			var start = session.Server.Requests.Single(r => r.Path == "quest/start");
			var request = Spy.Quest.RequestStart.Parser.ParseFrom(start.Body);
			// The quest, the deck number and the helper's user id, in that order.
			Assert.Equal((1, 1, 3), (request.QuestId, request.DeckNo, request.FriendUserId));
			// The one item picked in the item setting view.
			Assert.Equal(new[] { 3 }, request.ItemIdList);
			// Read after the script ends, so the Quest scene must have loaded within the final
			// wait.
			Assert.Equal("Quest", SceneManager.GetActiveScene().name);
			Assert.DoesNotContain("ErrorPopup", screens);
		}

		// Job 4.3: the sub-story list snaps its centre story; tapping it opens its chapters, and the chapter its quests; its
		// battle quest departs and the Quest scene meets the enemy of its wave.
		[Fact]
		public void TheCentreSubStoryOpensItsChapterAndItsQuestsAndDepartsOnOne()
		{
			const string Stories = Area + "SubQuestStorySelectPageUI(Clone)/list/scroll/scrollRect/m_Content/";
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/SubQuestButton/button\nwait 2\n" +
				"click " + Stories + "itemBase(Clone)/btn\nwait 1.5\nshow\n" +
				"click " + Area + "SubQuestChapterSelectPageUI(Clone)/buttonParent/SubQuestChapterButton(Clone)/button\nwait 1.5\nshow\n" +
				"click " + Area + "SubQuestQuestSelectPageUI(Clone)/questList/buttonParent/BattleQuestButton(Clone)/button\nwait 1.5\n" +
				"click " + Area + "QuestInfoView(Clone)/btnNext\nwait 1.5\nclick " + Area + "DeckSelectForQuestView(Clone)/btnQuestStart\nwait 8");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.Contains("txtDescription \"A lost cat in town.\"", Page(screens, "SubQuestChapterSelectPageUI(Clone)"));
			var quests = Page(screens, "SubQuestQuestSelectPageUI(Clone)");
			Assert.Contains("txtAmount \"3\"", quests);
			// The story's battle quest departs as quest 5.
			Assert.Equal(5, Spy.Quest.RequestStart.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/start").Body).QuestId);
			// One enemy in the wave met. The eight-second wait lets the battle load.
			Assert.Single(Jallalio.Quest.ActorManager.Instance.EnemyActors.Buddys);
		}

		// Job 3.4's passive and friend skills, on the default master: departing on quest 1 with a helper, the unit's passive
		// (Attack up while HP is full) turns on at the battle's start and its buff shows, and so does the helper's friend skill
		// (the allies' heal); no skill's trigger is missing from the master.
		[Fact]
		public void TheUnitsPassiveAndTheHelpersFriendSkillTurnOnInBattle()
		{
			// The second output is the log, read below for a missing-trigger message.
			var screens = session.Play(PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 2\n" +
				"click " + Area + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\n" +
				"click " + Area + "MainQuestQuestSelectPageUI(Clone)/questList/buttonParent/BattleQuestButton(Clone)/button\nwait 1.5\n" +
				"click " + Area + "QuestInfoView(Clone)/btnNext\nwait 1.5\nclick " + Area + "DeckSelectForQuestView(Clone)/friendMemberContentUI/btnFriend\nwait 1.5\n" +
				"click " + Area + "FriendSelectView(Clone)/scrollGrid/m_Content/Item_0_1/userButton\nwait 1.5\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/btnQuestStart\nwait 5\nshow", out var log);

			Assert.DoesNotContain("nothing to click", screens);
			Assert.Contains("txtMessage \"AttackBuff\"", Page(screens, "battleEffectUIParent"));
			// The log must never mention skill_trigger_id. Any mention is taken as a skill whose
			// trigger row is missing from the master.
			Assert.DoesNotContain("skill_trigger_id", log);
			// Takes the first of my buddies, cast to MyBuddy for its main actor and friend skill.
			// The cast throws if that slot holds another kind.
			var alma = (Jallalio.Quest.MyBuddy)Jallalio.Quest.ActorManager.Instance.MyActors.Buddys[0];
			Assert.True(alma.MainActor.PassiveSkill.IsActive.Value);
			Assert.True(alma.FriendSkill.IsActive.Value);
		}

		// Job 4.4: the character list filtered by division, the centre character's units, and the unit's quests.
		[Fact]
		public void ACharacterFilteredByDivisionOpensHerUnitsQuests()
		{
			const string Characters = Area + "CharacterQuestCharacterSelectPageUI(Clone)/";
			const string Filter = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/FilterPopup(Clone)/";
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/CharacterQuestButton/button\nwait 2\n" +
				"click " + Characters + "filterButton/btn\nwait 0.5\n" +
				"click " + Filter + "buttonParent/FilterElement(Clone)[2]/btn\nclick " + Filter + "btnOk\nwait 1\nshow\n" +
				"click " + Characters + "characterList/scroll/scrollRect/m_Content/itemBase(Clone)/button\nwait 1.5\nshow\n" +
				"click " + Area + "CharacterQuestUnitSelectPageUI(Clone)/buttonParent/CharacterQuestUnitButton(Clone)/btn\nwait 2\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			var characters = Page(screens, "CharacterQuestCharacterSelectPageUI(Clone)");
			Assert.Contains("txtDivision \"Guild\"", characters);
			Assert.Contains("txtNickName \"ALMA\"", characters);
			Assert.Contains("txtTitle \"Alma's Story\"", Page(screens, "CharacterQuestUnitSelectPageUI(Clone)"));
			Assert.Contains("txtAmount \"3\"", Page(screens, "CharacterQuestQuestSelectPageUI(Clone)"));
		}

		// Job 4.5: the event map's place behind an item is opened with it (eventmap/use_item) and then lists its quests; the
		// map's story page plays the event's story quest (quest/start_adv, quest/clear_adv).
		[Fact]
		public void AnEventMapPlaceLockedByAnItemIsOpenedWithItAndTheEventsStoryIsPlayed()
		{
			const string Map = Area + "EventQuestMapPageUI(Clone)/";
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/EventQuestButton/button\nwait 2\n" +
				"click " + Area + "EventQuestEventSelectPageUI(Clone)/listParent/EventSelectMapButton(Clone)/btn\nwait 2\n" +
				"click " + Map + "map/parent/Square2/button\nwait 0.5\n" +
				"click " + Map + "placeDetailWindow/btnItemRelease\nwait 0.5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ConfirmReleasePlacePopup(Clone)/btnPositive\nwait 2\nshow\n" +
				"click CommonHeaderPresenter/back/btn\nwait 2\nclick " + Map + "btnStory/btn\nwait 2\nshow\n" +
				"click " + Area + "EventQuestQuestSelectPageUI(Clone)/questList/buttonParent/StoryQuestButton(Clone)/button\nwait 1\n" +
				"click CanvasManager/uIAreaFitter/_rctFrontUIArea/AdvView(Clone)/skipButton\nwait 1");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.Contains("txtMessage \"Use 1 Iron Ore to open Orchard?\"", screens);
			// The first two eventmap requests, in order: get before use_item. Later map visits may
			// add more.
			Assert.Equal(new[] { "eventmap/get", "eventmap/use_item" }, session.Server.Requests.Select(r => r.Path).Where(p => p.StartsWith("eventmap/")).Take(2));
			var use = Spy.Eventmap.RequestUseItem.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "eventmap/use_item").Body);
			// Event, place and item, in that order.
			Assert.Equal((10, 2, 7), (use.EventId, use.PlaceId, use.ItemId));
			// From the first quest list on, which holds the place's quests shown before the story
			// page that Page would return.
			var place = screens.Substring(screens.IndexOf("EventQuestQuestSelectPageUI(Clone)"));
			Assert.Contains("txtDifficulty \"2\"", place);
			Assert.Contains("txtAmount \"4\"", place);
			Assert.Contains("txtQuestName \"Eve of the Fair\"", Page(screens, "EventQuestQuestSelectPageUI(Clone)"));
			var clear = Spy.Quest.RequestClearAdv.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/clear_adv").Body);
			Assert.Equal(405, clear.QuestId);
		}

		// Job 4.5, mini-event and day-of-week quests: the mini-event lists its quest; the day-of-week tab lists the daily event
		// held on every weekday, not the one held on no day, and its page lists its quest.
		[Fact]
		public void TheMiniEventAndTheDailyEventHeldTodayListTheirQuests()
		{
			Tests.Boot.ServerData.Table(session.Data, "Event", "event_id=11|event_type=3|banner_img=event_11|title=Moonlit Trial|order=3",
				"event_id=12|event_type=1|banner_img=event_12|title=Daily Training|order=4", "event_id=13|event_type=1|title=Never|order=5");
			// Every weekday is listed, so the event is held whatever day the test runs. The empty
			// list holds the other event on no day.
			Tests.Boot.ServerData.Table(session.Data, "EventDaily", "event_id=12|day_of_week=0,1,2,3,4,5,6|description=Open every day",
				"event_id=13|day_of_week=|description=No day");

			const string Events = Area + "EventQuestEventSelectPageUI(Clone)/";
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/EventQuestButton/button\nwait 2\n" +
				"click " + Events + "listParent/EventSelectMapButton(Clone)/btn\nwait 2\nshow\n" +
				"click CommonHeaderPresenter/back/btn\nwait 2\n" +
				"click " + Events + "tabDayOfWeek/btn\nwait 0.5\nshow\n" +
				"click " + Events + "listParent/EventSelectDayOfWeekButton(Clone)/btn\nwait 2\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.Contains("txtAmount \"4\"", Page(screens, "MiniEventQuestSelectPageUI(Clone)"));
			var list = Page(screens, "EventQuestEventSelectPageUI(Clone)");
			// Exactly one day button, because the no-day event is left out.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(list, "EventSelectDayOfWeekButton"));
			Assert.Contains("txtDescription \"Open every day\"", list);
			var quests = Page(screens, "DayOfWeekQuestSelectPageUI(Clone)");
			Assert.Contains("txtDifficulty \"2\"", quests);
			Assert.Contains("txtAmount \"8\"", quests);
		}

		// Job 4.9: the atelier's route popup lists the cleared quest where the recipe's material drops, and leads to its info.
		[Fact]
		public void TheRouteOfARecipeMaterialLeadsToTheQuestWhereItDrops()
		{
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnFacility\nwait 2\nclick " + Area + "FacilityTopView(Clone)/btnItem\nwait 2\n" +
				"click " + Area + "AtelierTopView(Clone)/recipeSelectView/contentParent/RecipeItemContent(Clone)/btn\nwait 2\n" +
				"click " + Area + "AtelierConfirmView(Clone)/btnRoute\nwait 1\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/RoutePopup(Clone)/contentParent/RoutePopupContent(Clone)/btn\nwait 1.5\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			var route = Page(screens, "RoutePopup(Clone)");
			Assert.Contains("txtSelectedItemName \"Iron Ore\"", route);
			Assert.Contains("txtTitle2 \"Chapter 1 - 5\"", route);
			var info = Page(screens, "QuestInfoView(Clone)");
			Assert.Contains("txtName \"Iron Ore\"", info);
			// The header after the last dump, once the route has led to the quest info.
			Assert.Contains("txtTitle \"Main story - Chapter 1 - 5\"", screens.Substring(screens.LastIndexOf("CommonHeaderPresenter")));
		}
	}
}
