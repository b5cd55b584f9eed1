using System;
using System.IO;
using System.Linq;
using Jallalio.Quest;
using Xunit;

namespace Tests.Battle
{
	// The battle jobs as a user plays them in a quest resumed from the Title (the Slime of quest 1 against Alma).
	[Collection("Master rows")]
	public class BattleJobTests : IDisposable
	{
		const string Resume = "wait 3\nclick SceneContext/titleView/btnTitleImage\nwait 1\n" +
			"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/CommonPopupNoCloseButton(Clone)/btnPositive\nwait 7.5\n";
		const string Status = "QuestNodeManager/unitStatusUIParent/StatusUI(Clone)/";
		const string Retry = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/QuestRetryPopup(Clone)/";
		const string Pause = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/QuestPauseView(Clone)/";

		readonly Tests.Player.PlayerSession session = new Tests.Player.PlayerSession();

		public BattleJobTests()
		{
			var split = File.ReadAllText(Path.Combine(session.Data, "api/load/split.json"));
			Tests.Boot.ServerData.Api(session.Data, "load/split",
				split.Insert(split.LastIndexOf('}'), ", \"tUserQuestStatus\": { \"questId\": 1, \"token\": \"quest-1\" }"));
			Tests.Boot.ServerData.Api(session.Data, "quest/return", "{ \"deckNo\": 1 }");
		}

		public void Dispose() => session.Dispose();

		static Buddy Slime => ActorManager.Instance.EnemyActors.Buddys.Values.Single();

		// Job 3.4: Alma's active skill, its SP cost none in this copy, is chosen by a click: Rising Blade strikes the Slime
		// with its effect's 200% of a normal attack's damage, and its name shows.
		[Fact]
		public void AnActiveSkillChosenByClickStrikesTheEnemy()
		{
			const string Row = "|skill_trigger_id=0|recast_time=0|is_always_hit=0|";
			Tests.Boot.ServerData.Table(session.Data, "Skill",
				"skill_id=1|name=Attack|description=|sp=0|skill_effect_id=1" + Row + "is_jallalio_burst=0|icon_id=1|performance_id=1",
				"skill_id=2|name=Counter|description=|sp=0|skill_effect_id=1" + Row + "is_jallalio_burst=0|icon_id=1|performance_id=1",
				"skill_id=101|name=Guild Pride|description=|sp=0|skill_effect_id=0" + Row + "is_jallalio_burst=0|icon_id=1|performance_id=0",
				"skill_id=102|name=Rising Blade|description=|sp=0|skill_effect_id=2" + Row + "is_jallalio_burst=0|icon_id=2|performance_id=3",
				"skill_id=103|name=Follow Slash|description=|sp=0|skill_effect_id=1" + Row + "is_jallalio_burst=0|icon_id=3|performance_id=1",
				"skill_id=104|name=Jallalio Burst|description=|sp=100|skill_effect_id=3" + Row + "is_jallalio_burst=1|icon_id=4|performance_id=4",
				"skill_id=105|name=Friendly Cheer|description=|sp=0|skill_effect_id=0" + Row + "is_jallalio_burst=0|icon_id=5|performance_id=0");

			var screens = session.Play(Resume + "click " + Status + "btnActiveSkill/btnSkill\nwait 0.5\nshow");

			Assert.Contains("txtSkillName \"Rising Blade\"", screens.Substring(screens.LastIndexOf("SceneContext")));
			Assert.Equal(500 - 200, (int)Slime.CurrentHp.Value);
			Assert.DoesNotContain("ErrorPopup", screens);
		}

		// Job 3.9: the pause button stops the battle on the pause view (the team's HP and SP, the quest's missions); its retire
		// tab's button gives the quest up (quest/retire) and returns to Home.
		[Fact]
		public void PausingShowsTheTeamAndRetiringReturnsHome()
		{
			var screens = session.Play(Resume + "click SceneContext/view/headerUI/btnPause\nwait 0.5\nshow\n" +
				"click " + Pause + "tabRetire/btn\nwait 0.3\nclick " + Pause + "retireView/btn\nwait 3\nshow");

			var pause = screens.Substring(screens.IndexOf("QuestPauseView(Clone)"));
			Assert.Contains("txtName \"Alma\"", pause);
			Assert.Contains("txtDescription1 \"Clear with no unit down\"", pause);
			Assert.Contains("txtMax \"1010\"", pause);
			var retire = Spy.Quest.RequestRetire.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/retire").Body);
			Assert.Equal(1, retire.QuestId);
			Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.DoesNotContain("quest/clear", session.Server.Requests.Select(r => r.Path));
		}
	
		// Job 3.10: in this copy the Slime's normal attack (Counter's effect) deals 5000: Alma falls, the retry popup offers a
		// continue for quest/get_continue_crystal's 50 of the user's 100 crystals; yes continues (quest/continue) with Alma's HP
		// and SP full; at the next wipe no ends the quest (quest/fail with the failed wave) and returns to Home.
		[Fact]
		public void AWipedTeamContinuesForCrystalsThenFailsToHome()
		{
			Tests.Boot.ServerData.Table(session.Data, "EnemySkill", "enemy_id=1|passive_skill_id=0|normal_attack_id=2|counter_skill_id=1");
			const string Row = "|success_per=100|active_time=0|active_interval=0|damage_type=1|damage_base=1|damage_value=";
			Tests.Boot.ServerData.Table(session.Data, "EffectDamage", "effect_damage_id=1" + Row + "100", "effect_damage_id=2" + Row + "5000",
				"effect_damage_id=3" + Row + "500");

			var screens = session.Play(Resume + "wait 7.5\nshow\nclick " + Retry + "btnYes\nwait 0.5\nshow\n" +
				"wait 6\nshow\nclick " + Retry + "btnNo\nwait 3\nshow");

			var retry = screens.Substring(screens.IndexOf("QuestRetryPopup(Clone)"));
			Assert.Contains("txtMessage1 \"Use 50 Crystal to retry?\"", retry);
			Assert.Contains("txtBefore \"100\"", retry);
			Assert.Contains("lblHp \"1010\"", retry.Substring(0, retry.IndexOf("QuestRetryPopup(Clone)", 1)));
			var paths = session.Server.Requests.Select(r => r.Path).Where(p => p.StartsWith("quest/")).ToArray();
			Assert.Equal(new[] { "quest/return", "quest/get_continue_crystal", "quest/continue", "quest/get_continue_crystal", "quest/fail" }, paths);
			var again = screens.Substring(screens.LastIndexOf("QuestRetryPopup(Clone)"));
			Assert.Contains("txtBefore \"50\"", again);
			var fail = Spy.Quest.RequestFail.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/fail").Body);
			Assert.Equal((1, "quest-1", 1, 0), (fail.QuestId, fail.Token, fail.WaveList.Single().WaveId, fail.WaveList.Single().IsSuccess));
			Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	}
}
