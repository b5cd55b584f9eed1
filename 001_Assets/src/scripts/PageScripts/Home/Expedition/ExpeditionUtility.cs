/*
 * Static helpers for expedition pages: localized messages, lock checks for each spy slot kind, and
 * a crystal count derived from remaining seconds. The message strings are read through WordManager
 * once, when the class is first used, and keep those values afterwards.
 */
using System.Linq;
using System;
using Jallalio.Model;
using Jallalio.Master;
using Jallalio.Networking;

namespace Jallalio.Home.Expedition
{
    public static class ExpeditionUtility
    {
        public static readonly string UPDATE_MESSAGE = WordManager.GetWord("expedition_update_message");
        public static readonly string END_SUBSCRIPTION = WordManager.GetWord("msg_confirm_end_subscription");
        public static readonly string DURING = WordManager.GetWord("expedition_during");

        public static readonly string EXP_FORMAT = WordManager.GetWord("expedition_add_exp");

        public static bool IsHold(this ExpeditionState state)
        {
            // Only the Ing state counts as held.
            return state == ExpeditionState.Ing;
        }

        public static bool IsUnlock(ExpeditionSpyIndex index)
        {
            switch(index)
            {
                // Default is always unlocked, the other two kinds are read from the local user's
                // playing list, and any other value throws.
                case ExpeditionSpyIndex.Default:
                    return true;
                case ExpeditionSpyIndex.QuestClear:
                    return IsUnlockQuest;
                case ExpeditionSpyIndex.Subscription:
                    return IsUnlockSubscription;
                default :
                    throw new System.NotImplementedException("定義がありません");
            }
        }

        public static string GetLockMessage(ExpeditionSpyIndex index)
        {
            switch(index)
            {
                case ExpeditionSpyIndex.QuestClear:
                    string quest_name = UserQuestProgressHelper.GetQuestName(Master.Quest.Get(10100075));
                    return string.Format(WordManager.GetWord("expedition_lock_mission"), quest_name);
                case ExpeditionSpyIndex.Subscription:
                    return WordManager.GetWord("expedition_lock_subscription");
                // Default has no lock message and throws here, as unknown values do.
                default:
                    throw new System.NotImplementedException("対象ではない");
            }
        }

        public static bool IsUnlockQuest
        { 
            get
            {
                var spyPlayingList = LocalUser.Instance.UserExpedition.UserSpyPlayingList;
                // With no playing list the slot counts as locked. Otherwise the entry keyed 2 is
                // unlocked when its IsLock is 0.
                if(spyPlayingList.IsNullOrNotAny())
                {
                    return false;
                }
                var question = spyPlayingList.FirstOrDefault(playing => playing.Key == 2);
                return question.Value.IsLock == 0;
            }
        }

        public static bool IsUnlockSubscription
        { 
            get
            {
                var spyPlayingList = LocalUser.Instance.UserExpedition.UserSpyPlayingList;
                if(spyPlayingList.IsNullOrNotAny())
                {
                    return false;
                }
                // Same rule as IsUnlockQuest, applied to the entry keyed 3.
                var extra = spyPlayingList.FirstOrDefault(playing => playing.Key == 3);
                return extra.Value.IsLock == 0;
            }
        }

        public static int UseCrystal(int remainSec)
        {
            int crystal = 1;
            float remainMin = (float)remainSec / 60;
            // Remaining time is rounded up to whole 30-minute blocks at 30 per block. Example:
            // 1900 s is about 31.7 min, which rounds up to 2 blocks and gives 60; 1800 s gives 30;
            // 0 gives 0.
            crystal = UnityEngine.Mathf.CeilToInt(remainMin/30) * 30;
            return crystal;
        }
    }
}
