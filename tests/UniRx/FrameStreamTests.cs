/*
 * Drives game components frame by frame with PlayerLoop.RunFrame and fixed time steps, reading
 * their private serialized fields by reflection. Each test checks values one frame at a time, so
 * the expected lists map directly onto frame counts.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Adv;
using Jallalio.Home.UI;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UniRx
{
	// The game's timers and frame streams on the UniRx stand-in, driven frame by frame: Observable.Timer, TimerFrame,
	// NextFrame and Lerp follow the frame loop's Time, and AddTo ends them with their object.
	[Collection("Unity")]
	public class FrameStreamTests
	{
		/// <summary>
		/// Reads a non-public instance field. If no field has that name, GetField returns null and
		/// the call throws.
		/// </summary>
		static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
		}

		[Fact]
		public void AdvFlashEffectFlashesOneFrameAtEachOfItsTimesUntilDisabled()
		{
			var go = new GameObject("Flash");
			var flash = go.AddComponent<AdvFlashEffect>();
			var image = Field<Image>(flash, "image");
			// The image starts hidden so that each shown frame in the list comes from the effect.
			image.gameObject.SetActive(false);

			// At 0.1 s a frame, the times pass 0.25 at 0.3 s (third frame, red) and 0.55 at 0.6 s
			// (sixth frame, cyan). Each colour shows for only that one frame.
			flash.Play(new[] { 0.25f, 0.55f }, new[] { Color.red, Color.cyan });
			var seen = new List<string>();
			for (var i = 0; i < 7; i++)
			{
				PlayerLoop.RunFrame(0.1f);
				seen.Add(image.gameObject.activeSelf ? (image.color == Color.red ? "red" : "cyan") : "-");
			}
			Assert.Equal(new[] { "-", "-", "red", "-", "-", "cyan", "-" }, seen);

			flash.Play(0.3f, 2, Color.green);
			PlayerLoop.RunFrame(0.1f);
			Assert.True(image.gameObject.activeSelf);
			image.gameObject.SetActive(false);
			// Disabling the GameObject stops the flashes still due from the second Play, so the
			// image stays hidden over the next four frames.
			go.SetActive(false);
			for (var i = 0; i < 4; i++) PlayerLoop.RunFrame(0.1f);
			Assert.False(image.gameObject.activeSelf);
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void HeaderTitleFitsItsFrameToTheTitleOnTheNextFrame()
		{
			var go = new GameObject("Header");
			var header = go.AddComponent<HeaderTitle>();
			var rectText = Field<RectTransform>(header, "rectText");
			var rectFrame = Field<RectTransform>(header, "rectFrame");
			rectFrame.sizeDelta = new Vector2(100f, 80f);
			rectText.sizeDelta = new Vector2(400f, 40f);

			header.SetTitle("Gacha");
			Assert.Equal("Gacha", Field<Text>(header, "txtTitle").text);
			Assert.Equal(100f, rectFrame.sizeDelta.x);
			// SetTitle sets the text at once, but the frame width stays 100 until one frame has
			// run. Then it becomes 600 from a 400-wide text.
			PlayerLoop.RunFrame(0.016f);
			Assert.Equal(new Vector2(600f, 80f), rectFrame.sizeDelta);

			rectText.sizeDelta = new Vector2(120f, 40f);
			header.SetTitle("Shop");
			PlayerLoop.RunFrame(0.016f);
			Assert.Equal(514f, rectFrame.sizeDelta.x);
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void LerpedTextCountsToItsTargetOverItsDurationAndStopsWithItsObject()
		{
			var text = new GameObject("Gold").AddComponent<Text>();
			text.text = "100";
			// Counts from 100 to 200 over 0.5 s. At 0.1 s a frame the target is reached by the
			// fifth frame, and the remaining frames hold 200.
			UIUtility.SetTextSafeLerpInt(text, 200, null, 0.5f);
			var shown = new List<int>();
			for (var i = 0; i < 8; i++)
			{
				PlayerLoop.RunFrame(0.1f);
				shown.Add(int.Parse(text.text));
			}
			Assert.Equal(shown.OrderBy(x => x), shown);
			Assert.Contains(shown, x => x > 100 && x < 200);
			Assert.Equal(200, shown.Last());

			UIUtility.SetTextSafeLerpInt(text, 0, null, 1f);
			PlayerLoop.RunFrame(0.1f);
			PlayerLoop.RunFrame(0.1f);
			// Destroy takes effect within the next frame. After that, the lerp toward 0 stops at
			// the value it had, as the twelve further frames show.
			Object.Destroy(text.gameObject);
			PlayerLoop.RunFrame(0.1f);
			var stopped = text.text;
			Assert.NotEqual("0", stopped);
			for (var i = 0; i < 12; i++) PlayerLoop.RunFrame(0.1f);
			Assert.Equal(stopped, text.text);
		}
	}
}
