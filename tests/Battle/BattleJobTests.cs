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
		}

		public void Dispose() => session.Dispose();

		static Buddy Alma => ActorManager.Instance.MyActors.Buddys[0];
		static Buddy Slime => ActorManager.Instance.EnemyActors.Buddys.Values.Single();

		// The Slime of this copy with the given HP.
		void SlimeHp(int hp) => Tests.Boot.ServerData.Table(session.Data, "EnemyDetail", $"enemy_id=1|enemy_detail_id=1|hp={hp}|sp=0|attack=50|" +
			$"defense=20|speed=30|critical_per=5|max_hp={hp}|max_sp=0|max_attack=50|max_defense=20|max_speed=30");

		// Alma's skills as the default data has them, their SP cost none.
		void FreeSkills()
		{
			const string Row = "|skill_trigger_id=0|recast_time=0|is_always_hit=0|";
			Tests.Boot.ServerData.Table(session.Data, "Skill",
				"skill_id=1|name=Attack|description=|sp=0|skill_effect_id=1" + Row + "is_jallalio_burst=0|icon_id=1|performance_id=1",
				"skill_id=2|name=Counter|description=|sp=0|skill_effect_id=1" + Row + "is_jallalio_burst=0|icon_id=1|performance_id=1",
				"skill_id=101|name=Guild Pride|description=|sp=0|skill_effect_id=0" + Row + "is_jallalio_burst=0|icon_id=1|performance_id=0",
				"skill_id=102|name=Rising Blade|description=|sp=0|skill_effect_id=2" + Row + "is_jallalio_burst=0|icon_id=2|performance_id=3",
				"skill_id=103|name=Follow Slash|description=|sp=0|skill_effect_id=1" + Row + "is_jallalio_burst=0|icon_id=3|performance_id=1",
				"skill_id=104|name=Jallalio Burst|description=|sp=0|skill_effect_id=3" + Row + "is_jallalio_burst=1|icon_id=4|performance_id=4",
				"skill_id=105|name=Friendly Cheer|description=|sp=0|skill_effect_id=0" + Row + "is_jallalio_burst=0|icon_id=5|performance_id=0");
		}

		// Job 3.4: Alma's Jallalio Burst and active skill, their SP cost none in this copy, are chosen by clicks: the
		// Burst's cut-in and performance play (its name shown, the header hidden) and its 500 damage strikes the Slime
		// (700 HP here); then Rising Blade's 200 fells it, its name showing, and the quest is cleared.
		[Fact]
		public void TheBurstAndAnActiveSkillChosenByClickFellTheEnemy()
		{
			FreeSkills();
			SlimeHp(700);
			var afterBurst = 0;

			var screens = session.Play(Resume + "click " + Status + "btnJallalioBurst/btnSkill\nwait 1.5\nshow\nwait 3.5\n# burst\n" +
				"click " + Status + "btnActiveSkill/btnSkill\nwait 0.5\nshow\nwait 3", at => afterBurst = Slime.CurrentHp.Value);

			var shows = screens.Split("SceneContext\n  view\n");
			Assert.DoesNotContain("headerUI", shows[^2]);
			Assert.Contains("txtSkillName \"Jallalio Burst\"", shows[^2]);
			Assert.Equal(700 - 500, afterBurst);
			Assert.Contains("txtSkillName \"Rising Blade\"", shows[^1]);
			Assert.Equal(0, (int)Slime.CurrentHp.Value);
			Assert.Contains("quest/clear", session.Server.Requests.Select(r => r.Path));
			Assert.DoesNotContain("ErrorPopup", screens);
		}

		// Job 3.8: the Herb brought into the quest (quest/return's item) is used from the item menu once the Slime has hit Alma
		// for 100: its skill heals her 300, up to her full 1010 HP.
		[Fact]
		public void ABattleItemFromTheMenuHealsTheUnit()
		{
			Tests.Boot.ServerData.Api(session.Data, "quest/return", "{ \"deckNo\": 1, \"itemIdList\": [ 6 ] }");
			int hit = 0, healed = 0;

			var screens = session.Play(Resume + "wait 4\n# hit\nclick SceneContext/view/itemUI/questMenu/btnOpen\nwait 0.3\nshow\n" +
				"click SceneContext/view/itemUI/questMenu/tfBgMenu/ItemButton(Clone)/btnItem\nwait 1.5\n# healed",
				at => { if (at == "hit") hit = Alma.CurrentHp.Value; else healed = Alma.CurrentHp.Value; });

			Assert.Contains("ItemButton(Clone)", screens.Substring(screens.LastIndexOf("questMenu")));
			Assert.Equal((1010 - 100, 1010), (hit, healed));
		}

		// The rule Alma's passive rests on (Guild Pride: Attack up while HP is full): on at full HP, it turns off once the
		// Slime's hit takes her HP below full.
		[Fact]
		public void ThePassiveTurnsOffOnceHpFallsBelowFull()
		{
			bool full = false, hit = true;
			var hp = 0;

			session.Play(Resume + "# full\nwait 5.5\n# hit", at =>
			{
				if (at == "full") full = Alma.MainActor.PassiveSkill.IsActive.Value;
				else (hit, hp) = (Alma.MainActor.PassiveSkill.IsActive.Value, Alma.CurrentHp.Value);
			});

			Assert.InRange(hp, 1, 1010 - 1); // hit, below full
			Assert.Equal((true, false), (full, hit));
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
	
		// Job 3.11: once the Slime (100 HP in this copy) falls and the quest is cleared, the result's first page (the team, the
		// player's exp) leads on to the second (time, missions, drops, gold) and that to Home.
		[Fact]
		public void TheClearedQuestsResultPagesLeadHome()
		{
			SlimeHp(100);

			var screens = session.Play(Resume + "wait 7.5\nclick SceneContext/view/resultView/firstView/btnNext\nwait 2\nshow\n" +
				"click SceneContext/view/resultView/secondView/btnNext\nwait 3");

			var second = screens.Substring(screens.LastIndexOf("secondView"));
			Assert.Contains("txtAddGold \"+100\"", second);
			Assert.Contains("txtCurrentGold \"1,100\"", second);
			Assert.Contains("txtDescription1 \"Clear with no unit down\"", second);
			Assert.Contains("txtAdd \"+10\"", screens.Substring(screens.LastIndexOf("playerUI")));
			Assert.Equal(new[] { "quest/return", "quest/clear" }, session.Server.Requests.Select(r => r.Path).Where(p => p.StartsWith("quest/")));
			Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	
		// Job 3.7 and the score: in this copy quest 1 has warning table 7 (its first level's gauge filled by the walk, its second
		// raising the enemies 10 levels) and score table 1 (warning level 2 at the clear: 6000; a clear within 999 s: 4000): the
		// walk raises the warning to level 2, the Slime meets the team at level 11, and the clear sends the score of 10000 that
		// the result's score popup shows.
		[Fact]
		public void TheWarningRaisedByTheWalkStrengthensTheEnemyAndCountsInTheScore()
		{
			Tests.Boot.ServerData.Table(session.Data, "Quest", "quest_id=1|quest_category=1|quest_type=1|stamina=5|gold=100|user_exp=10|" +
				"unit_exp=10|quest_mission_id_1=1|quest_mission_id_2=2|quest_mission_id_3=3|quest_warning_id=7|quest_score_id=1|initial_warning_lv=1");
			const string Warning = "gimmick_penalty=0|increase_value_battle=0|increase_value_gimmick=0|quest_warning_id=7|rank=";
			Tests.Boot.ServerData.Table(session.Data, "QuestWarning", Warning + "1|enemy_lv_penalty=0|increase_value_move=100000",
				Warning + "2|enemy_lv_penalty=10|increase_value_move=0");
			Tests.Boot.ServerData.Table(session.Data, "QuestScore", "quest_score_id=1|order=1|score_category=2|score=6000|val_1=2",
				"quest_score_id=1|order=2|score_category=1|score=4000|val_1=0|val_2=999");
			Tests.Boot.ServerData.Table(session.Data, "QuestScoreDescription", "score_category=1|description=Clear within <%val_2%> s",
				"score_category=2|description=Warning level <%val_1%> at the clear");
			SlimeHp(100);
			var slimeLv = 0;

			var screens = session.Play(Resume + "wait 3\n# battle\nwait 4.5\nclick SceneContext/view/resultView/firstView/btnNext\nwait 2\n" +
				"click SceneContext/view/resultView/secondView/btnScore\nwait 0.5\nshow", at => slimeLv = Slime.MainActor.Lv);

			Assert.Equal(11, slimeLv);
			Assert.Equal(10000, Spy.Quest.RequestClear.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/clear").Body).Score);
			var popup = screens.Substring(screens.LastIndexOf("ScorePopup(Clone)"));
			Assert.Contains("txtValue \"10000\"", popup);
			Assert.Contains("txtDescription \"Warning level 2 at the clear\"", popup);
			Assert.Contains("txtDescription \"Clear within 999 s\"", popup);
		}

		// Job 3.13: a story insert (QuestAdv, in this copy) at the start of wave 1's battle: its scenario plays over the quest,
		// the battle held, its messages advancing by taps up to the choice; skipped, the battle goes on (the header back, the
		// Slime attacking).
		[Fact]
		public void AStoryInsertPlaysAtTheBattleStartThenTheBattleGoesOn()
		{
			Tests.Boot.ServerData.Table(session.Data, "QuestAdv",
				"quest_id=1|situation_type=2|priority=0|situation_val_1=1|situation_val_2=0|situation_val_3=0|script_file=Story/s_0001");
			const string Adv = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/AdvView(Clone)/";
			int held = 0;

			var screens = session.Play(Resume + "show\n# held\nclick " + Adv + "tapArea\nclick " + Adv + "tapArea\nwait 0.2\n" +
				"click " + Adv + "tapArea\nwait 0.2\nshow\nclick " + Adv + "skipButton\nwait 4.5\nshow",
				at => held = (int)(Alma.BattleGauge.Value * 100));

			var adv = screens.Substring(screens.IndexOf("AdvView(Clone)"));
			Assert.StartsWith("messageText \"ようこそ、ジャラリオの街へ。\"", adv.Substring(adv.IndexOf("messageText")));
			Assert.Contains("Choice[2]", adv);
			Assert.Equal(0, held);
			Assert.DoesNotContain("AdvView", screens.Substring(screens.LastIndexOf("SceneContext")));
			Assert.Contains("headerUI", screens.Substring(screens.LastIndexOf("SceneContext")));
			Assert.Equal(1010 - 100, (int)Alma.CurrentHp.Value);
		}
	
		// Job 3.6: in this copy quest 1 opens with a branch wave (no search needed, up leads to wave 2, else wave 3): the branch
		// arrows show, a click on down takes the route to wave 3, whose Slime (100 HP here) falls, and the clear lists that route.
		[Fact]
		public void ABranchChosenByClickLeadsToItsWave()
		{
			const string Wave = "|action_id=0|floor_id=0|floor_detail_id=0|background_id=1|cue_sheet=|cue_name=";
			Tests.Boot.ServerData.Table(session.Data, "QuestWave",
				"quest_id=1|wave_id=1|next_wave_id=3|wave_type=3|value_id_1=0|value_id_2=2|value_id_3=1" + Wave,
				"quest_id=1|wave_id=2|next_wave_id=0|wave_type=2|value_id_1=1|value_id_2=0|value_id_3=0" + Wave,
				"quest_id=1|wave_id=3|next_wave_id=0|wave_type=2|value_id_1=1|value_id_2=0|value_id_3=0" + Wave);
			SlimeHp(100);

			var screens = session.Play(Resume.Replace("wait 7.5", "wait 6") + "show\nclick SceneContext/view/branchUI/btnDown\nwait 10");

			Assert.Contains("btnDown [button]", screens.Substring(screens.LastIndexOf("branchUI")));
			var clear = Spy.Quest.RequestClear.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/clear").Body);
			Assert.Contains(3, clear.WaveList.Select(w => w.WaveId));
			Assert.DoesNotContain(2, clear.WaveList.Select(w => w.WaveId));
		}
	
		// Quest 1 in two battle waves, the Slime of the second (enemy detail 2) too strong to fall: once the first falls, the wave
		// progress in the header marks the way to the second wave achieved.
		[Fact]
		public void TheWaveProgressMarksTheWayToTheNextWaveAchieved()
		{
			const string Wave = "|action_id=0|floor_id=0|floor_detail_id=0|background_id=1|cue_sheet=|cue_name=";
			Tests.Boot.ServerData.Table(session.Data, "QuestWave",
				"quest_id=1|wave_id=1|next_wave_id=2|wave_type=2|value_id_1=1|value_id_2=0|value_id_3=0" + Wave,
				"quest_id=1|wave_id=2|next_wave_id=0|wave_type=2|value_id_1=2|value_id_2=0|value_id_3=0" + Wave);
			Tests.Boot.ServerData.Table(session.Data, "QuestBattle", "enemy_group_id=1|enemy_id=1|enemy_detail_id=1|lv=1|position_id=1|drop_rate=100",
				"enemy_group_id=2|enemy_id=1|enemy_detail_id=2|lv=1|position_id=1|drop_rate=100");
			const string Detail = "|sp=0|attack=50|defense=20|speed=30|critical_per=5|max_sp=0|max_attack=50|max_defense=20|max_speed=30";
			Tests.Boot.ServerData.Table(session.Data, "EnemyDetail", "enemy_id=1|enemy_detail_id=1|hp=100|max_hp=100" + Detail,
				"enemy_id=1|enemy_detail_id=2|hp=100000|max_hp=100000" + Detail);
			var first = "";

			session.Play(Resume + "# first\nwait 10", at => first = Line());

			Assert.Equal("line_wave_unachieve(Clone)", first);
			Assert.Equal("line_wave_achieve(Clone)", Line());
			Assert.DoesNotContain("quest/clear", session.Server.Requests.Select(r => r.Path));
		}

		static string Line() => UnityEngine.UI.TextScreen.Find("SceneContext/view/headerUI/waveProgressUI/lineParent/QuestWaveProgressLineUI(Clone)")
			.GetComponentInChildren<UnityEngine.UI.Image>().sprite?.name;

		// Quest 1 opening with a sneaking wave (gimmick 1, a locked door its 20 s to open, the Smoke Bomb its item), then wave 2's
		// battle; the gimmick detail's failure and time are the test's.
		void SneakingWave(string detail)
		{
			const string Wave = "|action_id=0|floor_id=0|floor_detail_id=0|background_id=1|cue_sheet=|cue_name=";
			Tests.Boot.ServerData.Table(session.Data, "QuestWave",
				"quest_id=1|wave_id=1|next_wave_id=2|wave_type=1|value_id_1=1|value_id_2=1|value_id_3=0" + Wave,
				"quest_id=1|wave_id=2|next_wave_id=0|wave_type=2|value_id_1=1|value_id_2=0|value_id_3=0" + Wave);
			Tests.Boot.ServerData.Table(session.Data, "QuestGimmick", "gimmick_id=1|item_id=3|gimmick_name=Locked Door|release_motion_id=1|need_gimmick_value_type=1");
			Tests.Boot.ServerData.Table(session.Data, "QuestGimmickDetail", "gimmick_id=1|gimmick_detail_id=1|need_gimmick_value=10|" +
				"success_warning_value_bonus=0|success_sp_bonus=10|success_drop_rate=0|success_drop_num=0|failed_sp_penalty=0|effect_value_3=0|" + detail);
			Tests.Boot.ServerData.Table(session.Data, "QuestGimmickNeedValue", "quest_gimmick_need_value_id=0|start_value=-1000|end_value=1000|second=20");
			Directory.CreateDirectory(Path.Combine(session.Data, "assetbundles/quest/gimmick/1"));
			File.WriteAllText(Path.Combine(session.Data, "assetbundles/quest/gimmick/1/gimmickprefab"), "GimmickPrefab");
			File.AppendAllText(Path.Combine(session.Data, "assetbundles/catalog.txt"), "quest/gimmick/1/gimmickprefab\t13\t" +
				Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes("GimmickPrefab"))) + "\t0\n");
		}

		// Job 3.5: in this copy quest 1 opens with a sneaking wave (gimmick 1, a locked door its 20 s to open, the Smoke Bomb its
		// item); the gimmick menu's item opens it at once: one Smoke Bomb of the four is spent, the wave
		// succeeds and wave 2's battle starts.
		[Fact]
		public void ASneakingWaveOpenedByItsItemLeadsToTheBattle()
		{
			SneakingWave("failed_warning_value_penalty=0|effect_value_1=0|effect_value_2=0|gimmick_success_second=30");
			const string Menu = "SceneContext/view/itemUI/gimmickMenu/";

			var screens = session.Play(Resume.Replace("wait 7.5", "wait 11") + "click " + Menu + "btnOpen\nwait 0.3\nshow\n" +
				"click " + Menu + "tfBgMenu/ItemButton(Clone)/btnItem\nwait 10");

			Assert.Contains("txtItemCount \"x4\"", screens.Substring(screens.LastIndexOf("gimmickMenu")));
			Assert.Equal(3, Jallalio.LocalUser.Instance.FindItem(3).amount);
			Assert.Equal(("Slime", 500), (Slime.MainActor.Name, (int)Slime.MaxHp.Value));
		}

		// Job 3.7: the locked door of this copy's sneaking wave gives the team 3 s, not its 20: without its item the gimmick fails,
		// the warning gauge takes its 5000 penalty (half of its only level) and the failure's guards (enemy group 1, the Slime)
		// attack: the battle starts, and the wave goes to the clear as failed.
		[Fact]
		public void AFailedSneakingWaveRaisesTheWarningAndLeadsToTheGuardsBattle()
		{
			SneakingWave("failed_warning_value_penalty=5000|effect_value_1=1|effect_value_2=1|gimmick_success_second=3");
			SlimeHp(100);
			float gauge = 0;

			session.Play(Resume.Replace("wait 7.5", "wait 12") + "# failed\nwait 16", at => gauge = ((Jallalio.Quest.Model.QuestModel)typeof(QuestManager).GetField("model",
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(QuestManager.Instance)).WarningModel.WarningGauge.Value);

			Assert.InRange(gauge, 50f, 51f);
			Assert.Equal("Slime", Slime.MainActor.Name);
			var clear = Spy.Quest.RequestClear.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/clear").Body);
			Assert.Equal(0, clear.WaveList.Single(w => w.WaveId == 1).IsSuccess);
		}

		// Job 3.4's status effects: in this copy Rising Blade (no SP) lowers the Slime's defense by 50% for 3 s: clicked, the
		// Slime's defense falls by half, and comes back once the debuff's time is over.
		[Fact]
		public void AnActiveSkillsDebuffLowersTheDefenseUntilItsTimeIsOver()
		{
			FreeSkills();
			Tests.Boot.ServerData.Table(session.Data, "SkillEffect", "skill_effect_id=1|skill_no=1|target=3|target_type=1|target_type_value=1|effect_type=1|effect_id=1",
				"skill_effect_id=102|skill_no=1|target=3|target_type=1|target_type_value=1|effect_type=11|effect_id=1");
			Tests.Boot.ServerData.Table(session.Data, "EffectDebuff", "effect_debuff_id=1|active_time=3|buff_type=1|buff_status=0|buff_value=50|debuff_target=102");
			SlimeHp(9000);
			var defense = new System.Collections.Generic.List<int>();

			session.Play(Resume + "# before\nclick " + Status + "btnActiveSkill/btnSkill\nwait 1.5\n# lowered\nwait 4\n# over",
				at => defense.Add(Slime.GetParamenter(ParameterType.Defense)));

			Assert.Equal(new[] { 20, 10, 20 }, defense);
		}

		// Job 3.4's status effects: in this copy Summer (Blue) joins Alma (Red), the Slime's attack poisons Alma (Yellow, the
		// style strong against Red) and Rising Blade cures one ally's poison: clicked by Summer, its auto-target prefers the
		// poisoned ally, so the cure is Alma's, not Summer's own that the styles alone would pick.
		[Fact]
		public void AnAilmentCureSkillTargetsThePoisonedAllyOfTheTeam()
		{
			var split = Path.Combine(session.Data, "api/load/split.json");
			File.WriteAllText(split, File.ReadAllText(split).Replace("\"unitId1\": 1,", "\"unitId1\": 1, \"unitId2\": 101,").Replace("\"tUserUnitList\": [",
				"\"tUserUnitList\": [ { \"userId\": 1, \"unitId\": 101, \"rarity\": 3, \"lv\": 1, \"maxLv\": 20, \"exp\": 0, \"obtainedTime\": 1765324800 },"));
			FreeSkills();
			Tests.Boot.ServerData.Table(session.Data, "Enemy", "enemy_id=1|name=Slime|style=5|enemy_type=1|enemy_model_id=1|enemy_model_scale=100|" +
				"enemy_cuesheet_id=1|enemy_se_cuesheet_id=1|boss_name_id=0");
			Tests.Boot.ServerData.Table(session.Data, "SkillEffect", "skill_effect_id=1|skill_no=1|target=3|target_type=1|target_type_value=1|effect_type=7|effect_id=1",
				"skill_effect_id=102|skill_no=1|target=2|target_type=1|target_type_value=1|effect_type=8|effect_id=1");
			Tests.Boot.ServerData.Table(session.Data, "EffectStatusAilment", "effect_status_ailment_id=1|active_time=60|success_per=100|status_ailment_type=4");
			Tests.Boot.ServerData.Table(session.Data, "EffectStatusAilmentRecover", "effect_status_ailment_recover_id=1|success_per=100|status_ailment_type=4");
			var poisoned = new System.Collections.Generic.List<bool>();

			session.Play(Resume + "wait 6\n# poisoned\nclick " + Status.Replace("(Clone)", "(Clone)[2]") + "btnActiveSkill/btnSkill\nwait 2\n# cured",
				at => poisoned.Add(Alma.StatusAilment[Jallalio.StatusAilmentType.Poison].Value));

			Assert.Equal(new[] { true, false }, poisoned);
		}
	}
}
