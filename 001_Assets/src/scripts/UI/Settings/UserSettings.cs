/*
 * Single app-wide settings object that holds volumes, notification toggles, screen orientation and
 * mission options as ReactiveProperty values other code can observe. Instance creates it lazily.
 * The private constructor loads every value from PlayerPrefs, then applies ScreenOrientation to
 * Screen.orientation now and whenever it changes. Values are written back only by
 * SaveToPlayerPrefs. The Reset methods delete their keys and restore the in-memory defaults
 * without calling PlayerPrefs.Save.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public class UserSettings : IDisposable
    {
        /// <summary>
        /// Default for all three volumes when no saved value exists, and the value ResetSound
        /// restores.
        /// </summary>
        public static float InitVolumeValue = 0.7f;

        public ReactiveProperty<float> VolumeSE = new ReactiveProperty<float>();
        public ReactiveProperty<float> VolumeVoice = new ReactiveProperty<float>();
        public ReactiveProperty<float> VolumeBGM = new ReactiveProperty<float>();
        public ReactiveProperty<float> AdvAutoWaitTime = new ReactiveProperty<float>();
        public ReactiveProperty<bool> EnableServerPush = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> EnableStaminaPush = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> EnableSpyPush = new ReactiveProperty<bool>();
        /// <summary>
        /// Stored as an int and cast to ScreenOrientationChoice by the constructor's subscription.
        /// </summary>
        public ReactiveProperty<int> ScreenOrientation = new ReactiveProperty<int>();
        public ReactiveProperty<int> SkillPerformance = new ReactiveProperty<int>();
        public ReactiveProperty<bool> AutoActiveSkill = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> AutoJallalioBurst = new ReactiveProperty<bool>();

        /// <summary>
        /// Each key is this pattern with the property name filled in, for example
        /// Jallalio_UserSetting_VolumeSE.
        /// </summary>
        private string baseKey = "Jallalio_UserSetting_{0}";
        private CompositeDisposable disposable = new CompositeDisposable();

        private static UserSettings _instance;

        public static UserSettings Instance
        {
            get
            {
                // Created on first access and reused on every access after that.
                if (_instance == null)
                {
                    _instance = new UserSettings();
                }

                return _instance;
            }
        }


        private UserSettings()
        {
            // Loading comes first so that the subscription below starts from the saved
            // orientation.
            LoadFromPlayerPrefs();
            // ReactiveProperty sends its current value on subscribe, so the saved orientation is
            // applied as soon as the instance is built, and again on each later change.
            ScreenOrientation.Subscribe(val =>
            {
                switch ((Jallalio.Home.Option.Settings.ScreenOrientationChoice) val)
                {
                    // 端末に依存する
                    case Jallalio.Home.Option.Settings.ScreenOrientationChoice.Auto:
                        Screen.orientation = UnityEngine.ScreenOrientation.AutoRotation;
                        break;
                    case Jallalio.Home.Option.Settings.ScreenOrientationChoice.LandscapeLeft:
                        Screen.orientation = UnityEngine.ScreenOrientation.LandscapeLeft;
                        break;
                    case Jallalio.Home.Option.Settings.ScreenOrientationChoice.LandscapeRight:
                        Screen.orientation = UnityEngine.ScreenOrientation.LandscapeRight;
                        break;
                    // Any stored value outside the three choices throws inside this subscriber.
                    default:
                        throw new NotImplementedException("想定外");
                }
            }).AddTo(disposable);
        }

        private void LoadFromPlayerPrefs()
        {
            // 音量
            VolumeSE.Value = PlayerPrefs.GetFloat(string.Format(baseKey, "VolumeSE"), InitVolumeValue);
            VolumeVoice.Value = PlayerPrefs.GetFloat(string.Format(baseKey, "VolumeVoice"), InitVolumeValue);
            VolumeBGM.Value = PlayerPrefs.GetFloat(string.Format(baseKey, "VolumeBGM"), InitVolumeValue);
            // Flags are stored as 1 or 0. Any stored value other than 1 reads as false, and a
            // missing key defaults to true.
            EnableServerPush.Value = PlayerPrefs.GetInt(string.Format(baseKey, "EnableServerPush"), 1) == 1;
            EnableStaminaPush.Value = PlayerPrefs.GetInt(string.Format(baseKey, "EnableStaminaPush"), 1) == 1;
            EnableSpyPush.Value = PlayerPrefs.GetInt(string.Format(baseKey, "EnableSpyPush"), 1) == 1;
            // The wait time defaults to 0.3 when nothing is saved.
            AdvAutoWaitTime.Value = PlayerPrefs.GetFloat(string.Format(baseKey, "AdvAutoWaitTime"), 0.3f);
            // Orientation and skill performance both default to 0 when nothing is saved.
            ScreenOrientation.Value = PlayerPrefs.GetInt(string.Format(baseKey, "ScreenOrientation"), 0);
            SkillPerformance.Value = PlayerPrefs.GetInt(string.Format(baseKey, "SkillPerformance"), 0);
            AutoActiveSkill.Value = PlayerPrefs.GetInt(string.Format(baseKey, "AutoActiveSkill"), 1) == 1;
            AutoJallalioBurst.Value = PlayerPrefs.GetInt(string.Format(baseKey, "AutoJallalioBurst"), 1) == 1;
        }

        public void SaveToPlayerPrefs()
        {
            // 音量
            PlayerPrefs.SetFloat(string.Format(baseKey, "VolumeSE"), VolumeSE.Value);
            PlayerPrefs.SetFloat(string.Format(baseKey, "VolumeVoice"), VolumeVoice.Value);
            PlayerPrefs.SetFloat(string.Format(baseKey, "VolumeBGM"), VolumeBGM.Value);
            PlayerPrefs.SetFloat(string.Format(baseKey, "AdvAutoWaitTime"), AdvAutoWaitTime.Value);
            PlayerPrefs.SetInt(string.Format(baseKey, "EnableServerPush"), EnableServerPush.Value ? 1 : 0);
            PlayerPrefs.SetInt(string.Format(baseKey, "EnableStaminaPush"), EnableStaminaPush.Value ? 1 : 0);
            PlayerPrefs.SetInt(string.Format(baseKey, "EnableSpyPush"), EnableSpyPush.Value ? 1 : 0);
            PlayerPrefs.SetInt(string.Format(baseKey, "ScreenOrientation"), ScreenOrientation.Value);
            PlayerPrefs.SetInt(string.Format(baseKey, "SkillPerformance"), SkillPerformance.Value);
            PlayerPrefs.SetInt(string.Format(baseKey, "AutoActiveSkill"), AutoActiveSkill.Value ? 1 : 0);
            PlayerPrefs.SetInt(string.Format(baseKey, "AutoJallalioBurst"), AutoJallalioBurst.Value ? 1 : 0);
            // Writes pending PlayerPrefs changes to storage, including any key deletions made
            // earlier by the Reset methods.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// サウンドの設定をリセットする
        /// </summary>
        public void ResetSound()
        {
            // Deleting the keys makes the next load fall back to InitVolumeValue, which matches
            // the values set just below.
            PlayerPrefs.DeleteKey(string.Format(baseKey, "VolumeSE"));
            PlayerPrefs.DeleteKey(string.Format(baseKey, "VolumeVoice"));
            PlayerPrefs.DeleteKey(string.Format(baseKey, "VolumeBGM"));
            VolumeSE.Value = InitVolumeValue;
            VolumeVoice.Value = InitVolumeValue;
            VolumeBGM.Value = InitVolumeValue;
        }

        public void ResetSystem()
        {
            PlayerPrefs.DeleteKey(string.Format(baseKey, "ScreenOrientation"));
            // 0 matches the load default for orientation, and the constructor's subscription
            // applies it at once.
            ScreenOrientation.Value = 0;
        }

        /// <summary>
        /// ミッションの設定をリセットする
        /// </summary>
        public void ResetMission()
        {
            // Resets both mission options: skill performance to 0 and both auto toggles to true.
            ResetSkillPerformance();
            ResetAutoSkills();
        }

        public void ResetSkillPerformance()
        {
            PlayerPrefs.DeleteKey(string.Format(baseKey, "SkillPerformance"));
            SkillPerformance.Value = 0;
        }

        public void ResetAutoSkills()
        {
            PlayerPrefs.DeleteKey(string.Format(baseKey, "AutoActiveSkill"));
            PlayerPrefs.DeleteKey(string.Format(baseKey, "AutoJallalioBurst"));
            // true matches the load default of 1 for these keys.
            AutoActiveSkill.Value = true;
            AutoJallalioBurst.Value = true;
        }


        public void ResetNotification()
        {
            PlayerPrefs.DeleteKey(string.Format(baseKey, "EnableServerPush"));
            PlayerPrefs.DeleteKey(string.Format(baseKey, "EnableStaminaPush"));
            PlayerPrefs.DeleteKey(string.Format(baseKey, "EnableSpyPush"));
            // true matches the load default of 1 for all three notification keys.
            EnableServerPush.Value = true;
            EnableStaminaPush.Value = true;
            EnableSpyPush.Value = true;
        }

        public void Dispose()
        {
            // Disposing ScreenOrientation and the subscription stops the screen from following any
            // later orientation changes.
            VolumeSE?.Dispose();
            VolumeVoice?.Dispose();
            VolumeBGM?.Dispose();
            AdvAutoWaitTime?.Dispose();
            EnableServerPush?.Dispose();
            EnableStaminaPush?.Dispose();
            EnableSpyPush?.Dispose();
            ScreenOrientation?.Dispose();
            SkillPerformance?.Dispose();
            AutoActiveSkill?.Dispose();
            AutoJallalioBurst?.Dispose();
            disposable?.Dispose();
        }
    }
}
