using System.Reflection;
using Jallalio;
using Jallalio.Home.Campaign;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
	// The Home jobs as far as they build: the page router's light page transition (1.9) and the campaign display rule (9.4).
	[Collection("Unity")]
	public class HomeTests
	{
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
			Material pageIn = new Material((Shader)null), pageOut = new Material((Shader)null);
			Set(transition, "fadeList", new[] { fade });
			Set(transition, "fadeUIList", new[] { cover });
			Set(transition, "matPageIn", pageIn);
			Set(transition, "matPageOut", pageOut);
			Assert.Same(transition, PageTransitionLight.Instance);

			var done = false;
			transition.PageOut(false).Subscribe(_ => done = true);
			Assert.True(cover.RaycastActive);
			Assert.Same(pageIn, cover.Material);
			for (var i = 0; i < 9; i++) PlayerLoop.RunFrame(0.1f);
			Assert.False(done);
			Assert.InRange(fade.Range, 0.8f, 0.95f);
			for (var i = 0; i < 3; i++) PlayerLoop.RunFrame(0.1f);
			Assert.True(done);
			Assert.Equal(1f, fade.Range);

			transition.PageIn();
			Assert.False(cover.RaycastActive);
			Assert.Same(pageOut, cover.Material);
			for (var i = 0; i < 11; i++) PlayerLoop.RunFrame(0.1f);
			Assert.Equal(0f, fade.Range);

			var immediate = false;
			transition.PageOut(true).Subscribe(_ => immediate = true);
			Assert.Equal(1f, fade.Range);
			PlayerLoop.RunFrame(0.01f);
			Assert.True(immediate);
			Object.Destroy(go);
			PlayerLoop.RunFrame(0.01f);
			Assert.Null(PageTransitionLight.Instance);
		}

		[Fact]
		public void CampaignDisplayTypeComesFromTheTypeAndForMissionsFromTheirQuestCategory()
		{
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
