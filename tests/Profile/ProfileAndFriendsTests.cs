using System;
using System.Linq;
using Tests.Boot;
using Tests.Player;
using Xunit;

namespace Tests.Profile
{
	// The profile and friends pages as a user runs them, from the Home top through the Option menu.
	[Collection("Master rows")]
	public class ProfileAndFriendsTests : IDisposable
	{
		const string Pages = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";
		const string Popups = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
		const string Profile = Pages + "MyProfileUI(Clone)/";
		const string Friends = Pages + "FriendListView(Clone)/";
		const string FirstFriend = Friends + "scrollGrid/m_Content/Item_0_0/";
		const string NamePopup = Popups + "ChangeNamePopup(Clone)/";
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		/// <summary>
		/// Boots to the Home top, opens the Option menu, then the given page of it.
		/// </summary>
		static string Option(string button) =>
			"wait 1\n" + PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnOption/btn\nwait 1\nclick " + Pages + "OptionTopView(Clone)/" + button + "\nwait 1.2\n";

		/// <summary>
		/// Parses the last request sent to `path`. Last throws if none was sent. It does not tell
		/// one send from several, so the tests also assert Single where that matters.
		/// </summary>
		T Sent<T>(string path, Google.Protobuf.MessageParser<T> parser) where T : Google.Protobuf.IMessage<T> =>
			parser.ParseFrom(session.Server.Requests.Last(r => r.Path == path).Body);

		// 12.1: a comment with an NG word is refused, a good one is sent; a name with an NG word is refused before any request,
		// a good one is confirmed, sent, and the answer's name shown.
		[Fact]
		public void ACommentAndANameWithoutNgWordsAreSent()
		{
			// The first comment and the first name each hold an NG word. Each one's refusal popup
			// is closed before the valid text is typed.
			var screens = session.Play(Option("btnProfile") + "type " + Profile + "inputFieldComment 運営です\nwait 0.3\nshow\nclick " + Popups + "CommonPopup(Clone)/btnPositive\nwait 0.3\n" +
				"type " + Profile + "inputFieldComment Hello there\nwait 0.5\n" +
				"click " + Profile + "btnChangeUserName\nwait 0.3\ntype " + NamePopup + "inputField the運営team\nclick " + NamePopup + "btnPositive\nwait 0.3\nshow\n" +
				"click " + Popups + "CommonPopup(Clone)/btnPositive\nwait 0.3\ntype " + NamePopup + "inputField Bob\nclick " + NamePopup + "btnPositive\nwait 0.3\nshow\n" +
				"click " + Popups + "CommonPopup(Clone)/btnPositive\nwait 0.5\nshow");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Equal("Hello there", Sent("user/change_comment", Spy.User.RequestChangeComment.Parser).Comment);
			Assert.Single(session.Server.Requests, r => r.Path == "user/change_comment");
			Assert.Contains("txtComment \"Hello\"", screens);
			// Split gives one piece more than there are matches, so 3 means the message appeared
			// exactly twice.
			Assert.Equal(3, screens.Split("txtMessage \"The text contains a word that cannot be used.\"").Length); // the comment's and the name's
			Assert.Contains("txtMessage \"Change your name to Bob?\"", screens);
			Assert.Equal("Bob", Sent("user/change_name", Spy.User.RequestChangeName.Parser).Name);
			Assert.Single(session.Server.Requests, r => r.Path == "user/change_name");
			Assert.Contains("txtMessage \"Your name was changed.\"", screens);
			// The name shown is the one in the server's answer, not the one typed.
			Assert.Contains("userName \"Alice\"", screens.Substring(screens.LastIndexOf("MyProfileUI")));
		}

