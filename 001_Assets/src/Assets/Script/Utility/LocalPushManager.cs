/*
 * Android-only local notification setup through Unity's notification package; Initialize is its
 * one method.
 */
using Unity.Notifications.Android;

namespace Jallalio
{
    /// <summary>
    /// ローカルプッシュ通知
    /// </summary>
    public static class LocalPushManager
    {
        private const string CHANNEL_ID = "default";

        /// <summary>
        /// 通知チャンネルを登録し、表示済みの通知を消す
        /// </summary>
        public static void Initialize()
        {
            AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel(CHANNEL_ID, "お知らせ", "お知らせ", Importance.Default));
            // Clears only notifications already shown, not scheduled ones.
            AndroidNotificationCenter.CancelAllDisplayedNotifications();
        }
    }
}
