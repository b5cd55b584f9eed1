/*
 * Wraps Unity's Social API for Game Center and Google Play Games achievements behind a lazily
 * created singleton. Init activates Play Games as the Social platform only on Android, so there it
 * needs to run before sign-in or reporting. UnlockAchievements looks each id up in the Gamecenter
 * master, skips ids with no row, and reports 100 percent progress under the store-specific
 * achievement id, ignoring the result. RestoreAchievements runs Init and authentication again,
 * emits whether sign-in succeeded, then completes.
 */
using System;
using GooglePlayGames;
using UniRx;
using UnityEngine;

namespace Jallalio.Gamecenter
{
    /// <summary>
    /// GameCenter / Google Play Games の実績
    /// </summary>
    public class GamecenterHelper
    {
        private static GamecenterHelper instance;

        public static GamecenterHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GamecenterHelper();
                }
                return instance;
            }
        }

        public void Init()
        {
            if (Environment.CurrentAppStoreType == Environment.AppStoreType.Android)
            {
                PlayGamesPlatform.Activate();
            }
        }

        public bool IsSignedIn()
        {
            return Social.localUser.authenticated;
        }

        public void SignInGamecenter()
        {
            Social.localUser.Authenticate(success => { });
        }

        /// <summary>
        /// マスタ Gamecenter の id の実績を解除する
        /// </summary>
        public void UnlockAchievements(int[] ids)
        {
            foreach (var id in ids)
            {
                var master = Jallalio.Master.Gamecenter.Get(id);
                if (master == null)
                {
                    continue;
                }
                // Any store type other than IOS, Android included, uses android_id.
                var achievementId = Environment.CurrentAppStoreType == Environment.AppStoreType.IOS ? master.ios_id : master.android_id;
                Social.ReportProgress(achievementId, 100.0, success => { });
            }
        }

        /// <summary>
        /// サインインし直して実績を使えるようにする
        /// </summary>
        public IObservable<bool> RestoreAchievements()
        {
            return Observable.Create<bool>(observer =>
            {
                Init();
                Social.localUser.Authenticate(success =>
                {
                    observer.OnNext(success);
                    observer.OnCompleted();
                });
                return Disposable.Empty;
            });
        }

        public void ShowAchivements()
        {
            Social.ShowAchievementsUI();
        }
    }
}
