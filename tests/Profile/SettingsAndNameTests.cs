using System.Linq;
using System.Reflection;
using Jallalio;
using Jallalio.Home.Option.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Profile
{
	[Collection("Unity")]
	public class SettingsAndNameTests
	{
		// 12.7: choosing a setting through SettingsModel's items changes UserSettings, saving writes PlayerPrefs,
		// and resetting the shown category puts its items back to their defaults and saves them.
		[Fact]
		public void SettingsChosenInTheModelPersistAndResetPerCategory()
		{
			var model = new SettingsModel();
			var bgm = model.SettingItems.Single(i => i.SettingItemType == SettingItemType.BGMVolume);
			var push = model.SettingItems.Single(i => i.SettingItemType == SettingItemType.PushStaminaRecover);
			Assert.Equal(SelectType.Slider, bgm.SelectType);

			// choiceDatas is indexed by the SliderChoice value; Lv3 saves 0.3.
			bgm.choiceDatas[(int)SliderChoice.Lv3].Update();
			push.choiceDatas.First(c => c.Number == 1).Update();
			UserSettings.Instance.SaveToPlayerPrefs();
			Assert.Equal(0.3f, PlayerPrefs.GetFloat("Jallalio_UserSetting_VolumeBGM"), 3);
			// Update reads UserSettings again, so firstChoice reflects the value saved.
			model.Update();
			Assert.Equal((int)SliderChoice.Lv3, bgm.firstChoice.Number);

			// The push setting is not a Sound setting. Its value from before the reset must
			// survive a reset of the Sound category.
			var pushSaved = PlayerPrefs.GetInt("Jallalio_UserSetting_EnableStaminaPush");
			model.CurrentDispCategory = SettingCategory.Sound;
			model.ResetSettings();
			Assert.Equal(UserSettings.InitVolumeValue, PlayerPrefs.GetFloat("Jallalio_UserSetting_VolumeBGM"), 3);
			Assert.Equal((int)SliderChoice.Lv7, bgm.firstChoice.Number);
			Assert.Equal(pushSaved, PlayerPrefs.GetInt("Jallalio_UserSetting_EnableStaminaPush"));
			// This class has no PlayerSession to clear the word table, so the test clears it
			// itself.
			typeof(WordManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		// 12.1/13.1: the user name and comment checks refuse text with a word of the shipped NG list, and blank text.
		[Fact]
		public void NamesWithAnNgWordOrNoCharacterAreRefused()
		{
			Assert.True(InputWordValidator.NGWordContains("the運営team"));
			Assert.False(InputWordValidator.NGWordContains("Alice"));
			// A full-width space and a tab count as blank just as a space does, and null counts as
			// blank too.
			Assert.True(InputWordValidator.NoCharacter(" \u3000\t"));
			Assert.True(InputWordValidator.NoCharacter(null));
			Assert.False(InputWordValidator.NoCharacter(" a "));
		}
	}
}
