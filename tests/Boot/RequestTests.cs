/*
 * Each fact writes canned answers, and optionally a status file, into a ServerData copy, starts a
 * Server, sends requests through API, and pumps frames until the subscriber is called or the error
 * popup appears. The constructor builds a CanvasManager root whose name begins the Popup path.
 * Dispose closes the popups, destroys that root, empties the request queue, and nulls
 * WordManager's static data by reflection, so words are read afresh next time.
 */
using System;
using System.Linq;
using GameServer;
using Jallalio;
using Jallalio.Networking;
using Jallalio.UI;
using Proto.Api.Response;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Boot
{
	// API.cs requests run by RequestObject against the server stand-in: one at a time, each carrying the token of the answer
	// before; a status the game must stop at reaching ResStatusHandler's popup; a server that does not answer in time, or none at all,
	// reaching RequestExceptionHandler's retry popup, whose retry sends the request again.
	[Collection("Master rows")]
	public class RequestTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each fact, so every fact gets its own data folder and
		/// canvas.
		/// </summary>
		readonly string data = ServerData.Copy();
		readonly GameObject canvas = new GameObject("RequestTestsCanvas");

		public RequestTests()
		{
			SoundManager.Initialize();
			// Activating after AddComponent lets CanvasManager's Awake run with the component
			// already attached.
			canvas.SetActive(false);
			canvas.AddComponent<CanvasManager>();
			canvas.SetActive(true);
			API.ClearRequestQueue();
		}

		public void Dispose()
		{
			PopupManager.CloseAll();
			UnityEngine.Object.DestroyImmediate(canvas);
			API.ClearRequestQueue();
			typeof(WordManager).GetField("data", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		}

		const string Popup = "RequestTestsCanvas/uIAreaFitter/_rctErrorPopupUIArea/ErrorPopup(Clone)";

		/// <summary>
		/// Keeps only non-empty texts, in child order; it throws if the popup is absent, so callers
		/// first wait until Find returns it.
		/// </summary>
		static string[] Texts() => TextScreen.Find(Popup).GetComponentsInChildren<Text>().Where(t => t.text.Length > 0).Select(t => t.text).ToArray();

		[Fact]
		public void RequestsGoOneAtATimeWithTheLastTokenAndTheirAnswersParse()
		{
			ServerData.Api(data, "user/change_name", "{\"tUser\":{\"userId\":7,\"name\":\"Bea\"}}");
			ServerData.Api(data, "friend/search", "{}", "NotFoundUser no such user");
			using (var server = new Server(data))
			{
				server.UseForGame();
				string firstToken = null;
				RequestObject<Spy.User.ResponseChangeName> renamed = null;
				RequestObject<Spy.Weapon.ResponseEquip> equipped = null;
				API.WeaponEquip(5, 300).Subscribe(r => { equipped = r; firstToken = API.LatestResponseToken; });
				API.UserChangeName("Bea").Subscribe(r => renamed = r);
				// Subscribing alone sends nothing; requests go out only as frames are pumped.
				Assert.Empty(server.Requests);
				// Waiting for the second answer covers both requests, since the queue sends the
				// rename only after the equip has been answered.
				MasterAndUserTests.Frames(() => renamed != null);

				Assert.Equal(new[] { "weapon/equip", "user/change_name" }, server.Requests.Select(r => r.Path));
				var equip = Spy.Weapon.RequestEquip.Parser.ParseFrom(server.Requests[0].Body);
				Assert.Equal((5, 300), (equip.UnitId, equip.UserWeaponId));
				Assert.Equal("Bea", Spy.User.RequestChangeName.Parser.ParseFrom(server.Requests[1].Body).Name);
				Assert.False(string.IsNullOrEmpty(firstToken));
				// The second request carries the token that came back with the first answer.
				Assert.Equal(firstToken, server.Requests[1].Token);
				Assert.Equal((ResStatusCode.Success, "Bea"), (renamed.ResponseStatusCode, renamed.Response.TUser.Name));
				Assert.NotNull(equipped.Response);

				RequestObject<Spy.Friend.ResponseSearch> search = null;
				API.FriendSearch(123456789).Subscribe(r => search = r);
				MasterAndUserTests.Frames(() => search != null);
				// A NotFoundUser status still reaches the subscriber as a normal response carrying
				// that code.
				Assert.Equal(ResStatusCode.NotFoundUser, search.ResponseStatusCode);
			}
		}

		[Fact]
		public void AnotherLoginStopsTheRequestAtAPopupThatLeadsToTheTitle()
		{
			ServerData.Api(data, "user/change_comment", "{}", "AnotherLogin logged in elsewhere");
			using (var server = new Server(data))
			{
				server.UseForGame();
				var answered = false;
				API.UserChangeComment("hi").Subscribe(_ => answered = true);
				MasterAndUserTests.Frames(() => TextScreen.Find(Popup) != null);
				Assert.Equal(new[] { "This account logged in on another device.", "Back to title", "OK" }, Texts());
				Assert.NotNull(TextScreen.Find(Popup + "/btnPositive"));
				// 2 s of further frames show that the subscriber is never called and that no
				// second request is sent while the popup stands.
				for (var i = 0; i < 20; i++) PlayerLoop.RunFrame(0.1f);
				Assert.False(answered);
				Assert.Single(server.Requests);
			}
		}

		[Fact]
		public void ARequestTheServerHoldsPastItsTimeOpensTheRetryPopupAndRetrySendsItAgain()
		{
			ServerData.Api(data, "user/change_name", "{\"tUser\":{\"name\":\"Cid\"}}");
			using (var server = new Server(data))
			{
				server.UseForGame();
				server.Holding = true;
				RequestObject<Spy.User.ResponseChangeName> renamed = null;
				API.UserChangeName("Cid").Subscribe(r => renamed = r);
				MasterAndUserTests.Frames(() => server.Requests.Count == 1);
				// 29.01 s of frame time does not yet show the timeout word; the Frames pump that
				// follows runs until the popup appears.
				PlayerLoop.RunFrame(29f);
				PlayerLoop.RunFrame(0.01f);
				Assert.DoesNotContain(WordManager.GetWord("error_connection_timeout"), TextScreen.Show());
				MasterAndUserTests.Frames(() => TextScreen.Find(Popup) != null);
				Assert.Equal(new[] { "The connection timed out.", "Retry", "Back to title", "エラー" }, Texts());
				Assert.Null(renamed);

				// The hold is released before pressing retry, so the resent request gets an
				// answer.
				server.Holding = false;
				Assert.True(TextScreen.Click(Popup + "/btnPositive"));
				MasterAndUserTests.Frames(() => renamed != null);
				Assert.Equal("Cid", renamed.Response.TUser.Name);
				Assert.Equal(new[] { "user/change_name", "user/change_name" }, server.Requests.Select(r => r.Path));
				// The popup closes once the retried request succeeds.
				MasterAndUserTests.Frames(() => TextScreen.Find(Popup) == null);
			}
		}

		[Fact]
		public void WithNoServerTheRequestOpensTheNotReachablePopupAndRetryReachesTheServerOnceItIsUp()
		{
			ServerData.Api(data, "user/change_name", "{\"tUser\":{\"name\":\"Dee\"}}");
			int port;
			// A server started and then disposed leaves the game pointed at a port where nothing
			// is listening, so the request cannot connect.
			using (var gone = new Server(data))
			{
				gone.UseForGame();
				port = new Uri(gone.URLRoot).Port;
			}
			RequestObject<Spy.User.ResponseChangeName> renamed = null;
			API.UserChangeName("Dee").Subscribe(r => renamed = r);
			MasterAndUserTests.Frames(() => TextScreen.Find(Popup) != null);
			Assert.Equal(new[] { "Cannot reach the server. Check your connection.", "Retry", "Back to title", "エラー" }, Texts());

			// The new server reuses that port, so the retry reaches it at the URL the game already
			// holds.
			using (var server = new Server(data, port))
			{
				Assert.True(TextScreen.Click(Popup + "/btnPositive"));
				MasterAndUserTests.Frames(() => renamed != null);
				Assert.Equal("Dee", renamed.Response.TUser.Name);
				Assert.Equal("Dee", Spy.User.RequestChangeName.Parser.ParseFrom(server.Requests.Single().Body).Name);
			}
		}
	}
}
