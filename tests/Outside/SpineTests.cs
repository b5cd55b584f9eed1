/*
 * Loads a SkeletonDataAsset from Resources and replaces its JSON with the inline skeleton. The
 * tests then check that SkillEffectMainUnit places its effect point at the Effect_point bone in
 * world space, and that AdvUnitUpdater advances a SkeletonGraphic's animation state.
 */
using System.Collections.Generic;
using Jallalio;
using Jallalio.Quest;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Tests.Outside
{
	// The game's Spine users on the Spine stand-in: bone positions read by SkillEffectMainUnit (through SpineBonePosition),
	// and AdvUnitUpdater moving a standing unit's animations on by the frame's time.
	[Collection("Unity")]
	public class SpineTests
	{
		const string Json = @"{
			""bones"": [
				{ ""name"": ""root"" },
				{ ""name"": ""body"", ""parent"": ""root"", ""y"": 100, ""rotation"": 90 },
				{ ""name"": ""Effect_point"", ""parent"": ""body"", ""x"": 50, ""scaleX"": 2 }
			],
			""events"": { ""LoopTime"": { ""float"": 0.25 } },
			""animations"": {
				""win"": { ""bones"": { ""body"": { ""rotate"": [ { ""time"": 0 }, { ""time"": 1.5, ""angle"": 30 } ] } },
					""events"": [ { ""time"": 0.5, ""name"": ""LoopTime"" } ] },
				""idle"": { ""bones"": { ""root"": { ""translate"": [ { ""time"": 0 }, { ""time"": 0.8, ""y"": 4 } ] } } }
			}
		}";

		static SkeletonDataAsset Asset()
		{
			var asset = Resources.Load<SkeletonDataAsset>("AdvUnit/1001/1001_SkeletonData");
			asset.skeletonJSON = new TextAsset(Json);
			return asset;
		}

		[Fact]
		public void SkillEffectMainUnitFindsItsEffectPointBoneInTheWorld()
		{
			var go = new GameObject("Unit");
			go.transform.position = new Vector3(2f, 1f, 0f);
			var unit = go.AddComponent<SkillEffectMainUnit>();
			// Before any skeleton component is added, EffectPoint falls back to the transform's
			// position.
			Assert.Equal(new Vector3(2f, 1f, 0f), unit.EffectPoint);

			go.AddComponent<SkeletonAnimator>().skeletonDataAsset = Asset();
			// Effect_point's x of 50 is turned by body's 90 degree rotation into 50 upward, added
			// to body's 100 for 150 in all. That lands 1.5 above the transform's y of 1, while x
			// stays at 2.
			var point = unit.EffectPoint;
			Assert.Equal(2f, point.x, 3);
			Assert.Equal(2.5f, point.y, 3);
			// GetLocalScale gives the bone's own scaleX of 2 and the default of 1 for y.
			Assert.Equal(new Vector2(2f, 1f), new SpineBonePosition(go.GetComponent<SkeletonAnimator>()).GetLocalScale("Effect_point"));
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void AdvUnitUpdaterPlaysAQueuedAnimationAfterTheFirstCompletes()
		{
			var go = new GameObject("StandingUnit");
			var graphic = go.AddComponent<SkeletonGraphic>();
			graphic.skeletonDataAsset = Asset();
			graphic.Initialize(true);
			// With the graphic disabled, the animation state advances through AdvUnitUpdater.
			graphic.enabled = false;
			go.AddComponent<AdvUnitUpdater>();
			var seen = new List<string>();
			graphic.AnimationState.Complete += e => seen.Add("complete " + e.Animation.Name);
			graphic.AnimationState.Event += (e, ev) => seen.Add(ev.Data.Name + " " + ev.floatValue);
			var win = graphic.AnimationState.SetAnimation(0, "win", false);
			graphic.AnimationState.AddAnimation(0, "idle", true, 0);

			// At 0.6 seconds, win has passed its event at 0.5. At 1.2 seconds it is still short of
			// its 1.5 end. By 1.8 seconds it completes, and the next 0.1 second frame has moved on
			// to the queued idle.
			PlayerLoop.RunFrame(0.6f);
			Assert.Equal(new[] { "LoopTime 0.25" }, seen);
			PlayerLoop.RunFrame(0.6f);
			Assert.Equal("win", graphic.AnimationState.GetCurrent(0).Animation.Name);
			PlayerLoop.RunFrame(0.6f);
			Assert.Equal(new[] { "LoopTime 0.25", "complete win" }, seen);
			PlayerLoop.RunFrame(0.1f);
			Assert.Equal("idle", graphic.AnimationState.GetCurrent(0).Animation.Name);
			Assert.True(win.TrackTime >= win.AnimationEnd);
			Object.DestroyImmediate(go);
		}
	}
}
