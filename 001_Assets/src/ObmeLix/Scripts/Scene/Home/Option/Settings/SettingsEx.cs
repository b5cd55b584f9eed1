/*
 * Extension methods that turn the settings enums into display text and stored values. Item types
 * map to name and description strings fetched from WordManager by key. Choice enums map to labels,
 * SwitchChoice maps to a bool, and SliderChoice maps to a digit label and a 0–1 volume. Setting
 * items call these while building their ChoiceData lists and whenever Name or Description is read.
 * Every method throws NotImplementedException for an enum value it does not list.
 */
using System;

namespace Jallalio.Home.Option.Settings
{
    /// <summary>
    /// Settings拡張メソッド
    /// </summary>
    public static class SettingsEx
    {
        /// <summary>
        /// 設定項目名取得
        /// </summary>
        /// <param name="type">設定項目の種類</param>
        /// <returns>設定項目名</returns>
        public static string GetName(this SettingItemType type)
        {
            // Each listed item type resolves to its own localized name key through WordManager.
            switch (type)
            {
                case SettingItemType.ScreenOrientation:
                    return WordManager.GetWord("settings_name_screen_orientation");
                case SettingItemType.BGMVolume:
                    return WordManager.GetWord("settings_name_bgm_volume");
                case SettingItemType.SEVolume:
                    return WordManager.GetWord("settings_name_se_volume");
                case SettingItemType.VoiceVolume:
                    return WordManager.GetWord("settings_name_voice_volume");
                case SettingItemType.SkillPerformance:
                    return WordManager.GetWord("settings_name_skill_perform");
                case SettingItemType.AutoActiveSkill:
                    return WordManager.GetWord("settings_name_auto_active_skill");
                case SettingItemType.AutoJallalioAction:
                    return WordManager.GetWord("settings_name_auto_jallalio_action");
                case SettingItemType.AutoJallalioBurst:
                    return WordManager.GetWord("settings_name_auto_jallalio_burst");
                case SettingItemType.PushServer:
                    return WordManager.GetWord("settings_name_push_server");
                case SettingItemType.PushStaminaRecover:
                    return WordManager.GetWord("settings_name_push_stamina");
                case SettingItemType.PushSpy:
                    return WordManager.GetWord("settings_name_push_spy");
                case SettingItemType.AdvMsgSpeed:
                    return WordManager.GetWord("settings_adv_msg_speed");
                // A new item type needs a case here, or reading its Name throws.
                default:
                    throw new NotImplementedException("想定外");
            }
        }

        /// <summary>
        /// 設定項目説明取得
        /// </summary>
        /// <param name="type">設定項目の種類</param>
        /// <returns>設定項目説明文</returns>
        public static string GetDescription(this SettingItemType type)
        {
            // Each listed item type resolves to its own description key, except the three volume
            // items.
            switch (type)
            {
                case SettingItemType.ScreenOrientation:
                    return WordManager.GetWord("settings_desc_screen_orientation");
                case SettingItemType.BGMVolume:
                    // The volume items return an empty description instead of a WordManager
                    // lookup. The slider row does not show a description.
                    return string.Empty;
                case SettingItemType.SEVolume:
                    // An empty description, as for BGM volume.
                    return string.Empty;
                case SettingItemType.VoiceVolume:
                    // An empty description, as for BGM volume.
                    return string.Empty;
                case SettingItemType.SkillPerformance:
                    return WordManager.GetWord("settings_desc_skill_perform");
                case SettingItemType.AutoActiveSkill:
                    return WordManager.GetWord("settings_desc_auto_active_skill");
                case SettingItemType.AutoJallalioAction:
                    return WordManager.GetWord("settings_desc_auto_jallalio_action");
                case SettingItemType.AutoJallalioBurst:
                    return WordManager.GetWord("settings_desc_auto_jallalio_burst");
                case SettingItemType.PushServer:
                    return WordManager.GetWord("settings_desc_push_server");
                case SettingItemType.PushStaminaRecover:
                    return WordManager.GetWord("settings_desc_push_stamina");
                case SettingItemType.PushSpy:
                    return WordManager.GetWord("settings_desc_push_spy");
                case SettingItemType.AdvMsgSpeed:
                    return WordManager.GetWord("settings_desc_adv_msg_speed");
                default:
                    // A new item type needs a case here, or reading its Description throws.
                    throw new NotImplementedException("想定外");
            }
        }

        /// <summary>
        /// 画面の向きの選択肢から名称取得
        /// </summary>
        /// <param name="type">選択肢</param>
        /// <returns>名称</returns>
        public static string GetName(this ScreenOrientationChoice type)
        {
            // Provides the labels for the orientation choices, fetched by key from WordManager.
            // They become the texts of the switch buttons built from ScreenOrientation's choices.
            switch (type)
            {
                case ScreenOrientationChoice.Auto:
                    return WordManager.GetWord("settings_screen_orientation_auto");
                case ScreenOrientationChoice.LandscapeLeft:
                    return WordManager.GetWord("settings_screen_orientation_right");
                case ScreenOrientationChoice.LandscapeRight:
                    return WordManager.GetWord("settings_screen_orientation_left");
                default:
                    // An unlisted orientation choice throws while ScreenOrientation builds its
                    // choices.
                    throw new NotImplementedException("想定外");
            }
        }

