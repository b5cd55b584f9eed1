/*
 * Decides whether features are unlocked by checking whether a fixed quest has been cleared at
 * least once, and shows a popup explaining a lock. The popup is created on first use and cached in
 * a static field, then refilled with text and callbacks on every OpenLockedPopup call.
 */
using Jallalio.Master;
using Jallalio.UI;

namespace Jallalio.Model
{
    public class LockUnlock
    {
        private static ConfirmLockPopup popup;

        public LockUnlock()
        {
        }

        public static bool IsUnlockExpedition()
        {
            return IsUnlock(10100012);
        }

        public static bool IsUnlockLvup()
        {
            return IsUnlock(10100002);
        }

        public static bool IsUnlockBoard()
        {
            return IsUnlock(10100006);
        }

        public static bool IsUnlockEvent()
        {
            return IsUnlock(10100018);
        }

        private static bool IsUnlock(int questId)
        {
            // A clear count of zero or less means the feature is locked.
            return UserQuestProgressHelper.GetQuestClearCount(questId) > 0;
        }

        public static void OpenLockedPopup(int questId)
        {
            if (popup == null)
            {
                popup = ConfirmLockPopup.Create();
            }

            // The condition line names the quest given by questId. The move button switches the
            // home page to chapter select and closes the popup, and the other button only closes
            // it.
            popup.SetData(WordManager.GetWord("lock_title_locked")
                        , WordManager.GetWord("lock_msg_locked")
                        , WordManager.GetWordFormat("lock_msg_condition", UserQuestProgressHelper.GetQuestName(Master.Quest.Get(questId)))
                        , WordManager.GetWord("lock_btn_move")
                        , () => {
                            Home.HomePresenter.Instance.ChangePage(Home.PageType.MainQuestChapterSelect);
                            PopupManager.CloseLatest();
                        }
                        , () => {
                            PopupManager.CloseLatest();
                        });
            PopupManager.Open(popup);
        }
    }
}