		// 12.2/12.3: choosing the friend unit, the first home unit (unit 2, whose card the profile then shows), no second home unit
		// and the home background sends them and goes back to the profile.
		[Fact]
		public void TheHomeAndFriendUnitsAndTheBackgroundChosenAreSent()
		{
			// Item_0_0 is the first unit (id 1) and Item_1_0 the second (id 2). The remove icon in
			// Item_0_0 of the second home unit's list clears that slot.
			var screens = session.Play(Option("btnProfile") + "click " + Profile + "btnChangeFriend\nwait 1.2\n" +
				"click " + Pages + "MyProfileUnitSelectUI(Clone)/scrollGrid/m_Content/Item_0_0/unitIconParent/UnitIcon(Clone)/button\nwait 1.2\n" +
				"click " + Profile + "btnHomeUnitOne\nwait 1.2\nclick " + Pages + "MyProfileUnitSelectUI(Clone)/scrollGrid/m_Content/Item_1_0/unitIconParent/UnitIcon(Clone)/button\nwait 1.2\n" +
				"click " + Profile + "btnHomeUnitTwo\nwait 1.2\nclick " + Pages + "MyProfileUnitSelectUI(Clone)/scrollGrid/m_Content/Item_0_0/removeIconParent/UnitRemoveIcon(Clone)/btn\nwait 1.2\n" +
				"click " + Profile + "btnChangeBG\nwait 1.2\nshow\nclick " + Pages + "MyProfileBGSelectUI(Clone)/ViewContentParent/BGContent(Clone)/btn\nwait 1.2\nshow");
			Assert.DoesNotContain("nothing to", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			// Showing unit 2 on the profile fetches its card bundle.
			Assert.Contains(session.Server.Requests, r => r.Path.EndsWith("textureunitcard/2"));

			Assert.Equal(1, Sent("user/change_friend_unit", Spy.User.RequestChangeFriendUnit.Parser).UnitId);
			Assert.Equal(2, Sent("user/change_home_unit_main", Spy.User.RequestChangeHomeUnitMain.Parser).UnitId);
			// An emptied home unit slot is sent as unit 0.
			Assert.Equal(0, Sent("user/change_home_unit_sub", Spy.User.RequestChangeHomeUnitSub.Parser).UnitId);
			Assert.Contains("Name \"Guild Hall\"", screens);
			Assert.Equal(1, Sent("user/change_home_bg", Spy.User.RequestChangeHomeBg.Parser).BackgroundId);
			// After the background is chosen, the last page in the default area is the profile
			// again.
			Assert.Contains("MyProfileUI(Clone)", screens.Substring(screens.LastIndexOf("_rctDefaultUIArea")));
		}

		// 12.4/12.5: the friend list shows the friends; removing one and inviting a searched player go through their
		// confirmations to the server; a refused approval shows the server's reason; the searched player's profile opens.
		[Fact]
		public void FriendsAreListedRemovedSearchedInvitedAndTheirProfileShown()
		{
			// ok_invite answers with the friend-limit refusal, so the approval shows that reason
			// instead of succeeding.
			ServerData.Api(session.Data, "friend/ok_invite", "{}", "MyFriendCountLimit");
			var screens = session.Play(Option("btnFriend") + "show\nclick " + FirstFriend + "friendButtons/removeButton\nwait 0.3\nclick " + Popups + "Popup(Clone)/btnPositive\nwait 0.5\nshow\n" +
				"click " + Popups + "Popup(Clone)/btnPositive\nwait 0.3\nclick " + Friends + "approvalAndApplyingButton\nwait 0.5\nshow\nclick " + FirstFriend + "approvalButtons/approvalButton\nwait 0.3\n" +
				"click " + Popups + "Popup(Clone)/btnPositive\nwait 0.5\nshow\nclick " + Popups + "Popup(Clone)/btnPositive\nwait 0.3\n" +
				"click " + Friends + "searchButton\nwait 0.3\ntype " + Friends + "userSearchInputField 100000003\nclick " + Friends + "executeUserSearchButton\nwait 0.5\n" +
				"click " + FirstFriend + "recommendButtons/inviteButton\nwait 0.3\nclick " + Popups + "Popup(Clone)/btnPositive\nwait 0.5\nshow\n" +
				"click " + Popups + "Popup(Clone)/btnPositive\nwait 0.3\nclick " + FirstFriend + "userButton\nwait 1.2\nshow");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Contains("txtUserName \"Helper A\"", screens);
			// The friend row shows only open-profile and remove. The received-request row shows
			// open-profile, approve and decline.
			Assert.Equal(new[] { "userButton", "removeButton" }, Buttons(screens, "Helper A"));
			Assert.Equal(new[] { "userButton", "approvalButton", "ngButton" }, Buttons(screens, "Helper C"));
			Assert.Equal(2, Sent("friend/delete", Spy.Friend.RequestDelete.Parser).TargetUserId);
			Assert.Contains("txtMessage \"Friend removed.\"", screens);
			Assert.Equal(4, Sent("friend/ok_invite", Spy.Friend.RequestOkInvite.Parser).TargetUserId);
			Assert.Contains("txtMessage \"Your friend list is full.\"", screens);
			// The search sends the id exactly as typed.
			Assert.Equal(100000003, Sent("friend/search", Spy.Friend.RequestSearch.Parser).ViewUserId);
			Assert.Equal(3, Sent("friend/invite", Spy.Friend.RequestInvite.Parser).TargetUserId);
			Assert.Contains("txtMessage \"Friend request sent.\"", screens);
			var profile = screens.Substring(screens.LastIndexOf("FriendProfileUI"));
			Assert.Contains("userId \"ID: 100000003\"", profile);
			Assert.Contains("txtComment \"Looking for friends!\"", profile);
		}

		// The buttons a user sees on the first list row of that name: only those of the row's state.
		static string[] Buttons(string screens, string name)
		{
			// The row is the nearest "Item_0_0" line before the first line with that name, so the
			// name must be in a first row. If the name is missing, IndexOf gives -1 and
			// LastIndexOf throws.
			var row = screens.LastIndexOf("Item_0_0", screens.IndexOf("txtUserName \"" + name + "\""));
			// depth is the row line's indent. For example, "\n    Item_0_0" gives depth 4, and the
			// row's own lines are those indented more than 4.
			var depth = row - screens.LastIndexOf('\n', row) - 1;
			// The row ends at the first line indented no deeper than the row. The first word of
			// each "[button]" line is the button's name.
			return screens.Substring(row).Split('\n').Skip(1).TakeWhile(l => l.Length - l.TrimStart().Length > depth)
				.Where(l => l.EndsWith("[button]")).Select(l => l.Trim().Split(' ')[0]).ToArray();
		}

		// 12.4: a friend request received is declined, and one sent is cancelled from the sent requests, each through its
		// confirmation to the server.
		[Fact]
		public void ARequestReceivedIsDeclinedAndOneSentIsCancelled()
		{
			// one request received (Helper C) and one sent (Helper D)
			const string Rest = ", \"lastLogin\": \"2026-12-10 07:00:00\", \"friendUnitId\": 1, \"friendUnitRarity\": 3 } ]";
			// This replaces friend/top's answer with one received request and one sent request.
			// Rest closes each entry and its list.
			ServerData.Api(session.Data, "friend/top", "{ \"tUserFriendInvitedList\": [ { \"userId\": 4, \"viewUserId\": 100000004, \"name\": \"Helper C\"" + Rest +
				", \"tUserFriendInviteList\": [ { \"userId\": 5, \"viewUserId\": 100000005, \"name\": \"Helper D\"" + Rest + " }");
			var screens = session.Play(Option("btnFriend") + "click " + Friends + "approvalAndApplyingButton\nwait 0.5\nclick " + FirstFriend + "approvalButtons/ngButton\nwait 0.3\n" +
				"click " + Popups + "Popup(Clone)/btnPositive\nwait 0.5\nshow\nclick " + Popups + "Popup(Clone)/btnPositive\nwait 0.3\n" +
				"click " + Friends + "applyingListButton\nwait 0.5\nshow\nclick " + FirstFriend + "inviteButtons/cancelButton\nwait 0.3\nclick " + Popups + "Popup(Clone)/btnPositive\nwait 0.5\nshow");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Equal(4, Sent("friend/ng_invite", Spy.Friend.RequestNgInvite.Parser).TargetUserId);
			Assert.Contains("txtMessage \"Friend request declined.\"", screens);
			Assert.Contains("txtUserName \"Helper D\"", screens);
			Assert.Equal(5, Sent("friend/cancel_invite", Spy.Friend.RequestCancelInvite.Parser).TargetUserId);
			Assert.Contains("txtMessage \"Friend request cancelled.\"", screens);
		}
	}
}
