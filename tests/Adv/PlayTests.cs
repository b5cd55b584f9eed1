/*
 * Plays a scenario in a live frame loop and checks it through the text dump of the screen. Start
 * points the game at a fresh temporary device folder and a Server on the shared data, makes sure a
 * CanvasManager exists, and pumps frames until the asset bundle manager is ready. Frames and Tap
 * then drive PlayerLoop by hand, so every wait is counted in frames. Each test disposes its Server
 * through using and destroys its own root object.
 */
using System;
using System.IO;
using System.Reflection;
using GameServer;
using Jallalio;
using Jallalio.Adv;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Adv
{
	// A scenario played by the game's AdvPresenter and AdvCommand from the files the server stand-in serves: messages on the
	// text screen advanced by taps, a choice clicked, the auto setting, and the end (the backlog: JobTests, through the Player).
	[Collection("Unity")]
	public class PlayTests
	{
		static Server Start()
		{
			// A new GUID per call keeps each test's persisted device data apart.
			var folder = Path.Combine(Path.GetTempPath(), "jallalio-adv-" + Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = Path.Combine(folder, "device");
			var server = new Server(Path.Combine(ScriptTests.Root(), "stubs", "GameServer", "data"));
			server.UseForGame();
			// Only one CanvasManager is ever made, and later tests reuse it while it stays in the
			// scene.
			if (UnityEngine.Object.FindObjectOfType<CanvasManager>() == null) new GameObject("CanvasManager").AddComponent<CanvasManager>();
			SoundManager.Initialize();
			var ready = false;
			AssetBundleManagerEx.Initialize().Subscribe(_ => ready = true);
			Frames(() => ready);
			return server;
		}

		static void Frames(Func<bool> until, float deltaTime = 0.05f)
		{
			// The limit is 500 frames: 25 s of game time at the default 0.05 s step, plus at most
			// about 1 s slept.
			for (var i = 0; i < 500 && !until(); i++)
			{
				PlayerLoop.RunFrame(deltaTime);
				System.Threading.Thread.Sleep(2);
			}
			// The check is repeated after the loop so a timeout fails with the whole screen as its
			// message.
			Assert.True(until(), TextScreen.Show());
		}

		static void Tap()
		{
			// A missing tap area fails the test here instead of letting the next wait time out.
			Assert.True(TextScreen.Click("Adv/AdvView(Clone)/tapArea"), TextScreen.Show());
			PlayerLoop.RunFrame(0.05f);
		}

		/// <summary>
		/// A plain substring match over the whole dump, so a prefix of a message already counts.
		/// </summary>
		static bool Shows(string text) { return TextScreen.Show().Contains(text); }

		[Fact]
		public void AScenarioPlaysToItsEndThroughTapsAndAChoice()
		{
			using (Start())
			{
				var root = new GameObject("Adv");
				var ended = 0;
				// The end callback only counts; the test expects it to stay 0 until the last tap
				// and then become 1.
				var adv = new AdvPresenter(() => ended++, root.transform);
				adv.LoadAdv("Story/s_0001");
				adv.ShowMenu(true);

				// The opening of the first message is waited for while its full line is still
				// absent, so the first tap completes the text and the second moves on.
				Frames(() => Shows("ようこそ"));
				Assert.Contains("\"アリア\"", TextScreen.Show());
				Assert.DoesNotContain("ようこそ、ジャラリオの街へ。", TextScreen.Show());
				Tap();
				Assert.Contains("ようこそ、ジャラリオの街へ。", TextScreen.Show());
				Tap();
				Frames(() => Shows("一緒に来てくれる？"));
				Assert.DoesNotContain("ようこそ、ジャラリオの街へ。", TextScreen.Show());
				Tap();
				Frames(() => Shows("また今度"));
				Tap();
				Assert.Contains("もちろん", TextScreen.Show());

				// The second choice is clicked; afterwards neither choice's text nor the other
				// branch's reply may remain.
				Assert.True(TextScreen.Click("Adv/AdvView(Clone)/selectMsg/Choice[2]/button"), TextScreen.Show());
				Frames(() => Shows("そっか、残念。"));
				Assert.DoesNotContain("また今度", TextScreen.Show());
				Assert.DoesNotContain("ありがとう！", TextScreen.Show());

				Tap();
				Frames(() => Shows("アリアは去っていった。"));
				Assert.Equal(0, ended);
				Tap();
				Frames(() => ended == 1);
				Assert.Null(TextScreen.Find("Adv/AdvView(Clone)"));
				// The root is destroyed so no view carries over into the next test.
				UnityEngine.Object.DestroyImmediate(root);
			}
		}

		[Fact]
		public void AutoModeAdvancesAfterTheSetWaitAndTheSkipButtonEndsTheScenario()
		{
			using (Start())
			{
				UserSettings.Instance.AdvAutoWaitTime.Value = 0.2f;
				// As the asserts pair them, a wait of 0.2 gives speed 1 and 0.3 gives 1.5, five
				// times the wait each time.
				Assert.Equal(1f, AdvPresenter.AutoMsgSpeed);
				var root = new GameObject("Adv");
				var ended = 0;
				var adv = new AdvPresenter(() => ended++, root.transform);
				adv.LoadAdv("Story/s_0001");
				Frames(() => Shows("ようこそ、ジャラリオの街へ。"));

				Assert.True(TextScreen.Click("Adv/AdvView(Clone)/autoButton"));
				// A 0.1 s step lets the auto wait pass in fewer frames.
				Frames(() => Shows("一緒に来てくれる？"), 0.1f);

				Assert.True(TextScreen.Click("Adv/AdvView(Clone)/skipButton"));
				// The skip ends the scenario within the click, before any frame runs, and the
				// later Dispose must not end it again.
				Assert.Equal(1, ended);
				PlayerLoop.RunFrame(0.05f);
				Assert.Null(TextScreen.Find("Adv/AdvView(Clone)"));
				adv.Dispose();
				Assert.Equal(1, ended);
				UnityEngine.Object.DestroyImmediate(root);
			}
		}
	
		[Fact]
		public void TheSettingsPopupSetsTheAutoWaitTheAutoModeUses()
		{
			using (Start())
			{
				UserSettings.Instance.AdvAutoWaitTime.Value = 0.2f;
				var root = new GameObject("Adv");
				var adv = new AdvPresenter(() => { }, root.transform);
				adv.LoadAdv("Story/s_0001");
				Frames(() => Shows("ようこそ"));
				Assert.True(TextScreen.Click("Adv/AdvView(Clone)/settingsButton"));
				PlayerLoop.RunFrame(0.05f);
				const string speed = "CanvasManager/overlayCanvas/AdvSettingsPopup(Clone)/sliderParent/SettingItemContentSliderUI(Clone)[4]";
				Assert.Contains("\"Story text speed\"", TextScreen.Show());
				Assert.True(TextScreen.Click(speed + "/btnPlusSlider"), TextScreen.Show());
				PlayerLoop.RunFrame(0.05f);
				Assert.Equal(0.3f, UserSettings.Instance.AdvAutoWaitTime.Value, 3);
				Assert.Equal(1.5f, AdvPresenter.AutoMsgSpeed, 3);
				// The slider shows 3 for a wait of 0.3, one step up from 0.2.
				Assert.Equal(3f, TextScreen.Find(speed + "/slider").GetComponent<Slider>().value);

				Assert.True(TextScreen.Click("CanvasManager/overlayCanvas/AdvSettingsPopup(Clone)/btnTitleClose"));
				Frames(() => !Shows("Story text speed"));
				adv.Dispose();
				UnityEngine.Object.DestroyImmediate(root);
				// WordManager's private static data field is set back to null by reflection so the
				// next test starts from null.
				typeof(WordManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			}
		}
	}
}
