/*
 * Drives the Option menu through PlayerSession's scripted Player, using click, type, wait and show
 * lines addressed by hierarchy path. It checks both the printed screens and what reached the
 * server or PlayerPrefs. Pages and Popups are the two canvas areas where the menu's views and its
 * popups appear, so every path is built from one of them. Back clicks the common header's back
 * button and waits 1.2 seconds before the next line. Each test gets a fresh session, and disposing
 * it puts the game's statics back.
 */
using System;
using System.IO;
using System.Linq;
using Tests.Player;
using UnityEngine;
using Xunit;

namespace Tests.Profile
{
	// The Option menu's pages as a user runs them: credits, game settings, the transfer and link passwords and help.
	[Collection("Master rows")]
	public class OptionsTests : IDisposable
	{
		const string Pages = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";
		const string Popups = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
		const string Menu = Pages + "OptionTopView(Clone)/";
		const string Back = "click CommonHeaderPresenter/back/btn\nwait 1.2\n";
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		// 12.6-12.9: the credits show the license texts, the terms open; a setting chosen and a volume lowered are saved to
		// PlayerPrefs; the transfer password typed is checked and sent, then shown, and the link password sent; help lists its
		// categories, a category's entries and an entry's text; "back to title" goes back to the Title scene.
		[Fact]
		public void CreditsSettingsPasswordsAndHelp()
		{
			// The script runs in order: it reaches Home and opens Option, then goes through
			// credits, terms, settings, transfer, link and help, returning with Back after each
			// sub-page and ending on the title button. The first transfer password, ab, is too
			// short and brings up a message popup, which is closed before abcdef12 is typed.
			var screens = session.Play("wait 1\n" + PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnOption/btn\nwait 1\n" +
				"click " + Menu + "btnCredit\nwait 0.3\nshow\nclick " + Popups + "CreditPopup(Clone)/btnTitleClose\nwait 0.3\n" +
				"click " + Menu + "btnTermsOfService\nwait 0.3\nshow\nclick " + Popups + "TermsOfServicePopup(Clone)/btnClose\nwait 0.3\n" +
				"click " + Menu + "btnSettings\nwait 1.2\nclick " + Pages + "SettingsView(Clone)/tabMission/btn\nwait 0.1\nshow\nclick " + Pages + "SettingsView(Clone)/goMission/missionParent/SettingItemContentSwitchUI(Clone)/switches[3]/btn\nwait 0.1\n" +
				"click " + Pages + "SettingsView(Clone)/tabSound/btn\nwait 0.1\nclick " + Pages + "SettingsView(Clone)/goSound/soundParent/SettingItemContentSliderUI(Clone)/btnMinusSlider\nwait 0.1\n" + Back +
				"click " + Menu + "btnTransfer\nwait 1.2\nclick " + Pages + "AccountTransferSettingUI(Clone)/btnChangePassword\nwait 0.3\n" +
				"type " + Popups + "InputFieldPopup(Clone)/inputField ab\nclick " + Popups + "InputFieldPopup(Clone)/btnPositive\nwait 0.3\nshow\n" +
				"click " + Popups + "CommonPopup(Clone)/btnPositive\nwait 0.3\n" +
				"type " + Popups + "InputFieldPopup(Clone)/inputField abcdef12\nclick " + Popups + "InputFieldPopup(Clone)/btnPositive\nwait 0.5\nshow\n" + Back +
				"click " + Menu + "btnRelation\nwait 1.2\nclick " + Pages + "AccountRelationSettingUI(Clone)/btnChangePassword\nwait 0.3\n" +
				"type " + Popups + "InputFieldPopup(Clone)/inputField link5678\nclick " + Popups + "InputFieldPopup(Clone)/btnPositive\nwait 0.5\n" + Back +
				"click " + Menu + "btnHelp\nwait 1.2\nclick " + Pages + "HelpUI(Clone)/categoryParent/HelpCategory(Clone)[2]/btn\nwait 0.3\n" +
				"click " + Pages + "HelpUI(Clone)/categoryParent/HelpCategory(Clone)[2]/elementParent/HelpElement(Clone)/btn\nwait 0.3\nshow\n" + Back +
				"click " + Menu + "btnTitle\nwait 2");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Contains("txtLicense1 \"Third-party software licenses (1)\\n\"", screens);
			Assert.Contains("TermsOfServicePopup(Clone)", screens);
			Assert.Contains("txtName \"Skill animation\"", screens);
			// PlayerPrefs are read from the JSON file in the persistent data folder, so the chosen
			// settings must have been written to that file.
			var prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
			Assert.Contains("\"Jallalio_UserSetting_SkillPerformance\":2", prefs);
			// One press of the minus button leaves the BGM volume at 0.6.
			Assert.Contains("\"Jallalio_UserSetting_VolumeBGM\":0.6", prefs);
			Assert.Contains("txtMessage \"The password needs at least 5 characters.\"", screens);
			// The short password is refused before any request is made, so exactly one transfer
			// request is sent, and its protobuf body carries the second password.
			Assert.Single(session.Server.Requests, r => r.Path == "user/set_transfer_password");
			Assert.Equal("abcdef12", Spy.User.RequestSetTransferPassword.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "user/set_transfer_password").Body).Password);
			Assert.Contains("txtCurrentPassword \"abcdef12\"", screens);
			Assert.Equal("link5678", Spy.User.RequestSetRelationPassword.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "user/set_relation_password").Body).Password);
			var help = screens.Substring(screens.LastIndexOf("HelpUI"));
			Assert.Contains("txtTitle \"Basics\"", help);
			Assert.Contains("txtTitle \"Friends\"", help);
			Assert.Contains("text \"Take a friend's unit along on a quest.\\n\"", help);
			// The last click, on btnTitle, leaves the game in the Title scene.
			Assert.Equal(Jallalio.LevelManager.SceneType.Title, Jallalio.LevelManager.Instance.CurrentScene);
		}

		// 12.7: the open tab's group alone shows its settings.
		[Fact]
		public void ASettingsTabShowsOnlyItsOwnSettings()
		{
			var screens = session.Play("wait 1\n" + PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnOption/btn\nwait 1\n" +
				"click " + Menu + "btnSettings\nwait 1.2\nclick " + Pages + "SettingsView(Clone)/tabSound/btn\nwait 0.1\nshow");

			// Only the text after the last SettingsView belongs to the Sound tab's page, and names
			// from the other tabs must be absent there.
			var page = screens.Substring(screens.LastIndexOf("SettingsView(Clone)"));
			Assert.Contains("txtName \"BGM volume\"", page);
			Assert.DoesNotContain("Screen orientation", page);
			Assert.DoesNotContain("Skill animation", page);
		}
	}
}
