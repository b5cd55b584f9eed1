/*
 * Checks the start-up data path against a local Server built over a ServerData copy. Each fact
 * first writes the tables and answers it needs, then MasterData loads master version 1 from that
 * server, and LocalUser or ScoreEvent are read back afterwards. Dispose resets both singletons and
 * the API queue, so the next fact starts with nothing loaded or queued. Frames is the shared pump
 * that the other test classes also use to wait for asynchronous work.
 */
using System;
using System.Linq;
using GameServer;
using Jallalio;
using Jallalio.Networking;
using Jallalio.Quest;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Boot
{
	// The start's data steps on the server stand-in: MasterData downloading the three master files that the stand-in encoded
	// (BinaryWriter rows through LZ4Stream and AES) and reading their tables, LocalUser.Load applying load/split over them, and a
	// quest's play kept by ScoreEvent in obscured ints, scored by the master's QuestScore rows as the quest clear scores it.
	[Collection("Master rows")]
	public class MasterAndUserTests : IDisposable
	{
		public void Dispose()
		{
			MasterData.Reset();
			LocalUser.Reset();
			API.ClearRequestQueue();
		}

		/// <summary>
		/// Runs up to 1000 frames of 0.02 s each, sleeping 2 ms after each so work on other threads
		/// can progress, and stops as soon as until is true. The final assert fails the test if the
		/// condition never held, which bounds each wait at about 20 s of frame time.
		/// </summary>
		internal static void Frames(Func<bool> until)
		{
			for (var i = 0; i < 1000 && !until(); i++)
			{
				PlayerLoop.RunFrame(0.02f);
				System.Threading.Thread.Sleep(2);
			}
			Assert.True(until());
		}

		/// <summary>
		/// The caller owns the returned server and disposes it; the resets come after UseForGame so
		/// the load starts from an empty MasterData and LocalUser.
		/// </summary>
		static Server LoadMaster(string data)
		{
			var server = new Server(data);
			server.UseForGame();
			MasterData.Reset();
			LocalUser.Reset();
			var loaded = false;
			MasterData.Instance.Load(1).Subscribe(_ => loaded = true);
			Frames(() => loaded);
			Assert.True(MasterData.Instance.Loaded);
			return server;
		}

		[Fact]
		public void MasterFilesFromTheServerAreReadAndLoadSplitFillsLocalUserThroughThem()
		{
			var data = ServerData.Copy();
			ServerData.Table(data, "UserLv", "lv=1|exp=0|max_stamina=20", "lv=2|exp=100|max_stamina=25", "lv=3|exp=250|max_stamina=30");
			ServerData.Table(data, "Character", "character_id=91|name=Mira|code_name=MIRA|division_id=1|default_unit_id=901");
			ServerData.Table(data, "Unit", "unit_id=901|character_id=91|nickname=Wanderer|name=|rarity=3|max_rarity=5|default_weapon_id=1");
			ServerData.Api(data, "load/split", "{\"currentSection\":1,\"maxSection\":1," +
				"\"tUser\":{\"userId\":7,\"viewUserId\":123456789,\"name\":\"Ann\",\"gold\":5000,\"exp\":180,\"tutorialStatus\":5}," +
				"\"tUserCrystal\":{\"amountFree\":30,\"amountPayment\":12},\"tUserWorkerList\":[{\"workerType\":1}]}");

			using (var server = LoadMaster(data))
			{
				// The three master files can be requested in any order, so the request paths are
				// sorted before comparing.
				Assert.Equal(new[] { 0, 1, 2 }.Select(i => "sqlites/1/YOUR_MASTER_FILE_KEY_" + i), server.Requests.Select(r => r.Path).OrderBy(p => p));
				// With rows at exp 0, 100 and 250: 99 is still below level 2, giving 1; 100
				// reaches level 2; 9999 is past the last row, giving the top level, 3.
				Assert.Equal((1, 2, 3), (Jallalio.Master.UserLv.GetByExp(99).lv, Jallalio.Master.UserLv.GetByExp(100).lv, Jallalio.Master.UserLv.GetByExp(9999).lv));
				Assert.Equal(("Mira", "Wanderer : Mira"), (Jallalio.Master.Unit.Get(901).Name, Jallalio.Master.Unit.Get(901).NameWithNickname2));

				var done = false;
				LocalUser.Instance.Load().Subscribe(_ => done = true);
				Frames(() => done);
				var split = server.Requests.Single(r => r.Path == "load/split");
				Assert.Equal(1, Spy.Load.RequestSplit.Parser.ParseFrom(split.Body).Section);

				var user = LocalUser.Instance;
				Assert.True(user.Loaded);
				// A CrystalTotal of 42 is amountFree 30 plus amountPayment 12.
				Assert.Equal((7, 123456789, "Ann", 5000, 42), (user.UserID, user.ViewUserID, user.UserName.Value, user.Gold.Value, user.CrystalTotal.Value));
				// Exp 180 is level 2, which starts at 100, so 80 lies inside the level; the next
				// level needs 250 - 100 = 150; max stamina 25 comes from the level 2 row.
				Assert.Equal((2, 25, 80, 150), (user.UserLv.CurrentLv.Value, user.MaxStamina.Value, user.UserLv.CurrentExpInLv.Value, user.UserLv.NextExpInLv.Value));
				Assert.True(user.UserTutorial.IsTutorialEnded);
			}
		}

		[Fact]
		public void AQuestPlayKeptByScoreEventEarnsTheScoresOfTheQuestScoreRowsItMeets()
		{
			var data = ServerData.Copy();
			ServerData.Table(data, "QuestScore",
				"quest_score_id=7|order=1|score_category=1|score=3000|val_1=0|val_2=120",
				"quest_score_id=7|order=2|score_category=19|score=2000",
				"quest_score_id=7|order=3|score_category=20|score=2000|val_1=100",
				"quest_score_id=7|order=4|score_category=14|score=1500",
				"quest_score_id=7|order=5|score_category=7|score=1000|val_1=55",
				"quest_score_id=7|order=6|score_category=22|score=500",
				"quest_score_id=7|order=7|score_category=17|score=1000|val_1=3");
			using (LoadMaster(data))
			{
				ScoreEvent.InitInstance();
				var play = ScoreEvent.Instance;
				play.AddDamage(25);
				play.AddDamage(15);
				play.SetGimmickResult(true);
				play.SetGimmickResult(true);
				play.SetUseBattleItem(55);
				play.SetUseBattleItem(55);
				play.SetUseBoostItem(8);
				play.SetKillSameTimeCount(2);
				play.SetKillSameTimeCount(3);
				play.SetKillSameTimeCount(1);
				play.SetClearTime(95.5f);

				// Each row is scored on its own against the play recorded above; rows 2 and 6 earn
				// 0 and every other row earns its full score.
				var points = Jallalio.Master.QuestScore.Gets(7).Select(play.GetScorePoint).ToArray();
				Assert.Equal(new[] { 3000, 0, 2000, 1500, 1000, 0, 1000 }, points);
				// The two uses of item 55 merge into one entry with a count of 2, and boost item 8
				// follows with a count of 1.
				Assert.Equal(new[] { (55, 2), (8, 1) }, play.GetUseItemList.Select(t => (t.Item1, t.Item2)));
				Assert.Equal(95.5f, play.GetClearTime);
			}
		}
	}
}
