/*
 * Exercises Home's pieces directly, without a session. A light page transition is driven frame by
 * frame through PlayerLoop.RunFrame, talk and present box models are built from constructed rows
 * and messages, and CampaignManager and CampaignUtility are checked against hand-loaded master
 * rows and a fixed server time. Set writes private serialized fields that a scene would normally
 * fill.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using Jallalio;
using Jallalio.Home.Campaign;
using Jallalio.Home.Model;
using Jallalio.Home.PresentBox;
using Jallalio.Master;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
	// The Home jobs as far as they build: the page router's light page transition (1.9), the home characters' talk (9.2), the
	// campaigns in their period with their shown effect and display rule (9.4) and the present box's list and receive-all batch (9.6).
	[Collection("Unity")]
	public class HomeTests
	{
		/// <summary>
		/// Writes a private instance field by reflection. If the name is wrong, GetField returns
		/// null and this line throws.
		/// </summary>
		static void Set(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		[Fact]
		public void LightTransitionCoversThePageForItsOutTimeBlockingTouchesThenUncovers()
		{
			var go = new GameObject("PageTransitionLight");
			var transition = go.AddComponent<PageTransitionLight>();
			var fade = new GameObject("Fade").AddComponent<Fade>();
			var cover = new GameObject("FadeUI").AddComponent<FadeUI>();
			// The materials are compared only by identity, so they need no shader.
			Material pageIn = new Material((Shader)null), pageOut = new Material((Shader)null);
			Set(transition, "fadeList", new[] { fade });
			Set(transition, "fadeUIList", new[] { cover });
			Set(transition, "matPageIn", pageIn);
			Set(transition, "matPageOut", pageOut);
			// Adding the component alone makes it the Instance.
			Assert.Same(transition, PageTransitionLight.Instance);

			var done = false;
			// PageOut(false) blocks touches at once and puts the pageIn material on the cover.
			transition.PageOut(false).Subscribe(_ => done = true);
			Assert.True(cover.RaycastActive);
			Assert.Same(pageIn, cover.Material);
			// After 9 frames of 0.1 seconds, or 0.9 seconds, the fade is still running. Three more
			// frames, 1.2 seconds in all, finish it, so the out time lies between those two
			// values.
			for (var i = 0; i < 9; i++) PlayerLoop.RunFrame(0.1f);
			Assert.False(done);
			Assert.InRange(fade.Range, 0.8f, 0.95f);
			for (var i = 0; i < 3; i++) PlayerLoop.RunFrame(0.1f);
			Assert.True(done);
			Assert.Equal(1f, fade.Range);

			// PageIn unblocks touches at once and puts the pageOut material on the cover. After
			// 1.1 seconds the fade is back at 0.
			transition.PageIn();
			Assert.False(cover.RaycastActive);
			Assert.Same(pageOut, cover.Material);
			for (var i = 0; i < 11; i++) PlayerLoop.RunFrame(0.1f);
			Assert.Equal(0f, fade.Range);

			var immediate = false;
			// PageOut(true) sets the range to 1 at once, but its observer is notified only on the
			// next frame.
			transition.PageOut(true).Subscribe(_ => immediate = true);
			Assert.Equal(1f, fade.Range);
			PlayerLoop.RunFrame(0.01f);
			Assert.True(immediate);
			// Destroy takes effect at the next frame, which also clears Instance.
			Object.Destroy(go);
			PlayerLoop.RunFrame(0.01f);
			Assert.Null(PageTransitionLight.Instance);
		}

		[Fact]
		public void HomeTalkPlaysAUnitsOneLineOrACharactersSceneInPhraseOrderWithItsFlags()
		{
			// The last two arguments, 0 and 1, become isLoop false and endedToIdle true on the
			// single line.
			var solo = new TalkModel(new HomeVoiceUnit(101, 1, "v_101", "smile", "wave", "open", "red", 0, 1));
			// The rows are given out of order. Sorting by their fourth value, 2 then 1, puts v_a
			// first. The 0 and 1 loop values follow each row, which gives false then true.
			var duet = new TalkModel(new[]
			{
				new HomeVoiceCharacter(1, 2, 1, 2, "v_b", "f2", "b2", "e2", "c2", 1, 0, 2),
				new HomeVoiceCharacter(1, 2, 1, 1, "v_a", "f1", "b1", "e1", "c1", 0, 1, 1),
			});
			Assert.Equal(TalkType.Unit, solo.TalkType);
			var line = Assert.Single(solo.Sentences);
			Assert.Equal((101, 1, "v_101", "smile", "wave", false, true),
				(line.speakerId, line.order, line.voice, line.faceAnim, line.bodyAnim, line.isLoop, line.endedToIdle));

			Assert.Equal(TalkType.Character, duet.TalkType);
			Assert.Equal(new[] { "v_a", "v_b" }, duet.Sentences.Select(s => s.voice));
			Assert.Equal(new[] { 1, 2 }, duet.Sentences.Select(s => s.speakerId));
			Assert.Equal(new[] { false, true }, duet.Sentences.Select(s => s.isLoop));

			// AllTalkModels lists the unit talks first and the character talks after them.
			var group = new UnitTalkGroupModel(101, new[] { solo }, new[] { duet });
			Assert.Equal(new[] { solo, duet }, group.AllTalkModels);
		}

		[Fact]
		public void PresentBoxShowsEachPresentsDatesAndReceivesAllAtMostAHundredAtATime()
		{
			// There are 101 presents, one more than a single receive batch holds. Only present 1
			// has an end time.
			var res = new Spy.Present.ResponseGetList();
			for (var id = 1; id <= 101; id++)
			{
				res.TUserPresentBoxList.Add(new Spy.Present.ResponseGetList.Types.TUserPresentBox
				{
					PresentBoxId = id, ResourceType = 4, Amount = 10 * id, CreatedAt = "2026-12-10 08:30:00",
					LimitedAt = id == 1 ? "2037-12-31 23:59:59" : "",
				});
			}
			// The private static word table is cleared before the model is built and again
			// afterwards, so this test and later ones do not share a loaded table.
			var words = typeof(Jallalio.WordManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic);
			words.SetValue(null, null);
			var model = new PresentBoxModel();
			model.SetList(new PresentBoxListDTO(res));
			words.SetValue(null, null);

			var first = model.NotReceiveList.list[0];
			// The dates are formatted differently: the received date shows only the date, and the
			// end date shows the date with hours and minutes.
			Assert.Equal(("Gold", 10, "2026/12/10", "2037/12/31 23:59"), (first.Name, first.Amount, first.GetDate, first.LimitedDate));
			Assert.Equal("No time limit", model.NotReceiveList.list[1].LimitedDate);

			// The first batch holds ids 1 to 100, at most a hundred.
			var batch = model.GetRequestReceiveList.Select(p => p.present_box_id).ToArray();
			Assert.Equal(Enumerable.Range(1, 100), batch);
			model.DeleteList(batch);
			Assert.Equal(101, Assert.Single(model.NotReceiveList.list).present_box_id);
			model.DeleteList(101);
			// Once every present has been deleted, the batch is null rather than empty.
			Assert.Null(model.GetRequestReceiveList);
		}

		[Fact]
		public void CampaignsAreFoundByTypeOnlyWithinTheirPeriodAndShowTheirEffect()
		{
			// Each row holds the id, the type, the mission category, an int, the title, the
			// description, an int and the effect value. The values 30 and 150 come back as "30"
			// and "1.5".
			Jallalio.Master.CampaignDetail.LoadAllBinary(Tests.Master.MasterTableTests.Rows(w =>
			{
				w.Write(3);
				w.Write(1); w.Write((int)CampaignType.CreateWeaponGoldOff); w.Write(0); w.Write(0); w.Write("t"); w.Write("d"); w.Write(0); w.Write(30);
				w.Write(2); w.Write((int)CampaignType.MissionExp); w.Write((int)CampaignMissionCategory.Event); w.Write(0); w.Write("t"); w.Write("d"); w.Write(0); w.Write(150);
				w.Write(3); w.Write((int)CampaignType.MissionGold); w.Write((int)CampaignMissionCategory.Main); w.Write(0); w.Write("t"); w.Write("d"); w.Write(0); w.Write(200);
			}));
			// The campaign rows are 10, 11 and 12, one for each detail. The first two periods
			// contain the server time set below. The third ended before it, so its MissionGold
			// campaign is not found.
			Jallalio.Master.Campaign.LoadAllBinary(Tests.Master.MasterTableTests.Rows(w =>
			{
				w.Write(3);
				w.Write(10); w.Write(1); w.Write(1); w.Write("2020-01-01 00:00:00"); w.Write("2099-12-31 23:59:59");
				w.Write(11); w.Write(2); w.Write(2); w.Write("2020-01-01 00:00:00"); w.Write("2099-12-31 23:59:59");
				w.Write(12); w.Write(3); w.Write(3); w.Write("2020-01-01 00:00:00"); w.Write("2020-01-31 23:59:59");
			}));
			Jallalio.TimeEx.SetServerTime(1781049600); // 2026-06-10 (UTC)
			// Reset makes the manager use the tables and time set above. The second Reset at the
			// end keeps them from reaching later tests.
			CampaignManager.Reset();

			var goldOff = CampaignManager.Instance.FindCampaignByType(CampaignType.CreateWeaponGoldOff);
			Assert.Equal(("30", CampaignMissionCategory.None), (goldOff.EffectValueString, goldOff.missionCategory));
			var exp = CampaignManager.Instance.FindCampaignByType(CampaignType.MissionExp);
			Assert.Equal(("1.5", CampaignMissionCategory.Event, 2), (exp.EffectValueString, exp.missionCategory, exp.Order));
			Assert.Null(CampaignManager.Instance.FindCampaignByType(CampaignType.MissionGold));
			CampaignManager.Reset();
		}

		[Fact]
		public void CampaignDisplayTypeComesFromTheTypeAndForMissionsFromTheirQuestCategory()
		{
			// Mission types map by their category, and an unknown category such as 99 falls to
			// All. Other types ignore the category, and None maps to None.
			Assert.Equal(CampaignDisplayType.MissionGoldEvent,
				CampaignUtility.GetCampaignDisplayType(CampaignType.MissionGold, CampaignMissionCategory.Event));
			Assert.Equal(CampaignDisplayType.MissionExpAll,
				CampaignUtility.GetCampaignDisplayType(CampaignType.MissionExp, CampaignMissionCategory.None));
			Assert.Equal(CampaignDisplayType.MissionItemAll,
				CampaignUtility.GetCampaignDisplayType(CampaignType.MissionItem, (CampaignMissionCategory)99));
			Assert.Equal(CampaignDisplayType.CreateWeaponGoldOff,
				CampaignUtility.GetCampaignDisplayType(CampaignType.CreateWeaponGoldOff, CampaignMissionCategory.Main));
			Assert.Equal(CampaignDisplayType.None,
				CampaignUtility.GetCampaignDisplayType(CampaignType.None, CampaignMissionCategory.Main));
		}
	}
}
