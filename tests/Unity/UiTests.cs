/*
 * Drives the game's UI classes frame by frame and through pointer events on PlayerLoop. Each test
 * builds its GameObjects, runs frames or events, and reads the visible text or state. Tests that
 * change global state restore it themselves: the persistent data path, the Resources folders, a
 * static word cache, and stderr.
 */
using System.IO;
using System.Linq;
using Jallalio;
using Jallalio.Adv;
using Jallalio.UI.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Unity
{
	// The game's UI classes on the stand-in: text revealed over frames, a scroll view snapping after a drag, touch handlers
	// reached by a click, flags kept in PlayerPrefs, words read from a Resources folder.
	[Collection("Unity")]
	public class UiTests
	{
		[Fact]
		public void AdvMessageWindowRevealsOneCharacterPerTickAndPlacesTheRubyOverItsCharacter()
		{
			var go = new GameObject("Window");
			var window = go.AddComponent<AdvMessageWindow>();
			var message = go.transform.Find("messageText").GetComponent<Text>();
			// One frame runs before the message is set, so the window's own setup has run first.
			PlayerLoop.RunFrame(0.1f);
			bool finished = false;
			window.SetMessage("<ruby=かん>漢</ruby>字です", 10, true, w => finished = true);

			PlayerLoop.RunFrame(0.1f);
			PlayerLoop.RunFrame(0.1f);
			// The ruby tag is not shown. Only the base character appears in the text.
			Assert.Equal("漢", message.text);
			PlayerLoop.RunFrame(0.1f);
			PlayerLoop.RunFrame(0.1f);
			Assert.Equal("漢字", message.text);
			var ruby = message.transform.Find("rubySrcText").GetComponent<Text>();
			Assert.True(ruby.gameObject.activeSelf);
			Assert.Equal("かん", ruby.text);
			// The ruby text is shown above its base character at x 7.
			Assert.Equal(7f, ruby.transform.localPosition.x);
			// The callback waits until the whole message is revealed.
			Assert.False(finished);

			PlayerLoop.RunFrame(0.1f);
			PlayerLoop.RunFrame(0.1f);
			Assert.Equal("漢字です", message.text);
			Assert.True(finished && window.IsFinished);
			// The ruby text is a child of messageText in the screen dump.
			Assert.Contains("messageText \"漢字です\"\n    rubySrcText \"かん\"", TextScreen.Show());
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void ScrollRectSnapGoesToTheNextPageAfterADragPastItsThreshold()
		{
			var go = new GameObject("Scroll");
			var snap = go.AddComponent<ScrollRectSnap>();
			var content = (RectTransform)new GameObject("Content").transform;
			content.SetParent(go.transform, false);
			content.sizeDelta = new Vector2(300f, 100f);
			snap.content = content;
			snap.vertical = false;
			snap.HorizontalPageCount = 3;
			for (int i = 0; i < 10; i++) PlayerLoop.RunFrame(0.05f);
			Assert.Equal(0f, snap.horizontalNormalizedPosition, 3);
			// At rest, the snap holds page 0 with the content at x 100.
			Assert.Equal(100f, content.anchoredPosition.x, 3);

			var drag = new PointerEventData(null) { delta = new Vector2(-70f, 0f) };
			ExecuteEvents.Execute(go, drag, ExecuteEvents.beginDragHandler);
			ExecuteEvents.Execute(go, drag, ExecuteEvents.dragHandler);
			PlayerLoop.RunFrame(0.05f);
			Assert.True(snap.Dragging);
			// A drag of 70 to the left moves the position to 0.35 while the drag lasts.
			Assert.Equal(0.35f, snap.horizontalNormalizedPosition, 3);
			ExecuteEvents.Execute(go, drag, ExecuteEvents.endDragHandler);
			for (int i = 0; i < 10; i++) PlayerLoop.RunFrame(0.05f);
			Assert.Equal(1, snap.HorizontalIndex);
			// Page 1 of 3 sits at 1 / (3 - 1) = 0.5. The drag passed the threshold, so the snap
			// went forward one page rather than back to 0.
			Assert.Equal(0.5f, snap.horizontalNormalizedPosition, 3);
			Assert.Equal(0f, content.anchoredPosition.x, 3);
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void TipsReadFlagsAreKeptOnceEachAndSavedUnderThePersistentDataPath()
		{
			// Two empty temp folders keep the flags of this test apart from any earlier data.
			var dir = Directory.CreateTempSubdirectory().FullName;
			var other = Directory.CreateTempSubdirectory().FullName;
			Application.persistentDataPath = dir;
			LocalTipsReadFlag.ClearFlags();
			LocalTipsReadFlag.SetFlag(4);
			LocalTipsReadFlag.SetFlag(9);
			LocalTipsReadFlag.SetFlag(4);
			// Setting 4 twice stores it once.
			Assert.Equal(new[] { 4, 9 }, LocalTipsReadFlag.GetFlags());
			PlayerPrefs.Save();

			Application.persistentDataPath = other;
			// The flags are read per persistent data path, so an empty folder has none.
			Assert.Empty(LocalTipsReadFlag.GetFlags());
			Application.persistentDataPath = dir;
			Assert.Equal(new[] { 4, 9 }, LocalTipsReadFlag.GetFlags());
		}

		[Fact]
		public void WordComponentShowsTheWordOfItsKeyFromTheWordTableUnderAResourcesFolder()
		{
			var game = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(game, "Data", "Resources"));
			// The quoted second field keeps its comma, so TITLE maps to "Hello, world".
			File.WriteAllText(Path.Combine(game, "Data", "Resources", "word_data.txt"), "TITLE,\"Hello, world\"\nOK,OK!\n");
			var folders = Resources.GameFolders;
			Resources.GameFolders = new[] { game };
			var go = new GameObject("Label");
			go.AddComponent<WordComponent>().m_key = "TITLE";
			PlayerLoop.RunFrame(0.016f);
			// Restored before asserting, so a failed assertion cannot leave the folders changed.
			Resources.GameFolders = folders;
			// WordManager caches the table in a static field. Clearing it makes later tests read
			// their own table.
			typeof(Jallalio.WordManager).GetField("data", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
			Assert.Contains("Label\n  txt \"Hello, world\"\n", TextScreen.Show());
			Object.DestroyImmediate(go);
		}

		[Fact]
		public void AClickReachesTheTouchHandlersOfTheObjectUnlessACanvasGroupBlocksIt()
		{
			var root = new GameObject("Popup");
			var pad = new GameObject("Pad");
			pad.transform.SetParent(root.transform);
			pad.AddComponent<TouchHandlerBase>();
			var log = new StringWriter();
			var stderr = System.Console.Error;
			// The touch handler's events are written to stderr, which is captured here and
			// restored before asserting.
			System.Console.SetError(log);
			bool clicked = TextScreen.Click("Popup/Pad");
			root.AddComponent<CanvasGroup>().blocksRaycasts = false;
			// With raycasts blocked on the parent group, Click returns false.
			bool blocked = !TextScreen.Click("Popup/Pad");
			System.Console.SetError(stderr);
			Assert.True(clicked && blocked);
			// Only one set of four events was written, so the blocked click reached no handler.
			Assert.Equal("PointerEnter\nPointerDown\nPointerUp\nPointerExit\n", log.ToString().Replace("\r", ""));
			Object.DestroyImmediate(root);
		}
	}
}
