/*
 * Each test builds bare GameObjects, starts a tween through a game component or call, and advances
 * the shared PlayerLoop by a fixed number of frames. It then checks positions, angles or colours
 * at set times, so each expected value follows from a frame count times its dt. The objects are
 * destroyed at the end of each test.
 */
using System.Reflection;
using Jallalio.TweenComponents;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.DOTween
{
	// The game's tweens played by the DOTween stand-in on the frame loop: where they end, and the callbacks they make.
	[Collection("Unity")]
	public class TweenTests
	{
		/// <summary>
		/// At the default 0.05 s, twenty frames make one second.
		/// </summary>
		static void Frames(int count, float dt = 0.05f)
		{
			for (int i = 0; i < count; i++) PlayerLoop.RunFrame(dt);
		}

		[Fact]
		public void SwitcherMovesTheIncomingViewFromItsWidthToTheCentreAndTheOtherOutThenCallsOnKill()
		{
			var incoming = (RectTransform)new GameObject("In").transform;
			var outgoing = (RectTransform)new GameObject("Out").transform;
			int started = 0, killed = 0;

			// With 0.05 s frames the start callback is expected on the second frame, with the
			// incoming view at x 100; two frames on, both views are three quarters of the way (25
			// and -75), and three more end them at 0 and -100 with a single kill callback.
			Switcher.MoveView(incoming, outgoing, true, () => started++, () => killed++, 0.2f, 0.1f);
			Frames(1);
			Assert.Equal(0, started);
			Frames(1);
			Assert.Equal(1, started);
			Assert.Equal(100f, incoming.anchoredPosition.x, 3);
			Frames(2);
			Assert.Equal(25f, incoming.anchoredPosition.x, 3);
			Assert.Equal(-75f, outgoing.anchoredPosition.x, 3);
			Assert.Equal(0, killed);
			Frames(3);
			Assert.Equal(Vector2.zero, incoming.anchoredPosition);
			Assert.Equal(new Vector2(-100f, 0f), outgoing.anchoredPosition);
			Assert.Equal(1, started);
			Assert.Equal(1, killed);
			Object.DestroyImmediate(incoming.gameObject);
			Object.DestroyImmediate(outgoing.gameObject);
		}

		[Fact]
		public void TweenLocalPositionSwingsToItsOffsetAndBackUntilDisabled()
		{
			var go = new GameObject("Arrow");
			// The component is added while the object is inactive, so its private diff field is
			// set by reflection before the component is enabled.
			go.SetActive(false);
			go.transform.localPosition = new Vector3(5f, 0f, 0f);
			var tween = go.AddComponent<TweenLocalPosition>();
			typeof(TweenLocalPosition).GetField("diff", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tween, new Vector3(0f, 10f, 0f));
			go.SetActive(true);

			// Five frames are 0.25 s: the expected y runs 5, 10, 5, 0, a half-second swing each
			// way along diff, while x keeps its 5.
			Frames(5);
			Assert.Equal(5f, go.transform.localPosition.y, 3);
			Frames(5);
			Assert.Equal(10f, go.transform.localPosition.y, 3);
			Frames(5);
			Assert.Equal(5f, go.transform.localPosition.y, 3);
			Frames(5);
			Assert.Equal(0f, go.transform.localPosition.y, 3);
			Assert.Equal(5f, go.transform.localPosition.x, 3);
			Frames(2);
			// Once disabled, five more frames must leave the position where it stopped.
			go.SetActive(false);
			var stopped = go.transform.localPosition;
			Frames(5);
			Assert.Equal(stopped, go.transform.localPosition);
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void AutoTurnTurnsOnceEveryFourAndAHalfSecondsWhileItLives()
		{
			var go = new GameObject("Loading");
			go.AddComponent<AutoTurn>();

			// After a zero-length frame, nine 0.25 s frames make 2.25 s, half of 4.5 s; eighteen
			// more frames bring the same angle back.
			Frames(1, 0f);
			Frames(9, 0.25f);
			Assert.Equal(179.5f, go.transform.localEulerAngles.z, 2);
			Frames(9, 0.25f);
			Frames(9, 0.25f);
			Assert.Equal(179.5f, go.transform.localEulerAngles.z, 2);
			// Destroy takes effect after a frame, so one frame runs before Unity's null check sees
			// the object gone.
			Object.Destroy(go);
			Frames(1, 0.25f);
			Assert.True(go == null);
		}

		[Fact]
		public void ResourceIconButtonDarkensEveryGraphicWhilePressedAndBrightensThemOnRelease()
		{
			var go = new GameObject("CoinButton");
			var icon = new GameObject("Icon", typeof(Image)).GetComponent<Image>();
			var count = new GameObject("Count", typeof(Text)).GetComponent<Text>();
			icon.transform.SetParent(go.transform);
			count.transform.SetParent(go.transform);
			var button = go.AddComponent<TransitionResourceIconButton>();
			var pointer = new PointerEventData(null);

			button.OnPointerDown(pointer);
			Frames(1);
			// After one frame red is three quarters of the way from 1 to 0.78; after the second,
			// the Image and the Text both hold 0.78.
			Assert.Equal(1f - 0.22f * 0.75f, icon.color.r, 3);
			Frames(1);
			Assert.Equal(new Color(0.78f, 0.78f, 0.78f, 1f), icon.color);
			Assert.Equal(new Color(0.78f, 0.78f, 0.78f, 1f), count.color);

			button.OnPointerUp(pointer);
			Frames(3);
			Assert.Equal(Color.white, icon.color);
			Assert.Equal(Color.white, count.color);
			Object.DestroyImmediate(go);
		}
	}
}
