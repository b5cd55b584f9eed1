/*
 * Shows a user's ban warning popup at most once per calendar day and remembers the last showing in
 * PlayerPrefs. A lazily created shared instance holds one reusable popup. Also holds
 * ConstantWords, which caches several UI words looked up once through WordManager.
 */
using System;
using UnityEngine;
using Jallalio.UI;

namespace Jallalio
{
    // BAN状態メッセージ表示制御クラス　


    public class BanWarningHandler : IDisposable
    {
        /// <summary>
        /// Created on first access to Instance. Dispose clears it, so the next access builds a new
        /// handler.
        /// </summary>
        private static BanWarningHandler _instance;
        CommonPopup banWarningPopup;

        public static BanWarningHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BanWarningHandler();
                }
                return _instance;
            }
        }

        public BanWarningHandler()
        {
        }

        /// <summary>
        /// 警告メッセージを表示した場合 false を返し、それ以外は true を返す
        /// </summary>
        public bool ShowBanMessageIfNeeded(Spy.Mypage.ResponseIndex.Types.TUserBan t_user_ban)
        {
            // No ban record means nothing to show.
            if (t_user_ban == null)
            {
                return true;
            }

            //対象ユーザー外
            if (!TimeEx.IsWithInPeriod(t_user_ban.StartAt, t_user_ban.EndAt))
            {
                return true;
            }

            //一日1回行う判定
            var lastDate = GetLastMessageShowDate();
            // A null stored date, or a stored date on another calendar day, turns the popup on.
            var now = TimeEx.NowDateTime();
            var showFlag = false;
            if (lastDate == null)
            {
                showFlag = true;
            }

            if (lastDate != null)
            {
                if ((DateTime)lastDate.Value.Date != now.Date)
                {
                    showFlag = true;
                }
            }
            //表示フラグが立っていなければ返す
            if (!showFlag)
            {
                return true;
            }

            // The popup is created once and reused for later warnings.
            if (banWarningPopup == null)
            {
                banWarningPopup = CommonPopup.Create();
            }
            // The date is saved only when the confirm button is pressed, so until then the next
            // call on the same day shows the warning again.
            banWarningPopup.SetData("警告", t_user_ban.NoticeMessage, WordManager.GetWord("btn_confirm"), () =>
            {
                PopupManager.CloseLatest();
                SaveLastMessageShowDate(now);
            });

             PopupManager.Open(banWarningPopup);

            return false;
        }

        private DateTime? GetLastMessageShowDate()
        {
            var dateStr = PlayerPrefs.GetString("Jallalio_BanMessage", string.Empty);
            return MasterDataUtil.StringToDateTime(dateStr);
        }

        private void SaveLastMessageShowDate(DateTime date)
        {
            // Saved with DateTime.ToString and read back with MasterDataUtil.StringToDateTime.
            PlayerPrefs.SetString("Jallalio_BanMessage", date.ToString());
        }

        public void Dispose()
        {
            _instance = null;
        }
    }


    public static class ConstantWords {

        /// <summary>
        /// Static initializers run once when the class is first used, so these words are not looked
        /// up again afterwards.
        /// </summary>
        public static string EVOLVE = WordManager.GetWord("unit_status_evolve");
        public static string LVUP = WordManager.GetWord("unit_status_lvup");
        public static string HP = WordManager.GetWord("hp");
        public static string SP = WordManager.GetWord("sp");
        public static string Attack = WordManager.GetWord("attack");
        public static string Defense = WordManager.GetWord("defense");
        public static string Speed = WordManager.GetWord("speed");
        public static string Search = WordManager.GetWord("search");
        public static string Confirm = "確認";
    }
}