        /// <summary>
        /// スキルの演出の選択肢から名称取得
        /// </summary>
        /// <param name="type">選択肢</param>
        /// <returns>名称</returns>
        public static string GetName(this SkillPerformanceChoice type)
        {
            // On and Off reuse the same generic switch keys as SwitchChoice. Only OnceDaily has a
            // key of its own.
            switch (type)
            {
                case SkillPerformanceChoice.On:
                    return WordManager.GetWord("settings_switch_on");
                case SkillPerformanceChoice.OnceDaily:
                    return WordManager.GetWord("settings_skill_perform_once_daily");
                case SkillPerformanceChoice.Off:
                    return WordManager.GetWord("settings_switch_off");
                default:
                    // An unlisted value throws while SkillPerformance builds its choices.
                    throw new NotImplementedException("想定外");
            }
        }

        /// <summary>
        /// ON/OFFの選択肢から名称取得
        /// </summary>
        /// <param name="choice">選択肢</param>
        /// <returns>名称</returns>
        public static string GetName(this SwitchChoice choice)
        {
            // These labels become the texts of the two switch entries that SwitchSettingItemBase
            // builds.
            switch (choice)
            {
                case SwitchChoice.On:
                    return WordManager.GetWord("settings_switch_on");
                case SwitchChoice.Off:
                    return WordManager.GetWord("settings_switch_off");
                default:
                    // An unlisted value throws while SwitchSettingItemBase builds its choices.
                    throw new NotImplementedException("想定外");
            }
        }

        /// <summary>
        /// ON/OFFの選択肢からbool取得
        /// </summary>
        /// <param name="choice">選択肢</param>
        /// <returns>bool</returns>
        public static bool GetBool(this SwitchChoice choice)
        {
            // Converts the switch into the bool that subclasses store in UserSettings and that
            // Update compares with CurrentValue.
            switch (choice)
            {
                case SwitchChoice.On:
                    return true;
                case SwitchChoice.Off:
                    return false;
                default:
                    // An unlisted value throws, both when choices are built and when a choice's
                    // callback writes its flag.
                    throw new NotImplementedException("想定外");
            }
        }

        /// <summary>
        /// 数値選択肢から名称取得
        /// </summary>
        /// <param name="choice">選択肢</param>
        /// <returns>名称</returns>
        public static string GetName(this SliderChoice choice)
        {
            // The label is the level number as plain text, e.g. Lv7 gives "7". It is not fetched
            // from WordManager.
            switch (choice)
            {
                case SliderChoice.Lv0:
                    return "0";
                case SliderChoice.Lv1:
                    return "1";
                case SliderChoice.Lv2:
                    return "2";
                case SliderChoice.Lv3:
                    return "3";
                case SliderChoice.Lv4:
                    return "4";
                case SliderChoice.Lv5:
                    return "5";
                case SliderChoice.Lv6:
                    return "6";
                case SliderChoice.Lv7:
                    return "7";
                case SliderChoice.Lv8:
                    return "8";
                case SliderChoice.Lv9:
                    return "9";
                case SliderChoice.Lv10:
                    return "10";
                default:
                    // An unlisted level throws while a volume item builds its choices.
                    throw new NotImplementedException("想定外");
            }
        }

        /// <summary>
        /// 数値選択肢から0～1の数値取得
        /// </summary>
        /// <param name="choice">選択肢</param>
        /// <returns>0～1の数値</returns>
        public static float GetNormalizedValue(this SliderChoice choice)
        {
            // Each level n returns n/10 as a float, from 0.0f for Lv0 to 1.0f for Lv10. The volume
            // items store this value and later find the selected level by comparing the stored
            // value with == against these same literals. A level therefore matches only if the
            // stored value came from this method.
            switch (choice)
            {
                case SliderChoice.Lv0:
                    return 0.0f;
                case SliderChoice.Lv1:
                    return 0.1f;
                case SliderChoice.Lv2:
                    return 0.2f;
                case SliderChoice.Lv3:
                    return 0.3f;
                case SliderChoice.Lv4:
                    return 0.4f;
                case SliderChoice.Lv5:
                    return 0.5f;
                case SliderChoice.Lv6:
                    return 0.6f;
                case SliderChoice.Lv7:
                    return 0.7f;
                case SliderChoice.Lv8:
                    return 0.8f;
                case SliderChoice.Lv9:
                    return 0.9f;
                case SliderChoice.Lv10:
                    return 1.0f;
                default:
                    // An unlisted level throws, both when choices are built and when a volume
                    // callback runs.
                    throw new NotImplementedException("想定外");
            }
        }
    }
}
