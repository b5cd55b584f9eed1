/*
 * Plays a resumed quest from the Title through to its result in one scripted session, then checks
 * what the run left behind: the screen text it printed, the requests the server received, and the
 * actors still held by ActorManager. The constructor edits the session's data before anything
 * plays. It gives load/split a quest status so the Title offers a resume, and gives EnemyDetail a
 * single row for enemy 1. Every assertion runs after the whole script has finished.
 */
using System;
using System.IO;
using System.Linq;
using Jallalio.Quest;
using Xunit;

namespace Tests.Battle
{
	// The Quest scene as a user reaches it: an interrupted quest is resumed from the Title, the Quest scene loads the team and
	// the wave's enemies, the battle runs its turns until the Slime falls, and the clear reaches the server and the result.
	[Collection("Master rows")]
	public class QuestBattleTests : IDisposable
	{
		/// <summary>
		/// Script for session.Play: the waits and clicks reach the resume popup and press its
		/// positive button, and each show adds the current screen's text to the string that Play
		/// returns.
		/// </summary>
		const string Resume = "wait 3\nclick SceneContext/titleView/btnTitleImage\nwait 1\nshow\n" +
			"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/CommonPopupNoCloseButton(Clone)/btnPositive\n";

		readonly Tests.Player.PlayerSession session = new Tests.Player.PlayerSession();

		public QuestBattleTests()
		{
			// The quest status is inserted just before the last '}' of the file, so it becomes a
			// member of the top-level JSON object.
			var split = File.ReadAllText(Path.Combine(session.Data, "api/load/split.json"));
			Tests.Boot.ServerData.Api(session.Data, "load/split",
				split.Insert(split.LastIndexOf('}'), ", \"tUserQuestStatus\": { \"questId\": 1, \"token\": \"quest-1\" }"));
			Tests.Boot.ServerData.Table(session.Data, "EnemyDetail", "enemy_id=1|enemy_detail_id=1|hp=100|sp=0|attack=50|defense=20|" +
				"speed=30|critical_per=5|max_hp=100|max_sp=0|max_attack=50|max_defense=20|max_speed=30");
		}

		public void Dispose() => session.Dispose();

		[Fact]
		public void AResumedQuestFightsItsWaveUntilTheEnemyFallsAndClearsToTheResult()
		{
			var screens = session.Play(Resume + "wait 7.5\nshow\nwait 5\nshow");

			Assert.Contains("txtMessage \"A quest was interrupted. Resume it?\"", screens);
			// Single also asserts that the resume was requested exactly once.
			var resume = session.Server.Requests.Single(r => r.Path == "quest/return");
			var body = Spy.Quest.RequestReturn.Parser.ParseFrom(resume.Body);
			Assert.Equal((1, "quest-1"), (body.QuestId, body.Token));
			// Starting at the first headerUI keeps the Title screens out of the quest checks; if
			// headerUI never appears, IndexOf returns -1 and Substring throws.
			var quest = screens.Substring(screens.IndexOf("headerUI"));
			Assert.Contains("btnPause [button]", quest);
			Assert.Contains("StatusUI(Clone)", quest);
			Assert.DoesNotContain("ErrorPopup", screens);
			var alma = ActorManager.Instance.MyActors.Buddys[0];
			Assert.Equal(("Alma", 1010), (alma.MainActor.Name, (int)alma.MaxHp.Value));
			var slime = ActorManager.Instance.EnemyActors.Buddys.Values.Single();
			Assert.Equal(("Slime", 100, 0), (slime.MainActor.Name, (int)slime.MaxHp.Value, (int)slime.CurrentHp.Value));
			// Single fails if the clear was sent more than once or never.
			var clear = Spy.Quest.RequestClear.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/clear").Body);
			Assert.Equal((1, "quest-1", 1), (clear.QuestId, clear.Token, clear.DeckNo));
			Assert.Equal((1, 1), (clear.WaveList.Single().WaveId, clear.WaveList.Single().IsSuccess));
			// LastIndexOf takes the latest result screen that was captured.
			var result = screens.Substring(screens.LastIndexOf("resultView"));
			Assert.Contains("txtStoryTitle \"Main story - Chapter 1 - 1\"", result);
			Assert.Contains("txtName \"Alma\"", result);
		}
	}
}
